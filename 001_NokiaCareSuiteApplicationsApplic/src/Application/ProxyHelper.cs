using System;
using System.Net;
using Nokia.CareSuite.Net.SelectedProxy;

namespace Nokia.CareSuite.Applications.ApplicationLauncher.Application
{
    /// <summary>
    /// Holds the selected proxy and turns a proxy selection into the web proxy connections use.
    /// </summary>
    public class ProxyHelper : IProxyHelper
    {
        /// <summary>
        /// Initializes a new instance of the ProxyHelper class.
        /// </summary>
        /// <param name="selectedProxy">The proxy the user selected.</param>
        public ProxyHelper(SelectedProxy selectedProxy)
        {
            this.SelectedProxy = selectedProxy;
        }

        public event EventHandler<EventArgs> ProxyChanged;

        public SelectedProxy SelectedProxy { get; private set; }

        /// <summary>
        /// Returns a proxy that connects directly for Proxies.None, the system's proxy for
        /// Proxies.System, and the given address and port with its credentials for a ManualProxy.
        /// </summary>
        public IWebProxy GetWebProxy(IProxy proxy)
        {
            ManualProxy manualProxy = proxy as ManualProxy;
            if (manualProxy != null)
            {
                WebProxy webProxy = new WebProxy(manualProxy.Address, manualProxy.Port);
                if (!string.IsNullOrEmpty(manualProxy.UserName))
                {
                    webProxy.Credentials = new NetworkCredential(manualProxy.UserName, manualProxy.Password);
                }

                return webProxy;
            }

            if (proxy == Proxies.None)
            {
                return new WebProxy();
            }

            return WebRequest.GetSystemWebProxy();
        }
    }
}
