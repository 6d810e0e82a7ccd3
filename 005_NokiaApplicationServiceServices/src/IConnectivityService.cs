/*
 * Defines event arguments for a device being connected or removed, and a remotable sink that
 * routes untyped EventArgs to typed abstract handlers. FireNotifyCallback and
 * FireNotifyRemovalCallback have the EventHandler signature, so they can be subscribed to
 * IConnectionNotifier's Notify and NotifyRemoval events. Each one narrows the argument and calls
 * the matching handler that a subclass implements.
 */
using System;

namespace Nokia.ApplicationService.Services
{
    /// <summary>
    /// The fields are set only in the constructor and exposed through read-only properties, so an
    /// instance does not change after creation.
    /// </summary>
    public class DeviceConnectedEventArgs : EventArgs
    {
        private int clientId;
        private string vendorId;
        private string phoneId;
        private string typeDesignator;
        private int supportType;

        public DeviceConnectedEventArgs( int clientId, string vendorId, string phoneId, string typeDesignator, int supportType )
        {
            this.clientId = clientId;
            this.vendorId = vendorId;
            this.phoneId = phoneId;
            this.typeDesignator = typeDesignator;
            this.supportType = supportType;
        }

        public int ClientId { get { return this.clientId; } }
        public string VendorId { get { return this.vendorId; } }
        public string PhoneId { get { return this.phoneId; } }
        public string TypeDesignator { get { return this.typeDesignator; } }
        public int SupportType { get { return this.supportType; } }
    }

    public class DeviceRemovedEventArgs : EventArgs
    {
        private string deviceId;
        private int clientId;

        public DeviceRemovedEventArgs( int clientId, string deviceId )
        {
            this.clientId = clientId;
            this.deviceId = deviceId;
        }

        public string DeviceId { get { return this.deviceId; } }
        public int ClientId { get { return this.clientId; } }
    }

    /// <summary>
    /// Because it derives from MarshalByRefObject, a subclass instance passed over .NET Remoting is
    /// called by reference across application domains instead of being copied.
    /// </summary>
    public abstract class NotifyCallbackSink : MarshalByRefObject
    {
        protected abstract void OnNotifyCallback( object sender, DeviceConnectedEventArgs e );
        protected abstract void OnNotifyRemoval( object sender, DeviceRemovedEventArgs e );


        public void FireNotifyCallback( object sender, EventArgs e )
        {
        // If the argument is null or of any other EventArgs type, the handler is skipped without
        // an error.
        DeviceConnectedEventArgs ne = e as DeviceConnectedEventArgs;

            if( ne != null )
            {
                this.OnNotifyCallback( sender, ne );
            }
        }

        public void FireNotifyRemovalCallback( object sender, EventArgs e )
        {
        // Same filtering as FireNotifyCallback, but only DeviceRemovedEventArgs reaches
        // OnNotifyRemoval.
        DeviceRemovedEventArgs ne = e as DeviceRemovedEventArgs;

            if( ne != null )
            {
                this.OnNotifyRemoval( sender, ne );
            }
        }
    }

    public interface IConnectionNotifier
    {
        event EventHandler Notify;

        event EventHandler NotifyRemoval;

        int RegisterClient( int connectionId );
    }

    public interface IConnectivityService
    {
        int RegisterClient(int id);
    }

}
