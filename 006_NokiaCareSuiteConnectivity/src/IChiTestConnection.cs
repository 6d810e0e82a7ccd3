namespace Nokia.CareSuite.Connectivity
{
    using System;

    using FuseLib;

    /// <summary>
    /// An interface to serve as a tunnel between MTO &lt;-&gt; Chi and MTO &lt;-&gt; EOAM tools
    /// </summary>    
    [CLSCompliant(false)]
    public interface IChiTestConnection
    {
        /// <summary>
        /// Carries management properties (eg. ConnectionId) for the connected device which is in Chi mode.
        /// </summary>
        event EventHandler<ChiTestConnectionStateChangedEventArgs> ConnectionStateChanged;

        /// <summary>
        ///  Gets the current connection ID .
        /// </summary>
        string ConnectionId { get; }

        /// <summary>
        /// Gets a value indicating whether product is connected.
        /// </summary>
        bool ProductConnected { get; }

        /// <summary>
        /// Gets the fuse loader instance.
        /// </summary>
        FuseLoader FuseLoader { get; }

        /// <summary>
        /// Allows to suppress events from selected connection.
        /// </summary>
        /// <param name="suppress">If true, then event will be suppresed</param>
        /// <remarks>
        /// Method suppresses internal events from selected connection. The state of events
        /// should be synchronized with the status of connection.
        /// </remarks>
        [Obsolete("Use SuppressEvents() instead of SuppressEvents(true). Use ResumeEvents() and then Refresh() instead of SuppressEvents(false).")]
        void SuppressEvents(bool suppress);

        /// <summary>
        /// Allows to suppress events from selected connection.
        /// </summary>
        /// <remarks>
        /// Method suppresses internal events from selected connection. The state of events
        /// should be synchronized with the status of connection.
        /// </remarks>
        void SuppressEvents();

        /// <summary>
        /// Resumes suppressed connection events.
        /// </summary>
        void ResumeEvents();

        /// <summary>
        /// Refreshes connection. If events were not suppressed a new event will
        /// be raised and marked as CLEVONLINE.
        /// </summary>
        void Refresh();

        /// <summary>
        /// Update the registered connection with recent data.
        /// </summary>
        /// <remarks>
        /// The registered connection might be WP (not Chi) connection but the port 
        /// will be the same as Chi device port. In order to get Chi device ID and port ID this
        /// method refreshes connection data.
        /// </remarks>.
        void Update();

        /// <summary>
        /// Get the underlying Dtl connection
        /// </summary>
        /// <returns>The DtlConnectiom</returns>
        DtlConnection GetDtlConnection();
    }
}
