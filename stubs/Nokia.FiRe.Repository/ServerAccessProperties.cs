// Stand-in for the outside file-repository library (Nokia.FiRe.Repository): what a client needs
// to reach a server.
namespace Nokia.FiRe.Repository
{
    using System.Net;

    /// <summary>
    /// The server configuration, the user and the proxy a server is reached with.
    /// </summary>
    public class ServerAccessProperties
    {
        public ServerConfiguration ServerConfiguration { get; set; }

        public string UserName { get; set; }

        public string Password { get; set; }

        public IWebProxy Proxy { get; set; }
    }
}
