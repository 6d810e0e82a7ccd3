// Stand-in for the Wezen device framework (Nokia.Wezen), the device library of Windows Phone 7 phones: the
// product on a Fuse connection, its product code and software version, and writing a software
// package to it. The product is the stand-in phone (stubs/StandInPhone); every call fails with an
// InvalidOperationException when that phone is not connected on the connection given.
namespace Nokia.Wezen
{
    using System;
    using StandInPhone;

    /// <summary>
    /// The product on one connection.
    /// </summary>
    public sealed class WezenProduct
    {
        private readonly string connectionId;

        /// <summary>
        /// Initializes a new instance of the <see cref="WezenProduct"/> class.
        /// </summary>
        /// <param name="connectionId">The connection id of the product.</param>
        public WezenProduct(string connectionId)
        {
            this.connectionId = connectionId;
        }

        /// <summary>Gets the product code.</summary>
        public string ProductCode
        {
            get { return this.ReadPhone().ProductCode; }
        }

        /// <summary>Gets the software version.</summary>
        public string SoftwareVersion
        {
            get { return this.ReadPhone().SoftwareVersion; }
        }

        /// <summary>Writes a software package file to the product.</summary>
        public void Flash(string packageFilePath)
        {
            this.ReadPhone();
            Phone.Flash(packageFilePath);
        }

        private PhoneDescription ReadPhone()
        {
            PhoneDescription phone = Phone.Read();
            if (phone == null || phone.ConnectionId != this.connectionId)
            {
                throw new InvalidOperationException("No product on connection '" + this.connectionId + "'.");
            }

            return phone;
        }
    }
}
