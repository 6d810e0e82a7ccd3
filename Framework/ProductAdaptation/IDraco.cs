namespace Nokia.CareSuite.ProductAdaptation
{
    using System;
    using Nokia.Draco.Connectivity;

    /// <summary>
    /// The Draco adaptation: a Draco connection to the product on the selected connection.
    /// </summary>
    [CLSCompliant(false)]
    public interface IDraco
    {
        /// <summary>
        /// Gets a value indicating whether a product is connected and identified.
        /// </summary>
        bool IsReady { get; }

        /// <summary>
        /// Gets a Draco connection to the product on the selected connection.
        /// </summary>
        /// <returns>The connection.</returns>
        IDracoConnection GetConnection();
    }
}
