using System;
using System.IO;
using System.Linq;
using System.Threading;
using Nokia.CareSuite.Connectivity;
using Nokia.CareSuite.DataPackages;
using Nokia.CareSuite.DataPackages.DownloadManager;
using Nokia.CareSuite.Diagnostics;
using Nokia.CareSuite.MultiTools.Murzim;
using Nokia.CareSuite.MultiTools.OnlineAccess;
using Nokia.CareSuite.MultiTools.Papi;
using Nokia.CareSuite.MultiTools.Primitives;
using Nokia.CareSuite.MultiTools.Wezen;
using Nokia.CareSuite.Preferences;

namespace Nokia.CareSuite.PlugIns.MultiRefurbish
{
    /// <summary>
    /// Updates the software of a phone.
    /// </summary>
    public interface IMultiRefurbish
    {
        /// <summary>
        /// Reads the software version of the phone on a connection.
        /// </summary>
        /// <param name="connection">The connection.</param>
        /// <returns>The software version.</returns>
        string ReadSoftwareVersion(IConnection connection);

        /// <summary>
        /// Writes the phone's software package to the phone on a connection.
        /// </summary>
        /// <param name="connection">The connection.</param>
        /// <returns>The software version the phone reports afterwards.</returns>
        string UpdateSoftware(IConnection connection);
    }

    /// <summary>
    /// Updates the software of the phones one device library supports: the phone's software
    /// package is taken from the local data packages or, when online and not there, downloaded
    /// from the server into them.
    /// </summary>
    public abstract class MultiRefurbishBase : IProductAdaptation, IMultiRefurbish
    {
        /// <summary>
        /// The preference that names the local data package folder.
        /// </summary>
        public const string DataPackagePathPreferenceName = "DataPackagePath";

        private readonly ILocalDataPackageAccess localDataPackageAccess;
        private readonly IPreferences preferences;
        private readonly IDownloadManager downloadManager;
        private readonly IOnlineAccess onlineAccess;

        /// <summary>
        /// Initializes a new instance of the <see cref="MultiRefurbishBase"/> class.
        /// </summary>
        /// <param name="localDataPackageAccess">The local data packages.</param>
        /// <param name="preferences">The preferences.</param>
        /// <param name="downloadManager">The download manager.</param>
        /// <param name="onlineAccess">The server access.</param>
        protected MultiRefurbishBase(ILocalDataPackageAccess localDataPackageAccess, IPreferences preferences, IDownloadManager downloadManager, IOnlineAccess onlineAccess)
        {
            this.localDataPackageAccess = localDataPackageAccess;
            this.preferences = preferences;
            this.downloadManager = downloadManager;
            this.onlineAccess = onlineAccess;
        }

        /// <inheritdoc />
        public abstract string ProductAdaptation { get; }

        /// <inheritdoc />
        public abstract bool IsSupported(IConnection connection);

        /// <inheritdoc />
        public string ReadSoftwareVersion(IConnection connection)
        {
            return this.ReadSoftwareVersion(connection.ConnectionId);
        }

        /// <inheritdoc />
        public string UpdateSoftware(IConnection connection)
        {
            string productCode = this.ReadProductCode(connection.ConnectionId);
            string packageFilePath = this.GetSoftwarePackage(connection.ProductType, productCode);

            Tracer<MultiRefurbishBase>.WriteInformation("Writing '{0}' to {1} on {2}.", packageFilePath, connection.ProductType, connection.ConnectionId);
            this.Flash(connection.ConnectionId, packageFilePath);
            return this.ReadSoftwareVersion(connection.ConnectionId);
        }

        /// <summary>
        /// Reads the product code of the phone on a connection.
        /// </summary>
        /// <param name="connectionId">The connection id.</param>
        /// <returns>The product code.</returns>
        protected abstract string ReadProductCode(string connectionId);

        /// <summary>
        /// Reads the software version of the phone on a connection.
        /// </summary>
        /// <param name="connectionId">The connection id.</param>
        /// <returns>The software version.</returns>
        protected abstract string ReadSoftwareVersion(string connectionId);

        /// <summary>
        /// Writes a software package to the phone on a connection.
        /// </summary>
        /// <param name="connectionId">The connection id.</param>
        /// <param name="packageFilePath">The package file.</param>
        protected abstract void Flash(string connectionId, string packageFilePath);

        /// <summary>
        /// Tells whether a connection has an endpoint of a driver interface type.
        /// </summary>
        /// <param name="connection">The connection.</param>
        /// <param name="interfaceType">NCCD, WP7 or WP8.</param>
        /// <returns>True when it has.</returns>
        protected static bool HasInterface(IConnection connection, string interfaceType)
        {
            FuseConnection fuseConnection = connection as FuseConnection;
            return fuseConnection != null &&
                fuseConnection.FuseConnectionInternalList.Any(c => string.Equals(c.InterfaceType, interfaceType, StringComparison.OrdinalIgnoreCase));
        }

        private string GetSoftwarePackage(string productType, string productCode)
        {
            string dataPackagePath = this.preferences.GetApplicationPreferenceAccessor().Read<string>(DataPackagePathPreferenceName) ?? string.Empty;
            dataPackagePath = dataPackagePath.Replace("$(CommonApplicationData)", Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData));

            string packageFilePath = this.localDataPackageAccess.GetSoftwarePackageFilePath(dataPackagePath, productType, productCode);
            if (File.Exists(packageFilePath))
            {
                return packageFilePath;
            }

            if (!this.onlineAccess.IsOnline)
            {
                throw new FileNotFoundException("No software package for " + productType + " " + productCode + " in the local data packages; go online to download it.", packageFilePath);
            }

            this.Download(this.onlineAccess.GetRepositoryUri(productType + "/" + productCode + ".pkg"), packageFilePath);
            return packageFilePath;
        }

        private void Download(Uri source, string packageFilePath)
        {
            using (ManualResetEvent finished = new ManualResetEvent(false))
            {
                DownloadTask task = null;
                EventHandler<DownloadTaskEventArgs> handler = (sender, e) =>
                {
                    if (e.Task.DestinationFilePath == packageFilePath && e.Task.State != DownloadTaskState.Downloading)
                    {
                        task = e.Task;
                        finished.Set();
                    }
                };

                this.downloadManager.TaskChanged += handler;
                try
                {
                    this.downloadManager.Download(source, packageFilePath);
                    finished.WaitOne();
                }
                finally
                {
                    this.downloadManager.TaskChanged -= handler;
                }

                if (task.State != DownloadTaskState.Completed)
                {
                    throw new InvalidOperationException("The software package download " + task.State.ToString().ToLowerInvariant() + ".", task.Error);
                }
            }
        }
    }

    /// <summary>
    /// Updates the software of NCCD phones through the product API.
    /// </summary>
    public class MultiPapiRefurbish : MultiRefurbishBase
    {
        private readonly MultiPapi papi;

        /// <summary>
        /// Initializes a new instance of the <see cref="MultiPapiRefurbish"/> class.
        /// </summary>
        /// <param name="papi">The product API.</param>
        /// <param name="downloadManager">The download manager.</param>
        /// <param name="preferences">The preferences.</param>
        /// <param name="localDataPackageAccess">The local data packages.</param>
        /// <param name="onlineAccess">The server access.</param>
        public MultiPapiRefurbish(MultiPapi papi, DownloadManager downloadManager, IPreferences preferences, ILocalDataPackageAccess localDataPackageAccess, IOnlineAccess onlineAccess)
            : base(localDataPackageAccess, preferences, downloadManager, onlineAccess)
        {
            this.papi = papi;
        }

        /// <inheritdoc />
        public override string ProductAdaptation
        {
            get { return "PAPI"; }
        }

        /// <inheritdoc />
        public override bool IsSupported(IConnection connection)
        {
            return HasInterface(connection, "NCCD");
        }

        /// <inheritdoc />
        protected override string ReadProductCode(string connectionId)
        {
            return this.papi.ReadProductCode(connectionId);
        }

        /// <inheritdoc />
        protected override string ReadSoftwareVersion(string connectionId)
        {
            return this.papi.ReadSoftwareVersion(connectionId);
        }

        /// <inheritdoc />
        protected override void Flash(string connectionId, string packageFilePath)
        {
            this.papi.Flash(connectionId, packageFilePath);
        }
    }

    /// <summary>
    /// Updates the software of Windows Phone 7 phones through Wezen.
    /// </summary>
    public class MultiWezenRefurbish : MultiRefurbishBase
    {
        private readonly IMultiWezen wezen;

        /// <summary>
        /// Initializes a new instance of the <see cref="MultiWezenRefurbish"/> class.
        /// </summary>
        /// <param name="wezen">The Wezen framework.</param>
        /// <param name="localDataPackageAccess">The local data packages.</param>
        /// <param name="preferences">The preferences.</param>
        /// <param name="downloadManager">The download manager.</param>
        /// <param name="onlineAccess">The server access.</param>
        public MultiWezenRefurbish(IMultiWezen wezen, ILocalDataPackageAccess localDataPackageAccess, IPreferences preferences, DownloadManager downloadManager, IOnlineAccess onlineAccess)
            : base(localDataPackageAccess, preferences, downloadManager, onlineAccess)
        {
            this.wezen = wezen;
        }

        /// <inheritdoc />
        public override string ProductAdaptation
        {
            get { return "Wezen"; }
        }

        /// <inheritdoc />
        public override bool IsSupported(IConnection connection)
        {
            return HasInterface(connection, "WP7");
        }

        /// <inheritdoc />
        protected override string ReadProductCode(string connectionId)
        {
            return this.wezen.ReadProductCode(connectionId);
        }

        /// <inheritdoc />
        protected override string ReadSoftwareVersion(string connectionId)
        {
            return this.wezen.ReadSoftwareVersion(connectionId);
        }

        /// <inheritdoc />
        protected override void Flash(string connectionId, string packageFilePath)
        {
            this.wezen.Flash(connectionId, packageFilePath);
        }
    }

    /// <summary>
    /// Updates the software of Windows Phone 8 phones through Murzim: the phones of the WP8 connectivity.
    /// </summary>
    public class MultiMurzimRefurbish : MultiRefurbishBase
    {
        private readonly MultiMurzim murzim;
        private readonly Wp8Connectivity wp8Connectivity;

        /// <summary>
        /// Initializes a new instance of the <see cref="MultiMurzimRefurbish"/> class.
        /// </summary>
        /// <param name="murzim">The Murzim framework.</param>
        /// <param name="wp8Connectivity">The WP8 connectivity.</param>
        /// <param name="localDataPackageAccess">The local data packages.</param>
        /// <param name="preferences">The preferences.</param>
        /// <param name="downloadManager">The download manager.</param>
        /// <param name="onlineAccess">The server access.</param>
        public MultiMurzimRefurbish(MultiMurzim murzim, Wp8Connectivity wp8Connectivity, ILocalDataPackageAccess localDataPackageAccess, IPreferences preferences, DownloadManager downloadManager, IOnlineAccess onlineAccess)
            : base(localDataPackageAccess, preferences, downloadManager, onlineAccess)
        {
            this.murzim = murzim;
            this.wp8Connectivity = wp8Connectivity;
        }

        /// <inheritdoc />
        public override string ProductAdaptation
        {
            get { return "Murzim"; }
        }

        /// <inheritdoc />
        public override bool IsSupported(IConnection connection)
        {
            return this.wp8Connectivity.GetAllConnections().Contains(connection);
        }

        /// <inheritdoc />
        protected override string ReadProductCode(string connectionId)
        {
            return this.murzim.ReadProductCode(connectionId);
        }

        /// <inheritdoc />
        protected override string ReadSoftwareVersion(string connectionId)
        {
            return this.murzim.ReadSoftwareVersion(connectionId);
        }

        /// <inheritdoc />
        protected override void Flash(string connectionId, string packageFilePath)
        {
            this.murzim.Flash(connectionId, packageFilePath);
        }
    }
}
