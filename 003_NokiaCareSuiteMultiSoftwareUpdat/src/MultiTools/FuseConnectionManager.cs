using System;
using FuseLib;

namespace Nokia.CareSuite.MultiTools.FuseConnectionManager
{
    /// <summary>
    /// Opens the Fuse connection that a device library works on.
    /// </summary>
    public interface IFuseConnectionManager
    {
        /// <summary>
        /// Attaches a Fuse connection to the phone on a connection id.
        /// </summary>
        /// <param name="connectionId">The connection id.</param>
        /// <returns>The attached connection; the caller detaches it.</returns>
        DtlConnection Attach(string connectionId);
    }

    /// <summary>
    /// Opens the Fuse connections that the device libraries work on, one per phone and job.
    /// </summary>
    public class FuseConnectionManager : IFuseConnectionManager
    {
        private readonly FuseLoader fuseLoader = new FuseLoaderClass();
        private readonly IConnectionServices connectionServices;

        /// <summary>
        /// Initializes a new instance of the <see cref="FuseConnectionManager"/> class.
        /// </summary>
        public FuseConnectionManager()
        {
            this.connectionServices = this.fuseLoader.CreateConnectionServices();
        }

        /// <inheritdoc />
        public DtlConnection Attach(string connectionId)
        {
            DtlConnection connection = this.fuseLoader.CreateDtlConnection();
            connection.Attach(this.connectionServices.GetConnectionIdentifier(connectionId));
            return connection;
        }
    }
}
