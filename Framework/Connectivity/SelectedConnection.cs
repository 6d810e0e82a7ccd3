namespace Nokia.CareSuite.Connectivity
{
    using System;
    using System.Linq;

    /// <summary>
    /// The connection the user works with.
    /// </summary>
    public interface ISelectedConnection
    {
        /// <summary>
        /// Raised when another connection (or none) has been selected.
        /// </summary>
        event EventHandler<SelectedConnectionEventArgs> ConnectionChanged;

        /// <summary>
        /// Raised when the selected connection has changed its state.
        /// </summary>
        event EventHandler<SelectedConnectionEventArgs> ConnectionUpdated;

        /// <summary>
        /// Gets the selected connection; null when none.
        /// </summary>
        IConnection Connection { get; }

        /// <summary>
        /// Suppresses or resumes the events.
        /// </summary>
        /// <param name="suppress">True to suppress; false resumes and refreshes.</param>
        [Obsolete("Use SuppressEvents() instead of SuppressEvents(true). Use ResumeEvents() and then Refresh() instead of SuppressEvents(false).")]
        void SuppressEvents(bool suppress);

        /// <summary>
        /// Suppresses the events until <see cref="ResumeEvents"/>.
        /// </summary>
        void SuppressEvents();

        /// <summary>
        /// Resumes the events.
        /// </summary>
        void ResumeEvents();

        /// <summary>
        /// Raises <see cref="ConnectionUpdated"/> for the selected connection.
        /// </summary>
        void Refresh();
    }

    /// <summary>
    /// Carries the selected connection.
    /// </summary>
    public class SelectedConnectionEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SelectedConnectionEventArgs"/> class.
        /// </summary>
        /// <param name="connection">The selected connection; null when none.</param>
        public SelectedConnectionEventArgs(IConnection connection)
        {
            this.Connection = connection;
        }

        /// <summary>
        /// Gets the selected connection; null when none.
        /// </summary>
        public IConnection Connection { get; private set; }
    }

    /// <summary>
    /// The selected connection. Once attached to a connection manager it follows it: the first
    /// connection found is selected, a change of the selected one is passed on, and when it is
    /// lost the next remaining connection (or none) is selected.
    /// </summary>
    public class SelectedConnection : ISelectedConnection
    {
        private readonly object syncRoot = new object();
        private IConnectionManager connectionManager;
        private bool suppressed;

        /// <inheritdoc />
        public event EventHandler<SelectedConnectionEventArgs> ConnectionChanged;

        /// <inheritdoc />
        public event EventHandler<SelectedConnectionEventArgs> ConnectionUpdated;

        /// <inheritdoc />
        public IConnection Connection { get; private set; }

        /// <summary>
        /// Follows the connections of a connection manager.
        /// </summary>
        /// <param name="manager">The initialized connection manager.</param>
        public void Attach(IConnectionManager manager)
        {
            if (manager == null)
            {
                throw new ArgumentNullException("manager");
            }

            this.connectionManager = manager;
            manager.ConnectionAdded += this.HandleConnectionAdded;
            manager.ConnectionRemoved += this.HandleConnectionRemoved;
            manager.ConnectionUpdated += this.HandleConnectionUpdated;

            if (this.Connection == null)
            {
                this.Select(manager.GetAllConnections().FirstOrDefault());
            }
        }

        /// <summary>
        /// Selects a connection.
        /// </summary>
        /// <param name="connection">The connection; null for none.</param>
        public void Select(IConnection connection)
        {
            lock (this.syncRoot)
            {
                if (this.Connection == connection)
                {
                    return;
                }

                this.Connection = connection;
            }

            this.Raise(this.ConnectionChanged, connection);
        }

        /// <inheritdoc />
        [Obsolete("Use SuppressEvents() instead of SuppressEvents(true). Use ResumeEvents() and then Refresh() instead of SuppressEvents(false).")]
        public void SuppressEvents(bool suppress)
        {
            if (suppress)
            {
                this.SuppressEvents();
            }
            else
            {
                this.ResumeEvents();
                this.Refresh();
            }
        }

        /// <inheritdoc />
        public void SuppressEvents()
        {
            this.suppressed = true;
        }

        /// <inheritdoc />
        public void ResumeEvents()
        {
            this.suppressed = false;
        }

        /// <inheritdoc />
        public void Refresh()
        {
            this.Raise(this.ConnectionUpdated, this.Connection);
        }

        private void HandleConnectionAdded(object sender, ConnectionEventArgs e)
        {
            if (this.Connection == null)
            {
                this.Select(e.Connection);
            }
        }

        private void HandleConnectionRemoved(object sender, ConnectionEventArgs e)
        {
            if (this.Connection == e.Connection)
            {
                this.Select(this.connectionManager.GetAllConnections().FirstOrDefault(c => c != e.Connection));
            }
        }

        private void HandleConnectionUpdated(object sender, ConnectionEventArgs e)
        {
            if (this.Connection == e.Connection)
            {
                this.Raise(this.ConnectionUpdated, e.Connection);
            }
        }

        private void Raise(EventHandler<SelectedConnectionEventArgs> handler, IConnection connection)
        {
            if (handler != null && !this.suppressed)
            {
                handler(this, new SelectedConnectionEventArgs(connection));
            }
        }
    }
}
