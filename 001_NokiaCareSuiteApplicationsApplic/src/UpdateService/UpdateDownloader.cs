namespace Nokia.CareSuite.Applications.ApplicationLauncher.UpdateService
{
    using System;
    using System.ComponentModel;
    using System.Globalization;

    using Application;
    using Model;

    using Nokia.Enterprise.Repository;

    /// <summary>
    /// Downloads the installation packet of one application into its temporary folder.
    /// </summary>
    public class UpdateDownloader
    {
        #region Fields

        private readonly int applicationId;
        private readonly InstallationPacketRepository repository;
        private readonly ISystemHelper systemHelper;
        private int progressPercentage;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="UpdateDownloader"/> class.
        /// </summary>
        /// <param name="applicationId">The application id.</param>
        /// <param name="repository">The repository the packet is downloaded from.</param>
        /// <param name="systemHelper">The system helper.</param>
        public UpdateDownloader(int applicationId, InstallationPacketRepository repository, ISystemHelper systemHelper)
        {
            this.applicationId = applicationId;
            this.repository = repository;
            this.systemHelper = systemHelper;
        }
        #endregion

        #region Events

        /// <summary>
        /// Occurs while the packet downloads, when it is cancelled and when it has finished.
        /// </summary>
        public event EventHandler<PacketDownloadEventArgs> PacketDownloadStatusChanged;
        #endregion

        #region Methods

        /// <summary>
        /// Downloads the installation packet found by the last check into the application's
        /// temporary folder, which a cancelled download resumes from, and records the folder.
        /// </summary>
        /// <param name="applicationUpdateInfo">The application update info.</param>
        /// <exception cref="PacketDownloadException">The packet could not be downloaded.</exception>
        public void DownloadInstallationPacket(ApplicationUpdateInfo applicationUpdateInfo)
        {
            if (applicationUpdateInfo.InstallationPacket == null)
            {
                throw new PacketDownloadException("No installation packet has been found for the application.");
            }

            string folder = this.systemHelper.GetTemporaryDirectory(this.applicationId.ToString(CultureInfo.InvariantCulture)).FullName;
            bool completed;
            this.repository.DownloadProgressChanged += this.HandleDownloadProgressChanged;
            try
            {
                completed = this.repository.DownloadPacket(applicationUpdateInfo.InstallationPacket, folder);
            }
            catch (Exception ex)
            {
                throw new PacketDownloadException("The installation packet could not be downloaded: " + ex.Message, ex);
            }
            finally
            {
                this.repository.DownloadProgressChanged -= this.HandleDownloadProgressChanged;
            }

            if (completed)
            {
                applicationUpdateInfo.InstallationExecutableFolder = folder;
            }

            this.OnPacketDownloadStatusChanged(new PacketDownloadEventArgs(this.applicationId, this.progressPercentage, !completed, completed));
        }

        /// <summary>
        /// Cancels the running download; the files received so far stay for a resume.
        /// </summary>
        public void CancelDownload()
        {
            this.repository.CancelDownload();
        }

        private void HandleDownloadProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            this.progressPercentage = e.ProgressPercentage;
            this.OnPacketDownloadStatusChanged(new PacketDownloadEventArgs(this.applicationId, e.ProgressPercentage, false, false));
        }

        private void OnPacketDownloadStatusChanged(PacketDownloadEventArgs args)
        {
            EventHandler<PacketDownloadEventArgs> handler = this.PacketDownloadStatusChanged;
            if (handler != null)
            {
                handler(this, args);
            }
        }
        #endregion
    }
}
