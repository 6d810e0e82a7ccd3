/*
 * Adds the calls that scan, force-open or close the selected product.
 */
namespace Nokia.CareSuite.ProductSelection
{
    public interface ISelectedProductControl : ISelectedProduct
    {
        void ScanProduct();
        void OpenProduct ( string productType, string productName );
        void CloseProduct ();
    }
}
