using System;
using FuseLib;
using Nokia.CareSuite.Applications.ApplicationLauncher.Application;
using Nokia.CareSuite.Diagnostics;
using Nokia.CareSuite.MultiTools.FuseConnectionManager;
using Nokia.ProductApi;
using Nokia.ProductApi.ProductInformation;

namespace Nokia.CareSuite.MultiTools.Papi
{
    /// <summary>
    /// The product API (PAPI) for several phones at once: each call names the phone's connection.
    /// </summary>
    public class MultiPapi : IDisposable
    {
        private readonly IFuseConnectionManager fuseConnectionManager;
        private string papiPath;
        private ProductApiClass productApi;

        /// <summary>
        /// Initializes a new instance of the <see cref="MultiPapi"/> class.
        /// </summary>
        /// <param name="fuseConnectionManager">Opens the phones' Fuse connections.</param>
        public MultiPapi(IFuseConnectionManager fuseConnectionManager)
        {
            this.fuseConnectionManager = fuseConnectionManager;
        }

        /// <summary>
        /// Reads the folder the product API is installed in from the registry (HKCU, else HKLM).
        /// </summary>
        /// <param name="registryKey">The key, without its hive.</param>
        /// <param name="registryValue">The value name.</param>
        public void SetPapiPath(string registryKey, string registryValue)
        {
            this.papiPath = new SystemHelper().GetRegistryValue(registryKey, registryValue);
        }

        /// <summary>
        /// Loads the product API.
        /// </summary>
        public void Initialize()
        {
            Tracer<MultiPapi>.WriteInformation("Loading the product API from '{0}'.", this.papiPath);
            this.productApi = new ProductApiClass(this.papiPath);
        }

        /// <summary>
        /// Reads the product code of the phone on a connection.
        /// </summary>
        /// <param name="connectionId">The connection id.</param>
        /// <returns>The product code.</returns>
        public string ReadProductCode(string connectionId)
        {
            return this.GetDetectionInformation(connectionId).ProductCode;
        }

        /// <summary>
        /// Reads the software version of the phone on a connection.
        /// </summary>
        /// <param name="connectionId">The connection id.</param>
        /// <returns>The software version.</returns>
        public string ReadSoftwareVersion(string connectionId)
        {
            return this.GetDetectionInformation(connectionId).SwVersionParsed;
        }

        /// <summary>
        /// Writes a software package to the phone on a connection, over its Fuse connection.
        /// </summary>
        /// <param name="connectionId">The connection id.</param>
        /// <param name="packageFilePath">The software package file.</param>
        public void Flash(string connectionId, string packageFilePath)
        {
            DtlConnection fuseConnection = this.fuseConnectionManager.Attach(connectionId);
            try
            {
                this.GetProduct(connectionId).SoftwareUpdate.Flash(packageFilePath);
            }
            finally
            {
                fuseConnection.Detach();
            }
        }

        /// <summary>
        /// Unloads the product API.
        /// </summary>
        public void Dispose()
        {
            this.productApi = null;
        }

        private IProduct GetProduct(string connectionId)
        {
            if (this.productApi == null)
            {
                throw new InvalidOperationException("The product API is not loaded.");
            }

            return this.productApi.GetProduct(connectionId);
        }

        private IProductDetectionInformation3 GetDetectionInformation(string connectionId)
        {
            return (IProductDetectionInformation3)this.GetProduct(connectionId).ProductInformation.ProductDetection.ProductDetectionInformation;
        }
    }
}
