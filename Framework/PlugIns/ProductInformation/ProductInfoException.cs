namespace Nokia.CareSuite.PlugIns.ProductInformation
{
    using System;

    /// <summary>
    /// The exception thrown when the product information cannot be read.
    /// </summary>
    [Serializable]
    public class ProductInfoException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProductInfoException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The exception that caused it.</param>
        public ProductInfoException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
