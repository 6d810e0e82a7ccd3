/*
 * Exercises the software updater end to end through Windows Forms, driving the main window by its
 * menus, status strip and controls as a user would. Each test builds an Installation, which wires
 * the program's classes together over a phone description file and preferences in a temporary
 * folder. ClickMenu, FindAll and StatusTexts find controls by visible text or by type, so the
 * tests depend on exact captions, ampersand mnemonics included. The Main tests run the real entry
 * point on the test thread and use Forms timers, which tick on that same message loop, to inspect
 * and close the window. SlowServer provides a local HTTP endpoint slow enough for a download to be
 * cancelled mid-transfer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using Nokia.Api.Credentials;
using Nokia.CareSuite.Configuration.ApplicationConfiguration;
using Nokia.CareSuite.Connectivity;
using Nokia.CareSuite.DataPackages;
using Nokia.CareSuite.DataPackages.DownloadManager;
using Nokia.CareSuite.FiRe;
using Nokia.CareSuite.FiRe.FiReIntegration;
using Nokia.CareSuite.Features.Incubation;
using Nokia.CareSuite.MultiSoftwareUpdater;
using Nokia.CareSuite.MultiTools.ConnectionReservation;
using Nokia.CareSuite.MultiTools.FeatureHost;
using Nokia.CareSuite.MultiTools.FuseConnectionManager;
using Nokia.CareSuite.MultiTools.Murzim;
using Nokia.CareSuite.MultiTools.OnlineAccess;
using Nokia.CareSuite.MultiTools.Papi;
using Nokia.CareSuite.MultiTools.Wezen;
using Nokia.CareSuite.Net;
using Nokia.CareSuite.PlugIns.MultiRefurbish;
using Nokia.CareSuite.PlugIns.ProductSupportConfigurationReader;
using Nokia.CareSuite.Tests.Framework;
using Nokia.FiRe.Repository;
using Xunit;
using Updater = Nokia.CareSuite.MultiSoftwareUpdater.MultiSoftwareUpdater;

namespace Nokia.CareSuite.Tests.MultiSoftwareUpdater
{
    public class MultiSoftwareUpdaterTests
    {
        /// <summary>
        /// Key=value lines that Installation writes to phone.txt. Package paths, expected status
        /// texts and version checks in the tests all come from the product type, product code,
        /// connection id and software version 1.0 given here.
        /// </summary>
        private const string Phone = "Family=WP8\nPort=USB#3&5\nConnectionId=USB#3&5#0x0661\nProductType=RM-820\nProductCode=059P7Q0\nProductName=Lumia 920\nSoftwareVersion=1.0\n";

        /// <summary>
        /// Main blocks in its message loop, so the checks run from a Forms timer tick on that same
        /// thread. Once the main window is visible, the tick opens the update feature from the
        /// Tools menu and records the view that appeared. It then chooses Exit, which must end the
        /// loop so that Main returns 0.
        /// </summary>
        [Fact]
        public void MainOpensTheWindowWhoseToolsMenuShowsTheUpdateFeatureAndExitReturnsZero()
        {
            // The constructor writes the phone file and sets STANDIN_PHONE to it for the length of
            // the test. Dispose puts the earlier value back.
            using (Installation installation = new Installation())
            {
                MultiRefurbishView shownFeature = null;
                Form shownWindow = null;
                // Polls every 200 ms, because the window may not be up on the first tick.
                System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 200 };
                timer.Tick += delegate
                {
                    // Application.OpenForms also lists forms that are not yet shown, so Visible is
                    // checked to wait until the window is on screen.
                    Form window = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f is MultiSoftwareUpdaterMainFormView && f.Visible);
                    if (window != null)
                    {
                        // Stopped first so that a later tick cannot click the menus again while
                        // Exit is closing the window.
                        timer.Stop();
                        shownWindow = window;
                        ClickMenu(window, "&Tools", "Software update");
                        // Captured before Exit closes the window. SingleOrDefault leaves null if
                        // the menu added no view, and the assertion below reports that.
                        shownFeature = FindAll<MultiRefurbishView>(window).SingleOrDefault();
                        ClickMenu(window, "&File", "E&xit");
                    }
                };
                timer.Start();

                // Should Exit not close the window, it is closed after a while and the test fails.
                bool closedByGuard = false;
                // Application.Exit in the guard also makes Main return, so closedByGuard is what
                // tells a guard close apart from a real Exit.
                using (System.Windows.Forms.Timer guard = new System.Windows.Forms.Timer { Interval = 20000 })
                {
                    guard.Tick += delegate { closedByGuard = true; Application.Exit(); };
                    guard.Start();
                    // Main runs on the test thread, which therefore becomes the UI thread that
                    // both timers tick on.
                    Assert.Equal(0, Updater.Main());
                }

                // This timer is not in a using block, so it is disposed here. If the window
                // appeared, the tick has already stopped it.
                timer.Dispose();
                Assert.False(closedByGuard);
                Assert.NotNull(shownWindow);
                Assert.NotNull(shownFeature);
                // Exit counts as done whether the form ended up disposed or only hidden.
                Assert.True(shownWindow.IsDisposed || !shownWindow.Visible);
            }
        }

        /// <summary>
        /// A mutex belongs to the thread that owns it, and that thread can acquire it again.
        /// Holding it on a separate thread therefore makes it truly unavailable to Main on the test
        /// thread.
        /// </summary>
        [Fact]
        public void MainReturnsMinusOneWhileAnotherThreadHoldsTheSessionMutex()
        {
            using (ManualResetEvent held = new ManualResetEvent(false))
            using (ManualResetEvent done = new ManualResetEvent(false))
            {
                Thread holder = new Thread(() =>
                {
                    using (Mutex mutex = new Mutex(true, "0E3E58AF-C1ED-4A89-B283-CECA7202188D"))
                    {
                        // held is set only after the Mutex constructor has returned owning the
                        // mutex, so Main cannot start before the mutex is taken.
                        held.Set();
                        // Keeps ownership until the finally block sets done. ReleaseMutex has to
                        // run on this owning thread.
                        done.WaitOne();
                        mutex.ReleaseMutex();
                    }
                });
                holder.Start();
                // Blocks the test until the holder owns the mutex.
                held.WaitOne();
                try
                {
                    // Should the start not see the mutex, its window is closed rather than left open.
                    using (System.Windows.Forms.Timer guard = new System.Windows.Forms.Timer { Interval = 5000 })
                    {
                        // If Main returns -1 without starting a message loop, this guard never
                        // ticks and is simply disposed with the using block.
                        guard.Tick += delegate { Application.Exit(); };
                        guard.Start();
                        Assert.Equal(-1, Updater.Main());
                    }
                }
                finally
                {
                    // Done in finally, so the holder still releases the mutex and exits when the
                    // assertion fails. Join waits until the mutex is free again before the next
                    // test.
                    done.Set();
                    holder.Join();
                }
            }
        }

        [Fact]
        public void UpdateTakesThePhoneToThePackageVersionWhileItsConnectionIsReserved()
        {
            using (Installation installation = new Installation())
            {
                // Puts a package declaring version 2.0 in the folder named by the DataPackagePath
                // preference, so the update finds it locally without going online.
                installation.WritePackage(installation.DataPackagePath, "2.0");
                List<string> seen = new List<string>();
                // Each change of reservation state records status item 1 and the phone's current
                // software version. The entries therefore show that the flash happened while the
                // connection was reserved and that the reservation was dropped afterwards.
                installation.Reservations.ReservationStateChanged += (sender, e) =>
                    seen.Add(StatusTexts(installation.Window)[1] + ", phone at " + StandInPhone.Phone.Read().SoftwareVersion);

                MultiRefurbishView feature = installation.ShowFeature();
                IConnection connection = installation.ConnectionManager.GetAllConnections().Single();
                // Waiting on Result makes the whole update, reservation and release included,
                // finish before the assertions run.
                Assert.Equal("Updated to 2.0.", feature.UpdateSoftware(connection).Result);
                Assert.Equal("2.0", StandInPhone.Phone.Read().SoftwareVersion);
                // The status item's text holds the connection id USB#3&5#0x0661 with its &
                // doubled, which a ToolStrip shows as a single &. The first entry comes from
                // reserving, with the phone still at 1.0; the second from releasing, after the
                // phone reached 2.0.
                Assert.Equal(new[] { "Reserved: USB#3&&5#0x0661, phone at 1.0", "No connection reserved, phone at 2.0" }, seen);
            }
        }

        [Fact]
        public void GoingOnlineFromTheNetworkMenuDownloadsAMissingPackage()
        {
            using (Installation installation = new Installation())
            {
                // The package goes only into this repository folder and not into DataPackagePath,
                // so the update can succeed only by downloading it after going online.
                string repository = Path.Combine(installation.Application.Root, "repository");
                installation.WritePackage(repository, "3.0");
                // Uri.AbsoluteUri turns the folder into a file: URI, so the download reads from
                // local disk and no server is needed.
                installation.FiReManager.SetCredential(new UserCredential("technician", "service123", new ServerConfiguration { RepositoryUrl = new Uri(repository).AbsoluteUri }));

                MultiRefurbishView feature = installation.ShowFeature();
                ClickMenu(installation.Window, "&Network", "&Online");
                Assert.True(installation.NetworkMode.GetCurrentMode().IsOnline);
                // Status item 2 holds the network mode text.
                Assert.Equal("Online", StatusTexts(installation.Window)[2]);

                Assert.Equal("Updated to 3.0.", feature.UpdateSoftware(installation.ConnectionManager.GetAllConnections().Single()).Result);
                // The downloaded file lands under DataPackagePath in the same product type and
                // product code layout that WritePackage uses. The download manager recorded
                // exactly one task for it, and that task completed.
                Assert.True(File.Exists(Path.Combine(installation.DataPackagePath, "RM-820", "059P7Q0.pkg")));
                Assert.Equal(DownloadTaskState.Completed, installation.DownloadManager.Tasks.Single().State);
            }
        }

        [Fact]
        public void GoingOnlineThatTheSignInDeclinesLeavesTheWindowOffline()
        {
            using (Installation installation = new Installation())
            {
                // Setting Cancel in IsOnlineModeChanging refuses the switch, as a declined sign-in
                // would.
                installation.NetworkMode.IsOnlineModeChanging += (sender, e) => e.Cancel = true;
                ClickMenu(installation.Window, "&Network", "&Online");
                Assert.False(installation.NetworkMode.GetCurrentMode().IsOnline);
                // All three status items are checked: no message, no reservation, and the Offline
                // mode.
                Assert.Equal(new[] { string.Empty, "No connection reserved", "Offline" }, StatusTexts(installation.Window));
            }
        }

        [Fact]
        public void TheDownloadListCancelsARunningDownload()
        {
            using (Installation installation = new Installation())
            using (SlowServer server = new SlowServer())
            {
                installation.FiReManager.SetCredential(new UserCredential("technician", "service123", new ServerConfiguration { RepositoryUrl = server.Url }));
                installation.Window.Show();
                // The target is the SlowServer URL, which sends 100 pieces of 100 bytes a tenth of
                // a second apart. That leaves about ten seconds in which to cancel.
                DownloadTask task = installation.DownloadManager.Download(new Uri(server.Url + "big.pkg"), Path.Combine(installation.Application.Root, "big.pkg"));
                // The last ListView in the depth-first order of FindAll is taken as the download
                // list.
                ListView downloads = FindAll<ListView>(installation.Window).Last();
                // Polls up to 30 times at 100 ms, about 3 s, calling DoEvents so that the list can
                // add the task's row on the UI thread. If no row ever appears, the index below
                // throws.
                for (int i = 0; i < 30 && downloads.Items.Count == 0; i++)
                {
                    Thread.Sleep(100);
                    Application.DoEvents();
                }

                downloads.Items[0].Selected = true;
                FindAll<Button>(installation.Window).Single(b => b.Text == "Cancel download").PerformClick();
                // Allows up to 5 s for the state to leave Downloading, again pumping messages so
                // that the cancellation can be handled.
                for (int i = 0; i < 50 && task.State == DownloadTaskState.Downloading; i++)
                {
                    Thread.Sleep(100);
                    Application.DoEvents();
                }

                Assert.Equal(DownloadTaskState.Cancelled, task.State);
            }
        }

        [Fact]
        public void WithoutAPackageOfflineTheUpdateFailsAndReleasesTheConnection()
        {
            using (Installation installation = new Installation())
            {
                MultiRefurbishView feature = installation.ShowFeature();
                IConnection connection = installation.ConnectionManager.GetAllConnections().Single();
                // No package exists locally, and a new installation starts offline, so there is
                // nothing to download it from.
                string result = feature.UpdateSoftware(connection).Result;

                // Only the prefix is fixed by the test; any text after the product type and
                // product code may vary.
                Assert.StartsWith("Failed: No software package for RM-820 059P7Q0", result);
                Assert.Equal("1.0", StandInPhone.Phone.Read().SoftwareVersion);
                // The reservation must be released even when the update fails, and offline mode
                // must not have queued any download.
                Assert.False(installation.Reservations.IsReserved(connection));
                Assert.Empty(installation.DownloadManager.Tasks);
            }
        }

        [Fact]
        public void StartFuseStartsTheServiceOrShowsCannotLaunchFuse()
        {
            using (Installation installation = new Installation())
            {
                // Points at a service executable in the temporary folder, where none exists, so
                // launching it must fail.
                FuseHelper missing = new FuseHelper(Path.Combine(installation.Application.Root, "FuseService.exe"));
                using (MultiSoftwareUpdaterMainFormView window = installation.CreateWindow(missing))
                {
                    ClickMenu(window, "F&use", "&Start Fuse");
                    // Status item 0 carries messages. Only the prefix is checked, because the rest
                    // holds the reason for the failure.
                    Assert.StartsWith("Cannot launch Fuse: ", StatusTexts(window)[0]);
                }

                // This path is next to the assembly that defines FuseHelper, where the test
                // expects the executable to be present.
                FuseHelper installed = new FuseHelper(Path.Combine(Path.GetDirectoryName(typeof(FuseHelper).Assembly.Location), "FuseService.exe"));
                using (MultiSoftwareUpdaterMainFormView window = installation.CreateWindow(installed))
                {
                    ClickMenu(window, "F&use", "&Start Fuse");
                    Assert.Equal("Fuse started.", StatusTexts(window)[0]);
                    // WaitForExit(1000) returning false shows the process is still running a
                    // second after it started. It is then killed so that it does not outlive the
                    // test.
                    Assert.False(installed.FuseProcess.WaitForExit(1000));
                    installed.FuseProcess.Kill();
                }
            }
        }

        /// <summary>
        /// Captions must match exactly, ampersands included. Single throws if the menu or item is
        /// missing or duplicated, and Cast throws if a top-level item is not a ToolStripMenuItem.
        /// PerformClick raises Click on the calling thread, so for an enabled item the handlers
        /// have run by the time this returns.
        /// </summary>
        private static void ClickMenu(Form window, string menu, string item)
        {
            ToolStripMenuItem menuItem = window.MainMenuStrip.Items.Cast<ToolStripMenuItem>().Single(m => m.Text == menu);
            menuItem.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == item).PerformClick();
        }

        /// <summary>
        /// A lazy depth-first walk of the control tree. Each control is yielded before its
        /// descendants, and siblings follow Controls order; the parent passed in is never yielded.
        /// </summary>
        private static IEnumerable<T> FindAll<T>(Control parent) where T : Control
        {
            foreach (Control control in parent.Controls)
            {
                if (control is T)
                {
                    yield return (T)control;
                }

                foreach (T child in FindAll<T>(control))
                {
                    yield return child;
                }
            }
        }

        private static string[] StatusTexts(Form window)
        {
            // Returns the items of the window's single status strip in order. The tests read index
            // 0 as the message, 1 as the reservation and 2 as the network mode.
            return FindAll<StatusStrip>(window).Single().Items.Cast<ToolStripItem>().Select(i => i.Text).ToArray();
        }

        /// <summary>
        /// The program's classes joined as Main joins them, over a stand-in phone and preferences
        /// in temporary folders, with the main window created and initialized.
        /// </summary>
        private sealed class Installation : IDisposable
        {
            /// <summary>
            /// Read before the constructor overwrites the variable, so that Dispose can restore
            /// whatever value was there before, null included.
            /// </summary>
            private readonly string previousPhone = Environment.GetEnvironmentVariable("STANDIN_PHONE");
            private readonly MultiPapi papi;
            /// <summary>
            /// The window built in the constructor and every window from CreateWindow share this
            /// one configuration.
            /// </summary>
            private readonly IApplicationFeaturesConfiguration featuresConfiguration;
            private readonly FeatureManager featureManager = new FeatureManager();
            private readonly Nokia.CareSuite.MultiTools.FeatureHost.Features features = new Nokia.CareSuite.MultiTools.FeatureHost.Features();

            /// <summary>
            /// Runs in order. The phone file, STANDIN_PHONE and the preferences are written before
            /// any component is built. The connectivity objects are initialized before
            /// ConnectionManager takes them. The feature gets its three refurbish supports and is
            /// added to features and to the feature manager's policy before the window is created.
            /// </summary>
            public Installation()
            {
                Application = new TemporaryApplication();
                DataPackagePath = Path.Combine(Application.Root, "packages");
                File.WriteAllText(Path.Combine(Application.Root, "phone.txt"), Phone);
                Environment.SetEnvironmentVariable("STANDIN_PHONE", Path.Combine(Application.Root, "phone.txt"));
                // The preference names the package folder, so the update looks for packages in the
                // same place where WritePackage and downloads put them.
                Application.WriteShippedPreferences("<Preferences><Preference Name=\"DataPackagePath\">" + DataPackagePath + "</Preference></Preferences>");

                Nokia.CareSuite.Preferences.Preferences preferences = new Nokia.CareSuite.Preferences.Preferences(Application);
                OnlineAccess onlineAccess = new OnlineAccess(new Nokia.CareSuite.PlugIns.FiRe.FiRe(FiReManager, new FiReConverter()), NetworkMode);
                FuseConnectivity fuseConnectivity = new FuseConnectivity();
                // Fuse is loaded before the three connectivity objects that are built on it.
                fuseConnectivity.LoadFuse();
                NccdConnectivity nccdConnectivity = new NccdConnectivity(fuseConnectivity, new DefaultNccdConnectivityFilter());
                Wp7Connectivity wp7Connectivity = new Wp7Connectivity(fuseConnectivity, new CustomWp7ConnectivityFilter());
                Wp8Connectivity wp8Connectivity = new Wp8Connectivity(fuseConnectivity, new DefaultWp8ConnectivityFilter());
                nccdConnectivity.Initialize();
                wp7Connectivity.Initialize();
                wp8Connectivity.Initialize();
                // The tests call GetAllConnections().Single(), so the setup has to yield exactly
                // one connection, the one described in the phone file.
                ConnectionManager.Initialize(new List<IConnectivity> { nccdConnectivity, wp7Connectivity, wp8Connectivity });

                FuseConnectionManager fuseConnectionManager = new FuseConnectionManager();
                papi = new MultiPapi(fuseConnectionManager);
                // The path source is set before Initialize, which is called right after.
                papi.SetPapiPath(@"Software\Nokia\NokiaCareSuite\Multi Software Updater", "PapiPath");
                papi.Initialize();
                ApplicationConfiguration applicationConfiguration = new ApplicationConfiguration(Application);
                applicationConfiguration.SetProperties(new ApplicationConfigurationProperties(false, false));
                featuresConfiguration = new ApplicationFeaturesConfiguration(applicationConfiguration, new ProductSupportConfigurationReader());
                LocalDataPackageAccess localDataPackageAccess = new LocalDataPackageAccess();
                DownloadManager = new DownloadManager(FiReManager, Application);

                Feature = new MultiRefurbishView(ConnectionManager, featuresConfiguration, new Nokia.CareSuite.Reporting.ActionReporting.ActionReporting(), NetworkMode, Reservations);
                MultiPapiRefurbish papiRefurbish = new MultiPapiRefurbish(papi, DownloadManager, preferences, localDataPackageAccess, onlineAccess);
                MultiWezenRefurbish wezenRefurbish = new MultiWezenRefurbish(new MultiWezen(fuseConnectionManager), localDataPackageAccess, preferences, DownloadManager, onlineAccess);
                MultiMurzimRefurbish murzimRefurbish = new MultiMurzimRefurbish(new MultiMurzim(fuseConnectionManager), wp8Connectivity, localDataPackageAccess, preferences, DownloadManager, onlineAccess);
                Feature.AddSupport(papiRefurbish, papiRefurbish);
                Feature.AddSupport(wezenRefurbish, wezenRefurbish);
                Feature.AddSupport(murzimRefurbish, murzimRefurbish);
                features.AddFeature(Feature);
                featureManager.SetPolicy(features);

                // The window gets the same NetworkMode, DownloadManager, preferences, Reservations
                // and feature objects as the feature. Menu actions and the feature therefore act
                // on shared state.
                Window = new MultiSoftwareUpdaterMainFormView(new Nokia.CareSuite.Reporting.ActionReporting.ActionReporting(), featuresConfiguration, NetworkMode, DownloadManager, preferences, Reservations, featureManager, features);
                // Tests that never show the window still click its menus after this call.
                Window.Initialize();
            }

            public TemporaryApplication Application { get; private set; }

            public string DataPackagePath { get; private set; }

            /// <summary>
            /// Auto-property initializers run before the constructor body, so FiReManager,
            /// NetworkMode, ConnectionManager and Reservations already exist when the constructor
            /// wires them in.
            /// </summary>
            public FiReManager FiReManager { get; } = new FiReManager();

            public ApplicationNetworkMode NetworkMode { get; } = new ApplicationNetworkMode();

            public ConnectionManager ConnectionManager { get; } = new ConnectionManager();

            public ConnectionReservationManager Reservations { get; } = new ConnectionReservationManager();

            public DownloadManager DownloadManager { get; private set; }

            public MultiRefurbishView Feature { get; private set; }

            public MultiSoftwareUpdaterMainFormView Window { get; private set; }

            /// <summary>
            /// Single throws if the menu produced no view or more than one, so this is called once
            /// per test.
            /// </summary>
            public MultiRefurbishView ShowFeature()
            {
                ClickMenu(Window, "&Tools", "Software update");
                return FindAll<MultiRefurbishView>(Window).Single();
            }

            /// <summary>
            /// Builds a further window whose model carries the given IFuseHelper and otherwise
            /// reuses this installation's shared objects. The caller disposes it; Dispose here
            /// handles only Window.
            /// </summary>
            public MultiSoftwareUpdaterMainFormView CreateWindow(IFuseHelper fuseHelper)
            {
                MultiSoftwareUpdaterMainFormView window = new MultiSoftwareUpdaterMainFormView(
                    new MultiSoftwareUpdaterMainFormModel(NetworkMode, DownloadManager, Reservations, featureManager, features, fuseHelper), featuresConfiguration);
                window.Initialize();
                return window;
            }

            /// <summary>
            /// Writes folder, then a product type folder, then a product code .pkg file holding one
            /// line. For example, WritePackage(DataPackagePath, "2.0") produces
            /// packages/&lt;type&gt;/&lt;code&gt;.pkg containing SoftwareVersion=2.0.
            /// </summary>
            public void WritePackage(string folder, string softwareVersion)
            {
                Directory.CreateDirectory(Path.Combine(folder, "RM-820"));
                File.WriteAllText(Path.Combine(folder, "RM-820", "059P7Q0.pkg"), "SoftwareVersion=" + softwareVersion + "\n");
            }

            public void Dispose()
            {
                // The window goes first, ahead of papi and ConnectionManager. STANDIN_PHONE is
                // restored before the temporary folder holding phone.txt is removed.
                Window.Dispose();
                papi.Dispose();
                ConnectionManager.Dispose();
                Environment.SetEnvironmentVariable("STANDIN_PHONE", previousPhone);
                Application.Dispose();
            }
        }

        /// <summary>
        /// A server on this machine that sends a file slowly, so that its download can be cancelled.
        /// </summary>
        private sealed class SlowServer : IDisposable
        {
            private readonly HttpListener listener = new HttpListener();

            public SlowServer()
            {
                // Port 0 makes the system choose a free loopback port, which is read back and then
                // released so that HttpListener can use it.
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                // HttpListener prefixes have to end with a slash.
                Url = "http://localhost:" + port + "/";
                listener.Prefixes.Add(Url);
                listener.Start();
                // BeginGetContext is called only once, so the server answers a single request.
                listener.BeginGetContext(Serve, null);
            }

            public string Url { get; private set; }

            public void Dispose()
            {
                listener.Close();
            }

            /// <summary>
            /// Writes 100 blocks of 100 zero bytes, flushing each and pausing 100 ms, so one
            /// response lasts about ten seconds.
            /// </summary>
            private void Serve(IAsyncResult result)
            {
                try
                {
                    HttpListenerContext context = listener.EndGetContext(result);
                    // Set before the first write, because the response headers are sent when the
                    // body starts.
                    context.Response.ContentLength64 = 1000000;
                    for (int i = 0; i < 100; i++)
                    {
                        context.Response.OutputStream.Write(new byte[100], 0, 100);
                        context.Response.OutputStream.Flush();
                        Thread.Sleep(100);
                    }
                }
                catch (Exception)
                {
                    // The client cancelled or the listener closed.
                }
            }
        }
    }
}
