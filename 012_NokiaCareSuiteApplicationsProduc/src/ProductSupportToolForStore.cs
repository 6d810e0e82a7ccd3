/*
 * Starts a Windows Forms desktop application and builds its whole object graph by hand. Main
 * creates an instance, and Run lets only one session per ApplicationUniqueId start the UI; any
 * later launch tries to bring an existing window forward and returns -1. RunInternal reads
 * preferences and the proxy choice, optionally routes three tracing systems into one log file,
 * sets up device connectivity, and creates product access adapters that all share one
 * SelectedConnection and one DataPackage. It then exports these instances to plug-ins found in
 * four folders, wraps feature exports so they are created on the UI thread, groups them into one
 * module per folder, and hands them to the feature host and the main form. Application.Run pumps
 * the main form until it closes, after which the finally block disposes the container, connection
 * manager and logger wrapper.
 */
namespace Nokia.CareSuite.Applications.ProductSupportToolForStore
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.ComponentModel.Composition.Hosting;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using Nokia.CareSuite.Applications.ApplicationLauncher.Application;
    using Nokia.CareSuite.Applications.ApplicationLauncher.Preferences;
    using Nokia.CareSuite.Configuration.ApplicationConfiguration;
    using Nokia.CareSuite.Connectivity;
    using Nokia.CareSuite.DataPackages;
    using Nokia.CareSuite.DataPackages.DownloadManager;
    using Nokia.CareSuite.Diagnostics;
    using Nokia.CareSuite.FiRe;
    using Nokia.CareSuite.FiRe.FiReIntegration;
    using Nokia.CareSuite.Net;
    using Nokia.CareSuite.Net.SelectedProxy;
    using Nokia.CareSuite.PlugIns.CrashFilesUpload;
    using Nokia.CareSuite.PlugIns.CrashFilesWorkflow;
    using Nokia.CareSuite.PlugIns.DataPackageDownload;
    using Nokia.CareSuite.PlugIns.DataPackageSelection;
    using Nokia.CareSuite.PlugIns.FeatureHost;
    using Nokia.CareSuite.PlugIns.FeatureLayout;
    using Nokia.CareSuite.PlugIns.FeatureLayoutConfigurationReader;
    using Nokia.CareSuite.PlugIns.FeatureSupportConfigurationReader;
    using Nokia.CareSuite.PlugIns.FiRe;
    using Nokia.CareSuite.PlugIns.MandatoryFileUpdater;
    using Nokia.CareSuite.PlugIns.PolicyForExternal;
    using Nokia.CareSuite.PlugIns.PreferencesEditor;
    using Nokia.CareSuite.PlugIns.PreferencesEditor.DataPackagePreferences;
    using Nokia.CareSuite.PlugIns.PreferencesEditor.LogPreferences;
    using Nokia.CareSuite.PlugIns.PreferencesWorkflow;
    using Nokia.CareSuite.PlugIns.ProductInformation;
    using Nokia.CareSuite.ProductSelection;
    using Nokia.CareSuite.PlugIns.ProductSoftwareStatus;
    using Nokia.CareSuite.PlugIns.ProductSupportConfigurationReader;
    using Nokia.CareSuite.PlugIns.RefurbishLoggerWrapper;
    using Nokia.CareSuite.PlugIns.SignInWorkflow;
    using Nokia.CareSuite.PlugIns.SplashScreen;
    using Nokia.CareSuite.Preferences;
    using Nokia.CareSuite.ProductAdaptation;
    using Nokia.CareSuite.ProductModeManagement;
    using Nokia.CareSuite.Reporting.ActionReporting;
    using Nokia.CareSuite.Reporting.FiReReporting;
    using Nokia.CareSuite.UI.Controls.ExceptionDialog;
    using Nokia.CareSuite.PlugIns.ConnectivityMediaConstraintExtension;
    using Nokia.CareSuite.PlugIns.MurzimProductModeConstraintExtension;
    using Nokia.CareSuite.PlugIns.Policy;

    #endregion

    /// <summary>
    /// Entry point class for ProductSupportToolForStore.
    /// </summary>
    internal sealed class ProductSupportToolForStore
    {
        #region Constants

        /// <summary>
        /// Application unique identifier.
        /// </summary>
        public const string ApplicationUniqueId = "7987F0A6-5483-4A7A-B161-CFF99A92168C";

        /// <summary>
        /// Application run performance trace name.
        /// </summary>
        private const string ApplicationRunPerformanceTraceName = "Application run";

        /// <summary>
        /// Application initialization performance trace name.
        /// </summary>
        private const string ApplicationInitializationPerformanceTraceName = "Application initialization";

        /// <summary>
        /// Fuse connectivity initialization performance trace name.
        /// </summary>
        private const string FuseConnectivityInitializationPerformanceTraceName = "Fuse connectivity initialization";

        /// <summary>
        /// Framework plug-ins initialization performance trace name.
        /// </summary>
        private const string FrameworkPlugInsInitializationPerformanceTraceName = "Framework plug-ins initialization";

        /// <summary>
        /// Feature host initialization performance trace name.
        /// </summary>
        private const string FeatureHostInitializationPerformanceTraceName = "Feature host initialization";

        /// <summary>
        /// Feature manager initialization performance trace name.
        /// </summary>
        private const string FeaturesInitializationPerformanceTraceName = "FeatureManager initialization";

        /// <summary>
        /// Plug-in manager initialization performance trace name.
        /// </summary>
        private const string PlugInManagerInitializationPerformanceTraceName = "Plug-in manager initialization";

        /// <summary>
        /// Plug-in discovery performance trace name.
        /// </summary>
        private const string PlugInDiscoveryPerformanceTraceName = "Plug-in discovery";

        /// <summary>
        /// Product configuration load performance trace name.
        /// </summary>
        private const string ProductConfigurationLoadPerformanceTraceName = "Product configuration load";

        /// <summary>
        /// Application UI initialization performance trace name.
        /// </summary>
        private const string ApplicationUiInitializationPerformanceTraceName = "Application UI initialization";

        /// <summary>
        /// Application disposal performance trace name.
        /// </summary>
        private const string ApplicationDisposalPerformanceTraceName = "Application disposal";

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes static members of the <see cref="ProductSupportToolForStore"/> class.
        /// </summary>
        static ProductSupportToolForStore()
        {
            // Runs once before any static member is used, so Run and RunInternal can call
            // SystemHelper without a null check. The property has a public setter, so a different
            // ISystemHelper can replace this default before Run calls BringToFront or RunInternal
            // reads the Papi registry value.
            SystemHelper = new SystemHelper();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProductSupportToolForStore"/> class.
        /// </summary>
        public ProductSupportToolForStore()
        {
            AppDomain.CurrentDomain.ProcessExit += new EventHandler(delegate (Object sender, EventArgs args)
                {
                });

        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets an object that wraps system functionality
        /// </summary>
        public static ISystemHelper SystemHelper { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Entry point for ProductSupportToolForStore.exe
        /// </summary>
        /// <returns>Zero on success; Error code on failure.</returns>
        [STAThread]
        public static int Main()
        {
            // The int returned by Run becomes the process exit code: 0 after the main form has
            // closed normally, -1 when another instance already holds the session. Exceptions from
            // RunInternal are rethrown, so they reach HandleCurrentDomainUnhandledException
            // instead of becoming a return code.
            return new ProductSupportToolForStore().Run();
        }

        /// <summary>
        /// Disables or enables drawing in the specified window.
        /// </summary>
        /// <param name="windowHandle">Handle of the window to lock; zero to unlock.</param>
        /// <returns>True on success.</returns>
        [DllImport("user32.dll", EntryPoint = "LockWindowUpdate")]
        private static extern bool LockWindowUpdate(IntPtr windowHandle);

        /// <summary>
        /// Handles application <see cref="AppDomain.UnhandledException"/> event.
        /// Implements last chance to properly flush/close diagnostic logs, etc.
        /// </summary>
        /// <param name="sender">An object that raises the event.</param>
        /// <param name="args">Event arguments.</param>
        private static void HandleCurrentDomainUnhandledException(object sender, UnhandledExceptionEventArgs args)
        {
            // The dialog is shown first and is disposed by the using block, so the error trace
            // below is written only after the user has closed the dialog.
            using (ExceptionDialog exceptionDialog = new ExceptionDialog((Exception)args.ExceptionObject))
            {
                // ShowDialog blocks until the user dismisses the dialog, and the rest of this
                // handler waits here until then.
                exceptionDialog.ShowDialog();
            }

            // Written through the application tracer after the dialog. When the event reports a
            // terminating exception, the runtime ends the process once this handler returns, so
            // this is the last entry logged for it.
            Tracer<ProductSupportToolForStore>.WriteError(
                (Exception)args.ExceptionObject,
                "Application is being terminated due to unhandled exception.");
        }

        /// <summary>
        /// Handles an event that occurs when an assembly is loaded.
        /// Writes an information trace about an assembly being loaded.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="args">an <see cref="AssemblyLoadEventArgs"/> that contains the event data.</param>
        private static void HandleCurrentDomainAssemblyLoad(object sender, AssemblyLoadEventArgs args)
        {
            // Raised for each assembly loaded into the domain after Run registers this handler.
            // The log therefore records the load order of the framework, connectivity and plug-in
            // assemblies that RunInternal pulls in; assemblies loaded before registration are not
            // reported.
            Tracer<ProductSupportToolForStore>.WriteInformation(
                "Assembly '{0}' has been loaded.", 
                args.LoadedAssembly.FullName);
        }

        /// <summary>
        /// Gets the selected proxy.
        /// </summary>
        /// <param name="applicationPreferenceAccessor">The application preference accessor.</param>
        /// <returns>The selected proxy.</returns>
        private static SelectedProxy GetSelectedProxy(IPreferencesAccessor applicationPreferenceAccessor)
        {
            // Created before the try so that a SelectedProxy is returned whichever path is taken
            // below; the try block only fills in its Proxy property.
            SelectedProxy selectedProxy = new SelectedProxy();
            // Any exception from the preference reads or from building the proxy falls through to
            // the catch below, so an unreadable proxy setting does not stop startup.
            try
            {
                // First we read the selected proxy type preference.
                ProxyType selectedProxyType =
                    applicationPreferenceAccessor.Read<ProxyType>(Properties.Resources.Preferences_ProxyType);

                // Only the Manual case assigns and uses these four locals.
                string proxyAddress;
                int proxyPort;
                string proxyUsername;
                string proxyPassword;

                // Maps the stored ProxyType onto a proxy object. Manual builds one from four more
                // preferences, while None and System use the shared Proxies values. A value that
                // matches no case leaves Proxy as the SelectedProxy constructor left it.
                switch (selectedProxyType)
                {
                    case ProxyType.Manual:
                        // Read additional manual proxy settings.
                        proxyAddress = applicationPreferenceAccessor.Read<string>(Properties.Resources.Preferences_ProxyAddress);
                        // The port is read as an int. For example, a stored host name with port
                        // 8080 yields a ManualProxy for that host on port 8080, carrying the
                        // stored user name and password.
                        proxyPort = applicationPreferenceAccessor.Read<int>(Properties.Resources.Preferences_ProxyPort);
                        proxyUsername = applicationPreferenceAccessor.Read<string>(Properties.Resources.Preferences_ProxyUserName);
                        proxyPassword = applicationPreferenceAccessor.Read<string>(Properties.Resources.Preferences_ProxyPassword);
                        selectedProxy.Proxy = new ManualProxy(proxyAddress, proxyPort, proxyUsername, proxyPassword);
                        break;
                    case ProxyType.None:
                        // This is the same value the catch block falls back to when reading the
                        // settings fails.
                        selectedProxy.Proxy = Proxies.None;
                        break;
                    case ProxyType.System:
                        selectedProxy.Proxy = Proxies.System;
                        break;
                }
            }
            catch (Exception exception)
            {
                // Something went wrong, we use no proxy as a default.
                selectedProxy.Proxy = Proxies.None;
                // Concatenating the exception calls its ToString, so the log gets its type,
                // message and stack trace. The method still returns a usable SelectedProxy set to
                // Proxies.None.
                Tracer<ProductSupportToolForStore>.WriteError("Unable to get proxy settings. " + exception);
            }
            
            return selectedProxy;
        }

        /// <summary>
        /// Gets the name of the directory that contains the assembly implementing a plug-in.
        /// </summary>
        /// <param name="plugIn">The plug-in.</param>
        /// <returns>The containing directory path.</returns>
        private static string GetContainingDirectoryName(Lazy<object, IFeatureMetadata> plugIn)
        {
            // This is the grouping key for a feature export: the folder of the assembly that
            // defines the plug-in type. It is read from metadata, so the plug-in itself is not
            // created. For a type defined in <app>\PlugIns\Feature.dll the result is
            // <app>\PlugIns.
            return Path.GetDirectoryName(plugIn.Metadata.ImplementingType.Assembly.Location);
        }

        /// <summary>
        /// Runs ProductSupportToolForStore.
        /// </summary>
        /// <returns>Zero if success; Error code if failure.</returns>
        private int Run()
        {
            Tracer<ProductSupportToolForStore>.WriteInformation("Initializing application.");

            // Register event handlers
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(HandleCurrentDomainUnhandledException);
            // Both handlers are registered before the session check and before RunInternal, so
            // assembly loads and unhandled exceptions from the whole startup are reported. These
            // subscriptions are never removed.
            AppDomain.CurrentDomain.AssemblyLoad += new AssemblyLoadEventHandler(HandleCurrentDomainAssemblyLoad);

            // The session object is keyed by ApplicationUniqueId. The return inside the using
            // block disposes it only after RunInternal has returned, which is after the main form
            // has closed, so it is held for the whole run of the application.
            using (SessionMutex sessionMutex = new SessionMutex(ApplicationUniqueId))
            {
                // When Created is true this process goes on to start the UI; otherwise it only
                // looks for the running instance and exits with -1.
                if (sessionMutex.Created == true)
                {
                    // We are running for the first time.
                    return this.RunInternal();
                }

                /* Another process with the same Session Mutex has been created.
                 * Let's try to get and activate it("bring it into the foreground").
                 * Notice that different process might be running from a  different location.
                 */
                Process current = Process.GetCurrentProcess();
                // The candidates are all processes that have the same process name as this one,
                // which at this point includes this process itself.
                List<Process> processInstances = new List<Process>(Process.GetProcessesByName(current.ProcessName));
                // We want to get rid of all processes except the ones launching same instance as the current one.
                processInstances.RemoveAll(
                    delegate(Process p)
                    { 
                        // Removes this process by its Id, and removes any process whose StartInfo
                        // working directory differs from this one's. Whatever remains is treated
                        // as the running instance to activate.
                        return p.StartInfo.WorkingDirectory != current.StartInfo.WorkingDirectory || p.Id == current.Id;
                    });

                // Only the first remaining process is used, and only if it has a main window. If
                // nothing matched, or the match has no window yet, nothing is activated.
                if (processInstances.Count > 0 && processInstances[0].MainWindowHandle != IntPtr.Zero)
                {
                    // Passes the other instance's main window handle to SystemHelper.BringToFront.
                    SystemHelper.BringToFront(processInstances[0].MainWindowHandle);
                }
            }

            // Reached whenever the session was already taken, whether or not a window could be
            // activated; by this point the using block has already disposed the session object.
            return -1; // some other than zero value to indicate an error
        }

        /// <summary>
        /// Runs ProductSupportToolForStore.
        /// </summary>
        /// <returns>Zero if success; Error code if failure.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private int RunInternal()
        {
            // ApplicationInfo comes from the entry assembly. It feeds preferences, sign-in,
            // reporting, downloads, configuration, the log line below and the plug-in folder
            // paths.
            Tracer<ProductSupportToolForStore>.WriteInformation("Retrieving application information.");
            ApplicationInfo applicationInfo = ApplicationInfo.FromAssembly(Assembly.GetEntryAssembly());
            Tracer<ProductSupportToolForStore>.WriteInformation("Application information have been retrieved.");

            Tracer<ProductSupportToolForStore>.WriteInformation(
                "Application is '{0}', version {1}, startup path '{2}'.", 
                applicationInfo .ApplicationDisplayName, 
                applicationInfo .ApplicationVersion, 
                applicationInfo .ApplicationAssemblyFilePath);

            // Setup Windows Forms
            Application.EnableVisualStyles();
            // These Application settings have to be applied before the first window is created,
            // which is why they come before the splash screen and every control.
            Application.SetCompatibleTextRenderingDefault(false);
            // ThrowException makes UI thread exceptions propagate out of Application.Run rather
            // than going to the Windows Forms error dialog. They then reach the catch below and,
            // once rethrown, the AppDomain handler.
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.ThrowException);

            // Reserve variables for disposal
            ConnectionManager connectionManager = null;
            // These are declared outside the try so the finally block can dispose whichever of
            // them were created. Each stays null if startup fails before it is assigned, and the
            // null checks in finally skip it.
            IRefurbishLoggerWrapper refurbishLoggerWrapper = null;
            CompositionContainer compositionContainer = null;
            FeatureHost featureHost = null;

            // Any exception during startup, or while the main form runs, is traced and rethrown.
            // The finally block runs on both the normal and the failing path.
            try
            {
                // Get an instance of FiReManager class
                FiReManager fiReManager = new FiReManager();
                // One FiReManager is shared by sign-in, reporting, downloads, the preferences
                // workflow and the FiRe adapter; the converter is used only by FiRe.
                FiReConverter fiReConverter = new FiReConverter();

                // Get an instance of Preferences class
                Preferences applicationPreferences = new Preferences(applicationInfo)
                {
                    ReadErrorPolicy = ReadErrorPolicy.UseDefaultValue,
                    WriteErrorPolicy = WriteErrorPolicy.TryToCreateAndDiscardOnFailure
                };
                // This accessor serves every application-level preference read in this method: the
                // log settings, the proxy settings, and the StartsInOnlineMode flag read when the
                // main form is first shown.
                IPreferencesAccessor applicationPreferenceAccessor = applicationPreferences.GetApplicationPreferenceAccessor();
                
                // Read once at startup. The trace writers below are registered only on this path,
                // so the setting that applies is the one stored when the application starts.
                bool isDiagnosticLoggingEnabled = 
                    applicationPreferenceAccessor.Read<bool>(Properties.Resources.Preferences_DiagnosticLogEnabled);

                // Creates an instance of ApplicationNetwork class.
                ApplicationNetworkMode applicationNetworkMode = new ApplicationNetworkMode();

                // Read user's proxy preferences and create a network configuration.
                SelectedProxy selectedProxy = GetSelectedProxy(applicationPreferenceAccessor);

                // Receives the network mode, FiRe manager, preferences, selected proxy,
                // application info and ApplicationUniqueId, with null as the last argument. Later
                // it is used only in the Shown handler to restore an earlier sign-on.
                SignInWorkflow signInWorkflow = new SignInWorkflow(
                    applicationNetworkMode,
                    fiReManager,
                    applicationPreferences,
                    selectedProxy,
                    applicationInfo,
                    ApplicationUniqueId, 
                    null);
                
                // Register a diagnostic trace writer for the core framework.
                if (isDiagnosticLoggingEnabled)
                {
                    // The stored path may contain the $(CommonApplicationData) placeholder, which
                    // is replaced by the machine's common application data folder. For example,
                    // $(CommonApplicationData)\Logs\tool.log becomes C:\ProgramData\Logs\tool.log
                    // on a default Windows install; a path without the placeholder is used
                    // unchanged.
                    string logFilePath = applicationPreferenceAccessor.Read<string>(
                        Properties.Resources.Preferences_DiagnosticLogPath);

                    logFilePath = logFilePath.Replace(
                        "$(CommonApplicationData)",
                        Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData));

                    // A single writer, tagged with the application name, receives the traces of
                    // three tracing systems. The core framework uses it directly, and Wezen and
                    // Murzim share one TraceWriterAdapter around it, so all entries go to one
                    // file.
                    DiagnosticLogTextWriter diagnosticTraceWriter = new DiagnosticLogTextWriter(
                        logFilePath, 
                        Properties.Resources.ApplicationName);

                    Diagnostics.TraceManager.Instance.RegisterDiagnosticTraceWriter(diagnosticTraceWriter);

                    // The Wezen, Murzim Diagnostics has own ITraceWriter interface, so we need to use an adapter class.
                    TraceWriterAdapter traceWriterAdapter = new TraceWriterAdapter(diagnosticTraceWriter);

                    // Register a diagnostic trace writer for the Wezen.
                    Nokia.Wezen.Diagnostics.TraceManager.Instance.RegisterDiagnosticTraceWriter(
                        traceWriterAdapter);

                    // Enable diagnostic logs of the Wezen framework.
                    Nokia.Wezen.Diagnostics.TraceManager.Instance.EnableDiagnosticLogs();

                    // Register a diagnostic trace writer for the Murzim.
                    Nokia.Murzim.Diagnostics.TraceManager.Instance.RegisterDiagnosticTraceWriter(
                        traceWriterAdapter);

                    // Enable diagnostic logs of the Murzim framework.
                    Nokia.Murzim.Diagnostics.TraceManager.Instance.EnableDiagnosticLogs();
                }

                // Show the splash screen.
                SplashScreenHelper splashScreen = new SplashScreenHelper();
                // Started before the slow initialization below and given a new message at each
                // phase; it is closed only in the main form's Load handler.
                splashScreen.Start();
                
                // Fuse connectivity.
                Tracer<ProductSupportToolForStore>.WriteInformation("Initializing Fuse connectivity.");
                splashScreen.SetMessage(Properties.Resources.SplashScreenFuseMessage);
                FuseConnectivity fuseConnectivity = new FuseConnectivity();
                // LoadFuse runs before any connectivity object is created, and this one
                // FuseConnectivity instance is shared by the NCCD, WP7 and WP8 connectivity
                // objects.
                fuseConnectivity.LoadFuse();

                // Connectivity filters.
                INccdConnectivityFilter nccdConnectivityFilter = new DefaultNccdConnectivityFilter();
                // Only the WP7 filter is a custom implementation; the NCCD and WP8 connectivity
                // use the default filters.
                IWp7ConnectivityFilter wp7ConnectivityFilter = new CustomWp7ConnectivityFilter();
                IWp8ConnectivityFilter wp8ConnectivityFilter = new DefaultWp8ConnectivityFilter();

                // Connectivity plug-ins.
                NccdConnectivity nccdConnectivity = new NccdConnectivity(fuseConnectivity, nccdConnectivityFilter);
                Wp7Connectivity wp7Connectivity = new Wp7Connectivity(fuseConnectivity, wp7ConnectivityFilter);
                Wp8Connectivity wp8Connectivity = new Wp8Connectivity(fuseConnectivity, wp8ConnectivityFilter);

                Nokia.Wezen.Diagnostics.Tracer<ProductSupportToolForStore>.WriteInformation("Fuse connectivity has finished initializing.");
                Tracer<ProductSupportToolForStore>.WriteInformation("Initializing framework plug-ins.");
                // The splash text switches to the framework phase before the connectivity objects
                // are initialized.
                splashScreen.SetMessage(Properties.Resources.SplashScreenFrameworkMessage);

                // Initialize connectivity plug-ins.
                nccdConnectivity.Initialize();
                wp7Connectivity.Initialize();
                // All three connectivity objects are initialized before ConnectionManager receives
                // them in one list. From the assignment below onward, the finally block disposes
                // the connection manager even if a later step fails.
                wp8Connectivity.Initialize();
                connectionManager = new ConnectionManager();
                connectionManager.Initialize(new List<IConnectivity> { nccdConnectivity, wp7Connectivity, wp8Connectivity });

                // Create plug-in references for composition and core framework
                ActionReporting actionReporting = new ActionReporting();
                // These objects are created once and shared. FiReReporting and DownloadManager
                // both take fiReManager and applicationInfo, and the single DataPackage goes to
                // every product adapter, to data package selection, to software status and to the
                // composition batch.
                FiReReporting fiReReporting = new FiReReporting(fiReManager, applicationInfo);
                LocalDataPackageAccess localDataPackageAccess = new LocalDataPackageAccess();
                DataPackage dataPackage = new DataPackage();
                DownloadManager downloadManager = new DownloadManager(fiReManager, applicationInfo);
                ApplicationConfiguration applicationConfiguration = new ApplicationConfiguration(applicationInfo);

                // Product access.
                SelectedConnection selectedConnection = new SelectedConnection();

                // Every connection wrapper takes the same SelectedConnection, so all of them
                // follow whichever connection is currently selected. Each wrapper is initialized
                // before the adapter built on it.
                PapiConnection papiConnection = new PapiConnection(selectedConnection);
                papiConnection.Initialize();
                WezenConnection wezenConnection = new WezenConnection(selectedConnection);
                wezenConnection.Initialize();
                MurzimNcsdConnection murzimNcsdConnection = new MurzimNcsdConnection(selectedConnection);
                murzimNcsdConnection.Initialize();
                MurzimLabelConnection murzimLabelConnection = new MurzimLabelConnection(selectedConnection);
                murzimLabelConnection.Initialize();
                MurzimUefiConnection murzimUefiConnection = new MurzimUefiConnection(selectedConnection);
                murzimUefiConnection.Initialize();
                ChiTestConnection chiTestConnection = new ChiTestConnection(selectedConnection);
                chiTestConnection.Initialize();

                Papi papi = new Papi(papiConnection, dataPackage);
                // The Papi location is read through SystemHelper from the PapiPath value under the
                // application's registry key and passed to Initialize.
                papi.Initialize(SystemHelper.GetRegistryValue(@"Software\Nokia\NokiaCareSuite\Product Support Tool For Store", "PapiPath"));
                Wezen wezen = new Wezen(wezenConnection, dataPackage);
                wezen.Initialize();
                MurzimNcsd murzimNcsd = new MurzimNcsd(murzimNcsdConnection, dataPackage);
                murzimNcsd.Initialize();
                MurzimLabel murzimLabel = new MurzimLabel(murzimLabelConnection, dataPackage);
                murzimLabel.Initialize();
                MurzimUefi murzimUefi = new MurzimUefi(murzimUefiConnection, dataPackage);
                murzimUefi.Initialize();
                ChiTest chiTest = new ChiTest(chiTestConnection, dataPackage);
                chiTest.Initialize();
                // Draco is built directly on SelectedConnection, without a connection wrapper of
                // its own.
                Draco draco = new Draco(selectedConnection);
                // This reader depends on the papi adapter, the application configuration and the
                // selected connection, so it is created and initialized only after papi.Initialize
                // has run.
                PapiConnectionModelNameReader papiConnectionModelNameReader = new PapiConnectionModelNameReader(
                    papi,
                    applicationConfiguration,
                    selectedConnection);
                papiConnectionModelNameReader.Initialize();

                // Selected product.
                SelectedProduct selectedProduct = new SelectedProduct(selectedConnection);

                // Create plug-in references for feature host
                ProductSupportConfigurationReader featurePackConfigurationReader =
                    new ProductSupportConfigurationReader();

                // Two extension readers are registered here. The same two kinds appear again later
                // as the connectivity media and Murzim product mode constraints set on the feature
                // host.
                FeatureSupportConfigurationReader featureSupportConfigurationReader =
                    new FeatureSupportConfigurationReader();

                featureSupportConfigurationReader.AddExtensionReader(
                    ConnectivityMediaConstraintReader.Instance.TryRead);

                featureSupportConfigurationReader.AddExtensionReader(
                    MurzimProductModeConstraintReader.Instance.TryRead);

                refurbishLoggerWrapper = new RefurbishLoggerWrapper();

                Tracer<ProductSupportToolForStore>.WriteInformation("Loading product configuration.");

                Tracer<ProductSupportToolForStore>.WriteInformation("Product configuration has finished loading.");

                ((IDisposable)refurbishLoggerWrapper).Dispose();
                // The wrapper created on this line is the one exported to plug-ins through the
                // composition batch, and the one disposed in the finally block.
                refurbishLoggerWrapper = new RefurbishLoggerWrapper();

                // ProductInformation has to be done before the plug-in manager
                ProductInformation productInformation = new ProductInformation();

                // FiRe interface - Downloads has to be before the plug-in manager
                FiRe fiRe = new FiRe(fiReManager, fiReConverter);
                // DataPackageSelection needs the updater, so the updater is built first from the
                // FiRe adapter, the download manager and the preferences.
                MandatoryFileUpdater mandatoryFileUpdater = new MandatoryFileUpdater(
                    fiRe,
                    downloadManager,
                    applicationPreferences);
                // Receives the selected connection, product information, local package access,
                // preferences, the shared DataPackage, network mode and updater. It is not
                // exported to plug-ins; it goes straight to the main form.
                DataPackageSelection dataPackageSelection = new DataPackageSelection(
                    selectedConnection,
                    productInformation, 
                    localDataPackageAccess, 
                    applicationPreferences, 
                    dataPackage, 
                    applicationNetworkMode,
                    mandatoryFileUpdater);

                Tracer<ProductSupportToolForStore>.WriteInformation("Framework plug-ins have finished initializing.");
                Tracer<ProductSupportToolForStore>.WriteInformation("Initializing feature host.");

                // Create plug-in references for feature host
                ProductModeManagement.PapiProductModeManager productModeManager =
                    new PapiProductModeManager(papi);

                // Shares the DataPackage, ProductInformation and SelectedConnection instances used
                // by the rest of the graph.
                ProductSoftwareStatus productSoftwareStatus = 
                    new ProductSoftwareStatus(dataPackage, productInformation, selectedConnection);

                // The three policy objects are exported by interface, so plug-ins that import
                // ISoftwareUpdatePolicy, IDisplayPolicy or IDataPackagesPolicy receive these exact
                // instances.
                ISoftwareUpdatePolicy softwareUpdatePolicy = new SoftwareUpdatePolicy(productInformation);

                IDisplayPolicy displayPolicy = new DisplayPolicy();

                IDataPackagesPolicy dataPackagesPolicy = new DataPackagesPolicy();

                // Reuses the shared download manager, network mode, preferences and FiRe adapter
                // rather than creating its own.
                IDataPackageDownload dataPackageDownload = new DataPackageDownload(downloadManager, applicationNetworkMode, applicationPreferences, fiRe);

                Tracer<ProductSupportToolForStore>.WriteInformation("Feature host have finished initializing.");
                Tracer<ProductSupportToolForStore>.WriteInformation("Initializing plug-in manager.");

                // Create a composition batch and collect instances of all references
                CompositionBatch compositionBatch = new CompositionBatch();

                // Each AddExportedValue registers an existing instance under its interface
                // contract, so a plug-in part that imports the interface receives the object built
                // above rather than a new one. The batch takes effect only when the container
                // composes it.
                AttributedModelServices.AddExportedValue<IApplicationInfo>(compositionBatch, applicationInfo);
                AttributedModelServices.AddExportedValue<IDataPackageDownload>(compositionBatch, dataPackageDownload);
                AttributedModelServices.AddExportedValue<IConnectionManager>(compositionBatch, connectionManager);
                AttributedModelServices.AddExportedValue<ISelectedConnection>(compositionBatch, selectedConnection);
                AttributedModelServices.AddExportedValue<ISelectedProduct>(compositionBatch, selectedProduct);
                AttributedModelServices.AddExportedValue<IActionReporting>(compositionBatch, actionReporting);
                AttributedModelServices.AddExportedValue<IFiReReporting>(compositionBatch, fiReReporting);
                AttributedModelServices.AddExportedValue<IPreferences>(compositionBatch, applicationPreferences);
                AttributedModelServices.AddExportedValue<ILocalDataPackageAccess>(compositionBatch, localDataPackageAccess);
                AttributedModelServices.AddExportedValue<IDataPackage>(compositionBatch, dataPackage);
                AttributedModelServices.AddExportedValue<IPapiConnection>(compositionBatch, papiConnection);
                AttributedModelServices.AddExportedValue<IWezenConnection>(compositionBatch, wezenConnection);
                AttributedModelServices.AddExportedValue<IPapiProductModeManager>(compositionBatch, productModeManager);
                AttributedModelServices.AddExportedValue<IApplicationNetworkMode>(compositionBatch, applicationNetworkMode);
                AttributedModelServices.AddExportedValue<IFiReManager>(compositionBatch, fiReManager);
                AttributedModelServices.AddExportedValue<IDownloadManager>(compositionBatch, downloadManager);
                AttributedModelServices.AddExportedValue<IPapi>(compositionBatch, papi);
                AttributedModelServices.AddExportedValue<IWezen>(compositionBatch, wezen);
                AttributedModelServices.AddExportedValue<IMurzimNcsd>(compositionBatch, murzimNcsd);
                AttributedModelServices.AddExportedValue<IMurzimLabel>(compositionBatch, murzimLabel);
                AttributedModelServices.AddExportedValue<IMurzimUefi>(compositionBatch, murzimUefi);
                AttributedModelServices.AddExportedValue<IChiTest>(compositionBatch, chiTest);
                AttributedModelServices.AddExportedValue<IDraco>(compositionBatch, draco);
                AttributedModelServices.AddExportedValue<IProductSoftwareStatus>(compositionBatch, productSoftwareStatus);
                AttributedModelServices.AddExportedValue<ISoftwareUpdatePolicy>(compositionBatch, softwareUpdatePolicy);
                AttributedModelServices.AddExportedValue<IDisplayPolicy>(compositionBatch, displayPolicy);
                AttributedModelServices.AddExportedValue<IDataPackagesPolicy>(compositionBatch, dataPackagesPolicy);
                // The exported logger wrapper is the replacement created after the first one was
                // disposed.
                AttributedModelServices.AddExportedValue<IRefurbishLoggerWrapper>(compositionBatch, refurbishLoggerWrapper);
                AttributedModelServices.AddExportedValue<IApplicationConfiguration>(compositionBatch, applicationConfiguration);

                // Create a composition container with product and support configuration-specific plug-in catalogs
                compositionContainer = new CompositionContainer(
                    new RDInteropFeatureCatalog(
                        new string[] 
                        { 
                            Path.Combine(
                            applicationInfo.ApplicationAssemblyDirectoryPath, 
                            "PlugIns"),
                            Path.Combine(
                            applicationInfo.ApplicationAssemblyDirectoryPath, 
                            "ProductInfoPlugIns"),
                            Path.Combine(
                            applicationInfo.ApplicationAssemblyDirectoryPath, 
                            "ProductModePlugIns"),
                            Path.Combine(
                            applicationInfo.ApplicationAssemblyDirectoryPath, 
                            "WorkerPlugIns")
                        }),
                    true);

                // Compose adds every batch value to the container before any export is requested,
                // so the feature plug-ins fetched below can have these instances satisfy their
                // imports. The container was created over four plug-in folders under the
                // application assembly directory, in thread-safe mode.
                compositionContainer.Compose(compositionBatch);

                // Creating PreferencesWorkflow will subscribe for solution setup requests.
                new PreferencesWorkflow(
                    applicationPreferences,
                    selectedProxy,
                    fiReManager);
                
                // The splash text announces plug-in discovery before the feature host and the
                // feature exports are set up.
                splashScreen.SetMessage(Properties.Resources.SplashScreenDiscoverPluginMessage);
                Tracer<ProductSupportToolForStore>.WriteInformation("Discovering plug-ins.");

                Tracer<ProductSupportToolForStore>.WriteInformation("Plug-ins have finished being discovered.");
                Tracer<ProductSupportToolForStore>.WriteInformation("Plug-in manager has finished initializing.");
                Tracer<ProductSupportToolForStore>.WriteInformation("Initializing features.");

                // Create feature host
                featureHost = new FeatureHost(
                    applicationConfiguration,
                    featurePackConfigurationReader, 
                    featureSupportConfigurationReader,
                    selectedProduct,
                    selectedConnection);

                // Both constraints inspect the selected connection, and the product mode
                // constraint also inspects the selected product. They are combined into one
                // CompositeFeatureSupportConstraint.
                featureHost.SetFeatureSupportConstraint(
                    new CompositeFeatureSupportConstraint(
                        new ConnectivityMediaFeatureSupportConstraint(selectedConnection),
                        new MurzimProductModeFeatureSupportConstraint(selectedConnection, selectedProduct)));     

                // Declared as null before the feature wrappers are built because the lambdas below
                // capture the variable itself, not its current value. Once the main form is
                // assigned further down, the wrappers see it and can marshal plug-in creation to
                // the UI thread.
                ProductSupportToolForStoreMainFormView mainFormView = null;

                // Group the feature plug-ins by their containing directory.
                IGrouping<string, Lazy<object, IFeatureMetadata>>[] featurePlugIns = (from p in
                                                                         (from p in compositionContainer.GetExports<object, IFeatureMetadata>("Feature")
                                                                          select new Lazy<object, IFeatureMetadata>(delegate
                                                                              {
                                                                                  // Each export p with contract name Feature is
                                                                                  // rewrapped in a new Lazy that keeps the same
                                                                                  // metadata and is thread-safe, so the plug-in is
                                                                                  // created at most once, on the first Value access.
                                                                                  // The grouping key comes only from metadata, so
                                                                                  // building the array creates no plug-in.
                                                                                  Func<object> getPlugInInstance =
                                                                                      delegate
                                                                                          {
                                                                                              // p.Value creates the plug-in on first access. A
                                                                                              // Control gets its window handle created at once,
                                                                                              // while a plug-in that is not a Control is still
                                                                                              // returned but logged together with its implementing
                                                                                              // type.
                                                                                              Control control =
                                                                                                  p.Value as Control;

                                                                                              if (control != null)
                                                                                              {
                                                                                                  // Create underlying implementation Win32 handle.
                                                                                                  control.CreateControl();
                                                                                              }
                                                                                              else
                                                                                              {
                                                                                                  Tracer<
                                                                                                      ProductSupportToolForStore>
                                                                                                      .WriteWarning(
                                                                                                          "Plug-in does not derive from {0}." +
                                                                                                          Environment.
                                                                                                              NewLine +
                                                                                                          "Plug-in type: {1}",
                                                                                                          typeof(Control),
                                                                                                          p.Metadata.
                                                                                                              ImplementingType);
                                                                                              }

                                                                                              // Returns the same instance inspected above, because
                                                                                              // the export caches its value after creating it.
                                                                                              return p.Value;
                                                                                          };

                                                                                  /* Not all plug-ins support being instantiated
                                                                                   * from a non-UI thread, therefore we dispatch
                                                                                   * the invocation to the main UI thread.
                                                                                   */
                                                                                  if (p.IsValueCreated == false &&
                                                                                      mainFormView != null &&
                                                                                      mainFormView.InvokeRequired ==
                                                                                      true)
                                                                                  {
                                                                                      // Control.Invoke runs getPlugInInstance
                                                                                      // synchronously on the thread that owns mainFormView
                                                                                      // and returns its result, so a plug-in first
                                                                                      // requested from a worker thread is still
                                                                                      // constructed on the UI thread. Once the value
                                                                                      // exists, the IsValueCreated check skips the
                                                                                      // marshalling.
                                                                                      return mainFormView.Invoke(
                                                                                          getPlugInInstance);
                                                                                  }

                                                                                  // Before the main form exists there is no control to
                                                                                  // marshal through, so the plug-in is created on the
                                                                                  // calling thread, and a warning records which
                                                                                  // plug-in type was requested that early.
                                                                                  if (p.IsValueCreated == false &&
                                                                                      mainFormView == null)
                                                                                  {
                                                                                      Tracer<
                                                                                          ProductSupportToolForStore>.
                                                                                          WriteWarning(
                                                                                              "Instance of a plug-in accessed before the UI synchronization context is created." + 
                                                                                              Environment.NewLine +
                                                                                              "Plug-in type: {0}",
                                                                                              p.Metadata.ImplementingType);
                                                                                  }

                                                                                  // Reached when the value already exists, when the
                                                                                  // caller is already on the UI thread, or in the
                                                                                  // early case warned about above.
                                                                                  return getPlugInInstance();
                                                                              }, p.Metadata, true))
                                                                     group p by GetContainingDirectoryName(p)).ToArray();

                // Each folder gets one FeatureHostModule: WhereDirectoryName picks that folder's
                // groups from featurePlugIns, and the module is initialized before it is handed to
                // the feature host. Only the four folders given to the catalog get a module.
                FeatureHostModule productModulePlugInModule =
                    new FeatureHostModule(new CompositionFeatureCatalog(featurePlugIns.WhereDirectoryName("PlugIns")));
                productModulePlugInModule.Initialize();

                FeatureHostModule productModePlugInModule =
                    new FeatureHostModule(new CompositionFeatureCatalog(featurePlugIns.WhereDirectoryName("ProductModePlugIns")));
                productModePlugInModule.Initialize();

                FeatureHostModule productInfoPlugInModule =
                    new FeatureHostModule(new CompositionFeatureCatalog(featurePlugIns.WhereDirectoryName("ProductInfoPlugIns")));
                productInfoPlugInModule.Initialize();

                FeatureHostModule workerPlugInModule =
                    new FeatureHostModule(new CompositionFeatureCatalog(featurePlugIns.WhereDirectoryName("WorkerPlugIns")));
                workerPlugInModule.Initialize();

                // The modules are set before featureHost.Initialize is called. The main form,
                // FeatureLayout, CrashFilesWorkflow and ProductInformation also receive individual
                // modules directly.
                featureHost.SetModules(
                    new FeatureHostModule[]
                        {
                            productModulePlugInModule,
                            productModePlugInModule,
                            productInfoPlugInModule,
                            workerPlugInModule
                        });

                // Start the feature host
                featureHost.Initialize();

                // Create plug-in references for features
                CrashFilesUpload crashFilesUpload = new CrashFilesUpload(
                    applicationPreferences, 
                    applicationInfo, 
                    selectedProxy);

                // The instance is not stored, so anything that keeps it alive has to be set up by
                // its constructor. It gets the worker plug-in module and a crash file uploader
                // built with the selected proxy.
                new CrashFilesWorkflow(
                    selectedConnection,
                    applicationNetworkMode,
                    workerPlugInModule,
                    crashFilesUpload);

                // Driven by the product plug-in module, the selected product, the application
                // configuration and a new FeatureLayoutConfigurationReader, with
                // AddFeaturesWithoutLayout set to true.
                FeatureLayout featureLayout = new FeatureLayout(
                    productModulePlugInModule,
                    selectedProduct,
                    applicationConfiguration,
                    new FeatureLayoutConfigurationReader()) 
                    { 
                        AddFeaturesWithoutLayout = true 
                    };

                FeatureSupportOverridesReader featureSupportOverridesReader = new FeatureSupportOverridesReader(applicationInfo);
                // Overrides are read only after the modules are set and featureHost.Initialize has
                // run, and the feature host is passed for both parameters. The matching writer
                // below goes to the main form.
                featureSupportOverridesReader.Read(featureHost, featureHost);
                FeatureSupportOverridesWriter featureSupportOverridesWriter = new FeatureSupportOverridesWriter(applicationInfo);
                Tracer<ProductSupportToolForStore>.WriteInformation("Features have finished initializing.");

                splashScreen.SetMessage(Properties.Resources.SplashScreenSharedPluginMessage);
                Tracer<ProductSupportToolForStore>.WriteInformation("Initializing application UI.");

                // All four preference tab views edit the same applicationPreferences instance,
                // each with its own resource title. They are added to the editor model in the
                // order network, data package, log, proxy.
                DataPackagePreferencesView dataPackagePreferencesView = new DataPackagePreferencesView(
                    applicationPreferences,
                    Properties.Resources.DataPackagePreferences);

                NetworkPreferencesView networkPreferencesView = new NetworkPreferencesView(
                    applicationPreferences,
                    Properties.Resources.NetworkPreferences);
                
                LogPreferencesView logPreferencesView = new LogPreferencesView(
                    applicationPreferences,
                    Properties.Resources.LogPreferences);

                ProxyPreferencesView proxyPreferencesView = new ProxyPreferencesView(
                    applicationPreferences, Properties.Resources.ProxyPreferences);

                IPreferencesEditorModel preferencesEditorModel = new PreferencesEditorModel();
                preferencesEditorModel.AddPreferencesTab(networkPreferencesView);
                preferencesEditorModel.AddPreferencesTab(dataPackagePreferencesView);
                preferencesEditorModel.AddPreferencesTab(logPreferencesView);
                preferencesEditorModel.AddPreferencesTab(proxyPreferencesView);

                splashScreen.SetMessage(Properties.Resources.SplashScreenUiMessage);

                // Initialize the main form.
                mainFormView = new ProductSupportToolForStoreMainFormView(
                    connectionManager,
                    selectedConnection,
                    actionReporting,
                    applicationPreferences, 
                    applicationConfiguration,
                    selectedProduct,
                    featureLayout, 
                    featureHost, 
                    featureHost,
                    featureSupportOverridesWriter,
                    productModulePlugInModule,
                    productInfoPlugInModule,
                    productModePlugInModule,
                    productInformation,
                    applicationNetworkMode,
                    downloadManager,
                    preferencesEditorModel,
                    dataPackageSelection,
                    applicationInfo,
                    featurePackConfigurationReader,
                    fiRe);

                Tracer<ProductSupportToolForStore>.WriteInformation("Application UI has finished initializing.");
                // The worker module reaches ProductInformation only after the main form exists.
                // From here on, mainFormView is set, so the feature wrappers marshal later plug-in
                // creation through it.
                productInformation.SetFeatureHostModule(workerPlugInModule);
                Tracer<ProductSupportToolForStore>.WriteInformation("Application has finished initializing.");
                Tracer<ProductSupportToolForStore>.WriteInformation("Displaying application UI.");

                // Run the application
                mainFormView.Load += delegate(object sender, EventArgs args)
                    {
                        // Reading Handle creates the form's window handle if it does not exist
                        // yet. Drawing of the form is frozen while Initialize fills it, and
                        // passing IntPtr.Zero afterwards unfreezes it.
                        LockWindowUpdate(mainFormView.Handle);
                        mainFormView.Initialize();
                        (sender as Form).Activate();
                        LockWindowUpdate(IntPtr.Zero);
                        // The splash screen closes only after the main form has been initialized
                        // and activated, so it stays up for the whole startup.
                        splashScreen.Close();
                    };

                // Runs when the form is first displayed. A restored sign-on takes precedence;
                // otherwise the StartsInOnlineMode preference decides whether to switch to online
                // mode.
                mainFormView.Shown += delegate(object sender, EventArgs args)
                    {
                        // Check whether we automatically  logged in using SSO
                        if (signInWorkflow.TryRestoreSignOnState())
                        {
                            return;
                        }
                        // Otherwise check the preference for starting in online mode.
                        bool startsInOnlineMode =
                            applicationPreferenceAccessor.Read<bool>("StartsInOnlineMode");

                        // A false value leaves the network mode untouched. This key is given as a
                        // literal string, unlike the resource-based keys used in the other reads.
                        if (startsInOnlineMode == true)
                        {
                            applicationNetworkMode.SetOnlineMode(true);
                        }
                    };

                // Blocks in the message loop until mainFormView closes; the code after this line
                // is the normal shutdown path.
                Application.Run(mainFormView);

                // Keeps signInWorkflow reachable until the message loop has ended.
                GC.KeepAlive(signInWorkflow); // this is a workaround for FXCop CA2213

                Tracer<ProductSupportToolForStore>.WriteInformation("Application UI has finished displaying.");
                Tracer<ProductSupportToolForStore>.WriteInformation("Disposing the application.");
            }
            catch (Exception x)
            {
                // Only the message goes to the Wezen tracer. A throw with no operand rethrows the
                // same exception with its original stack trace, and the finally block still runs
                // before the exception leaves the method.
                Nokia.Wezen.Diagnostics.Tracer<ProductSupportToolForStore>.WriteInformation("Exception: " + x.Message);
                throw;
            }
            finally
            {
               
                // Disposal runs in this order: the composition container, then the connection
                // manager, then the logger wrapper. Each null check covers a failure that happened
                // before that object was assigned.
                if (compositionContainer != null)
                {
                    compositionContainer.Dispose();
                }

                if (connectionManager != null)
                {
                    connectionManager.Dispose();
                }

                if (refurbishLoggerWrapper != null)
                {
                    ((IDisposable)refurbishLoggerWrapper).Dispose();
                }
            }

            // Reached only after a normal run; an exception leaves the method through the catch
            // block without writing these traces.
            Tracer<ProductSupportToolForStore>.WriteInformation("Application has finished disposing.");
            Tracer<ProductSupportToolForStore>.WriteInformation("Application has finished running.");

            // Zero signals a normal exit to Main and, through Main, becomes the process exit code.
            return 0;
        }
        #endregion
    }
}
