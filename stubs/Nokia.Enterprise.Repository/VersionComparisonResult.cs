// Stand-in for the outside update-repository library (Nokia.Enterprise.Repository): how the latest
// packet compares with the installed version.
namespace Nokia.Enterprise.Repository
{
    /// <summary>
    /// The latest packet's version against the version the application has.
    /// </summary>
    public enum VersionComparisonResult
    {
        SameVersion,
        NewerVersionAvailable,
        OlderVersionAvailable,
    }
}
