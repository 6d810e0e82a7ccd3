/*
 * Exercises the product-facing jobs against the phone described by ProgramRun's phone file. The
 * constructor builds the connectivity chain; each test attaches a SelectedConnection to the
 * ConnectionManager, then edits or deletes the phone file and polls until the watchers report the
 * change. Worker plug-ins come from a composition container whose catalog reads plug-in folders
 * under the program directory. The test's own exports (papi, Draco, preferences) are added to it
 * in one batch, and the container is wrapped in a FeatureHostModule before any feature is asked
 * for. The shared collection has parallel runs turned off, so these tests never overlap the
 * whole-program runs that use the same program directory.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Threading;
using Nokia.CareSuite.Connectivity;
using Nokia.CareSuite.PlugIns.CrashFilesWorkflow;
using Nokia.CareSuite.PlugIns.FeatureHost;
using Nokia.CareSuite.PlugIns.ProductInformation;
using Nokia.CareSuite.ProductAdaptation;
using Nokia.CareSuite.ProductSelection;
using Nokia.CareSuite.Tests.Framework;
using Xunit;

namespace Nokia.CareSuite.Tests.ProductSupportToolForStore
{
    /// <summary>
    /// The product jobs over the stand-in phone, with the connectivity and the worker plug-ins
    /// (read from the built program's WorkerPlugIns folder) joined as Main joins them.
    /// </summary>
    [Collection("ProductSupportToolForStore")]
    public class ProductJobsTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new class instance for every test, so each test gets its own phone run in
        /// Chi mode and its own selection and manager.
        /// </summary>
        private readonly ProgramRun phone = new ProgramRun("Chi");
        private readonly SelectedConnection selectedConnection = new SelectedConnection();
        private readonly ConnectionManager connectionManager = new ConnectionManager();

        public ProductJobsTests()
        {
            // Only the WP8 connectivity is registered here, and it is built over a fuse layer that
            // is loaded first and initialized before the manager takes it.
            FuseConnectivity fuseConnectivity = new FuseConnectivity();
            fuseConnectivity.LoadFuse();
            Wp8Connectivity wp8Connectivity = new Wp8Connectivity(fuseConnectivity, new DefaultWp8ConnectivityFilter());
            wp8Connectivity.Initialize();
            connectionManager.Initialize(new List<IConnectivity> { wp8Connectivity });
        }

        public void Dispose()
        {
            // xUnit disposes each test instance, so this runs after every test: the manager is
            // disposed first, then the phone run that owns the files it was reading.
            connectionManager.Dispose();
            phone.Dispose();
        }

        [Fact]
        public void ChiTestConnectionAttachesInChiModeAndDetachesInAnotherModeOrWhenThePhoneGoes()
        {
            ChiTestConnection chiTestConnection = new ChiTestConnection(selectedConnection);
            List<string> states = new List<string>();
            // The lock keeps the list consistent if the event arrives on another thread while
            // WaitFor reads it. A null id is recorded as "detached", so detaching shows up as a
            // distinct last entry.
            chiTestConnection.ConnectionStateChanged += (sender, e) => { lock (states) { states.Add(e.ConnectionId ?? "detached"); } };
            chiTestConnection.Initialize();
            // The phone is already connected in Chi mode when the selection attaches, so the id is
            // checked at once without waiting.
            selectedConnection.Attach(connectionManager);
            Assert.Equal("USB#1&5#0x0661", chiTestConnection.ConnectionId);
            Assert.Contains("USB#1&5#0x0661", states);

            string chiPhone = File.ReadAllText(phone.PhoneFile);
            // Changing only the port part of the connection id makes the watcher report a
            // different connection. The wait is on the last recorded state, which proves the event
            // fired, not just that the property changed.
            File.WriteAllText(phone.PhoneFile, chiPhone.Replace("USB#1&5", "USB#2&5"));
            WaitFor(() => { lock (states) { return states.Last() == "USB#2&5#0x0661"; } });
            Assert.Equal("USB#2&5#0x0661", chiTestConnection.ConnectionId);
            File.WriteAllText(phone.PhoneFile, chiPhone);
            WaitFor(() => chiTestConnection.ConnectionId == "USB#1&5#0x0661");
            // Leaving Chi mode and changing the product id together must make the test connection
            // drop its id.
            File.WriteAllText(phone.PhoneFile, chiPhone.Replace("OperatingMode=Chi", "OperatingMode=Normal").Replace("0x0661", "0x0662"));
            WaitFor(() => chiTestConnection.ConnectionId == null);
            selectedConnection.Refresh();
            // The handler stored the null id as "detached", so this shows the event was raised as
            // well as the property cleared.
            Assert.Equal("detached", states.Last());

            File.WriteAllText(phone.PhoneFile, chiPhone);
            WaitFor(() => chiTestConnection.ConnectionId != null);
            // Deleting the file while attached must clear both the id and ProductConnected.
            File.Delete(phone.PhoneFile);
            WaitFor(() => chiTestConnection.ConnectionId == null && !chiTestConnection.ProductConnected);
            chiTestConnection.Dispose();
        }

        [Fact]
        public void SelectedProductFollowsTheConnectedProduct()
        {
            SelectedProduct selectedProduct = new SelectedProduct(selectedConnection);
            List<string> changes = new List<string>();
            // Null type and name concatenate as empty strings, so a product going away is recorded
            // as "/".
            selectedProduct.ProductTypeChanged += (sender, e) => { lock (changes) { changes.Add(e.ProductType + "/" + e.ProductName); } };
            selectedConnection.Attach(connectionManager);
            Assert.Equal("RM-820", selectedProduct.ProductType);
            Assert.Equal("Lumia 920", selectedProduct.ProductName);

            File.Delete(phone.PhoneFile);
            // After the file is deleted, exactly two changes exist: the product seen on attach,
            // then the empty one.
            WaitFor(() => selectedProduct.ProductType == null);
            Assert.Equal(new[] { "RM-820/Lumia 920", "/" }, changes);
        }

        [Fact]
        public void ProductInformationFailsWithProductInfoExceptionWhenThePhoneIsGoneOrNoPlugInAnswers()
        {
            PapiConnection papiConnection = new PapiConnection(selectedConnection);
            // PapiConnection and Papi are both initialized before the selection attaches, over the
            // same selected connection the plug-ins will use.
            papiConnection.Initialize();
            Papi papi = new Papi(papiConnection, new Nokia.CareSuite.DataPackages.DataPackage());
            papi.Initialize(null);
            selectedConnection.Attach(connectionManager);
            ProductInformation productInformation = new ProductInformation();
            IProductInfo info = productInformation;
            // No feature host module is set yet, so no plug-in can answer, and the failure
            // surfaces as ProductInfoException.
            Assert.Throws<ProductInfoException>(() => info.GetProductType());

            // Exporting this papi means any worker plug-in importing IPapi gets the one wired to
            // the selected connection. Disposing the container at the end of the block disposes
            // the parts it created.
            using (CompositionContainer container = CreateWorkerContainer(batch => AttributedModelServices.AddExportedValue<IPapi>(batch, papi)))
            {
                productInformation.SetFeatureHostModule(CreateWorkerModule(container));
                Assert.Equal("059P7Q0", info.GetProductCode());

                File.Delete(phone.PhoneFile);
                WaitFor(() => selectedConnection.Connection == null);
                // With the phone gone, the plug-in's COMException is kept as the inner exception,
                // so callers only need to catch ProductInfoException.
                ProductInfoException exception = Assert.Throws<ProductInfoException>(() => info.GetSoftwareVersion());
                Assert.IsType<System.Runtime.InteropServices.COMException>(exception.InnerException);
            }
        }

        [Fact]
        public void CrashFilesOfAPhoneNotReadyAreNeitherReadNorErased()
        {
            // Blanking the product type leaves the phone connected but not identified. Single also
            // requires that exactly one connection is reported before attaching.
            File.WriteAllText(phone.PhoneFile, File.ReadAllText(phone.PhoneFile).Replace("ProductType=RM-820", "ProductType="));
            WaitFor(() => !connectionManager.GetAllConnections().Single().ProductIdentified);
            selectedConnection.Attach(connectionManager);
            using (TemporaryApplication application = new TemporaryApplication())
            {
                // The shipped preferences point CrashFilePath at the run's crash folder, which the
                // assertions below inspect.
                application.WriteShippedPreferences("<Preferences><Preference Name=\"CrashFilePath\">" + phone.CrashPath + "</Preference></Preferences>");
                Nokia.CareSuite.Preferences.Preferences preferences = new Nokia.CareSuite.Preferences.Preferences(application);
                using (CompositionContainer container = CreateWorkerContainer(batch =>
                {
                    AttributedModelServices.AddExportedValue<IDraco>(batch, new Nokia.CareSuite.ProductAdaptation.Draco(selectedConnection));
                    AttributedModelServices.AddExportedValue<Nokia.CareSuite.Preferences.IPreferences>(batch, preferences);
                }))
                {
                    // Single throws unless exactly one worker plug-in exports ICrashFilesManager.
                    ICrashFilesManager crashFilesManager = CreateWorkerModule(container).GetFeatures<ICrashFilesManager>().Single();
                    string deviceInfo = crashFilesManager.ReadAndDeleteCrashFiles();

                    // With the type blanked, the part before the first underscore is empty, where
                    // a ready phone gives type_code_version_id. Nothing may be copied into the
                    // crash folder, and the file on the phone must stay.
                    Assert.Equal("_059P7Q0_1232.5957.1308.0001_004401811111118", deviceInfo);
                    Assert.Equal(new string[0], Directory.GetFileSystemEntries(phone.CrashPath));
                    Assert.True(File.Exists(Path.Combine(phone.PhoneCrashFolder, "x_0001.bin")));
                }
            }
        }

        /// <summary>
        /// The true argument makes the container thread-safe. The caller's exports are composed in
        /// one batch, so plug-in imports are filled from those values when the parts are first
        /// created. The caller owns the container and must dispose it.
        /// </summary>
        private static CompositionContainer CreateWorkerContainer(Action<CompositionBatch> addExports)
        {
            string program = ProgramRun.ProgramDirectory;
            CompositionContainer container = new CompositionContainer(
                new RDInteropFeatureCatalog(new[] { Path.Combine(program, "MissingPlugIns"), Path.Combine(program, "WorkerPlugIns") }), true);
            CompositionBatch batch = new CompositionBatch();
            addExports(batch);
            container.Compose(batch);
            return container;
        }

        private static FeatureHostModule CreateWorkerModule(CompositionContainer container)
        {
            // Every export under the "Feature" contract is re-wrapped as a lazy pair, so metadata
            // can be read without creating the plug-in, which is only made when its feature is
            // asked for.
            FeatureHostModule module = new FeatureHostModule(new CompositionFeatureCatalog(
                container.GetExports<object, IFeatureMetadata>("Feature").Select(e => new Lazy<object, IFeatureMetadata>(() => e.Value, e.Metadata))));
            // The module is initialized here, so callers can query features as soon as it is
            // returned.
            module.Initialize();
            return module;
        }

        private static void WaitFor(Func<bool> condition)
        {
            // Polls up to 60 times at 100 ms, about six seconds, and stops early once the
            // condition holds.
            for (int attempt = 0; attempt < 60 && !condition(); attempt++)
            {
                Thread.Sleep(100);
            }

            // The condition is checked once more, so one that never became true fails the test
            // instead of returning quietly.
            Assert.True(condition());
        }
    }
}
