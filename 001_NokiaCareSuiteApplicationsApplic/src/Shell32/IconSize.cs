namespace Nokia.CareSuite.Applications.ApplicationLauncher.Shell32
{
    /// <summary>
    /// Which icon size to request.
    /// </summary>
    public enum IconSize
    {
        /// <summary>
        /// Gets a icon with 16x16 pixels.
        /// </summary>
        Small,
        
        /// <summary>
        /// Gets a icon with 32x32 pixels.
        /// </summary>
        Large,
    }
}
