namespace Nokia.Marvin.Utilities
{
    using System;
    using System.IO;

    /// <summary>
    /// Station-wide information of Marvin: where the offline configuration lives and how its files are named.
    /// </summary>
    public static class MarvinInfo
    {
        private static string offlineFileDefaultPath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Marvin", "Configuration") + Path.DirectorySeparatorChar;

        /// <summary>
        /// Gets or sets the configuration folder (ending with a separator) the file editors start in;
        /// test plans are in its "Testplan" subfolder.
        /// </summary>
        public static string OfflineFileDefaultPath
        {
            get { return offlineFileDefaultPath; }
            set { offlineFileDefaultPath = value; }
        }

        /// <summary>
        /// Gets the file dialog filter of offline configuration files.
        /// </summary>
        public static string OfflineFileFilter
        {
            get { return "Offline configuration files (*.ofl)|*.ofl|All files(*.*)|*.*"; }
        }
    }
}
