namespace Nokia.CareSuite.Applications.ApplicationLauncher.Model
{
    /// <summary>
    /// Defines the family an application belongs to.
    /// </summary>
    public enum ApplicationFamily
    {
        /// <summary>
        /// Explicit values keep the numbers stable if members are reordered.
        /// </summary>
        NokiaCareSuite = 0,
        External = 1,
    }
}
