using System.Collections.ObjectModel;
using Nokia.CareSuite.Applications.ApplicationLauncher.Model;

namespace Nokia.CareSuite.Applications.ApplicationLauncher.InfoService
{
    /// <summary>
    /// Holds the installed applications that the last scan found.
    /// </summary>
    public interface IApplicationInfoService
    {
        /// <summary>
        /// Gets a collection that contains all applications that has been installed.
        /// </summary>
        ReadOnlyCollection<ApplicationSoftwareInfo> Applications { get; }

        /// <summary>
        /// Scans all applications included in the Applications.xml file.
        /// </summary>
        void ScanApplications();
    }
}
