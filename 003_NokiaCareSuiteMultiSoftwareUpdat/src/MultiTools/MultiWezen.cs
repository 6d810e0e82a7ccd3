using System;
using FuseLib;
using Nokia.CareSuite.MultiTools.FuseConnectionManager;
using Nokia.Wezen;

namespace Nokia.CareSuite.MultiTools.Wezen
{
    /// <summary>
    /// The Wezen device framework for several phones at once: each call names the phone's connection.
    /// </summary>
    public interface IMultiWezen
    {
        /// <summary>
        /// Reads the product code of the phone on a connection.
        /// </summary>
        /// <param name="connectionId">The connection id.</param>
        /// <returns>The product code.</returns>
        string ReadProductCode(string connectionId);

        /// <summary>
        /// Reads the software version of the phone on a connection.
        /// </summary>
        /// <param name="connectionId">The connection id.</param>
        /// <returns>The software version.</returns>
        string ReadSoftwareVersion(string connectionId);

        /// <summary>
        /// Writes a software package to the phone on a connection.
        /// </summary>
        /// <param name="connectionId">The connection id.</param>
        /// <param name="packageFilePath">The software package file.</param>
        void Flash(string connectionId, string packageFilePath);
    }

    /// <summary>
    /// The Wezen device framework for several phones at once, over their Fuse connections.
    /// </summary>
    public class MultiWezen : IMultiWezen
    {
        private readonly IFuseConnectionManager fuseConnectionManager;

        /// <summary>
        /// Initializes a new instance of the <see cref="MultiWezen"/> class.
        /// </summary>
        /// <param name="fuseConnectionManager">Opens the phones' Fuse connections.</param>
        public MultiWezen(IFuseConnectionManager fuseConnectionManager)
        {
            this.fuseConnectionManager = fuseConnectionManager;
        }

        /// <inheritdoc />
        public string ReadProductCode(string connectionId)
        {
            return new WezenProduct(connectionId).ProductCode;
        }

        /// <inheritdoc />
        public string ReadSoftwareVersion(string connectionId)
        {
            return new WezenProduct(connectionId).SoftwareVersion;
        }

        /// <inheritdoc />
        public void Flash(string connectionId, string packageFilePath)
        {
            DtlConnection fuseConnection = this.fuseConnectionManager.Attach(connectionId);
            try
            {
                new WezenProduct(connectionId).Flash(packageFilePath);
            }
            finally
            {
                fuseConnection.Detach();
            }
        }
    }
}
