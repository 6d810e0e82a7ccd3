using System.Globalization;
using Nokia.Enterprise.Repository.InstallationPackets;

namespace Nokia.CareSuite.Applications.ApplicationLauncher.Model
{
    /// <summary>
    /// The update state of one updatable application.
    /// </summary>
    public class ApplicationUpdateInfo
    {
        /// <summary>
        /// Initializes a new instance of the ApplicationUpdateInfo class.
        /// </summary>
        /// <param name="applicationInfo">The application; its ApplicationId must be a number.</param>
        /// <param name="installationPacket">The latest installation packet, or null when not known.</param>
        public ApplicationUpdateInfo(ApplicationSoftwareInfo applicationInfo, InstallationPacket installationPacket)
        {
            this.ApplicationInfo = applicationInfo;
            this.ApplicationId = int.Parse(applicationInfo.ApplicationId, CultureInfo.InvariantCulture);
            this.InstallationPacket = installationPacket;
        }

        /// <summary>
        /// Gets the application.
        /// </summary>
        public ApplicationSoftwareInfo ApplicationInfo { get; private set; }

        /// <summary>
        /// Gets the application's id in the update repository.
        /// </summary>
        public int ApplicationId { get; private set; }

        /// <summary>
        /// Gets or sets the latest installation packet found.
        /// </summary>
        public InstallationPacket InstallationPacket { get; set; }

        /// <summary>
        /// Gets or sets the update status.
        /// </summary>
        public UpdateStatus UpdateStatus { get; set; }

        /// <summary>
        /// Gets or sets the folder the installation packet was downloaded to.
        /// </summary>
        public string InstallationExecutableFolder { get; set; }
    }
}
