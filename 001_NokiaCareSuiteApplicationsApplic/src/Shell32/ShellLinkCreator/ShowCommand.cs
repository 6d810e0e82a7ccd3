namespace Nokia.CareSuite.Applications.ApplicationLauncher.Shell32.ShellLinkCreator
{
    /// <summary>
    /// Window show state for a shortcut. Its values are not consecutive.
    /// </summary>
    public enum ShowCommand
    {
        /// <summary>
        /// Gets a value indicating no parameters.
        /// </summary>
        None = 0,

        /// <summary>
        /// Gets a value indicating normal window mode.
        /// </summary>
        Normal = 1,

        /// <summary>
        /// Gets a value indicating maximized window mode.
        /// </summary>
        Maximized = 3,

        /// <summary>
        /// Gets a value indicating minimized window mode.
        /// </summary>
        Minimized = 7,
    }
}
