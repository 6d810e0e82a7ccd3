// Stand-in for the outside product API (PAPI, a phone's COM library): opens the product on a
// connection, reads its detection information and writes software packages to it. The product is the stand-in phone
// (stubs/StandInPhone); a read fails with a COMException, as the COM library does, when that phone is
// not connected on the connection asked for.
namespace Nokia.ProductApi
{
    using Nokia.ProductApi.ProductInformation;

    /// <summary>
    /// The product API loaded from its installation folder.
    /// </summary>
    public sealed class ProductApiClass
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProductApiClass"/> class.
        /// </summary>
        /// <param name="installationPath">The folder the API is installed in (may be null).</param>
        public ProductApiClass(string installationPath)
        {
        }

        /// <summary>
        /// Gets the product on a connection.
        /// </summary>
        /// <param name="connectionId">The connection id.</param>
        /// <returns>The product.</returns>
        public IProduct GetProduct(string connectionId)
        {
            return new Product(connectionId);
        }
    }

    /// <summary>
    /// A product opened through the API.
    /// </summary>
    public interface IProduct
    {
        /// <summary>Gets the product information component.</summary>
        IProductInformation ProductInformation { get; }

        /// <summary>Gets the software update component.</summary>
        ISoftwareUpdate SoftwareUpdate { get; }
    }

    /// <summary>
    /// The software update component: writes a software package to the product.
    /// </summary>
    public interface ISoftwareUpdate
    {
        /// <summary>Writes the software package file to the product.</summary>
        void Flash(string packageFilePath);
    }

    /// <summary>
    /// The product on one connection.
    /// </summary>
    internal sealed class Product : IProduct, IProductInformation, IProductDetection, ISoftwareUpdate
    {
        private readonly string connectionId;

        internal Product(string connectionId)
        {
            this.connectionId = connectionId;
        }

        public IProductInformation ProductInformation
        {
            get { return this; }
        }

        public IProductDetection ProductDetection
        {
            get { return this; }
        }

        public IProductDetectionInformation ProductDetectionInformation
        {
            get { return new ProductDetectionInformation(this.connectionId); }
        }

        public ISoftwareUpdate SoftwareUpdate
        {
            get { return this; }
        }

        public void Flash(string packageFilePath)
        {
            // Fails, as the COM library does, when the product is not there.
            new ProductDetectionInformation(this.connectionId).ReadPhone();
            StandInPhone.Phone.Flash(packageFilePath);
        }
    }
}

namespace Nokia.ProductApi.ProductInformation
{
    using System;
    using System.Runtime.InteropServices;
    using StandInPhone;

    /// <summary>
    /// The product information component.
    /// </summary>
    public interface IProductInformation
    {
        /// <summary>Gets the product detection.</summary>
        IProductDetection ProductDetection { get; }
    }

    /// <summary>
    /// The product detection.
    /// </summary>
    public interface IProductDetection
    {
        /// <summary>Gets what the detection found.</summary>
        IProductDetectionInformation ProductDetectionInformation { get; }
    }

    /// <summary>
    /// What the detection found.
    /// </summary>
    public interface IProductDetectionInformation
    {
        /// <summary>Gets the product type.</summary>
        string Type { get; }
    }

    /// <summary>
    /// What the detection found, third version: product code and software version.
    /// </summary>
    public interface IProductDetectionInformation3 : IProductDetectionInformation
    {
        /// <summary>Gets the product code.</summary>
        string ProductCode { get; }

        /// <summary>Gets the software version as the product reports it.</summary>
        string SwVersion { get; }

        /// <summary>Gets the version part of the software version; ArgumentException when there is none.</summary>
        string SwVersionParsed { get; }
    }

    /// <summary>
    /// Reads the detection values of the stand-in phone.
    /// </summary>
    internal sealed class ProductDetectionInformation : IProductDetectionInformation3
    {
        /// <summary>The HRESULT the COM library returns for a product that is not there.</summary>
        private const int ProductNotConnected = unchecked((int)0x80040201);

        private readonly string connectionId;

        internal ProductDetectionInformation(string connectionId)
        {
            this.connectionId = connectionId;
        }

        public string Type
        {
            get { return this.ReadPhone().ProductType; }
        }

        public string ProductCode
        {
            get { return this.ReadPhone().ProductCode; }
        }

        public string SwVersion
        {
            get { return this.ReadPhone().SoftwareVersion; }
        }

        public string SwVersionParsed
        {
            get
            {
                string version = (this.SwVersion ?? string.Empty).Split('\n')[0].Trim();
                if (version.Length == 0)
                {
                    throw new ArgumentException("The product reports no software version.");
                }

                return version;
            }
        }

        internal PhoneDescription ReadPhone()
        {
            PhoneDescription phone = Phone.Read();
            if (phone == null || this.connectionId == null || phone.ConnectionId != this.connectionId)
            {
                throw new COMException("Product is not connected.", ProductNotConnected);
            }

            return phone;
        }
    }
}
