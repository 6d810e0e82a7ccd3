using Nokia.CareSuite.Connectivity;

namespace Nokia.CareSuite.MultiTools.Primitives
{
    /// <summary>
    /// A product adaptation: the device library that works with the phones it supports.
    /// </summary>
    public interface IProductAdaptation : Nokia.CareSuite.ProductAdaptation.IProductAdaptation
    {
        /// <summary>
        /// Tells whether the adaptation supports the phone on a connection.
        /// </summary>
        /// <param name="connection">The connection.</param>
        /// <returns>True when supported.</returns>
        bool IsSupported(IConnection connection);
    }
}
