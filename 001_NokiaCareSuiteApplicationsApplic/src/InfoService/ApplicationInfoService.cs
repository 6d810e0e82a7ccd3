using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Xml.Linq;
using Nokia.CareSuite.Applications.ApplicationLauncher.Model;

namespace Nokia.CareSuite.Applications.ApplicationLauncher.InfoService
{
    /// <summary>
    /// Reads the applications of the suite from Applications.xml, shaped
    /// <c>&lt;applications&gt;&lt;application key=".." id=".." name=".." version=".." path=".."&gt;
    /// &lt;description&gt;..&lt;/description&gt;&lt;/application&gt;...</c>. The key is the application's
    /// unique id, id its number in the update repository (none when it is not updated), and path its
    /// program, relative to the folder of the file.
    /// </summary>
    public class ApplicationInfoService : IApplicationInfoService
    {
        private readonly string applicationsFilePath;
        private ReadOnlyCollection<ApplicationSoftwareInfo> applications;

        /// <summary>
        /// Initializes a new instance of the ApplicationInfoService class.
        /// </summary>
        /// <param name="applicationsFilePath">The path of Applications.xml.</param>
        public ApplicationInfoService(string applicationsFilePath)
        {
            this.applicationsFilePath = applicationsFilePath;
            this.applications = new List<ApplicationSoftwareInfo>().AsReadOnly();
        }

        /// <summary>
        /// Gets a collection that contains all applications that has been installed.
        /// </summary>
        public ReadOnlyCollection<ApplicationSoftwareInfo> Applications
        {
            get { return this.applications; }
        }

        /// <summary>
        /// Scans all applications included in the Applications.xml file; those whose program is
        /// not there are not installed and are left out.
        /// </summary>
        public void ScanApplications()
        {
            string folder = Path.GetDirectoryName(Path.GetFullPath(this.applicationsFilePath));
            var found = new List<ApplicationSoftwareInfo>();
            foreach (XElement application in XDocument.Load(this.applicationsFilePath).Root.Elements("application"))
            {
                string path = Path.GetFullPath(Path.Combine(folder, (string)application.Attribute("path")));
                if (File.Exists(path))
                {
                    found.Add(new ApplicationSoftwareInfo(
                        (string)application.Attribute("key"),
                        (string)application.Attribute("id") ?? string.Empty,
                        (string)application.Attribute("name"),
                        ((string)application.Element("description") ?? string.Empty).Trim(),
                        new Version((string)application.Attribute("version")),
                        path));
                }
            }

            this.applications = found.AsReadOnly();
        }
    }
}
