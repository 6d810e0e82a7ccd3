namespace Nokia.CareSuite.Connectivity
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// A product connection made of the Fuse endpoints on one port.
    /// </summary>
    public class FuseConnection : IConnection
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FuseConnection"/> class.
        /// </summary>
        /// <param name="portId">The port of the product.</param>
        public FuseConnection(string portId)
        {
            this.PortId = portId;
            this.FuseConnectionInternalList = new List<FuseConnectionInternal>();
        }

        /// <summary>
        /// Gets the Fuse endpoints of the product.
        /// </summary>
        public List<FuseConnectionInternal> FuseConnectionInternalList { get; private set; }

        /// <inheritdoc />
        public string PortId { get; private set; }

        /// <inheritdoc />
        public string ConnectionId { get; private set; }

        /// <inheritdoc />
        public string MediaType { get; private set; }

        /// <inheritdoc />
        public bool ProductConnected { get; private set; }

        /// <inheritdoc />
        public bool ProductIdentified { get; private set; }

        /// <inheritdoc />
        public string ProductType { get; private set; }

        /// <inheritdoc />
        public string ProductName { get; private set; }

        /// <summary>
        /// Takes the current endpoints of the product.
        /// </summary>
        /// <param name="fuseConnections">The endpoints on this port.</param>
        /// <returns>True when anything the connection reports has changed.</returns>
        internal bool Update(List<FuseConnectionInternal> fuseConnections)
        {
            FuseConnectionInternal first = fuseConnections.FirstOrDefault();
            string connectionId = first != null ? first.ConnectionId : null;
            string mediaType = first != null ? first.MediaType : null;
            string productType = fuseConnections.Select(c => c.ProductType).FirstOrDefault(t => !string.IsNullOrEmpty(t));
            string productName = fuseConnections.Select(c => c.ProductName).FirstOrDefault(n => !string.IsNullOrEmpty(n));
            bool productConnected = first != null;
            bool productIdentified = productConnected && !string.IsNullOrEmpty(productType);

            bool changed = connectionId != this.ConnectionId || mediaType != this.MediaType || productType != this.ProductType ||
                productName != this.ProductName || productConnected != this.ProductConnected || productIdentified != this.ProductIdentified ||
                !fuseConnections.Select(c => c.PortId + "|" + c.ProductId + "|" + c.ConnectionId).SequenceEqual(
                    this.FuseConnectionInternalList.Select(c => c.PortId + "|" + c.ProductId + "|" + c.ConnectionId));

            this.ConnectionId = connectionId;
            this.MediaType = mediaType;
            this.ProductType = productType;
            this.ProductName = productName;
            this.ProductConnected = productConnected;
            this.ProductIdentified = productIdentified;
            this.FuseConnectionInternalList = fuseConnections;
            return changed;
        }
    }

    /// <summary>
    /// A Windows Phone 8 product connection.
    /// </summary>
    public class Wp8ConnectionInternal : FuseConnection
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Wp8ConnectionInternal"/> class.
        /// </summary>
        /// <param name="portId">The port of the product.</param>
        public Wp8ConnectionInternal(string portId)
            : base(portId)
        {
        }
    }

    /// <summary>
    /// Turns the Fuse endpoints its filter accepts into connections, one per port, and reports
    /// connections as they come, change and go.
    /// </summary>
    public abstract class FuseConnectivityBase : IConnectivity
    {
        private readonly object syncRoot = new object();
        private readonly IFuseConnectivity fuseConnectivity;
        private readonly List<FuseConnection> connections = new List<FuseConnection>();
        private bool initialized;

        /// <summary>
        /// Initializes a new instance of the <see cref="FuseConnectivityBase"/> class.
        /// </summary>
        /// <param name="fuseConnectivity">The loaded Fuse.</param>
        protected FuseConnectivityBase(IFuseConnectivity fuseConnectivity)
        {
            if (fuseConnectivity == null)
            {
                throw new ArgumentNullException("fuseConnectivity");
            }

            this.fuseConnectivity = fuseConnectivity;
        }

        /// <inheritdoc />
        public event EventHandler<ConnectionEventArgs> ConnectionAdded;

        /// <inheritdoc />
        public event EventHandler<ConnectionEventArgs> ConnectionRemoved;

        /// <inheritdoc />
        public event EventHandler<ConnectionEventArgs> ConnectionUpdated;

        /// <summary>
        /// Starts following the Fuse endpoints.
        /// </summary>
        public void Initialize()
        {
            if (this.initialized)
            {
                return;
            }

            this.initialized = true;
            this.fuseConnectivity.FuseConnectionsChanged += this.HandleFuseConnectionsChanged;
            this.Synchronize(null);
        }

        /// <inheritdoc />
        public IEnumerable<IConnection> GetAllConnections()
        {
            lock (this.syncRoot)
            {
                return this.connections.Cast<IConnection>().ToList();
            }
        }

        /// <inheritdoc />
        public void RefreshConnection(IConnection connection)
        {
            this.Synchronize(connection as FuseConnection);
        }

        /// <summary>
        /// Stops following the Fuse endpoints.
        /// </summary>
        public void Dispose()
        {
            if (this.initialized)
            {
                this.fuseConnectivity.FuseConnectionsChanged -= this.HandleFuseConnectionsChanged;
                this.initialized = false;
            }
        }

        /// <summary>
        /// Tells whether the filter accepts an endpoint.
        /// </summary>
        /// <param name="fuseConnection">The endpoint.</param>
        /// <returns>True when accepted.</returns>
        protected abstract bool Accepts(FuseConnectionInternal fuseConnection);

        /// <summary>
        /// Creates the connection for a port.
        /// </summary>
        /// <param name="portId">The port.</param>
        /// <returns>The connection.</returns>
        protected virtual FuseConnection CreateConnection(string portId)
        {
            return new FuseConnection(portId);
        }

        private static string GetProductPort(string endpointPortId)
        {
            // The endpoints of one product share the port up to the interface number ("USB#1&5").
            int separator = (endpointPortId ?? string.Empty).IndexOf('&');
            return separator < 0 ? endpointPortId : endpointPortId.Substring(0, separator);
        }

        private void HandleFuseConnectionsChanged(object sender, EventArgs e)
        {
            this.Synchronize(null);
        }

        private void Synchronize(FuseConnection refreshed)
        {
            List<EventHandler<ConnectionEventArgs>> handlers = new List<EventHandler<ConnectionEventArgs>>();
            List<FuseConnection> subjects = new List<FuseConnection>();

            lock (this.syncRoot)
            {
                Dictionary<string, List<FuseConnectionInternal>> ports = this.fuseConnectivity.GetFuseConnections()
                    .Where(this.Accepts)
                    .GroupBy(c => GetProductPort(c.PortId))
                    .ToDictionary(g => g.Key, g => g.ToList());

                foreach (FuseConnection connection in this.connections.ToList())
                {
                    List<FuseConnectionInternal> endpoints;
                    if (!ports.TryGetValue(connection.PortId, out endpoints))
                    {
                        this.connections.Remove(connection);
                        connection.Update(new List<FuseConnectionInternal>());
                        handlers.Add(this.ConnectionRemoved);
                        subjects.Add(connection);
                    }
                    else if (connection.Update(endpoints) || connection == refreshed)
                    {
                        handlers.Add(this.ConnectionUpdated);
                        subjects.Add(connection);
                    }

                    ports.Remove(connection.PortId);
                }

                foreach (KeyValuePair<string, List<FuseConnectionInternal>> port in ports)
                {
                    FuseConnection connection = this.CreateConnection(port.Key);
                    connection.Update(port.Value);
                    this.connections.Add(connection);
                    handlers.Add(this.ConnectionAdded);
                    subjects.Add(connection);
                }
            }

            for (int index = 0; index < handlers.Count; index++)
            {
                if (handlers[index] != null)
                {
                    handlers[index](this, new ConnectionEventArgs(subjects[index]));
                }
            }
        }
    }

    /// <summary>
    /// The NCCD connections.
    /// </summary>
    public class NccdConnectivity : FuseConnectivityBase
    {
        private readonly INccdConnectivityFilter filter;

        /// <summary>
        /// Initializes a new instance of the <see cref="NccdConnectivity"/> class.
        /// </summary>
        /// <param name="fuseConnectivity">The loaded Fuse.</param>
        /// <param name="filter">Selects the NCCD endpoints.</param>
        public NccdConnectivity(IFuseConnectivity fuseConnectivity, INccdConnectivityFilter filter)
            : base(fuseConnectivity)
        {
            this.filter = filter;
        }

        /// <inheritdoc />
        protected override bool Accepts(FuseConnectionInternal fuseConnection)
        {
            return this.filter.Accepts(fuseConnection);
        }
    }

    /// <summary>
    /// The Windows Phone 7 connections.
    /// </summary>
    public class Wp7Connectivity : FuseConnectivityBase
    {
        private readonly IWp7ConnectivityFilter filter;

        /// <summary>
        /// Initializes a new instance of the <see cref="Wp7Connectivity"/> class.
        /// </summary>
        /// <param name="fuseConnectivity">The loaded Fuse.</param>
        /// <param name="filter">Selects the Windows Phone 7 endpoints.</param>
        public Wp7Connectivity(IFuseConnectivity fuseConnectivity, IWp7ConnectivityFilter filter)
            : base(fuseConnectivity)
        {
            this.filter = filter;
        }

        /// <inheritdoc />
        protected override bool Accepts(FuseConnectionInternal fuseConnection)
        {
            return this.filter.Accepts(fuseConnection);
        }
    }

    /// <summary>
    /// The Windows Phone 8 connections.
    /// </summary>
    public class Wp8Connectivity : FuseConnectivityBase
    {
        private readonly IWp8ConnectivityFilter filter;

        /// <summary>
        /// Initializes a new instance of the <see cref="Wp8Connectivity"/> class.
        /// </summary>
        /// <param name="fuseConnectivity">The loaded Fuse.</param>
        /// <param name="filter">Selects the Windows Phone 8 endpoints.</param>
        public Wp8Connectivity(IFuseConnectivity fuseConnectivity, IWp8ConnectivityFilter filter)
            : base(fuseConnectivity)
        {
            this.filter = filter;
        }

        /// <inheritdoc />
        protected override bool Accepts(FuseConnectionInternal fuseConnection)
        {
            return this.filter.Accepts(fuseConnection);
        }

        /// <inheritdoc />
        protected override FuseConnection CreateConnection(string portId)
        {
            return new Wp8ConnectionInternal(portId);
        }
    }
}
