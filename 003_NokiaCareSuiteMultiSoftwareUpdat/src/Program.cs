/*
 * Runs the updater as a single instance per session: when another instance already holds the
 * session mutex, it brings that instance's window forward and exits with -1. Otherwise it reads
 * the proxy, network-mode and diagnostic-log preferences, then builds the object graph in
 * dependency order while a splash screen reports each phase. The graph runs from three
 * connectivity objects over one FuseConnectivity to a ConnectionManager, then Papi, Wezen and
 * Murzim adaptations over one FuseConnectionManager, then refurbish plug-ins sharing one
 * DownloadManager, and finally a refurbish view registered as a feature of the main form.
 * Application.Run blocks until the form closes, after which papi and connectionManager are
 * disposed if they were created. Exceptions are traced and rethrown to the domain-wide handler.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using Nokia.CareSuite.Applications;
using Nokia.CareSuite.Applications.ApplicationLauncher.Application;
using Nokia.CareSuite.Configuration.ApplicationConfiguration;
using Nokia.CareSuite.Connectivity;
using Nokia.CareSuite.DataPackages;
using Nokia.CareSuite.DataPackages.DownloadManager;
using Nokia.CareSuite.Diagnostics;
using Nokia.CareSuite.FiRe;
using Nokia.CareSuite.FiRe.FiReIntegration;
using Nokia.CareSuite.Features.Incubation;
using Nokia.CareSuite.MultiTools.ConnectionReservation;
using Nokia.CareSuite.MultiTools.FeatureHost;
using Nokia.CareSuite.MultiTools.FuseConnectionManager;
using Nokia.CareSuite.MultiTools.Murzim;
using Nokia.CareSuite.MultiTools.OnlineAccess;
using Nokia.CareSuite.MultiTools.Papi;
using Nokia.CareSuite.MultiTools.Wezen;
using Nokia.CareSuite.Net;
using Nokia.CareSuite.Net.SelectedProxy;
using Nokia.CareSuite.PlugIns.FiRe;
using Nokia.CareSuite.PlugIns.MultiRefurbish;
using Nokia.CareSuite.PlugIns.PreferencesWorkflow;
using Nokia.CareSuite.PlugIns.ProductSupportConfigurationReader;
using Nokia.CareSuite.PlugIns.SignInWorkflow;
using Nokia.CareSuite.Preferences;
using Nokia.CareSuite.Reporting.ActionReporting;
using Nokia.CareSuite.UI.Controls.ExceptionDialog;
using MDT = Nokia.Murzim.Diagnostics;
using WDT = Nokia.Wezen.Diagnostics;
using System.Threading;

namespace Nokia.CareSuite.MultiSoftwareUpdater
{
    /// <summary>
    /// Holds only the static entry point and its unhandled-exception handler; everything the
    /// application uses is created as locals inside Main.
    /// </summary>
    internal class MultiSoftwareUpdater
    {
        /// <summary>
        /// Preference keys for the proxy settings; only the Manual proxy case reads the address,
        /// port, user name and password keys.
        /// </summary>
        private const string PreferenceProxyType = "ProxyType";
        private const string PreferenceProxyAddress = "ProxyAddress";
        private const string PreferenceProxyPort = "ProxyPort";
        private const string PreferenceProxyUserName = "ProxyUserName";
        private const string PreferenceProxyPassword = "ProxyPassword";

        /// <summary>
        /// One identifier serves two purposes: it names the session mutex that enforces a single
        /// instance, and it is handed to SignInWorkflow.
        /// </summary>
        private const string ApplicationUniqueId = "0E3E58AF-C1ED-4A89-B283-CECA7202188D";

        /// <summary>
        /// Windows Forms needs the UI thread in a single-threaded apartment, for example for
        /// clipboard and drag-and-drop.
        /// </summary>
        [STAThread]
        internal static int Main()
        {
            // Registered first so that failures during any later startup step still reach the
            // logging and dialog handler.
            AppDomain.CurrentDomain.UnhandledException += HandleCurrentDomainUnhandledException;

            // The mutex lives for the whole run, because the using block encloses Application.Run;
            // a second launch made during that time sees Created as false.
            using (SessionMutex sessionMutex = new SessionMutex(ApplicationUniqueId))
            {
                // Another instance already owns the mutex, so this process does no further setup.
                if (sessionMutex.Created == false)
                {
                    Process currentProcess = Process.GetCurrentProcess();
                    // Candidates are all processes sharing this executable's process name, which
                    // includes the current process.
                    List<Process> processes = new List<Process>(Process.GetProcessesByName(currentProcess.ProcessName));

                    // Keeps only other processes whose StartInfo working directory matches this
                    // process's, and drops this process by Id.
                    processes.RemoveAll(p =>
                            p.StartInfo.WorkingDirectory != currentProcess.StartInfo.WorkingDirectory || p.Id == currentProcess.Id);

                    // Only the first remaining match is considered; if it has no main window yet
                    // (a zero handle), nothing is brought forward, but the process still exits.
                    if (processes.Count > 0 && processes[0].MainWindowHandle != IntPtr.Zero)
                    {
                        new SystemHelper().BringToFront(processes[0].MainWindowHandle);
                    }

                    // A non-zero exit code tells the caller this launch did not start a session.
                    return -1;
                }

                // Both calls must come before any form or control is created;
                // SetCompatibleTextRenderingDefault throws once a window exists.
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);

                // Declared outside the try so the finally block can dispose only the ones actually
                // constructed before a failure.
                ConnectionManager connectionManager = null;
                MultiPapi papi = null;

                try
                {
                    // Raises the thread pool's minimum worker and I/O completion threads to 16, so
                    // the pool grows to 16 threads on demand without its usual injection delay.
                    ThreadPool.SetMinThreads(16, 16);

                    FiReManager fireManager = new FiReManager();
                    ApplicationInfo applicationInfo = ApplicationInfo.FromAssembly(System.Reflection.Assembly.GetEntryAssembly());
                    // With these policies, unreadable preferences yield default values and write
                    // errors are not raised, so the reads below do not fail on a missing setting.
                    IPreferences preferences = new Nokia.CareSuite.Preferences.Preferences(applicationInfo) { ReadErrorPolicy = ReadErrorPolicy.UseDefaultValue, WriteErrorPolicy = WriteErrorPolicy.None };

                    IPreferencesAccessor preferenceAccessor = preferences.GetApplicationPreferenceAccessor();

                    SelectedProxy selectedProxy = new SelectedProxy();

                    ProxyType proxyType = preferenceAccessor.Read<ProxyType>(PreferenceProxyType);
                    // Has no default branch: a proxy type other than these three leaves
                    // selectedProxy.Proxy as the SelectedProxy constructor set it.
                    switch (proxyType)
                    {
                        case ProxyType.Manual:
                            {
                                string proxyAddress = preferenceAccessor.Read<string>(PreferenceProxyAddress);
                                // With the UseDefaultValue read policy, a missing or unreadable port
                                // reads as the int default.
                                int proxyPort = preferenceAccessor.Read<int>(PreferenceProxyPort);
                                string proxyUsername = preferenceAccessor.Read<string>(PreferenceProxyUserName);
                                string proxyPassword = preferenceAccessor.Read<string>(PreferenceProxyPassword);

                                selectedProxy.Proxy = new Nokia.CareSuite.Net.SelectedProxy.ManualProxy(proxyAddress, proxyPort, proxyUsername, proxyPassword);
                            }

                            break;
                        case ProxyType.None:
                            {
                                // None and System select shared proxy instances, so no address or
                                // credentials are read for them.
                                selectedProxy.Proxy = Nokia.CareSuite.Net.SelectedProxy.Proxies.None;
                            }

                            break;
                        case ProxyType.System:
                            {
                                selectedProxy.Proxy = Nokia.CareSuite.Net.SelectedProxy.Proxies.System;
                            }
                            break;
                    }

                    ApplicationNetworkMode applicationNetworkMode = new ApplicationNetworkMode();

                    FiReConverter fiReConverter = new FiReConverter();
                    Nokia.CareSuite.PlugIns.FiRe.FiRe fiRe = new Nokia.CareSuite.PlugIns.FiRe.FiRe(fireManager, fiReConverter);
                    IOnlineAccess onlineAccess = new OnlineAccess(fiRe, applicationNetworkMode);
                    SignInWorkflow signInWorkflowPlugin = new SignInWorkflow(
                            applicationNetworkMode,
                            fireManager,
                            preferences,
                            selectedProxy,
                            applicationInfo,
                            ApplicationUniqueId);

                    // Online mode is only ever switched on here; when the preference is false,
                    // ApplicationNetworkMode keeps the mode it was constructed with.
                    bool useOnlineMode = preferenceAccessor.Read<bool>(Nokia.CareSuite.MultiSoftwareUpdater.Properties.Resources.Preferences_NetworkMode);
                    if (useOnlineMode)
                    {
                        applicationNetworkMode.SetOnlineMode(true);
                    }

                    bool isDiagnosticLogEnabled = preferenceAccessor.Read<bool>(Nokia.CareSuite.MultiSoftwareUpdater.Properties.Resources.Preferences_DiagnosticLogEnabled);

                    if (isDiagnosticLogEnabled)
                    {
                        string logFilePath = 
                            preferenceAccessor.Read<string>(
                                Nokia.CareSuite.MultiSoftwareUpdater.Properties.Resources
                                        .Preferences_DiagnosticLogPath);

                        // Expands the placeholder to the machine-wide application data folder,
                        // e.g. "$(CommonApplicationData)\Logs\x.log" becomes
                        // "C:\ProgramData\Logs\x.log" on a typical Windows install.
                        logFilePath =
                            logFilePath.Replace(
                                "$(CommonApplicationData)",
                                Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData));



                        // One writer is shared: it is registered directly with this application's
                        // TraceManager, and through a TraceWriterAdapter with the WDT and MDT
                        // trace managers, so all three trace sources go to the same file.
                        var traceWriter = new DiagnosticLogTextWriter(logFilePath, Nokia.CareSuite.MultiSoftwareUpdater.Properties.Resources.ApplicationName);
                        TraceManager.Instance.RegisterDiagnosticTraceWriter(traceWriter);

                        var diagnosticLogTextAdapter = new TraceWriterAdapter(traceWriter);

                        WDT.TraceManager.Instance.RegisterDiagnosticTraceWriter(diagnosticLogTextAdapter);
                        WDT.TraceManager.Instance.EnableDiagnosticLogs();

                        MDT.TraceManager.Instance.RegisterDiagnosticTraceWriter(diagnosticLogTextAdapter);
                        MDT.TraceManager.Instance.EnableDiagnosticLogs();
                    }

                    // Started before the slow initialization steps; each SetMessage call below
                    // marks the next phase, and the form's Load handler closes it.
                    var splashScreen = new PlugIns.SplashScreen.SplashScreenHelper();
                    splashScreen.Start();
                    splashScreen.SetMessage(Nokia.CareSuite.MultiSoftwareUpdater.Properties.Resources.SplashScreenFuseMessage);

                    // LoadFuse is reached through the concrete type because the interface does not
                    // expose it, and it runs before the three connectivity objects are built on
                    // top of it.
                    IFuseConnectivity fuseConnectivity = new FuseConnectivity();

                    ((FuseConnectivity)fuseConnectivity).LoadFuse ();

                    // Default NCCD filter.
                    INccdConnectivityFilter nccdConnectivityFilter = new DefaultNccdConnectivityFilter();

                    // Custom WP7 filter
                    IWp7ConnectivityFilter wp7ConnectivityFilter = new CustomWp7ConnectivityFilter();

                    // Default WP8 filter.
                    IWp8ConnectivityFilter wp8ConnectivityFilter = new DefaultWp8ConnectivityFilter();

                    // Create connectivity objects.
                    NccdConnectivity nccdConnectivity = new NccdConnectivity(fuseConnectivity, nccdConnectivityFilter);
                    // All three connectivity objects wrap the same fuseConnectivity and differ
                    // only in their filter.
                    Wp7Connectivity wp7Connectivity = new Wp7Connectivity(fuseConnectivity, wp7ConnectivityFilter);
                    Wp8Connectivity wp8Connectivity = new Wp8Connectivity(fuseConnectivity, wp8ConnectivityFilter);

                    // Initialize connectivity.
                    nccdConnectivity.Initialize();
                    // Each connectivity is initialized before ConnectionManager.Initialize
                    // receives the list.
                    wp7Connectivity.Initialize();
                    wp8Connectivity.Initialize();

                    ApplicationConfiguration applicationConfiguration = new ApplicationConfiguration(applicationInfo);

                    // Configuration properties are set before the configuration is passed to
                    // ApplicationFeaturesConfiguration.
                    applicationConfiguration.SetProperties(new ApplicationConfigurationProperties(false, false));

                    connectionManager = new ConnectionManager();

                    connectionManager.Initialize(new List<IConnectivity>
                    {
                        nccdConnectivity,
                        wp7Connectivity,
                        wp8Connectivity,
                    });

                    // Papi, Wezen and Murzim share this one FuseConnectionManager instance.
                    IFuseConnectionManager fuseConnectionManager = new FuseConnectionManager();
                    splashScreen.SetMessage(Nokia.CareSuite.MultiSoftwareUpdater.Properties.Resources.SplashScreenPapiInitialization);
                    papi = new MultiPapi(fuseConnectionManager);
                    // The path lookup (key and value name) must be set before Initialize; papi is
                    // assigned first so that a failure in Initialize still leads to Dispose in the
                    // finally block.
                    papi.SetPapiPath(@"Software\Nokia\NokiaCareSuite\Multi Software Updater", "PapiPath");
                    papi.Initialize();

                    IMultiWezen wezen = new MultiWezen(fuseConnectionManager);
                    MultiMurzim murzim = new MultiMurzim(fuseConnectionManager);

                    var productSupportConfigurationReader = new ProductSupportConfigurationReader();
                    splashScreen.SetMessage(Nokia.CareSuite.MultiSoftwareUpdater.Properties.Resources.SplashScreenProductConfiguration);
                    IApplicationFeaturesConfiguration applicationFeaturesConfiguration =
                            new ApplicationFeaturesConfiguration(applicationConfiguration, productSupportConfigurationReader);

                    ConnectionReservationManager connectionReservationManager = new ConnectionReservationManager();

                    IActionReporting reportLog = new Nokia.CareSuite.Reporting.ActionReporting.ActionReporting();
                    ILocalDataPackageAccess localDataPackageAccess = new LocalDataPackageAccess();
                    // A single DownloadManager is shared by all three refurbish plug-ins and by
                    // the main form.
                    DownloadManager downloadManager =
                        new DownloadManager(fireManager, applicationInfo );
                    
                    splashScreen.SetMessage(Nokia.CareSuite.MultiSoftwareUpdater.Properties.Resources.SplashScreenPluginsInitialization);

                    var multiPapiRefurbish = new MultiPapiRefurbish(papi,
                                                                    downloadManager,
                                                                    preferences,
                                                                    localDataPackageAccess,
                                                                    onlineAccess
                        );

                    var multiWezenRefurbish = new MultiWezenRefurbish(wezen,
                                                                    localDataPackageAccess,
                                                                    preferences,
                                                                    downloadManager,
                                                                    onlineAccess
                        );

                    // Unlike the other two adaptations, Murzim's refurbish also takes
                    // wp8Connectivity directly.
                    var multiMurzimRefurbish = new MultiMurzimRefurbish(murzim,
                                                                    wp8Connectivity, 
                                                                    localDataPackageAccess,
                                                                    preferences,
                                                                    downloadManager,
                                                                    onlineAccess
                        );

                    // Uses the same connectionManager, network mode and reservation manager as the
                    // main form, so both work against one shared state.
                    MultiRefurbishView refurbishView = new MultiRefurbishView(connectionManager, applicationFeaturesConfiguration, reportLog, applicationNetworkMode, connectionReservationManager);
                    // Each adaptation is registered both as a product adaptation and as its
                    // refurbish implementation: two roles of the same object.
                    refurbishView.AddSupport(multiPapiRefurbish, multiPapiRefurbish);
                    refurbishView.AddSupport(multiWezenRefurbish, multiWezenRefurbish);
                    refurbishView.AddSupport(multiMurzimRefurbish, multiMurzimRefurbish);

                    Nokia.CareSuite.MultiTools.FeatureHost.Features features = new Nokia.CareSuite.MultiTools.FeatureHost.Features();
                    features.AddFeature(refurbishView);
                    FeatureManager featureManager = new FeatureManager();
                    // The feature manager is given the feature collection holding the refurbish
                    // view; the main form receives both objects.
                    featureManager.SetPolicy(features);
                    MultiSoftwareUpdaterMainFormView mainForm = new MultiSoftwareUpdaterMainFormView(reportLog, applicationFeaturesConfiguration, applicationNetworkMode, downloadManager, preferences, connectionReservationManager, featureManager, features);
					splashScreen.SetMessage(Nokia.CareSuite.MultiSoftwareUpdater.Properties.Resources.SplashScreenUiMessage);

                    // Initialize runs before the Load handler is attached; Load fires when
                    // Application.Run first shows the form, which activates it and closes the
                    // splash.
                    mainForm.Initialize();
                    mainForm.Load += (sender, args) =>
                                     {
                                         ((Form)sender).Activate();
                                         splashScreen.Close();
                                     };

                    PreferencesWorkflow preferencesWorkflow = new PreferencesWorkflow(preferences, selectedProxy, fireManager);

                    // Blocks on the message loop until the main form closes.
                    Application.Run(mainForm);

                    // Keeps signInWorkflowPlugin reachable until the message loop ends, since
                    // nothing after its construction uses it and the garbage collector could
                    // otherwise reclaim it during the run.
                    GC.KeepAlive(signInWorkflowPlugin);
                }
                catch (Exception ex)
                {
                    // Traces only the message, then rethrows with the original stack intact, so
                    // the exception reaches the domain handler.
                    Tracer<MultiSoftwareUpdater>.WriteInformation(ex.Message);
                    throw;
                }
                finally
                {
                    // Disposes papi before connectionManager; each is skipped if startup failed
                    // before it was assigned.
                    if (papi != null)
                    {
                        papi.Dispose();
                    }

                    if (connectionManager != null)
                    {
                        connectionManager.Dispose();
                    }
                }
            }

            // Reached only after a normal message-loop exit.
            return 0;
        }

        /// <summary>
        /// Logs the full exception, then shows it in a modal ExceptionDialog that is disposed once
        /// closed.
        /// </summary>
        private static void HandleCurrentDomainUnhandledException(object sender, UnhandledExceptionEventArgs args)
        {
            Tracer<MultiSoftwareUpdater>.WriteError((Exception)args.ExceptionObject);

            using (ExceptionDialog exceptionDialog = new ExceptionDialog((Exception)args.ExceptionObject))
            {
                exceptionDialog.ShowDialog();
            }
        }
    }
}
