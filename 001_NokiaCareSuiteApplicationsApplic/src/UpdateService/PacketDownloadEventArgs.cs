using System;

namespace Nokia.CareSuite.Applications.ApplicationLauncher.UpdateService
{
    /// <summary>
    /// Provides data for the event that is raised while an installation packet downloads.
    /// </summary>
    public class PacketDownloadEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the PacketDownloadEventArgs class for a download that failed.
        /// </summary>
        /// <param name="applicationId">The application id.</param>
        /// <param name="exception">The failure.</param>
        public PacketDownloadEventArgs(int applicationId, Exception exception)
        {
            this.ApplicationId = applicationId;
            this.Error = true;
            this.Exception = exception;
        }

        /// <summary>
        /// Initializes a new instance of the PacketDownloadEventArgs class for a download in progress,
        /// cancelled or finished.
        /// </summary>
        /// <param name="applicationId">The application id.</param>
        /// <param name="progressPercentage">The percentage of the packet received.</param>
        /// <param name="cancelled">Whether the download was cancelled.</param>
        /// <param name="finished">Whether the download has finished.</param>
        public PacketDownloadEventArgs(int applicationId, int progressPercentage, bool cancelled, bool finished)
        {
            this.ApplicationId = applicationId;
            this.ProgressPercentage = progressPercentage;
            this.Cancelled = cancelled;
            this.Finished = finished;
        }

        /// <summary>
        /// Gets the application id.
        /// </summary>
        public int ApplicationId { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the download failed.
        /// </summary>
        public bool Error { get; private set; }

        /// <summary>
        /// Gets the failure of a download that failed.
        /// </summary>
        public Exception Exception { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the download was cancelled.
        /// </summary>
        public bool Cancelled { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the download has finished.
        /// </summary>
        public bool Finished { get; private set; }

        /// <summary>
        /// Gets the percentage of the packet received.
        /// </summary>
        public int ProgressPercentage { get; private set; }
    }
}
