// Stand-in for the outside update-repository library (Nokia.Enterprise.Repository): what a client
// needs to reach the update repository of a server configuration.
namespace Nokia.Enterprise.Repository
{
    using System;
    using System.Net;

    /// <summary>
    /// The application asking, the user, the server configuration and the proxy a repository is
    /// reached with.
    /// </summary>
    public class ServerAccessProperties
    {
        public string ApplicationName { get; set; }

        public Version ApplicationVersion { get; set; }

        public string ApplicationVendor { get; set; }

        public string UserName { get; set; }

        public string Password { get; set; }

        /// <summary>
        /// Gets or sets the milliseconds a download may go without receiving data.
        /// </summary>
        public int DownloadIdleTimeout { get; set; }

        public ServerConfiguration ServerConfiguration { get; set; }

        public IWebProxy Proxy { get; set; }
    }
}
