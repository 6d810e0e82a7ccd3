using System;
using FuseLib;
using Nokia.CareSuite.MultiTools.FuseConnectionManager;
using Nokia.Murzim;

namespace Nokia.CareSuite.MultiTools.Murzim
{
    /// <summary>
    /// The Murzim device framework for several phones at once, over their Fuse connections: each
    /// call names the phone's connection.
    /// </summary>
    public class MultiMurzim
    {
        private readonly IFuseConnectionManager fuseConnectionManager;

        /// <summary>
        /// Initializes a new instance of the <see cref="MultiMurzim"/> class.
        /// </summary>
        /// <param name="fuseConnectionManager">Opens the phones' Fuse connections.</param>
        public MultiMurzim(IFuseConnectionManager fuseConnectionManager)
        {
            this.fuseConnectionManager = fuseConnectionManager;
        }

        /// <summary>
        /// Reads the product code of the phone on a connection.
        /// </summary>
        /// <param name="connectionId">The connection id.</param>
        /// <returns>The product code.</returns>
        public string ReadProductCode(string connectionId)
        {
            return new MurzimProduct(connectionId).ProductCode;
        }

        /// <summary>
        /// Reads the software version of the phone on a connection.
        /// </summary>
        /// <param name="connectionId">The connection id.</param>
        /// <returns>The software version.</returns>
        public string ReadSoftwareVersion(string connectionId)
        {
            return new MurzimProduct(connectionId).SoftwareVersion;
        }

        /// <summary>
        /// Writes a software package to the phone on a connection.
        /// </summary>
        /// <param name="connectionId">The connection id.</param>
        /// <param name="packageFilePath">The software package file.</param>
        public void Flash(string connectionId, string packageFilePath)
        {
            DtlConnection fuseConnection = this.fuseConnectionManager.Attach(connectionId);
            try
            {
                new MurzimProduct(connectionId).Flash(packageFilePath);
            }
            finally
            {
                fuseConnection.Detach();
            }
        }
    }
}
