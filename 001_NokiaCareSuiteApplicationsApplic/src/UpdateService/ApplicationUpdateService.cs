/*
 * Tracks update state for installed applications and drives version checks and packet downloads
 * against an installation packet repository. ReadUpdateInformations seeds the list of
 * ApplicationUpdateInfo entries, CheckForUpdates asks the repository for the latest packet and
 * sets each entry's UpdateStatus, and DownloadInstallationPacket runs a downloader that is
 * registered by application id while it works, so CancelDownloadInstallationPacket can reach it.
 * Downloader status events and download failures are both passed on through the service's own
 * PacketDownloadStatusChanged event. Server access settings, including credentials, server
 * configuration and proxy, are rebuilt from the user credential for every check and every
 * download.
 */
namespace Nokia.CareSuite.Applications.ApplicationLauncher.UpdateService
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    using Application;
    using Diagnostics;
    using Enterprise;
    using Enterprise.Repository;
    using Enterprise.Repository.InstallationPackets;
    using Model;

    using Nokia.Api.Credentials;

    /// <summary>
    /// Implement application update service.
    /// </summary>
    public class ApplicationUpdateService : IApplicationUpdateService
    {
        #region Fields

        // lock to prevent implicit deadlock caused by mutual locking in dispatcher
        private readonly object updateInfosLock = new object();
        private readonly ISystemHelper systemHelper;
        private readonly IProxyHelper proxyHelper;
        /// <summary>
        /// One entry per application id, filled by ReadUpdateInformations and exposed through
        /// ApplicationUpdateInfos.
        /// </summary>
        private readonly List<ApplicationUpdateInfo> updateInfos;
        /// <summary>
        /// Holds a downloader only while DownloadInstallationPacket is running for that application
        /// id, which is what CancelDownloadInstallationPacket looks up.
        /// </summary>
        private readonly Dictionary<int, UpdateDownloader> downloaders;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ApplicationUpdateService"/> class.
        /// </summary>
        /// <param name="proxyHelper">The proxy helper.</param>
        public ApplicationUpdateService(IProxyHelper proxyHelper)
        {
            this.proxyHelper = proxyHelper;
            // Created here rather than passed in; the same instance serves every downloader and
            // the temp-directory cleanup.
            this.systemHelper = new SystemHelper();
            this.updateInfos = new List<ApplicationUpdateInfo>();
            this.downloaders = new Dictionary<int, UpdateDownloader>();
        }
        #endregion

        #region Events

        /// <summary>
        /// Occurs when [packet download status changed].
        /// </summary>
        public event EventHandler<PacketDownloadEventArgs> PacketDownloadStatusChanged;
        #endregion

        #region Properties

        /// <summary>
        /// Gets application update informations.
        /// </summary>
        public ReadOnlyCollection<ApplicationUpdateInfo> ApplicationUpdateInfos
        {
            get
            {
                lock (this.updateInfosLock)
                {
                    // AsReadOnly wraps the live list instead of copying it, so entries added later
                    // by ReadUpdateInformations also appear through a wrapper obtained earlier.
                    return this.updateInfos.AsReadOnly();
                }
            }
        }
        #endregion
        #region Methods

        /// <summary>
        /// Reads updated information.
        /// </summary>
        /// <param name="applicationSoftwareInfos">The application software infos.</param>
        public void ReadUpdateInformations(ReadOnlyCollection<ApplicationSoftwareInfo> applicationSoftwareInfos)
        {
            int appId;

            // Add application info
            foreach (var info in applicationSoftwareInfos)
            {
                // A failed parse leaves appId at 0, so the check below skips non-numeric ids as
                // well as zero or negative ones: "12" is kept, "abc" and "-3" are not.
                int.TryParse(info.ApplicationId, out appId);
                if (appId > 0)
                {
                    // Duplicates are matched on the id string, so an id already present keeps its
                    // existing entry and status; "012" and "12" both parse to 12 but count as
                    // different ids.
                    if (this.updateInfos.Find(i => info.ApplicationId == i.ApplicationInfo.ApplicationId) == null)
                    {
                        this.updateInfos.Add(new ApplicationUpdateInfo(info, null));
                    }
                }
            }
        }

        /// <summary>
        /// Checks for updates.
        /// </summary>
        /// <param name="info">The application update info.</param>
        /// <param name="userCredential">The user credential.</param>
        /// <exception cref="System.ArgumentNullException">Thrown when one of the arguments is null.</exception>
        public void CheckForUpdates(ApplicationUpdateInfo info, UserCredential userCredential)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            if (userCredential == null)
            {
                throw new ArgumentNullException("userCredential");
            }

            // Built outside the try block, so an exception here leaves UpdateStatus unchanged
            // instead of setting CheckForUpdatesError.
            ServerAccessProperties serverAccessProperties = this.GetServerAccessProperties(info, userCredential);

            // Find the new version.
            bool newerVersionAvailable;
            try
            {
                info.InstallationPacket = this.FindInstallationPacket(
                    info.ApplicationInfo, 
                    serverAccessProperties,
                    out newerVersionAvailable);
            }
            catch
            {
                // Records the failure on the entry, then rethrows the original exception so the
                // caller still sees it.
                info.UpdateStatus = UpdateStatus.CheckForUpdatesError;
                throw;
            }

            // No packet gives NotAvailable; a packet gives OutOfDate only when the repository
            // reported a newer version, otherwise UpToDate.
            if (info.InstallationPacket == null)
            {
                info.UpdateStatus = UpdateStatus.NotAvailable;
            }
            else
            {
                if (newerVersionAvailable)
                {
                    info.UpdateStatus = UpdateStatus.OutOfDate;
                }
                else
                {
                    info.UpdateStatus = UpdateStatus.UpToDate;
                }
            }
        }

        /// <summary>
        /// Downloads the installation packet.
        /// </summary>
        /// <param name="applicationUpdateInfo">The application update info.</param>
        /// <param name="userCredential">The user credential.</param>
        public void DownloadInstallationPacket(ApplicationUpdateInfo applicationUpdateInfo, UserCredential userCredential)
        {
            var repository = new InstallationPacketRepository { AccessProperties = this.GetServerAccessProperties(applicationUpdateInfo, userCredential) };

            var downloader = new UpdateDownloader(applicationUpdateInfo.ApplicationId, repository, this.systemHelper);
            // Dictionary.Add throws ArgumentException when a download for the same id is already
            // registered, so a second concurrent download of one application fails here, before
            // any event is hooked up.
            this.downloaders.Add(applicationUpdateInfo.ApplicationId, downloader);

            Tracer<ApplicationUpdateService>.WriteInformation("Downloading application update.");
            // Relays the downloader's progress and status events to this service's subscribers.
            downloader.PacketDownloadStatusChanged += this.HandlePacketDownloadStatusChanged;

            Exception exception = null;
            try
            {
                // Blocks until the download ends; while it runs, the registered downloader lets
                // CancelDownloadInstallationPacket stop it from another call.
                downloader.DownloadInstallationPacket(applicationUpdateInfo);
            }
            catch (Exception ex)
            {
                // The exception is held rather than thrown so that cleanup runs first and the
                // failure can be reported as an event.
                exception = ex;
            }
            finally
            {
                // Unhooking and unregistering in finally means a failed or cancelled download does
                // not leave an entry that would make the next Add for this id throw.
                downloader.PacketDownloadStatusChanged -= this.HandlePacketDownloadStatusChanged;
                this.downloaders.Remove(applicationUpdateInfo.ApplicationId);
            }
            
            if (exception != null)
            {
                // Failures reach callers only through PacketDownloadStatusChanged; the method
                // itself returns normally.
                this.OnPacketDownloadStatusChanged(new PacketDownloadEventArgs(applicationUpdateInfo.ApplicationId, exception));
            }
        }

        /// <summary>
        /// Cancel downloading installation packet.
        /// </summary>
        /// <param name="applicationId">Application id.</param>
        public void CancelDownloadInstallationPacket(int applicationId)
        {
            UpdateDownloader downloader;
            // An unknown id, or one whose download has already finished, is ignored without error.
            if (this.downloaders.TryGetValue(applicationId, out downloader))
            {
                downloader.CancelDownload();
            }
        }

        /// <summary>
        /// Delete temp directory.
        /// </summary>
        /// <param name="applicationUpdateInfo">The application update info.</param>
        public void DeleteTempDirectory(ApplicationUpdateInfo applicationUpdateInfo)
        {
            // Only IOException is caught and logged; any other exception from the system helper
            // propagates to the caller.
            try
            {
                // Temporary directory
                string directoryPath = applicationUpdateInfo.InstallationExecutableFolder;

                // Check for null or empty, just in case.
                if (string.IsNullOrWhiteSpace(directoryPath))
                {
                    // Falls back to the temporary directory named after the id in invariant
                    // format, for example id 42 gives "42".
                    directoryPath = this.systemHelper.GetTemporaryDirectory(
                        applicationUpdateInfo.ApplicationId.ToString(System.Globalization.CultureInfo.InvariantCulture)).FullName;
                }

                // A missing directory is not an error; nothing is deleted or logged.
                if (this.systemHelper.DirectoryExist(directoryPath))
                {
                    // Delete everything.
                    this.systemHelper.DeleteDirectory(directoryPath);

                    Tracer<ApplicationUpdateService>.WriteInformation(string.Format("Temp directory: \"{0}\" removed", directoryPath));
                }
            }
            catch (System.IO.IOException ex)
            {
                // Log exception, but continue.
                Tracer<ApplicationUpdateService>.WriteWarning(ex, "Exception while removing temp directory.");
            }
        }

        /// <summary>
        /// Copies each server configuration field into a fresh ServerConfiguration and sets the
        /// download idle timeout to 60 * 1000 = 60000 milliseconds; the vendor is fixed rather than
        /// taken from the credential.
        /// </summary>
        private ServerAccessProperties GetServerAccessProperties(ApplicationUpdateInfo info, UserCredential userCredential)
        {
            return new ServerAccessProperties
            {
                ApplicationName = info.ApplicationInfo.FriendlyName,
                ApplicationVersion = info.ApplicationInfo.Version,
                ApplicationVendor = "Nokia",
                UserName = userCredential.UserName,
                Password = userCredential.Password,
                
                // Timeout after 1 minute
                DownloadIdleTimeout = 60 * 1000,
                ServerConfiguration = new ServerConfiguration
                    {
                        AuthenticationMethod = userCredential.ServerConfiguration.AuthenticationMethod,
                        AuthenticationRequired = userCredential.ServerConfiguration.AuthenticationRequired,
                        AuthenticationUrl = userCredential.ServerConfiguration.AuthenticationUrl,
                        Name = userCredential.ServerConfiguration.Name,
                        RepositoryUrl = userCredential.ServerConfiguration.RepositoryUrl,
                        ServiceBreakNotificationUrl = userCredential.ServerConfiguration.ServiceBreakNotificationUrl,
                    },
                Proxy = this.proxyHelper.GetWebProxy(this.proxyHelper.SelectedProxy.Proxy),
            };
        }

        private InstallationPacket FindInstallationPacket(ApplicationSoftwareInfo applicationInfo, ServerAccessProperties serverAccess, out bool newerVersionAvailable)
        {
            VersionComparisonResult result;

            var fireRepo = new InstallationPacketRepository { AccessProperties = serverAccess };
            // int.Parse throws FormatException for a non-numeric id, which CheckForUpdates turns
            // into CheckForUpdatesError before rethrowing.
            InstallationPacket installationPacket = fireRepo.FindLatestPacket(int.Parse(applicationInfo.ApplicationId), applicationInfo.Version, out result);
            // Only NewerVersionAvailable counts as newer; every other comparison result leaves the
            // flag false.
            newerVersionAvailable = (result == VersionComparisonResult.NewerVersionAvailable);

            return installationPacket;
        }

        /// <summary>
        /// The downloader's sender is dropped, so subscribers see this service as the sender.
        /// </summary>
        private void HandlePacketDownloadStatusChanged(object sender, PacketDownloadEventArgs e)
        {
            this.OnPacketDownloadStatusChanged(e);
        }

        private void OnPacketDownloadStatusChanged(PacketDownloadEventArgs args)
        {
            // Reading the event into a local first means a subscriber removed between the null
            // check and the call cannot cause a NullReferenceException.
            EventHandler<PacketDownloadEventArgs> handler = this.PacketDownloadStatusChanged;
            if (handler != null)
            {
                handler(this, args);
            }
        }
        #endregion
    }
}
