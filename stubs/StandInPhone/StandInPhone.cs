// Stand-in for the phone itself: the one device every device stand-in in stubs/ (FuseLib and the
// product, diagnostics and crash-file libraries) reports. It is described by a small text file
// named by the environment variable STANDIN_PHONE; no phone is connected when the variable is
// unset or the file is missing. The file is read again on every call, so removing it disconnects
// the phone.
namespace StandInPhone
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Threading;

    /// <summary>
    /// The description of the stand-in phone, as read from its file.
    /// </summary>
    public sealed class PhoneDescription
    {
        private readonly Dictionary<string, string> values;

        internal PhoneDescription(string filePath, Dictionary<string, string> values)
        {
            this.FilePath = filePath;
            this.values = values;
        }

        /// <summary>Gets the path of the phone file.</summary>
        public string FilePath { get; private set; }

        /// <summary>Gets the phone family the connectivity filters tell apart: NCCD, WP7 or WP8.</summary>
        public string Family { get { return this.Get("Family"); } }

        /// <summary>Gets the media the phone is connected over, e.g. USB.</summary>
        public string Media { get { return this.Get("Media"); } }

        /// <summary>Gets the port the phone is connected to.</summary>
        public string Port { get { return this.Get("Port"); } }

        /// <summary>Gets the USB product id (PID) of the phone.</summary>
        public string ProductId { get { return this.Get("ProductId"); } }

        /// <summary>Gets the connection id the connection layer gives the phone.</summary>
        public string ConnectionId { get { return this.Get("ConnectionId"); } }

        /// <summary>Gets the operating mode, e.g. Normal, Chi, Flash, Label.</summary>
        public string OperatingMode { get { return this.Get("OperatingMode"); } }

        /// <summary>Gets the product type, e.g. RM-820.</summary>
        public string ProductType { get { return this.Get("ProductType"); } }

        /// <summary>Gets the product code.</summary>
        public string ProductCode { get { return this.Get("ProductCode"); } }

        /// <summary>Gets the marketing name of the product.</summary>
        public string ProductName { get { return this.Get("ProductName"); } }

        /// <summary>Gets the software version on the phone.</summary>
        public string SoftwareVersion { get { return this.Get("SoftwareVersion"); } }

        /// <summary>Gets the IMEI.</summary>
        public string Imei { get { return this.Get("Imei"); } }

        /// <summary>Gets the full path of the folder that holds the phone's crash files.</summary>
        public string CrashFileFolder
        {
            get
            {
                string folder = this.Get("CrashFileFolder");
                return string.IsNullOrEmpty(folder) ? null : Path.Combine(Path.GetDirectoryName(this.FilePath), folder);
            }
        }

        /// <summary>Gets any value of the file by name; null when it is not there.</summary>
        public string Get(string name)
        {
            string value;
            return this.values.TryGetValue(name, out value) ? value : null;
        }
    }

    /// <summary>
    /// Reads and writes the stand-in phone file.
    /// </summary>
    public static class Phone
    {
        /// <summary>The environment variable that names the phone file.</summary>
        public const string VariableName = "STANDIN_PHONE";

        private static readonly object FileLock = new object();

        /// <summary>Gets the path of the phone file, or null when the variable is unset.</summary>
        public static string FilePath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable(VariableName);
                return string.IsNullOrEmpty(path) ? null : path;
            }
        }

        /// <summary>
        /// Reads the phone now. Returns null when no phone is connected.
        /// </summary>
        public static PhoneDescription Read()
        {
            string path = FilePath;
            if (path == null)
            {
                return null;
            }

            string[] lines;
            try
            {
                lock (FileLock)
                {
                    if (!File.Exists(path))
                    {
                        return null;
                    }

                    lines = File.ReadAllLines(path);
                }
            }
            catch (IOException)
            {
                return null;
            }

            Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string line in lines)
            {
                string text = line.Trim();
                int separator = text.IndexOf('=');
                if (text.Length == 0 || text.StartsWith("#") || separator <= 0)
                {
                    continue;
                }

                values[text.Substring(0, separator).Trim()] = text.Substring(separator + 1).Trim();
            }

            return new PhoneDescription(Path.GetFullPath(path), values);
        }

        /// <summary>
        /// Writes one value into the phone file (e.g. SoftwareVersion after an update). Does nothing
        /// when no phone is connected.
        /// </summary>
        private static void Write(string name, string value)
        {
            string path = FilePath;
            if (path == null)
            {
                return;
            }

            lock (FileLock)
            {
                if (!File.Exists(path))
                {
                    return;
                }

                List<string> lines = new List<string>(File.ReadAllLines(path));
                int index = lines.FindIndex(l => l.Trim().StartsWith(name + "=", StringComparison.OrdinalIgnoreCase));
                if (index < 0)
                {
                    lines.Add(name + "=" + value);
                }
                else
                {
                    lines[index] = name + "=" + value;
                }

                File.WriteAllLines(path, lines.ToArray());
            }
        }

        /// <summary>
        /// Writes a software package to the phone, as a flashing does: the phone then reports the
        /// package's software version. A package is a text file of Name=Value lines like the phone
        /// file; its SoftwareVersion line names the version it holds.
        /// </summary>
        public static void Flash(string packageFilePath)
        {
            string softwareVersion = null;
            foreach (string line in File.ReadAllLines(packageFilePath))
            {
                string text = line.Trim();
                if (text.StartsWith("SoftwareVersion=", StringComparison.OrdinalIgnoreCase))
                {
                    softwareVersion = text.Substring("SoftwareVersion=".Length).Trim();
                }
            }

            if (string.IsNullOrEmpty(softwareVersion))
            {
                throw new InvalidDataException("The package '" + packageFilePath + "' holds no software version.");
            }

            Write("SoftwareVersion", softwareVersion);
        }
    }

    /// <summary>
    /// Watches the phone file and reports when the phone appears, changes or goes away, as a
    /// device driver reports arrival and removal. Polls every half second.
    /// </summary>
    public sealed class PhoneWatcher : IDisposable
    {
        private readonly Timer timer;
        private string lastContent;

        /// <summary>
        /// Initializes a new instance of the PhoneWatcher class; the current phone counts as seen.
        /// </summary>
        public PhoneWatcher()
        {
            this.lastContent = ReadContent();
            this.timer = new Timer(this.Poll, null, 500, 500);
        }

        /// <summary>Raised when the phone was connected, changed or removed.</summary>
        public event EventHandler Changed;

        /// <summary>Stops watching.</summary>
        public void Dispose()
        {
            this.timer.Dispose();
        }

        private static string ReadContent()
        {
            PhoneDescription phone = Phone.Read();
            return phone == null ? null : File.ReadAllText(phone.FilePath);
        }

        private void Poll(object state)
        {
            string content;
            try
            {
                content = ReadContent();
            }
            catch (IOException)
            {
                return;
            }

            if (content != this.lastContent)
            {
                this.lastContent = content;
                EventHandler handler = this.Changed;
                if (handler != null)
                {
                    handler(this, EventArgs.Empty);
                }
            }
        }
    }
}
