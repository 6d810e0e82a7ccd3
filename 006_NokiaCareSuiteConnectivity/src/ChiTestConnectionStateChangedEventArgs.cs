namespace Nokia.CareSuite.Connectivity
{
    using System;

    /// <summary>
    /// Event arguments which are passed when product connected state changes.
    /// </summary>
    public class ChiTestConnectionStateChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ChiTestConnectionStateChangedEventArgs"/> class.
        /// </summary>
        /// <param name="connectionId">Connection id of selected connection.</param>
        /// <param name="productConnected">Indicates whether product is connected.</param>
        public ChiTestConnectionStateChangedEventArgs(string connectionId, bool productConnected)
        {
            // The ID is null whenever the device is not in Chi mode, because the refresh clears it
            // before the event is raised.
            this.ConnectionId = connectionId;
            // This value is true only when the wrapped connection reported both connected and
            // identified at the time of attaching.
            this.ProductConnected = productConnected;
        }

        /// <summary>
        /// Gets the connection id of selected connection.
        /// </summary>
        public string ConnectionId
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets a value indicating whether there is a connection.
        /// </summary>
        public bool ProductConnected
        {
            get;
            private set;
        }
    }
}
