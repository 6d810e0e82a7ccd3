// Stand-in for the Fuse service program, the phone connection service that the device libraries
// install and that MultiSoftwareUpdater's "Start Fuse" launches. It serves the stand-in phone
// (stubs/StandInPhone) through the FuseLib stand-in: it writes the endpoints it sees when it starts
// and whenever they change, and runs until it is stopped.
namespace FuseService
{
    using System;
    using System.Threading;
    using FuseLib;

    /// <summary>
    /// The Fuse service program.
    /// </summary>
    internal static class FuseService
    {
        private static int Main()
        {
            FuseEndpoints endpoints = new FuseLoaderClass().CreateEndpoints();
            endpoints.EndpointsChanged += (sender, e) => WriteEndpoints(endpoints);

            Console.WriteLine("Fuse service started.");
            WriteEndpoints(endpoints);

            Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        private static void WriteEndpoints(FuseEndpoints endpoints)
        {
            FuseEndpoint[] current = endpoints.GetEndpoints();
            Console.WriteLine("{0} endpoint(s).", current.Length);
            foreach (FuseEndpoint endpoint in current)
            {
                Console.WriteLine("{0} {1} {2} {3}", endpoint.InterfaceType, endpoint.ConnectionId, endpoint.ProductType, endpoint.ProductName);
            }
        }
    }
}
