using System;
using System.Diagnostics;
using Nokia.ApplicationService.Services;

namespace Nokia.ApplicationService.Services.Example
{
    /// <summary>
    /// Example client: starts the application service, asks it for a free port and stops it.
    /// </summary>
    internal static class Program
    {
        private static void Main()
        {
            ApplicationServiceMain service = new ApplicationServiceMain();
            service.Start(new ConsoleTraceListener());
            Console.WriteLine("Free port: " + service.NextFreePort());
            service.Stop();
        }
    }
}
