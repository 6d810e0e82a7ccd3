namespace Nokia.CareSuite.Connectivity
{
    using System;
    using System.ComponentModel.Composition;
    using System.Runtime.InteropServices;

    using FuseLib;

    using Nokia.CareSuite.Diagnostics;
    using Nokia.WindowsPhone8.Definitions.OperatingMode;

    /// <summary>
    /// Provides access to test connection instance.
    /// </summary>
    [Export(typeof(IChiTestConnection))]
    public sealed class ChiTestConnection : IChiTestConnection, IDisposable, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Reference to selected connection service.
        /// </summary>
        private readonly ISelectedConnection selectedConnection;

        /// <summary>
        /// Reference to fuse loader.
        /// </summary>
        private readonly FuseLoader fuseLoader;

        /// <summary>
        /// Marshal helper.
        /// </summary>
        private readonly IMarshalHelper marshalHelper;

        /// <summary>
        /// Reference to dtl connection.
        /// </summary>
        private readonly DtlConnection dtlConnection;

        /// <summary>
        /// Reference to connection services.
        /// </summary>
        private readonly IConnectionServices connectionServices;

        /// <summary>
        /// Indicates whether object is disposed.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// Holds internal attached state.
        /// </summary>
        private bool attachedState;

        /// <summary>
        /// Object used for synchronization.
        /// </summary>
        private readonly object syncRoot = new object();

        /// <summary>
        /// Number of FUSE endpoints.
        /// </summary>
        private int endpointCount;

        /// <summary>
        /// Initializes a new instance of the <see cref="ChiTestConnection"/> class.
        /// </summary>
        /// <param name="selectedConnection">Selected connection.</param>
        [ImportingConstructor]
        public ChiTestConnection(ISelectedConnection selectedConnection)
            : this(selectedConnection, new FuseLoaderClass(), new MarshalHelper())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ChiTestConnection"/> class.
        /// </summary>
        /// <param name="selectedConnection">Selected connection.</param>
        /// <param name="fuseLoader">Fuse loader instance.</param>
        /// <param name="marshalHelper">Helps in marshalling of COM components.</param>
        internal ChiTestConnection(ISelectedConnection selectedConnection, FuseLoader fuseLoader, IMarshalHelper marshalHelper)
        {
            if (selectedConnection == null)
            {
                throw new ArgumentNullException("selectedConnection");
            }

            this.selectedConnection = selectedConnection;
            this.fuseLoader = fuseLoader;
            this.marshalHelper = marshalHelper;

            // Both COM objects come from the loader once and live until Dispose, so every attach
            // and detach reuses the same DTL connection.
            this.dtlConnection = fuseLoader.CreateDtlConnection();
            this.connectionServices = fuseLoader.CreateConnectionServices();
        }

        /// <summary>
        /// Carries management properties (eg. ConnectionId) for the connected device which is in Chi mode.
        /// </summary>
        public event EventHandler<ChiTestConnectionStateChangedEventArgs> ConnectionStateChanged;

        /// <summary>
        ///  Gets the current connection ID .
        /// </summary>
        public string ConnectionId
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets a value indicating whether product is connected.
        /// </summary>
        public bool ProductConnected
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the fuse loader instance.
        /// </summary>
        [CLSCompliant(false)]
        public FuseLoader FuseLoader
        {
            get
            {
                return this.fuseLoader;
            }
        }

        /// <summary>
        /// Perform the initialization tasks.
        /// </summary>
        public void Initialize()
        {
            this.selectedConnection.ConnectionChanged += this.HandleConnectionChanged;
            this.selectedConnection.ConnectionUpdated += this.HandleConnectionChanged;
            // Initialize runs from OnImportsSatisfied, so the current connection is evaluated once
            // at composition and listeners get an initial event.
            this.RefreshConnectionData(this.selectedConnection.Connection, true);
        }

        /// <summary>
        /// Allows to suppress events from selected connection.
        /// </summary>
        /// <param name="suppress">If true, then event will be suppresed</param>
        /// <remarks>
        /// Method suppresses internal events from selected connection. The state of events
        /// should be synchronized with the status of connection.
        /// </remarks>
        [Obsolete("Use SuppressEvents() instead of SuppressEvents(true). Use ResumeEvents() and then Refresh() instead of SuppressEvents(false).")]
        public void SuppressEvents(bool suppress)
        {
            this.selectedConnection.SuppressEvents(suppress);
        }

        /// <summary>
        /// Allows to suppress events from selected connection.
        /// </summary>
        /// <remarks>
        /// Method suppresses internal events from selected connection. The state of events
        /// should be synchronized with the status of connection.
        /// </remarks>
        public void SuppressEvents()
        {
            this.selectedConnection.SuppressEvents();
        }

        /// <summary>
        /// Resumes suppressed connection events.
        /// </summary>
        public void ResumeEvents()
        {
            this.selectedConnection.ResumeEvents();
        }

        /// <summary>
        /// Refreshes connection. If events were not suppressed a new event will
        /// be raised and marked as CLEVONLINE.
        /// </summary>
        public void Refresh()
        {
            this.selectedConnection.Refresh();
        }

        /// <summary>
        /// Update the registered connection with recent data.
        /// </summary>
        /// <remarks>
        /// The registered connection might be WP (not Chi) connection but the port 
        /// will be the same as Chi device port. In order to get Chi device ID and port ID this
        /// method refreshes connection data.
        /// </remarks>.
        public void Update()
        {
            this.RefreshConnectionData(this.selectedConnection.Connection, false);
        }

        /// <summary>
        /// Get the underlying DTL connection
        /// </summary>
        /// <returns>The DtlConnection</returns>
        [CLSCompliant(false)]
        public DtlConnection GetDtlConnection()
        {
            lock (this.syncRoot)
            {
                return this.dtlConnection;
            }
        }

        /// <summary>
        /// Dispose all resources.
        /// </summary>
        public void Dispose()
        {
            if (this.disposed)
            {
                return;
            }

            this.selectedConnection.ConnectionChanged -= this.HandleConnectionChanged;
            this.selectedConnection.ConnectionUpdated -= this.HandleConnectionChanged;

            // Detach comes before the wrappers are released, because calling it on a released
            // wrapper throws.
            this.dtlConnection.Detach();

            this.ReleaseComObject(this.dtlConnection);
            this.ReleaseComObject(this.connectionServices);
            // The loader is released last because the DTL connection and the connection services
            // were created from it.
            this.ReleaseComObject(this.fuseLoader);

            // The flag is set only after every release succeeds, so an exception above leaves the
            // object undisposed and a later Dispose retries the whole sequence.
            this.disposed = true;
        }

        /// <summary>
        /// After all exports have been bound and satisfied fills in missing values.
        /// </summary>
        void IPartImportsSatisfiedNotification.OnImportsSatisfied()
        {
            this.Initialize();
        }

        /// <summary>
        /// Handles the connection changed event from selected connection object.
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="e">Event arguments.</param>
        private void HandleConnectionChanged(object sender, SelectedConnectionEventArgs e)
        {
            // ConnectionChanged and ConnectionUpdated both land here and always request an event,
            // while Update passes false.
            this.RefreshConnectionData(e.Connection, true);
        }

        /// <summary>
        /// Refreshes the connection data.
        /// </summary>
        /// <param name="connection">New connection.</param>
        /// <param name="sendEvent">If true, then event will be sent.</param>
        private void RefreshConnectionData(IConnection connection, bool sendEvent)
        {
            Wp8ConnectionInternal wp8Connection = connection as Wp8ConnectionInternal;

            bool currentAttachedState;

            try
            {
                // The previous state is captured and cleared under the lock, so the scan below
                // decides the attached state from scratch on every refresh.
                lock (this.syncRoot)
                {
                    currentAttachedState = this.attachedState;
                    // Clearing first means that a null or non-WP8 connection, an empty endpoint
                    // list or an exception in the scan all end up detached by the finally block.
                    this.attachedState = false;

                    if (wp8Connection != null)
                    {
                        // iterate all fuse connections and find an USB connection on the same port
                        // as the selected product and let the state be true for that connection
                        foreach (var fuseConnection in new System.Collections.Generic.List<FuseConnectionInternal>(wp8Connection.FuseConnectionInternalList))
                        {
                            var portId = fuseConnection.PortId;
                            var mediaType = fuseConnection.MediaType;

                            // Endpoints match by prefix. For example, a selected port of "USB#1"
                            // matches an endpoint whose port starts with "USB#1", such as one
                            // ending in "&5". A null MediaType throws here, and the finally block
                            // then detaches.
                            if (mediaType.Equals("USB", StringComparison.InvariantCultureIgnoreCase) && !string.IsNullOrEmpty(portId) &&
                                portId.StartsWith(wp8Connection.PortId, StringComparison.InvariantCultureIgnoreCase))
                            {
                                /* Chi device has emerged, reinitialize connection and update state.
                                   If FusePID is NOT present then FUSE is not ready 
                                   Check If PID have, then check if Chi Device is present.
                                 */
                                if (!wp8Connection.FuseConnectionInternalList.Exists(c => string.IsNullOrEmpty(c.ProductId)))
                                {
                                    if (!string.IsNullOrEmpty(fuseConnection.ProductId) &&
                                    Nokia.WindowsPhone8.Definitions.OperatingMode.WindowsPhone8ProductOperatingModeConverter.MapProductIdentificationPidToMode(fuseConnection.ProductId) == WindowsPhone8ProductOperatingMode.ChiMode)
                                    {
                                        // Only the endpoint ending with "&5" is attached
                                        if (portId.EndsWith("&5"))
                                        {
                                            // An existing link is not rebuilt when it is already
                                            // attached to this connection, so repeated updates keep
                                            // the same DTL session; a link to another device counts
                                            // as detached, so it is rebuilt and reported.
                                            currentAttachedState = currentAttachedState && this.ConnectionId == wp8Connection.ConnectionId;
                                            if (!currentAttachedState)
                                            {
                                                // Detaching before attaching keeps a link left over
                                                // from an earlier endpoint from staying open.
                                                dtlConnection.Detach();
                                                dtlConnection.Attach(connectionServices.GetConnectionIdentifier(fuseConnection.ConnectionId));
                                                this.ConnectionId = wp8Connection.ConnectionId;
                                                // The product counts as connected only when it is
                                                // both connected and identified.
                                                this.ProductConnected = wp8Connection.ProductConnected && wp8Connection.ProductIdentified;
                                                Tracer<ChiTestConnection>.WriteInformation("Chi device attached.");
                                            }

                                            // The flag is also set when the link was already
                                            // attached. This keeps the finally block from
                                            // detaching a live link.
                                            attachedState = true;
                                        }
                                    }
                                }
                            }
                        }

                        // An event goes out when the state flips (a switch to another device
                        // counts as one), and also on every refresh that ends detached. A null or
                        // non-WP8 connection skips this line, so it keeps the caller's value.
                        sendEvent = sendEvent && (currentAttachedState != attachedState || !attachedState);
                    }
                }
            }
            finally
            {
                // This runs in the finally block, so any failure during the scan also leaves the
                // link detached and the properties cleared. The lock keeps a refresh on another
                // thread from being seen halfway, with its state cleared but not yet decided.
                lock (this.syncRoot)
                {
                    if (!attachedState)
                    {
                        dtlConnection.Detach();
                        this.ConnectionId = null;
                        this.ProductConnected = false;
                        Tracer<ChiTestConnection>.WriteInformation("Device not in Chi mode.");
                    }
                }

                // The event is raised outside the lock with the final property values. Handlers
                // may call back into this object without deadlocking.
                if (sendEvent)
                {
                    this.OnProductStateChanged(new ChiTestConnectionStateChangedEventArgs(this.ConnectionId, this.ProductConnected));
                }
            }
        }

        /// <summary>
        /// This method is not called anywhere in this class. It stores the new count and reports
        /// whether it differs from the previous one, which starts at 0.
        /// </summary>
        private bool EndpointCountChanged(int currentEndPointCount)
        {
            int lastEndPointCount = endpointCount;
            endpointCount = currentEndPointCount;
            return (lastEndPointCount != currentEndPointCount);
        }

        /// <summary>
        /// Raises the <see cref="ConnectionStateChanged"/> event.
        /// </summary>
        /// <param name="args">Event arguments.</param>
        private void OnProductStateChanged(ChiTestConnectionStateChangedEventArgs args)
        {
            // The delegate is copied to a local first, so a handler removed concurrently cannot
            // cause a null invocation.
            EventHandler<ChiTestConnectionStateChangedEventArgs> handler = this.ConnectionStateChanged;
            if (handler != null)
            {
                handler(this, args);
            }
        }

        private void ReleaseComObject(object o)
        {
            // A null or purely managed instance is skipped. The reference count returned by the
            // release is ignored.
            if ((o != null) && this.marshalHelper.IsComObject(o))
            {
                this.marshalHelper.ReleaseComObject(o);
            }
        }
    }
}
