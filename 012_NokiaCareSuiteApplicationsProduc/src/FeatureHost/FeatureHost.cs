namespace Nokia.CareSuite.PlugIns.FeatureHost
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using Nokia.CareSuite.Configuration.ApplicationConfiguration;
    using Nokia.CareSuite.Connectivity;
    using Nokia.CareSuite.PlugIns.FeatureSupportConfigurationReader;
    using Nokia.CareSuite.PlugIns.ProductSupportConfigurationReader;
    using Nokia.CareSuite.ProductSelection;
    using Nokia.RD.PlugIn.Attributes;

    #endregion

    /// <summary>
    /// The features of the application's modules.
    /// </summary>
    public interface IFeatureHost
    {
        /// <summary>Raised when the support of the features may have changed.</summary>
        event EventHandler FeatureSupportChanged;

        /// <summary>Gets the features of all modules.</summary>
        IEnumerable<Lazy<object, IFeatureMetadata>> Features { get; }

        /// <summary>
        /// Tells whether a feature is supported for the selected product.
        /// </summary>
        /// <param name="feature">The feature.</param>
        /// <returns>True when supported.</returns>
        bool IsFeatureSupported(Lazy<object, IFeatureMetadata> feature);
    }

    /// <summary>
    /// Support decisions the user has made for features, over their configuration.
    /// </summary>
    public interface IFeatureSupportOverrides
    {
        /// <summary>
        /// Gets the overrides by feature name.
        /// </summary>
        /// <returns>The overrides.</returns>
        ReadOnlyDictionary<string, bool> GetFeatureSupportOverrides();

        /// <summary>
        /// Sets or clears the override of a feature.
        /// </summary>
        /// <param name="featureName">The feature name.</param>
        /// <param name="supported">The support; null to use the configuration.</param>
        void SetFeatureSupportOverride(string featureName, bool? supported);
    }

    /// <summary>
    /// Hosts the features of the plug-in modules and decides which are supported for the selected
    /// product: a feature is supported when the support configuration (FeatureSupport.xml beside
    /// the program) lists the product for it (or does not name the feature) and the constraints
    /// allow it, unless the user has overridden it.
    /// </summary>
    public class FeatureHost : IFeatureHost, IFeatureSupportOverrides
    {
        #region Constants

        /// <summary>
        /// The file name of the feature support configuration.
        /// </summary>
        public const string FeatureSupportFileName = "FeatureSupport.xml";

        #endregion

        #region Fields

        private readonly ApplicationConfiguration applicationConfiguration;
        private readonly FeatureSupportConfigurationReader featureSupportConfigurationReader;
        private readonly ISelectedProduct selectedProduct;
        private readonly ISelectedConnection selectedConnection;
        private readonly Dictionary<string, bool> overrides = new Dictionary<string, bool>();
        private IFeatureSupportConstraint constraint;
        private FeatureHostModule[] modules = new FeatureHostModule[0];
        private ReadOnlyCollection<FeatureSupport> featureSupports = new ReadOnlyCollection<FeatureSupport>(new FeatureSupport[0]);

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FeatureHost"/> class.
        /// </summary>
        /// <param name="applicationConfiguration">The application configuration.</param>
        /// <param name="productSupportConfigurationReader">The product support configuration reader.</param>
        /// <param name="featureSupportConfigurationReader">The feature support configuration reader.</param>
        /// <param name="selectedProduct">The selected product.</param>
        /// <param name="selectedConnection">The selected connection.</param>
        public FeatureHost(
            ApplicationConfiguration applicationConfiguration,
            ProductSupportConfigurationReader productSupportConfigurationReader,
            FeatureSupportConfigurationReader featureSupportConfigurationReader,
            ISelectedProduct selectedProduct,
            ISelectedConnection selectedConnection)
        {
            this.applicationConfiguration = applicationConfiguration;
            this.featureSupportConfigurationReader = featureSupportConfigurationReader;
            this.selectedProduct = selectedProduct;
            this.selectedConnection = selectedConnection;
        }

        #endregion

        #region Events

        /// <summary>Raised when the support of the features may have changed.</summary>
        public event EventHandler FeatureSupportChanged;

        #endregion

        #region Properties

        /// <summary>Gets the features of all modules.</summary>
        public IEnumerable<Lazy<object, IFeatureMetadata>> Features
        {
            get { return this.modules.SelectMany(m => m.Features).ToList(); }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Gets the name of a feature: its [Feature] name, or else its type's full name.
        /// </summary>
        /// <param name="implementingType">The class implementing the feature.</param>
        /// <returns>The name.</returns>
        public static string GetFeatureName(Type implementingType)
        {
            FeatureAttribute feature = (FeatureAttribute)Attribute.GetCustomAttribute(implementingType, typeof(FeatureAttribute));
            return feature != null ? feature.Name : implementingType.FullName;
        }

        /// <summary>
        /// Gets the display name of a feature from the resources its [Feature] names.
        /// </summary>
        /// <param name="implementingType">The class implementing the feature.</param>
        /// <returns>The display name; the feature name when there is none.</returns>
        public static string GetFeatureDisplayName(Type implementingType)
        {
            FeatureAttribute feature = (FeatureAttribute)Attribute.GetCustomAttribute(implementingType, typeof(FeatureAttribute));
            string displayName = feature == null ? null : ReadResource(feature.ResourceType, feature.DisplayNameResourceKey) as string;
            return displayName ?? GetFeatureName(implementingType);
        }

        /// <summary>
        /// Sets the constraint features must meet.
        /// </summary>
        /// <param name="featureSupportConstraint">The constraint.</param>
        public void SetFeatureSupportConstraint(IFeatureSupportConstraint featureSupportConstraint)
        {
            this.constraint = featureSupportConstraint;
        }

        /// <summary>
        /// Sets the modules whose features are hosted.
        /// </summary>
        /// <param name="featureHostModules">The modules.</param>
        public void SetModules(FeatureHostModule[] featureHostModules)
        {
            this.modules = featureHostModules;
        }

        /// <summary>
        /// Reads the feature support configuration and follows the selected product.
        /// </summary>
        public void Initialize()
        {
            this.featureSupports = this.featureSupportConfigurationReader.Read(
                Path.Combine(this.applicationConfiguration.ApplicationInfo.ApplicationAssemblyDirectoryPath, FeatureSupportFileName));
            this.selectedProduct.ProductTypeChanged += (sender, e) => this.OnFeatureSupportChanged();
            this.selectedConnection.ConnectionUpdated += (sender, e) => this.OnFeatureSupportChanged();
        }

        /// <summary>
        /// Tells whether a feature is supported for the selected product.
        /// </summary>
        /// <param name="feature">The feature.</param>
        /// <returns>True when supported.</returns>
        public bool IsFeatureSupported(Lazy<object, IFeatureMetadata> feature)
        {
            string featureName = GetFeatureName(feature.Metadata.ImplementingType);
            bool supported;
            if (this.overrides.TryGetValue(featureName, out supported))
            {
                return supported;
            }

            if (this.selectedProduct.ProductType == null)
            {
                return false;
            }

            FeatureSupport featureSupport = this.featureSupports.FirstOrDefault(f => f.FeatureName == featureName);
            return featureSupport == null ||
                ((featureSupport.ProductTypes.Count == 0 || featureSupport.ProductTypes.Contains(this.selectedProduct.ProductType, StringComparer.OrdinalIgnoreCase)) &&
                 (this.constraint == null || this.constraint.IsSupported(featureSupport)));
        }

        /// <summary>
        /// Gets the overrides by feature name.
        /// </summary>
        /// <returns>The overrides.</returns>
        public ReadOnlyDictionary<string, bool> GetFeatureSupportOverrides()
        {
            return new ReadOnlyDictionary<string, bool>(new Dictionary<string, bool>(this.overrides));
        }

        /// <summary>
        /// Sets or clears the override of a feature.
        /// </summary>
        /// <param name="featureName">The feature name.</param>
        /// <param name="supported">The support; null to use the configuration.</param>
        public void SetFeatureSupportOverride(string featureName, bool? supported)
        {
            if (supported.HasValue)
            {
                this.overrides[featureName] = supported.Value;
            }
            else
            {
                this.overrides.Remove(featureName);
            }

            this.OnFeatureSupportChanged();
        }

        private static object ReadResource(Type resourceType, string key)
        {
            PropertyInfo property = resourceType == null || key == null
                ? null
                : resourceType.GetProperty(key, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            return property == null ? null : property.GetValue(null, null);
        }

        private void OnFeatureSupportChanged()
        {
            EventHandler handler = this.FeatureSupportChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        #endregion
    }
}
