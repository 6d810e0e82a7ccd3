namespace Nokia.CareSuite.ProductAdaptation
{
    using System;
    using Nokia.ProductApi;

    /// <summary>
    /// The product API adaptation: the product on the selected connection.
    /// </summary>
    [CLSCompliant(false)]
    public interface IPapi
    {
        /// <summary>
        /// Gets the product on the selected connection.
        /// </summary>
        /// <returns>The product API's product.</returns>
        IProduct GetProduct();
    }
}
