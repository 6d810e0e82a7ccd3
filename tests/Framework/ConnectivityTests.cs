/*
 * Checks the connectivity framework against the phone file named by STANDIN_PHONE. A manager built
 * from the fuse layer and three connectivities reports one connection matching the file's family.
 * SelectedConnection follows that connection as the file is deleted and rewritten with another
 * family. A second test checks that the manager refuses calls before Initialize and after Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Nokia.CareSuite.Connectivity;
using Xunit;

namespace Nokia.CareSuite.Tests.Framework
{
    public class ConnectivityTests
    {
        [Fact]
        public void ConnectionManagerReportsTheStandInPhoneAndSelectedConnectionFollowsIt()
        {
            string folder = Path.Combine(Path.GetTempPath(), "framework-tests-" + Guid.NewGuid().ToString("N"));
            string phoneFile = Path.Combine(folder, "phone.txt");
            // Each line is key=value. Port holds the USB#7&5 form, while the connection reports
            // USB#7 as its port and keeps the full form on its single fuse connection.
            string phone = "Family=WP8\nMedia=USB\nPort=USB#7&5\nProductId=0x0661\nConnectionId=USB#7&5#0x0661\nProductType=RM-820\nProductName=Lumia 920\n";
            Directory.CreateDirectory(folder);
            File.WriteAllText(phoneFile, phone);
            // The earlier value is kept so the finally block can restore it for other tests.
            string previousPhone = Environment.GetEnvironmentVariable("STANDIN_PHONE");
            Environment.SetEnvironmentVariable("STANDIN_PHONE", phoneFile);
            ConnectionManager connectionManager = new ConnectionManager();
            try
            {
                // Joined as both Mains join them.
                FuseConnectivity fuseConnectivity = new FuseConnectivity();
                fuseConnectivity.LoadFuse();
                NccdConnectivity nccdConnectivity = new NccdConnectivity(fuseConnectivity, new DefaultNccdConnectivityFilter());
                Wp7Connectivity wp7Connectivity = new Wp7Connectivity(fuseConnectivity, new CustomWp7ConnectivityFilter());
                Wp8Connectivity wp8Connectivity = new Wp8Connectivity(fuseConnectivity, new DefaultWp8ConnectivityFilter());
                nccdConnectivity.Initialize();
                wp7Connectivity.Initialize();
                wp8Connectivity.Initialize();
                connectionManager.Initialize(new List<IConnectivity> { nccdConnectivity, wp7Connectivity, wp8Connectivity });

                // The WP8 family yields exactly one Wp8ConnectionInternal; the NCCD and WP7
                // connectivities add nothing for it.
                IConnection connection = Assert.Single(connectionManager.GetAllConnections());
                Wp8ConnectionInternal wp8Connection = Assert.IsType<Wp8ConnectionInternal>(connection);
                Assert.Equal("USB#7", wp8Connection.PortId);
                Assert.True(wp8Connection.ProductConnected && wp8Connection.ProductIdentified);
                Assert.Equal("RM-820", wp8Connection.ProductType);
                Assert.Equal("USB#7&5", Assert.Single(wp8Connection.FuseConnectionInternalList).PortId);

                SelectedConnection selectedConnection = new SelectedConnection();
                selectedConnection.Attach(connectionManager);
                Assert.Same(connection, selectedConnection.Connection);

                // The events are created, and the handlers added, only after the initial attach,
                // so only changes caused by the file edits below are counted. Each WaitOne
                // consumes one signal.
                AutoResetEvent removed = new AutoResetEvent(false);
                AutoResetEvent added = new AutoResetEvent(false);
                AutoResetEvent selectionChanged = new AutoResetEvent(false);
                connectionManager.ConnectionRemoved += (sender, e) => removed.Set();
                connectionManager.ConnectionAdded += (sender, e) => added.Set();
                selectedConnection.ConnectionChanged += (sender, e) => selectionChanged.Set();

                // Deleting the file removes the connection and clears the selection. The old
                // connection object itself then reports that no product is connected.
                File.Delete(phoneFile);
                Assert.True(removed.WaitOne(5000));
                Assert.True(selectionChanged.WaitOne(5000));
                Assert.Empty(connectionManager.GetAllConnections());
                Assert.Null(selectedConnection.Connection);
                Assert.False(connection.ProductConnected);

                // Rewriting the file with the NCCD family brings the phone back through another
                // connectivity, so the selection becomes a non-WP8 connection with the same
                // product name.
                File.WriteAllText(phoneFile, phone.Replace("Family=WP8", "Family=NCCD"));
                Assert.True(added.WaitOne(5000));
                Assert.True(selectionChanged.WaitOne(5000));
                Assert.IsNotType<Wp8ConnectionInternal>(selectedConnection.Connection);
                Assert.Equal("Lumia 920", selectedConnection.Connection.ProductName);
            }
            finally
            {
                // Disposed before the environment variable is restored and the folder deleted,
                // even if an assertion failed.
                connectionManager.Dispose();
                Environment.SetEnvironmentVariable("STANDIN_PHONE", previousPhone);
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void ConnectionManagerRefusesUseBeforeInitializeAndAfterDispose()
        {
            ConnectionManager connectionManager = new ConnectionManager();
            // Every call made before Initialize throws InvalidOperationException with this
            // message.
            InvalidOperationException notInitialized = Assert.Throws<InvalidOperationException>(() => connectionManager.GetAllConnections());
            Assert.Equal("The connection manager has not been initialized.", notInitialized.Message);
            // Initialize rejects an empty connectivity list with ArgumentException.
            Assert.Throws<ArgumentException>(() => connectionManager.Initialize(new List<IConnectivity>()));

            connectionManager.Dispose();
            ObjectDisposedException disposed = Assert.Throws<ObjectDisposedException>(() => connectionManager.GetAllConnections());
            Assert.Contains("The connection manager has been disposed.", disposed.Message);
            // After Dispose, even Initialize throws ObjectDisposedException, so a disposed manager
            // cannot be set up again.
            Assert.Throws<ObjectDisposedException>(() => connectionManager.Initialize(new List<IConnectivity>()));
        }
    }
}
