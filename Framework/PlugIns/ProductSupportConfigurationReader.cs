namespace Nokia.CareSuite.PlugIns.ProductSupportConfigurationReader
{
    /// <summary>
    /// Reads which products and features the application supports.
    /// </summary>
    public class ProductSupportConfigurationReader
    {
    }
}
