/*
 * Exposes the currently selected proxy, turns a given proxy into an IWebProxy, and signals proxy
 * changes through ProxyChanged.
 */
using System;
using System.Net;
using Nokia.CareSuite.Net.SelectedProxy;

namespace Nokia.CareSuite.Applications.ApplicationLauncher.Application
{
    public interface IProxyHelper
    {
        event EventHandler<EventArgs> ProxyChanged;
        SelectedProxy SelectedProxy { get; }
        IWebProxy GetWebProxy(IProxy proxy);
    }
}
