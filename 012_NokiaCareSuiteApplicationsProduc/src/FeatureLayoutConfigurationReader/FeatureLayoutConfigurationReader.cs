namespace Nokia.CareSuite.PlugIns.FeatureLayoutConfigurationReader
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;

    /// <summary>
    /// One group of the layout configuration.
    /// </summary>
    public class FeatureLayoutGroupConfiguration
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FeatureLayoutGroupConfiguration"/> class.
        /// </summary>
        /// <param name="name">The group name.</param>
        /// <param name="productType">The product type the group is for; null for all.</param>
        /// <param name="featureNames">The names of the features in order.</param>
        public FeatureLayoutGroupConfiguration(string name, string productType, IList<string> featureNames)
        {
            this.Name = name;
            this.ProductType = productType;
            this.FeatureNames = new ReadOnlyCollection<string>(featureNames);
        }

        /// <summary>Gets the group name.</summary>
        public string Name { get; private set; }

        /// <summary>Gets the product type the group is for; null for all.</summary>
        public string ProductType { get; private set; }

        /// <summary>Gets the names of the features in order.</summary>
        public ReadOnlyCollection<string> FeatureNames { get; private set; }
    }

    /// <summary>
    /// Reads the layout configuration:
    /// &lt;FeatureLayout&gt;&lt;Group Name="..." [ProductType="..."]&gt;&lt;Feature Name="..."/&gt;...&lt;/Group&gt;&lt;/FeatureLayout&gt;.
    /// </summary>
    public class FeatureLayoutConfigurationReader
    {
        /// <summary>
        /// Reads a layout configuration file.
        /// </summary>
        /// <param name="filePath">The file; when it does not exist there are no groups.</param>
        /// <returns>The groups in order.</returns>
        public ReadOnlyCollection<FeatureLayoutGroupConfiguration> Read(string filePath)
        {
            if (!File.Exists(filePath))
            {
                return new ReadOnlyCollection<FeatureLayoutGroupConfiguration>(new FeatureLayoutGroupConfiguration[0]);
            }

            return XDocument.Load(filePath).Root.Elements("Group")
                .Select(g => new FeatureLayoutGroupConfiguration(
                    (string)g.Attribute("Name"),
                    (string)g.Attribute("ProductType"),
                    g.Elements("Feature").Select(f => (string)f.Attribute("Name")).ToList()))
                .ToList()
                .AsReadOnly();
        }
    }
}
