namespace Nokia.CareSuite.DataPackages
{
    using System.IO;

    /// <summary>
    /// Access to the data packages stored on this computer.
    /// </summary>
    public interface ILocalDataPackageAccess
    {
        /// <summary>
        /// Gets where a product's software package is kept in a data package folder:
        /// <c>&lt;folder&gt;\&lt;product type&gt;\&lt;product code&gt;.pkg</c>, whether or not it is there.
        /// </summary>
        /// <param name="dataPackagePath">The data package folder.</param>
        /// <param name="productType">The product type, e.g. RM-820.</param>
        /// <param name="productCode">The product code.</param>
        /// <returns>The path of the package file.</returns>
        string GetSoftwarePackageFilePath(string dataPackagePath, string productType, string productCode);
    }

    /// <summary>
    /// Access to the data packages stored on this computer.
    /// </summary>
    public class LocalDataPackageAccess : ILocalDataPackageAccess
    {
        /// <inheritdoc />
        public string GetSoftwarePackageFilePath(string dataPackagePath, string productType, string productCode)
        {
            return Path.Combine(Path.Combine(dataPackagePath, productType), productCode + ".pkg");
        }
    }
}
