namespace Nokia.CareSuite.Connectivity
{
    using System;

    /// <summary>
    /// Selects the Fuse endpoints that are NCCD connections.
    /// </summary>
    public interface INccdConnectivityFilter
    {
        /// <summary>
        /// Tells whether an endpoint belongs to this connectivity.
        /// </summary>
        /// <param name="fuseConnection">The endpoint.</param>
        /// <returns>True when accepted.</returns>
        bool Accepts(FuseConnectionInternal fuseConnection);
    }

    /// <summary>
    /// Selects the Fuse endpoints that are Windows Phone 7 connections.
    /// </summary>
    public interface IWp7ConnectivityFilter
    {
        /// <summary>
        /// Tells whether an endpoint belongs to this connectivity.
        /// </summary>
        /// <param name="fuseConnection">The endpoint.</param>
        /// <returns>True when accepted.</returns>
        bool Accepts(FuseConnectionInternal fuseConnection);
    }

    /// <summary>
    /// Selects the Fuse endpoints that are Windows Phone 8 connections.
    /// </summary>
    public interface IWp8ConnectivityFilter
    {
        /// <summary>
        /// Tells whether an endpoint belongs to this connectivity.
        /// </summary>
        /// <param name="fuseConnection">The endpoint.</param>
        /// <returns>True when accepted.</returns>
        bool Accepts(FuseConnectionInternal fuseConnection);
    }

    /// <summary>
    /// Accepts every NCCD endpoint.
    /// </summary>
    public class DefaultNccdConnectivityFilter : INccdConnectivityFilter
    {
        /// <inheritdoc />
        public bool Accepts(FuseConnectionInternal fuseConnection)
        {
            return string.Equals(fuseConnection.InterfaceType, "NCCD", StringComparison.OrdinalIgnoreCase);
        }
    }

    /// <summary>
    /// Accepts every Windows Phone 7 endpoint.
    /// </summary>
    public class CustomWp7ConnectivityFilter : IWp7ConnectivityFilter
    {
        /// <inheritdoc />
        public bool Accepts(FuseConnectionInternal fuseConnection)
        {
            return string.Equals(fuseConnection.InterfaceType, "WP7", StringComparison.OrdinalIgnoreCase);
        }
    }

    /// <summary>
    /// Accepts every Windows Phone 8 endpoint.
    /// </summary>
    public class DefaultWp8ConnectivityFilter : IWp8ConnectivityFilter
    {
        /// <inheritdoc />
        public bool Accepts(FuseConnectionInternal fuseConnection)
        {
            return string.Equals(fuseConnection.InterfaceType, "WP8", StringComparison.OrdinalIgnoreCase);
        }
    }
}
