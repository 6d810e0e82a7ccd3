// Stand-in for FuseLib, the COM interop library of the phone connection service (Fuse). It has
// only the members the suite calls, and reports the one stand-in phone (stubs/StandInPhone) as
// its endpoint; there is no phone when STANDIN_PHONE is unset or its file is missing.
namespace FuseLib
{
    using System;
    using StandInPhone;

    /// <summary>
    /// The Fuse loader: the entry object that creates the other Fuse objects.
    /// </summary>
    public interface FuseLoader
    {
        DtlConnection CreateDtlConnection();

        IConnectionServices CreateConnectionServices();

        FuseEndpoints CreateEndpoints();
    }

    /// <summary>
    /// A link to the test (DTL) service of a phone endpoint.
    /// </summary>
    public interface DtlConnection
    {
        void Attach(ConnectionIdentifier connectionIdentifier);

        void Detach();
    }

    /// <summary>
    /// Turns connection ids into the identifiers the other Fuse objects take.
    /// </summary>
    public interface IConnectionServices
    {
        ConnectionIdentifier GetConnectionIdentifier(string connectionId);
    }

    /// <summary>
    /// The endpoints Fuse sees, and a notification when they change.
    /// </summary>
    public interface FuseEndpoints
    {
        event EventHandler EndpointsChanged;

        FuseEndpoint[] GetEndpoints();
    }

    /// <summary>
    /// Identifies one Fuse connection.
    /// </summary>
    public sealed class ConnectionIdentifier
    {
        public ConnectionIdentifier(string connectionId)
        {
            this.ConnectionId = connectionId;
        }

        public string ConnectionId { get; private set; }
    }

    /// <summary>
    /// One endpoint (interface) of a connected phone.
    /// </summary>
    public sealed class FuseEndpoint
    {
        /// <summary>Gets or sets the kind of driver interface: NCCD, WP7 or WP8.</summary>
        public string InterfaceType { get; set; }

        public string MediaType { get; set; }

        public string PortId { get; set; }

        public string ProductId { get; set; }

        public string ConnectionId { get; set; }

        public string ProductType { get; set; }

        public string ProductName { get; set; }
    }

    /// <summary>
    /// The Fuse loader coclass.
    /// </summary>
    public class FuseLoaderClass : FuseLoader
    {
        public DtlConnection CreateDtlConnection()
        {
            return new StandInDtlConnection();
        }

        public IConnectionServices CreateConnectionServices()
        {
            return new StandInConnectionServices();
        }

        public FuseEndpoints CreateEndpoints()
        {
            return new StandInEndpoints();
        }

        private sealed class StandInDtlConnection : DtlConnection
        {
            public void Attach(ConnectionIdentifier connectionIdentifier)
            {
                PhoneDescription phone = Phone.Read();
                if (connectionIdentifier == null || phone == null || phone.ConnectionId != connectionIdentifier.ConnectionId)
                {
                    throw new InvalidOperationException("No endpoint with this connection id.");
                }
            }

            public void Detach()
            {
            }
        }

        private sealed class StandInConnectionServices : IConnectionServices
        {
            public ConnectionIdentifier GetConnectionIdentifier(string connectionId)
            {
                return new ConnectionIdentifier(connectionId);
            }
        }

        private sealed class StandInEndpoints : FuseEndpoints
        {
            private readonly object syncRoot = new object();
            private EventHandler endpointsChanged;
            private PhoneWatcher watcher;

            public event EventHandler EndpointsChanged
            {
                add
                {
                    lock (this.syncRoot)
                    {
                        if (this.watcher == null)
                        {
                            this.watcher = new PhoneWatcher();
                            this.watcher.Changed += this.HandlePhoneChanged;
                        }

                        this.endpointsChanged += value;
                    }
                }

                remove
                {
                    lock (this.syncRoot)
                    {
                        this.endpointsChanged -= value;
                        if (this.endpointsChanged == null && this.watcher != null)
                        {
                            this.watcher.Dispose();
                            this.watcher = null;
                        }
                    }
                }
            }

            public FuseEndpoint[] GetEndpoints()
            {
                PhoneDescription phone = Phone.Read();
                if (phone == null)
                {
                    return new FuseEndpoint[0];
                }

                return new[]
                {
                    new FuseEndpoint
                    {
                        InterfaceType = phone.Family,
                        MediaType = phone.Media,
                        PortId = phone.Port,
                        ProductId = phone.ProductId,
                        ConnectionId = phone.ConnectionId,
                        ProductType = phone.ProductType,
                        ProductName = phone.ProductName,
                    },
                };
            }

            private void HandlePhoneChanged(object sender, EventArgs e)
            {
                EventHandler handler = this.endpointsChanged;
                if (handler != null)
                {
                    handler(this, EventArgs.Empty);
                }
            }
        }
    }
}
