// Stand-in for the outside log-collection library EnviraCL (EnviraCL.EnvironmentInfo), written
// from its callers in 015. The installed applications and their log folders come from the
// setting ENVIRACL_LOGS: a folder holding one folder of log files per installed application,
// named after the application (e.g. $ENVIRACL_LOGS/MultiSoftwareUpdater). Zip packages are
// written to the temporary folder.
using System;
using System.Collections;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace EnviraCL
{
    public class EnvironmentInfo
    {
        public const string LogsSetting = "ENVIRACL_LOGS";

        public enum AppName
        {
            ApplicationLauncher,
            MultiSoftwareUpdater,
            ProductSupportToolForStore
        }

        public enum TimeSelection
        {
            LastMinutes
        }

        /// <summary>
        /// Returns the applications that have a log folder.
        /// </summary>
        public string[] installedProducts()
        {
            var logsFolder = Environment.GetEnvironmentVariable(LogsSetting);
            if (string.IsNullOrEmpty(logsFolder))
            {
                return new string[0];
            }

            return Enum.GetNames(typeof(AppName)).Where(name => Directory.Exists(Path.Combine(logsFolder, name))).ToArray();
        }

        /// <summary>
        /// Zips the application's log files written within the selected period and returns the
        /// path of the zip file.
        /// </summary>
        public string CreateZipFile(AppName appName, TimeSelection timeSelection, int interval)
        {
            var logFolder = GetLogFolder(appName);
            var since = DateTime.Now.AddMinutes(-interval);
            var zipFileName = Path.Combine(Path.GetTempPath(), string.Format("{0}_Logs_{1:yyyyMMdd_HHmmss}.zip", appName, DateTime.Now));

            using (var zipArchive = new ZipArchive(new FileStream(zipFileName, FileMode.Create), ZipArchiveMode.Create))
            {
                foreach (var fileName in Directory.GetFiles(logFolder, "*", SearchOption.AllDirectories))
                {
                    if (File.GetLastWriteTime(fileName) >= since)
                    {
                        var entryName = fileName.Substring(logFolder.Length).TrimStart(Path.DirectorySeparatorChar).Replace(Path.DirectorySeparatorChar, '/');
                        zipArchive.CreateEntryFromFile(fileName, entryName);
                    }
                }
            }

            return zipFileName;
        }

        /// <summary>
        /// Returns the names of the files in the zip file.
        /// </summary>
        public ICollection GetZipFileList(string zipFileName)
        {
            using (var zipArchive = ZipFile.OpenRead(zipFileName))
            {
                return zipArchive.Entries.Select(entry => entry.FullName).ToArray();
            }
        }

        /// <summary>
        /// Deletes all log files of the application and returns their paths.
        /// </summary>
        public ICollection DeleteLogFiles(AppName appName)
        {
            var fileNames = Directory.GetFiles(GetLogFolder(appName), "*", SearchOption.AllDirectories);
            foreach (var fileName in fileNames)
            {
                File.Delete(fileName);
            }

            return fileNames;
        }

        private static string GetLogFolder(AppName appName)
        {
            var logsFolder = Environment.GetEnvironmentVariable(LogsSetting) ?? string.Empty;
            var logFolder = Path.Combine(logsFolder, appName.ToString());
            if (logsFolder.Length == 0 || !Directory.Exists(logFolder))
            {
                throw new DirectoryNotFoundException(string.Format("{0} is not installed: no log folder '{1}'.", appName, logFolder));
            }

            return logFolder;
        }
    }
}
