// Stand-in for Nokia.ApplicationService.exe, the outside helper program that
// Nokia.ApplicationService.Services.ApplicationServiceMain finds or starts. It serves IMainService
// over .NET Remoting (HTTP) on a free port, keeps that port in HKCU\SOFTWARE\Nokia\Application
// Service (value Port), and exits when its last client is released.
using System;
using System.Collections;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Http;
using System.Runtime.Serialization.Formatters;
using System.Threading;
using Microsoft.Win32;
using Nokia.ApplicationService.Services;

namespace Nokia.ApplicationService
{
    internal static class Program
    {
        private static int Main()
        {
            int port = MainService.FindFreePort();

            IDictionary channelProperties = new Hashtable();
            channelProperties["port"] = port;
            // No bindTo: under Mono a channel bound to 127.0.0.1 answers the clients'
            // http://localhost:PORT/ requests with 400 Bad Request.
            // Full filter level, so the clients' LoggerCallback delegates are accepted.
            SoapServerFormatterSinkProvider serverProvider = new SoapServerFormatterSinkProvider { TypeFilterLevel = TypeFilterLevel.Full };
            HttpChannel channel = new HttpChannel(channelProperties, new SoapClientFormatterSinkProvider(), serverProvider);
            ChannelServices.RegisterChannel(channel, false);

            MainService mainService = new MainService(port);
            RemotingServices.Marshal(mainService, typeof(IMainService).ToString(), typeof(IMainService));

            ApplicationServiceLocator.Port = port;
            // The setter leaves its key open; flush it so clients read the port at once.
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey("SOFTWARE\\Nokia\\Application Service"))
            {
                key.Flush();
            }

            using (EventWaitHandle started = new EventWaitHandle(false, EventResetMode.ManualReset, "ApplicationService_start"))
            {
                started.Set();
                mainService.WaitForShutdown();
            }

            // Lets the reply to the last Release reach its client; the client waits 1 s for the
            // exit before it kills the program.
            Thread.Sleep(100);
            return 0;
        }
    }
}
