using System;

namespace Nokia.CareSuite.Applications.ApplicationLauncher.Model
{
    /// <summary>
    /// Provides data for the event that is raised when the stored credentials of an application change.
    /// </summary>
    public class CredentialsChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the CredentialsChangedEventArgs class.
        /// </summary>
        /// <param name="applicationKey">The application key.</param>
        /// <param name="applicationId">The application id; 0 for an application that is not updated.</param>
        /// <param name="status">The new credential status.</param>
        public CredentialsChangedEventArgs(string applicationKey, int applicationId, CredentialStatus status)
        {
            this.ApplicationKey = applicationKey;
            this.ApplicationId = applicationId;
            this.Status = status;
        }

        /// <summary>
        /// Gets the application key.
        /// </summary>
        public string ApplicationKey { get; private set; }

        /// <summary>
        /// Gets the application id.
        /// </summary>
        public int ApplicationId { get; private set; }

        /// <summary>
        /// Gets the new credential status.
        /// </summary>
        public CredentialStatus Status { get; private set; }
    }
}
