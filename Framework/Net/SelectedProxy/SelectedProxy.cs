namespace Nokia.CareSuite.Net.SelectedProxy
{
    /// <summary>
    /// The proxy the user selected for server connections.
    /// </summary>
    public class SelectedProxy
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SelectedProxy"/> class with the system's
        /// proxy selected.
        /// </summary>
        public SelectedProxy()
        {
            Proxy = Proxies.System;
        }

        /// <summary>
        /// Gets or sets the selected proxy: <see cref="Proxies.None"/>, <see cref="Proxies.System"/>
        /// or a <see cref="ManualProxy"/>.
        /// </summary>
        public IProxy Proxy { get; set; }
    }
}
