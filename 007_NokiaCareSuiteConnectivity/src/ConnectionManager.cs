/*
 * Combines several connectivities behind one manager, so clients see all connections and
 * connection events without knowing which connectivity produced them. Initialize takes the
 * connectivities once, subscribes to each one's added, removed and updated events and keeps each
 * one in a list. GetAllConnections and RefreshConnection then go through that list in order, and
 * events from any connectivity are raised again with the manager as sender. Calls fail until
 * Initialize has succeeded, and again after Dispose, which unsubscribes from every held
 * connectivity and disposes it.
 */
namespace Nokia.CareSuite.Connectivity
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using Nokia.CareSuite.Connectivity.Properties;
    using Nokia.RD.PlugIn.Attributes;

    /// <summary>
    /// Provides a means for clients to manage connections without knowing which connectivity created them.
    /// </summary>
    [PlugIn]
    public class ConnectionManager : IConnectionManager, IDisposable
    {
        /// <summary>
        /// Each connectivity is held at most once, and the manager owns it: Dispose detaches from
        /// it, disposes it and clears the list.
        /// </summary>
        private readonly Collection<IConnectivity> connectivityCollection;
        private bool disposed;
        /// <summary>
        /// Set only at the end of a successful Initialize, so a call that throws can be made again.
        /// </summary>
        private bool initialized;

        /// <summary>
        /// Initializes a new instance of the ConnectionManager class.
        /// </summary>
        public ConnectionManager()
        {
            this.connectivityCollection = new Collection<IConnectivity>();
        }

        /// <summary>
        /// Raised when a new connection has been found.
        /// </summary>
        public event EventHandler<ConnectionEventArgs> ConnectionAdded;

        /// <summary>
        /// Raised when a connection has been lost.
        /// </summary>
        public event EventHandler<ConnectionEventArgs> ConnectionRemoved;

        /// <summary>
        /// Raised when the connection state has changed.
        /// </summary>
        public event EventHandler<ConnectionEventArgs> ConnectionUpdated;

        /// <summary>
        /// Initializes the ConnectionManager.
        /// </summary>
        /// <param name="connectivities">The connectivity collection that will be managed.</param>
        public void Initialize(IEnumerable<IConnectivity> connectivities)
        {
            this.ThrowExceptionIfObjectDisposed();

            if (this.initialized)
            {
                throw new InvalidOperationException(Resources.InvalidOperationException_ConnectionManagerAlreadyInitialized);
            }

            if (connectivities == null)
            {
                throw new ArgumentNullException("connectivities");
            }

            // Duplicates are skipped by Contains, so a sequence {A, B, A} stores two entries and
            // subscribes to A once, and A's events are not raised twice.
            foreach (IConnectivity connectivity in connectivities)
            {
                if (!this.connectivityCollection.Contains(connectivity))
                {
                    this.AttachToConnectivityEvents(connectivity);

                    this.connectivityCollection.Add(connectivity);
                }
            }

            // This check runs after the loop, so an empty sequence throws and leaves the manager
            // uninitialized. If the enumeration itself throws partway, the connectivities already
            // added stay subscribed, and a retry skips them through the Contains check.
            if (this.connectivityCollection.Count == 0)
            {
                throw new ArgumentException(Resources.ArgumentException_ConnectivityCollectionCannotBeEmpty, "connectivities");
            }

            this.initialized = true;
        }

        /// <summary>
        /// Gets all the connections.
        /// </summary>
        /// <returns>The connection collection.</returns>
        public ReadOnlyCollection<IConnection> GetAllConnections()
        {
            this.ThrowExceptionIfObjectDisposed();
            this.ThrowExceptionIfObjectNotInitialized();

            List<IConnection> connections = new List<IConnection>();

            foreach (IConnectivity connectivity in this.connectivityCollection)
            {
                // Connections are concatenated in list order with no removal of duplicates; each
                // call builds a new list.
                connections.AddRange(connectivity.GetAllConnections());
            }

            // The result is a snapshot: connections found or lost afterwards are not reflected in
            // it.
            return connections.AsReadOnly();
        }

        /// <summary>
        /// If the connection is invalid, asks it to check connection again.
        /// </summary>
        /// <param name="connection">The connection to refresh.</param>
        public void RefreshConnection(IConnection connection)
        {
            this.ThrowExceptionIfObjectDisposed();
            this.ThrowExceptionIfObjectNotInitialized();

            foreach (IConnectivity connectivity in this.connectivityCollection)
            {
                // The manager does not record which connectivity created a connection, so every
                // connectivity receives the same connection. Null is not checked here.
                connectivity.RefreshConnection(connection);
            }
        }

        /// <summary>
        /// Cleans the resources.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Cleans the resources managed by this instance.
        /// </summary>
        /// <param name="disposing">True if this method is called by Dispose().</param>
        protected virtual void Dispose(bool disposing)
        {
            // A second Dispose call skips the cleanup, so connectivities are not disposed twice.
            if (!this.disposed)
            {
                if (disposing)
                {
                    foreach (IConnectivity connectivity in this.connectivityCollection)
                    {
                        // Detaching before disposing means events a connectivity raises while it
                        // is being disposed no longer reach the manager's subscribers.
                        this.DetachFromConnectivityEvents(connectivity);

                        connectivity.Dispose();
                    }

                    this.connectivityCollection.Clear();
                }
            }

            // Set whether or not disposing is true, so every public call after this throws
            // ObjectDisposedException.
            this.disposed = true;
        }

        /// <summary>
        /// Must subscribe to the same three handlers that DetachFromConnectivityEvents removes, or
        /// the manager keeps receiving events after Dispose.
        /// </summary>
        private void AttachToConnectivityEvents(IConnectivity connectivity)
        {
            // Make sure we take all the events
            connectivity.ConnectionAdded += this.HandleConnectivityConnectionAdded;
            connectivity.ConnectionRemoved += this.HandleConnectivityConnectionRemoved;
            connectivity.ConnectionUpdated += this.HandleConnectivityConnectionUpdated;
        }

        private void DetachFromConnectivityEvents(IConnectivity connectivity)
        {
            connectivity.ConnectionAdded -= this.HandleConnectivityConnectionAdded;
            connectivity.ConnectionRemoved -= this.HandleConnectivityConnectionRemoved;
            connectivity.ConnectionUpdated -= this.HandleConnectivityConnectionUpdated;
        }

        /// <summary>
        /// The original sender is dropped and the manager is passed instead, so subscribers cannot
        /// tell which connectivity raised the event. The event arguments pass through unchanged.
        /// </summary>
        private void HandleConnectivityConnectionAdded(object sender, ConnectionEventArgs e)
        {
            this.OnConnectionAdded(e);
        }

        private void HandleConnectivityConnectionRemoved(object sender, ConnectionEventArgs e)
        {
            this.OnConnectionRemoved(e);
        }

        private void HandleConnectivityConnectionUpdated(object sender, ConnectionEventArgs e)
        {
            this.OnConnectionUpdated(e);
        }

        private void OnConnectionAdded(ConnectionEventArgs e)
        {
            // Copying the delegate into a local first means an unsubscribe on another thread
            // between the null check and the call cannot make the call go to null.
            EventHandler<ConnectionEventArgs> handler = this.ConnectionAdded;

            if (handler != null)
            {
                handler(this, e);
            }
        }

        private void OnConnectionRemoved(ConnectionEventArgs e)
        {
            EventHandler<ConnectionEventArgs> handler = this.ConnectionRemoved;

            if (handler != null)
            {
                handler(this, e);
            }
        }

        private void OnConnectionUpdated(ConnectionEventArgs e)
        {
            EventHandler<ConnectionEventArgs> handler = this.ConnectionUpdated;

            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Public methods run this check before the initialization check, so a manager that is
        /// disposed and was never initialized reports ObjectDisposedException.
        /// </summary>
        private void ThrowExceptionIfObjectDisposed()
        {
            if (this.disposed)
            {
                throw new ObjectDisposedException(Resources.ObjectDisposedException_ConnectionManagerDisposed);
            }
        }

        /// <summary>
        /// Guards every query, because the list is empty until Initialize has run.
        /// </summary>
        private void ThrowExceptionIfObjectNotInitialized()
        {
            if (!this.initialized)
            {
                throw new InvalidOperationException(Resources.InvalidOperationException_ConnectionManagerNotInitialized);
            }
        }
    }
}
