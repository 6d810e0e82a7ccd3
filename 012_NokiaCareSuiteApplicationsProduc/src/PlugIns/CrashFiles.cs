namespace Nokia.CareSuite.PlugIns.CrashFilesWorkflow
{
    #region Using Directives

    using System;
    using Nokia.CareSuite.Connectivity;
    using Nokia.CareSuite.Diagnostics;
    using Nokia.CareSuite.Net;
    using Nokia.CareSuite.PlugIns.CrashFilesUpload;
    using Nokia.CareSuite.PlugIns.FeatureHost;

    #endregion

    /// <summary>
    /// When a product connects, has the crash-file managers of the worker plug-ins move its crash
    /// files to this computer, and uploads them when the application is online.
    /// </summary>
    public class CrashFilesWorkflow
    {
        private readonly ISelectedConnection selectedConnection;
        private readonly IApplicationNetworkMode applicationNetworkMode;
        private readonly FeatureHostModule workerModule;
        private readonly CrashFilesUpload crashFilesUpload;
        private string handledConnectionId;

        /// <summary>
        /// Initializes a new instance of the <see cref="CrashFilesWorkflow"/> class and starts
        /// following the selected connection.
        /// </summary>
        /// <param name="selectedConnection">The selected connection.</param>
        /// <param name="applicationNetworkMode">The network mode.</param>
        /// <param name="workerModule">The worker plug-in module.</param>
        /// <param name="crashFilesUpload">The upload.</param>
        public CrashFilesWorkflow(
            ISelectedConnection selectedConnection,
            IApplicationNetworkMode applicationNetworkMode,
            FeatureHostModule workerModule,
            CrashFilesUpload crashFilesUpload)
        {
            this.selectedConnection = selectedConnection;
            this.applicationNetworkMode = applicationNetworkMode;
            this.workerModule = workerModule;
            this.crashFilesUpload = crashFilesUpload;
            this.selectedConnection.ConnectionChanged += this.HandleConnectionChanged;
            this.selectedConnection.ConnectionUpdated += this.HandleConnectionChanged;
        }

        private void HandleConnectionChanged(object sender, SelectedConnectionEventArgs e)
        {
            IConnection connection = e.Connection;
            if (connection == null || !connection.ProductConnected || !connection.ProductIdentified)
            {
                this.handledConnectionId = null;
                return;
            }

            // Each product connection is handled once, not on every update of it.
            if (connection.ConnectionId == this.handledConnectionId)
            {
                return;
            }

            this.handledConnectionId = connection.ConnectionId;
            foreach (ICrashFilesManager crashFilesManager in this.workerModule.GetFeatures<ICrashFilesManager>())
            {
                try
                {
                    string deviceInfo = crashFilesManager.ReadAndDeleteCrashFiles();
                    Tracer<CrashFilesWorkflow>.WriteInformation("Crash files of '{0}' have been read.", deviceInfo);
                    if (this.applicationNetworkMode.GetCurrentMode().IsOnline)
                    {
                        this.crashFilesUpload.Upload(deviceInfo);
                    }
                }
                catch (Exception exception)
                {
                    Tracer<CrashFilesWorkflow>.WriteWarning(exception);
                }
            }
        }
    }
}

namespace Nokia.CareSuite.PlugIns.CrashFilesUpload
{
    #region Using Directives

    using System;
    using System.IO;
    using System.Net;
    using Nokia.CareSuite.Applications;
    using Nokia.CareSuite.Diagnostics;
    using Nokia.CareSuite.Net.SelectedProxy;
    using Nokia.CareSuite.Preferences;

    #endregion

    /// <summary>
    /// Sends saved crash files to the crash-upload server: each file is POSTed to the address in
    /// the preference "CrashFilesUploadAddress" with the query "name=&lt;device info&gt;/&lt;file name&gt;",
    /// through the selected proxy.
    /// </summary>
    public class CrashFilesUpload
    {
        /// <summary>The preference naming the folder crash files are saved to.</summary>
        public const string CrashFilePathPreferenceName = "CrashFilePath";

        /// <summary>The preference naming the crash-upload address.</summary>
        public const string UploadAddressPreferenceName = "CrashFilesUploadAddress";

        private readonly IPreferences preferences;
        private readonly IApplicationInfo applicationInfo;
        private readonly SelectedProxy selectedProxy;

        /// <summary>
        /// Initializes a new instance of the <see cref="CrashFilesUpload"/> class.
        /// </summary>
        /// <param name="preferences">The preferences.</param>
        /// <param name="applicationInfo">The application information.</param>
        /// <param name="selectedProxy">The selected proxy.</param>
        public CrashFilesUpload(IPreferences preferences, IApplicationInfo applicationInfo, SelectedProxy selectedProxy)
        {
            this.preferences = preferences;
            this.applicationInfo = applicationInfo;
            this.selectedProxy = selectedProxy;
        }

        /// <summary>
        /// Sends the crash files saved for a device.
        /// </summary>
        /// <param name="deviceInfo">The device's subfolder of the crash file folder.</param>
        public void Upload(string deviceInfo)
        {
            IPreferencesAccessor accessor = this.preferences.GetApplicationPreferenceAccessor();
            string folder = Path.Combine(
                accessor.Read<string>(CrashFilePathPreferenceName).Replace(
                    "$(CommonApplicationData)", Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)),
                deviceInfo);
            string address = accessor.Read<string>(UploadAddressPreferenceName);
            if (!Directory.Exists(folder))
            {
                return;
            }

            int sent = 0;
            foreach (string file in Directory.GetFiles(folder))
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(
                    address + "?name=" + Uri.EscapeDataString(deviceInfo + "/" + Path.GetFileName(file)));
                request.Method = "POST";
                request.ContentType = "application/octet-stream";
                request.UserAgent = this.applicationInfo.ApplicationDisplayName + "/" + this.applicationInfo.ApplicationVersion;
                request.Proxy = this.GetWebProxy();
                byte[] content = File.ReadAllBytes(file);
                request.ContentLength = content.Length;
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(content, 0, content.Length);
                }

                using (request.GetResponse())
                {
                }

                sent++;
            }

            Tracer<CrashFilesUpload>.WriteInformation("{0} crash files of '{1}' sent to '{2}'.", sent, deviceInfo, address);
        }

        private IWebProxy GetWebProxy()
        {
            ManualProxy manualProxy = this.selectedProxy.Proxy as ManualProxy;
            if (manualProxy != null)
            {
                return new WebProxy(manualProxy.Address, manualProxy.Port)
                {
                    Credentials = new NetworkCredential(manualProxy.UserName, manualProxy.Password)
                };
            }

            return this.selectedProxy.Proxy == Proxies.System ? WebRequest.GetSystemWebProxy() : null;
        }
    }
}
