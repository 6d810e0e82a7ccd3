namespace Nokia.CareSuite.PlugIns.MurzimProductModeConstraintExtension
{
    #region Using Directives

    using System;
    using System.Linq;
    using System.Xml.Linq;
    using Nokia.CareSuite.Connectivity;
    using Nokia.CareSuite.PlugIns.FeatureHost;
    using Nokia.CareSuite.PlugIns.FeatureSupportConfigurationReader;
    using Nokia.CareSuite.ProductSelection;
    using Nokia.WindowsPhone8.Definitions.OperatingMode;

    #endregion

    /// <summary>
    /// A feature's requirement that the WP8 product is in a given operating mode, e.g. ChiMode.
    /// </summary>
    public class MurzimProductModeRequirement
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MurzimProductModeRequirement"/> class.
        /// </summary>
        /// <param name="productMode">The operating mode.</param>
        public MurzimProductModeRequirement(WindowsPhone8ProductOperatingMode productMode)
        {
            this.ProductMode = productMode;
        }

        /// <summary>Gets the operating mode.</summary>
        public WindowsPhone8ProductOperatingMode ProductMode { get; private set; }
    }

    /// <summary>
    /// Reads &lt;MurzimProductMode&gt;ChiMode&lt;/MurzimProductMode&gt; requirements.
    /// </summary>
    public sealed class MurzimProductModeConstraintReader
    {
        private static readonly MurzimProductModeConstraintReader instance = new MurzimProductModeConstraintReader();

        /// <summary>Gets the reader.</summary>
        public static MurzimProductModeConstraintReader Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Reads a product mode requirement.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="requirement">The requirement.</param>
        /// <returns>True for a MurzimProductMode element.</returns>
        public bool TryRead(XElement element, out object requirement)
        {
            requirement = element.Name == "MurzimProductMode"
                ? new MurzimProductModeRequirement((WindowsPhone8ProductOperatingMode)Enum.Parse(typeof(WindowsPhone8ProductOperatingMode), element.Value.Trim(), true))
                : null;
            return requirement != null;
        }
    }

    /// <summary>
    /// Allows a feature only when the selected product is in one of the operating modes it requires.
    /// </summary>
    public class MurzimProductModeFeatureSupportConstraint : IFeatureSupportConstraint
    {
        private readonly ISelectedConnection selectedConnection;
        private readonly ISelectedProduct selectedProduct;

        /// <summary>
        /// Initializes a new instance of the <see cref="MurzimProductModeFeatureSupportConstraint"/> class.
        /// </summary>
        /// <param name="selectedConnection">The selected connection.</param>
        /// <param name="selectedProduct">The selected product.</param>
        public MurzimProductModeFeatureSupportConstraint(ISelectedConnection selectedConnection, ISelectedProduct selectedProduct)
        {
            this.selectedConnection = selectedConnection;
            this.selectedProduct = selectedProduct;
        }

        /// <summary>
        /// Tells whether the feature's product mode requirements are met.
        /// </summary>
        /// <param name="featureSupport">The feature's support configuration.</param>
        /// <returns>True when it has none or the product is in one of the modes.</returns>
        public bool IsSupported(FeatureSupport featureSupport)
        {
            MurzimProductModeRequirement[] requirements = featureSupport.Requirements.OfType<MurzimProductModeRequirement>().ToArray();
            if (requirements.Length == 0)
            {
                return true;
            }

            Wp8ConnectionInternal connection = this.selectedConnection.Connection as Wp8ConnectionInternal;
            if (connection == null || this.selectedProduct.ProductType == null)
            {
                return false;
            }

            return connection.FuseConnectionInternalList.Any(
                fuseConnection => requirements.Any(
                    r => r.ProductMode == WindowsPhone8ProductOperatingModeConverter.MapProductIdentificationPidToMode(fuseConnection.ProductId)));
        }
    }
}
