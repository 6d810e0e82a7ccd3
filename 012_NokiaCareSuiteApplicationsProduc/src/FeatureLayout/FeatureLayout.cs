namespace Nokia.CareSuite.PlugIns.FeatureLayout
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Linq;
    using Nokia.CareSuite.Configuration.ApplicationConfiguration;
    using Nokia.CareSuite.PlugIns.FeatureHost;
    using Nokia.CareSuite.PlugIns.FeatureLayoutConfigurationReader;
    using Nokia.CareSuite.ProductSelection;

    #endregion

    /// <summary>
    /// A named group of laid-out features.
    /// </summary>
    public class FeatureLayoutGroup
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FeatureLayoutGroup"/> class.
        /// </summary>
        /// <param name="name">The group name.</param>
        /// <param name="features">The features in order.</param>
        public FeatureLayoutGroup(string name, IList<Lazy<object, IFeatureMetadata>> features)
        {
            this.Name = name;
            this.Features = new ReadOnlyCollection<Lazy<object, IFeatureMetadata>>(features);
        }

        /// <summary>Gets the group name.</summary>
        public string Name { get; private set; }

        /// <summary>Gets the features in order.</summary>
        public ReadOnlyCollection<Lazy<object, IFeatureMetadata>> Features { get; private set; }
    }

    /// <summary>
    /// Lays out the features of a module in the groups and order of the layout configuration
    /// (FeatureLayout.xml beside the program) that apply to the selected product.
    /// </summary>
    public class FeatureLayout
    {
        #region Constants

        /// <summary>The file name of the layout configuration.</summary>
        public const string FeatureLayoutFileName = "FeatureLayout.xml";

        /// <summary>The group of the features the configuration does not lay out.</summary>
        public const string FeaturesWithoutLayoutGroupName = "Other";

        #endregion

        #region Fields

        private readonly FeatureHostModule featureHostModule;
        private readonly ISelectedProduct selectedProduct;
        private readonly ReadOnlyCollection<FeatureLayoutGroupConfiguration> configuration;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FeatureLayout"/> class.
        /// </summary>
        /// <param name="featureHostModule">The module whose features are laid out.</param>
        /// <param name="selectedProduct">The selected product.</param>
        /// <param name="applicationConfiguration">The application configuration.</param>
        /// <param name="featureLayoutConfigurationReader">The layout configuration reader.</param>
        public FeatureLayout(
            FeatureHostModule featureHostModule,
            ISelectedProduct selectedProduct,
            ApplicationConfiguration applicationConfiguration,
            FeatureLayoutConfigurationReader featureLayoutConfigurationReader)
        {
            this.featureHostModule = featureHostModule;
            this.selectedProduct = selectedProduct;
            this.configuration = featureLayoutConfigurationReader.Read(
                Path.Combine(applicationConfiguration.ApplicationInfo.ApplicationAssemblyDirectoryPath, FeatureLayoutFileName));
            this.selectedProduct.ProductTypeChanged += (sender, e) => this.OnLayoutChanged();
        }

        #endregion

        #region Events

        /// <summary>Raised when the selected product, and so the layout, changed.</summary>
        public event EventHandler LayoutChanged;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether features the configuration does not lay out are
        /// shown in a group of their own.
        /// </summary>
        public bool AddFeaturesWithoutLayout { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Gets the layout for the selected product.
        /// </summary>
        /// <returns>The groups in order.</returns>
        public ReadOnlyCollection<FeatureLayoutGroup> GetLayout()
        {
            List<Lazy<object, IFeatureMetadata>> remaining = new List<Lazy<object, IFeatureMetadata>>(this.featureHostModule.Features);
            List<FeatureLayoutGroup> groups = new List<FeatureLayoutGroup>();
            foreach (FeatureLayoutGroupConfiguration group in this.configuration.Where(
                g => g.ProductType == null || string.Equals(g.ProductType, this.selectedProduct.ProductType, StringComparison.OrdinalIgnoreCase)))
            {
                List<Lazy<object, IFeatureMetadata>> features = new List<Lazy<object, IFeatureMetadata>>();
                foreach (string featureName in group.FeatureNames)
                {
                    features.AddRange(remaining.Where(f => FeatureHost.GetFeatureName(f.Metadata.ImplementingType) == featureName));
                    remaining.RemoveAll(features.Contains);
                }

                groups.Add(new FeatureLayoutGroup(group.Name, features));
            }

            if (this.AddFeaturesWithoutLayout && remaining.Count > 0)
            {
                groups.Add(new FeatureLayoutGroup(FeaturesWithoutLayoutGroupName, remaining));
            }

            return groups.AsReadOnly();
        }

        private void OnLayoutChanged()
        {
            EventHandler handler = this.LayoutChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        #endregion
    }
}
