namespace Nokia.CareSuite.PlugIns.ProductInformation
{
    /// <summary>
    /// Reads the identity of the connected product.
    /// </summary>
    public interface IProductInfo
    {
        /// <summary>
        /// Gets the product type.
        /// </summary>
        /// <returns>The product type, e.g. RM-820.</returns>
        string GetProductType();

        /// <summary>
        /// Gets the product code.
        /// </summary>
        /// <returns>The product code.</returns>
        string GetProductCode();

        /// <summary>
        /// Gets the software version.
        /// </summary>
        /// <returns>The software version.</returns>
        string GetSoftwareVersion();
    }
}
