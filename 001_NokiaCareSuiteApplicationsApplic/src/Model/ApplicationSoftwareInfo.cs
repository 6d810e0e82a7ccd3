using System;

namespace Nokia.CareSuite.Applications.ApplicationLauncher.Model
{
    /// <summary>
    /// One installed application of the suite, as Applications.xml describes it.
    /// </summary>
    public class ApplicationSoftwareInfo
    {
        /// <summary>
        /// Initializes a new instance of the ApplicationSoftwareInfo class.
        /// </summary>
        /// <param name="appKey">The application's unique key; its credentials are kept under it.</param>
        /// <param name="applicationId">The application's id in the update repository; empty when it is not updated.</param>
        /// <param name="friendlyName">The name shown to the user.</param>
        /// <param name="description">The description shown to the user.</param>
        /// <param name="version">The installed version.</param>
        /// <param name="executablePath">The full path of the application's program.</param>
        public ApplicationSoftwareInfo(string appKey, string applicationId, string friendlyName, string description, Version version, string executablePath)
        {
            this.AppKey = appKey;
            this.ApplicationId = applicationId;
            this.FriendlyName = friendlyName;
            this.Description = description;
            this.Version = version;
            this.ExecutablePath = executablePath;
        }

        /// <summary>
        /// Gets the application's unique key.
        /// </summary>
        public string AppKey { get; private set; }

        /// <summary>
        /// Gets the application's id in the update repository.
        /// </summary>
        public string ApplicationId { get; private set; }

        /// <summary>
        /// Gets the name shown to the user.
        /// </summary>
        public string FriendlyName { get; private set; }

        /// <summary>
        /// Gets the description shown to the user.
        /// </summary>
        public string Description { get; private set; }

        /// <summary>
        /// Gets the installed version.
        /// </summary>
        public Version Version { get; private set; }

        /// <summary>
        /// Gets the full path of the application's program.
        /// </summary>
        public string ExecutablePath { get; private set; }
    }
}
