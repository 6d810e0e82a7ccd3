namespace Nokia.CareSuite.Applications.ApplicationLauncher.Model
{
    /// <summary>
    /// Enumerates the different Commands that may occure during an updateprocess.
    /// </summary>
    public enum UpdateCommand
    {
        /// <summary>
        /// None means no command. It is the default value in SetUpdateStatus.
        /// </summary>
        None,
        CheckForUpdates,
        Download,
        CancelDownload,
        ResumeDownload,
        Install,
        SignOut,
    }
}
