namespace Nokia.CareSuite.PlugIns.FeatureSupportConfigurationReader
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;
    using Nokia.CareSuite.Diagnostics;

    #endregion

    /// <summary>
    /// Reads one requirement element of a feature's support configuration.
    /// </summary>
    /// <param name="element">The element.</param>
    /// <param name="requirement">The requirement read, when the reader knows the element.</param>
    /// <returns>True when the reader knows the element.</returns>
    public delegate bool FeatureSupportExtensionReader(XElement element, out object requirement);

    /// <summary>
    /// Which products and conditions one feature is supported for.
    /// </summary>
    public class FeatureSupport
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FeatureSupport"/> class.
        /// </summary>
        /// <param name="featureName">The feature name.</param>
        /// <param name="productTypes">The product types; empty for all.</param>
        /// <param name="requirements">The requirements the extension readers read.</param>
        public FeatureSupport(string featureName, IList<string> productTypes, IList<object> requirements)
        {
            this.FeatureName = featureName;
            this.ProductTypes = new ReadOnlyCollection<string>(productTypes);
            this.Requirements = new ReadOnlyCollection<object>(requirements);
        }

        /// <summary>Gets the feature name.</summary>
        public string FeatureName { get; private set; }

        /// <summary>Gets the product types the feature supports; empty for all.</summary>
        public ReadOnlyCollection<string> ProductTypes { get; private set; }

        /// <summary>Gets the further requirements.</summary>
        public ReadOnlyCollection<object> Requirements { get; private set; }
    }

    /// <summary>
    /// Reads the feature support configuration: a file
    /// &lt;FeatureSupport&gt;&lt;Feature Name="..."&gt;&lt;ProductType&gt;RM-820&lt;/ProductType&gt;...&lt;/Feature&gt;&lt;/FeatureSupport&gt;
    /// whose other elements the extension readers read.
    /// </summary>
    public class FeatureSupportConfigurationReader
    {
        private readonly List<FeatureSupportExtensionReader> extensionReaders = new List<FeatureSupportExtensionReader>();

        /// <summary>
        /// Adds a reader for requirement elements.
        /// </summary>
        /// <param name="extensionReader">The reader.</param>
        public void AddExtensionReader(FeatureSupportExtensionReader extensionReader)
        {
            this.extensionReaders.Add(extensionReader);
        }

        /// <summary>
        /// Reads a feature support configuration file.
        /// </summary>
        /// <param name="filePath">The file; when it does not exist no feature has restrictions.</param>
        /// <returns>The support of the features named in the file.</returns>
        public ReadOnlyCollection<FeatureSupport> Read(string filePath)
        {
            List<FeatureSupport> featureSupports = new List<FeatureSupport>();
            if (!File.Exists(filePath))
            {
                Tracer<FeatureSupportConfigurationReader>.WriteInformation("No feature support configuration at '{0}'.", filePath);
                return featureSupports.AsReadOnly();
            }

            foreach (XElement featureElement in XDocument.Load(filePath).Root.Elements("Feature"))
            {
                List<string> productTypes = new List<string>();
                List<object> requirements = new List<object>();
                foreach (XElement element in featureElement.Elements())
                {
                    object requirement = null;
                    if (element.Name == "ProductType")
                    {
                        productTypes.Add(element.Value.Trim());
                    }
                    else if (this.extensionReaders.Any(reader => reader(element, out requirement)))
                    {
                        requirements.Add(requirement);
                    }
                    else
                    {
                        Tracer<FeatureSupportConfigurationReader>.WriteWarning("Unknown feature support element '{0}'.", element.Name);
                    }
                }

                featureSupports.Add(new FeatureSupport((string)featureElement.Attribute("Name"), productTypes, requirements));
            }

            return featureSupports.AsReadOnly();
        }
    }
}
