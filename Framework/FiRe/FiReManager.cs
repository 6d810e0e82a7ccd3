namespace Nokia.CareSuite.FiRe
{
    using System;
    using Nokia.Api.Credentials;
    using Nokia.CareSuite.Applications.ApplicationLauncher.Application;
    using Nokia.CareSuite.Net.SelectedProxy;
    using Nokia.FiRe.Repository;

    /// <summary>
    /// Holds how the file repository (FiRe) server is reached: the signed-in credential and the proxy.
    /// </summary>
    public interface IFiReManager
    {
        /// <summary>
        /// Sets the signed-in credential.
        /// </summary>
        /// <param name="credential">The credential.</param>
        void SetCredential(UserCredential credential);

        /// <summary>
        /// Sets the proxy the server is reached through.
        /// </summary>
        /// <param name="proxy">The proxy.</param>
        void SetProxy(IProxy proxy);

        /// <summary>
        /// Gets the properties a repository client takes: server, user, password and proxy.
        /// </summary>
        /// <returns>The server access properties; null before sign-in.</returns>
        ServerAccessProperties GetServerAccessProperties();
    }

    /// <summary>
    /// Holds how the file repository (FiRe) server is reached.
    /// </summary>
    public class FiReManager : IFiReManager
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FiReManager"/> class.
        /// </summary>
        public FiReManager()
        {
            this.Proxy = Proxies.System;
        }

        /// <summary>
        /// Gets the signed-in credential; null before sign-in.
        /// </summary>
        public UserCredential Credential { get; private set; }

        /// <summary>
        /// Gets the proxy the server is reached through.
        /// </summary>
        public IProxy Proxy { get; private set; }

        /// <inheritdoc />
        public void SetCredential(UserCredential credential)
        {
            this.Credential = credential;
        }

        /// <inheritdoc />
        public void SetProxy(IProxy proxy)
        {
            this.Proxy = proxy;
        }

        /// <inheritdoc />
        public ServerAccessProperties GetServerAccessProperties()
        {
            UserCredential credential = this.Credential;
            if (credential == null || credential.WorkOffline)
            {
                return null;
            }

            ProxyHelper proxyHelper = new ProxyHelper(new SelectedProxy { Proxy = this.Proxy });

            return new ServerAccessProperties
            {
                ServerConfiguration = credential.ServerConfiguration,
                UserName = credential.UserName,
                Password = credential.Password,
                Proxy = proxyHelper.GetWebProxy(proxyHelper.SelectedProxy.Proxy),
            };
        }
    }
}
