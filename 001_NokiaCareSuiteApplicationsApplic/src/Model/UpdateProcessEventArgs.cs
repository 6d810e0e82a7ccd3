using System;

namespace Nokia.CareSuite.Applications.ApplicationLauncher.Model
{
    /// <summary>
    /// Provides data for the event that is raised when the update status of an application changes.
    /// </summary>
    public class UpdateProcessEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the UpdateProcessEventArgs class.
        /// </summary>
        /// <param name="applicationId">The application id.</param>
        /// <param name="status">The new update status.</param>
        /// <param name="error">The error that caused the status, if any.</param>
        public UpdateProcessEventArgs(int applicationId, UpdateStatus status, Exception error = null)
        {
            this.ApplicationId = applicationId;
            this.Status = status;
            this.Error = error;
        }

        /// <summary>
        /// Gets the application id.
        /// </summary>
        public int ApplicationId { get; private set; }

        /// <summary>
        /// Gets the new update status.
        /// </summary>
        public UpdateStatus Status { get; private set; }

        /// <summary>
        /// Gets the error that caused the status, if any.
        /// </summary>
        public Exception Error { get; private set; }
    }
}
