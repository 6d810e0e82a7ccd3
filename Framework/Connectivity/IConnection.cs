namespace Nokia.CareSuite.Connectivity
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    /// <summary>
    /// A connection to a product (phone).
    /// </summary>
    public interface IConnection
    {
        /// <summary>
        /// Gets the connection id.
        /// </summary>
        string ConnectionId { get; }

        /// <summary>
        /// Gets the port the product is connected to.
        /// </summary>
        string PortId { get; }

        /// <summary>
        /// Gets the media of the connection, e.g. USB.
        /// </summary>
        string MediaType { get; }

        /// <summary>
        /// Gets a value indicating whether the product is connected.
        /// </summary>
        bool ProductConnected { get; }

        /// <summary>
        /// Gets a value indicating whether the product has been identified.
        /// </summary>
        bool ProductIdentified { get; }

        /// <summary>
        /// Gets the product type, e.g. RM-820.
        /// </summary>
        string ProductType { get; }

        /// <summary>
        /// Gets the product name.
        /// </summary>
        string ProductName { get; }
    }

    /// <summary>
    /// Finds connections of one kind and reports them.
    /// </summary>
    public interface IConnectivity : IDisposable
    {
        /// <summary>
        /// Raised when a new connection has been found.
        /// </summary>
        event EventHandler<ConnectionEventArgs> ConnectionAdded;

        /// <summary>
        /// Raised when a connection has been lost.
        /// </summary>
        event EventHandler<ConnectionEventArgs> ConnectionRemoved;

        /// <summary>
        /// Raised when the state of a connection has changed.
        /// </summary>
        event EventHandler<ConnectionEventArgs> ConnectionUpdated;

        /// <summary>
        /// Gets the current connections.
        /// </summary>
        /// <returns>The connections.</returns>
        IEnumerable<IConnection> GetAllConnections();

        /// <summary>
        /// Checks a connection again and reports it updated.
        /// </summary>
        /// <param name="connection">The connection.</param>
        void RefreshConnection(IConnection connection);
    }

    /// <summary>
    /// Manages connections without the clients knowing which connectivity created them.
    /// </summary>
    public interface IConnectionManager
    {
        /// <summary>
        /// Raised when a new connection has been found.
        /// </summary>
        event EventHandler<ConnectionEventArgs> ConnectionAdded;

        /// <summary>
        /// Raised when a connection has been lost.
        /// </summary>
        event EventHandler<ConnectionEventArgs> ConnectionRemoved;

        /// <summary>
        /// Raised when the state of a connection has changed.
        /// </summary>
        event EventHandler<ConnectionEventArgs> ConnectionUpdated;

        /// <summary>
        /// Gets all the connections.
        /// </summary>
        /// <returns>The connections.</returns>
        ReadOnlyCollection<IConnection> GetAllConnections();

        /// <summary>
        /// Checks a connection again.
        /// </summary>
        /// <param name="connection">The connection.</param>
        void RefreshConnection(IConnection connection);
    }

    /// <summary>
    /// Carries the connection an event is about.
    /// </summary>
    public class ConnectionEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectionEventArgs"/> class.
        /// </summary>
        /// <param name="connection">The connection.</param>
        public ConnectionEventArgs(IConnection connection)
        {
            this.Connection = connection;
        }

        /// <summary>
        /// Gets the connection.
        /// </summary>
        public IConnection Connection { get; private set; }
    }
}
