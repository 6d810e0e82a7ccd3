namespace Nokia.CareSuite.ProductAdaptation
{
    /// <summary>
    /// Names the product adaptation an implementation works through.
    /// </summary>
    public interface IProductAdaptation
    {
        /// <summary>
        /// Gets the name of the product adaptation, e.g. "PAPI".
        /// </summary>
        string ProductAdaptation { get; }
    }
}
