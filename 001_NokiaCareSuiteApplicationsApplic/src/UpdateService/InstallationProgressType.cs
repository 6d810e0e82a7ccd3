namespace Nokia.CareSuite.Applications.ApplicationLauncher.UpdateService
{
    /// <summary>
    /// Enumerates the different InstallationProgressTypes.
    /// </summary>
    public enum InstallationProgressType
    {
        /// <summary>
        /// Output Type
        /// </summary>
        Info = 0,

        /// <summary>
        /// Warning Type
        /// </summary>
        Warning = 1,
    }
}
