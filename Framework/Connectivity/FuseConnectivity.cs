namespace Nokia.CareSuite.Connectivity
{
    using System;
    using System.Collections.Generic;
    using FuseLib;

    /// <summary>
    /// Access to the Fuse connection service: its endpoints and their changes.
    /// </summary>
    public interface IFuseConnectivity
    {
        /// <summary>
        /// Raised when the Fuse endpoints have changed.
        /// </summary>
        event EventHandler FuseConnectionsChanged;

        /// <summary>
        /// Gets the current Fuse endpoints.
        /// </summary>
        /// <returns>The endpoints.</returns>
        List<FuseConnectionInternal> GetFuseConnections();
    }

    /// <summary>
    /// Loads Fuse and passes on its endpoints.
    /// </summary>
    public class FuseConnectivity : IFuseConnectivity
    {
        private FuseEndpoints fuseEndpoints;
        private EventHandler fuseConnectionsChanged;

        /// <inheritdoc />
        public event EventHandler FuseConnectionsChanged
        {
            add
            {
                this.ThrowExceptionIfNotLoaded();
                this.fuseConnectionsChanged += value;
            }

            remove
            {
                this.fuseConnectionsChanged -= value;
            }
        }

        /// <summary>
        /// Loads Fuse. Must be called before the connectivities are initialized.
        /// </summary>
        public void LoadFuse()
        {
            FuseLoader fuseLoader = new FuseLoaderClass();
            this.fuseEndpoints = fuseLoader.CreateEndpoints();
            this.fuseEndpoints.EndpointsChanged += this.HandleEndpointsChanged;
        }

        /// <inheritdoc />
        public List<FuseConnectionInternal> GetFuseConnections()
        {
            this.ThrowExceptionIfNotLoaded();

            List<FuseConnectionInternal> connections = new List<FuseConnectionInternal>();
            foreach (FuseEndpoint endpoint in this.fuseEndpoints.GetEndpoints())
            {
                connections.Add(new FuseConnectionInternal(endpoint));
            }

            return connections;
        }

        private void HandleEndpointsChanged(object sender, EventArgs e)
        {
            EventHandler handler = this.fuseConnectionsChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        private void ThrowExceptionIfNotLoaded()
        {
            if (this.fuseEndpoints == null)
            {
                throw new InvalidOperationException("Fuse has not been loaded.");
            }
        }
    }

    /// <summary>
    /// One Fuse endpoint of a product.
    /// </summary>
    public class FuseConnectionInternal
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FuseConnectionInternal"/> class.
        /// </summary>
        /// <param name="endpoint">The Fuse endpoint.</param>
        public FuseConnectionInternal(FuseEndpoint endpoint)
        {
            this.InterfaceType = endpoint.InterfaceType;
            this.MediaType = endpoint.MediaType;
            this.PortId = endpoint.PortId;
            this.ProductId = endpoint.ProductId;
            this.ConnectionId = endpoint.ConnectionId;
            this.ProductType = endpoint.ProductType;
            this.ProductName = endpoint.ProductName;
        }

        /// <summary>Gets the driver interface type: NCCD, WP7 or WP8.</summary>
        public string InterfaceType { get; private set; }

        /// <summary>Gets the media, e.g. USB.</summary>
        public string MediaType { get; private set; }

        /// <summary>Gets the port of the endpoint, e.g. USB#1&amp;5.</summary>
        public string PortId { get; private set; }

        /// <summary>Gets the product id (PID); empty while Fuse has not read it.</summary>
        public string ProductId { get; private set; }

        /// <summary>Gets the Fuse connection id.</summary>
        public string ConnectionId { get; private set; }

        /// <summary>Gets the product type.</summary>
        public string ProductType { get; private set; }

        /// <summary>Gets the product name.</summary>
        public string ProductName { get; private set; }
    }
}
