namespace Nokia.CareSuite.Net.SelectedProxy
{
    /// <summary>
    /// The proxy selections that need no settings.
    /// </summary>
    public static class Proxies
    {
        /// <summary>
        /// Connect directly, without a proxy.
        /// </summary>
        public static readonly IProxy None = new NoProxy();

        /// <summary>
        /// Use the proxy the operating system is set to.
        /// </summary>
        public static readonly IProxy System = new SystemProxy();

        private sealed class NoProxy : IProxy
        {
        }

        private sealed class SystemProxy : IProxy
        {
        }
    }
}
