namespace Nokia.CareSuite.Applications.ApplicationLauncher.Model
{
    /// <summary>
    /// Enumerates the different statues that may occure during an updateprocess.
    /// </summary>
    public enum UpdateStatus
    {
        /// <summary>
        /// NotStarted is the first member, so it is the default value of this type.
        /// </summary>
        NotStarted,
        CheckingForUpdates,
        DownloadProgress,
        DownloadError,
        DownloadCompleted,
        DownloadCanceling,
        DownloadCanceled,
        InstallProgress,
        InstallCompleted,
        InstallError,
        UpToDate,
        OutOfDate,
        NotAvailable,
        CheckForUpdatesError,
    }
}
