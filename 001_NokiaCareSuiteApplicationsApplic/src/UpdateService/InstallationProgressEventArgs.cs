using System;

namespace Nokia.CareSuite.Applications.ApplicationLauncher.UpdateService
{
    /// <summary>
    /// Provides data for the event that is raised while an update installs and when it has finished.
    /// </summary>
    public class InstallationProgressEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the InstallationProgressEventArgs class.
        /// </summary>
        /// <param name="applicationId">The application id.</param>
        /// <param name="applicationKey">The application key.</param>
        /// <param name="type">Whether the message is information or a warning.</param>
        /// <param name="message">The installer's message.</param>
        /// <param name="progressPercentage">The percentage installed.</param>
        /// <param name="finished">Whether the installation has finished.</param>
        public InstallationProgressEventArgs(int applicationId, string applicationKey, InstallationProgressType type, string message, int progressPercentage, bool finished)
        {
            this.ApplicationId = applicationId;
            this.ApplicationKey = applicationKey;
            this.Type = type;
            this.Message = message;
            this.ProgressPercentage = progressPercentage;
            this.Finished = finished;
        }

        /// <summary>
        /// Gets the application id.
        /// </summary>
        public int ApplicationId { get; private set; }

        /// <summary>
        /// Gets the application key.
        /// </summary>
        public string ApplicationKey { get; private set; }

        /// <summary>
        /// Gets whether the message is information or a warning.
        /// </summary>
        public InstallationProgressType Type { get; private set; }

        /// <summary>
        /// Gets the installer's message.
        /// </summary>
        public string Message { get; private set; }

        /// <summary>
        /// Gets the percentage installed.
        /// </summary>
        public int ProgressPercentage { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the installation has finished.
        /// </summary>
        public bool Finished { get; private set; }
    }
}
