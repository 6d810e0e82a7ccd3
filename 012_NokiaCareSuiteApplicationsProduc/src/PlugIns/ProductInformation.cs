namespace Nokia.CareSuite.PlugIns.ProductInformation
{
    using System.Linq;
    using Nokia.CareSuite.PlugIns.FeatureHost;

    /// <summary>
    /// The product information of the connected product, answered by the first worker plug-in that
    /// implements <see cref="IProductInfo"/> (e.g. PapiProductInformation).
    /// </summary>
    public class ProductInformation : IProductInfo
    {
        private FeatureHostModule featureHostModule;

        /// <summary>
        /// Sets the module whose plug-ins answer.
        /// </summary>
        /// <param name="module">The worker plug-in module.</param>
        public void SetFeatureHostModule(FeatureHostModule module)
        {
            this.featureHostModule = module;
        }

        /// <summary>Gets the product type.</summary>
        /// <returns>The product type.</returns>
        public string GetProductType()
        {
            return this.GetProductInfo().GetProductType();
        }

        /// <summary>Gets the product code.</summary>
        /// <returns>The product code.</returns>
        public string GetProductCode()
        {
            return this.GetProductInfo().GetProductCode();
        }

        /// <summary>Gets the software version.</summary>
        /// <returns>The software version.</returns>
        public string GetSoftwareVersion()
        {
            return this.GetProductInfo().GetSoftwareVersion();
        }

        private IProductInfo GetProductInfo()
        {
            IProductInfo productInfo = this.featureHostModule == null ? null : this.featureHostModule.GetFeatures<IProductInfo>().FirstOrDefault();
            if (productInfo == null)
            {
                throw new ProductInfoException("No product information plug-in is available.", null);
            }

            return productInfo;
        }
    }
}
