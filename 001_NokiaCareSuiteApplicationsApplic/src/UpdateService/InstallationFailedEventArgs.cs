using System;

namespace Nokia.CareSuite.Applications.ApplicationLauncher.UpdateService
{
    /// <summary>
    /// Provides data for the event that is raised when an update could not be installed.
    /// </summary>
    public class InstallationFailedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the InstallationFailedEventArgs class.
        /// </summary>
        /// <param name="applicationId">The application id.</param>
        /// <param name="errorMessage">The message shown to the user.</param>
        /// <param name="exception">The failure, if any.</param>
        public InstallationFailedEventArgs(int applicationId, string errorMessage, Exception exception = null)
        {
            this.ApplicationId = applicationId;
            this.ErrorMessage = errorMessage;
            this.Exception = exception;
        }

        /// <summary>
        /// Gets the application id.
        /// </summary>
        public int ApplicationId { get; private set; }

        /// <summary>
        /// Gets the message shown to the user.
        /// </summary>
        public string ErrorMessage { get; private set; }

        /// <summary>
        /// Gets the failure, if any.
        /// </summary>
        public Exception Exception { get; private set; }
    }
}
