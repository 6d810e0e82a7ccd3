// Stand-in for the outside update-repository library (Nokia.Enterprise.Repository): the client of
// a server's repository of installation packets. No server is contacted: the repository is a
// folder of this machine named by the server configuration's RepositoryUrl (an absolute path, a
// file: URL, or a path relative to the program's folder), holding one folder per application id
// and in it one folder per version ("<repository>/<application id>/<version>/"). A version folder
// holds the packet's files and packet.xml, <packet installer="file name" />, naming the installer.
// Packets are copied at a fixed rate, as from a server, so progress and cancel can be followed.
namespace Nokia.Enterprise.Repository
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Xml.Linq;
    using Nokia.Enterprise.Repository.InstallationPackets;

    /// <summary>
    /// Finds the latest installation packet of an application and downloads packets.
    /// </summary>
    public class InstallationPacketRepository
    {
        private const string PacketDescriptionFileName = "packet.xml";

        /// <summary>
        /// The bytes sent per block; the stand-in server sends BlocksPerSecond blocks a second.
        /// </summary>
        private const int BlockSize = 4096;
        private const int BlocksPerSecond = 8;

        private volatile bool cancelRequested;

        /// <summary>
        /// Raised while a packet downloads, with the percentage of its bytes received.
        /// </summary>
        public event EventHandler<ProgressChangedEventArgs> DownloadProgressChanged;

        public ServerAccessProperties AccessProperties { get; set; }

        /// <summary>
        /// Finds the packet with the highest version of the application and compares it with the
        /// given version. Returns null when the repository holds no packet of the application.
        /// </summary>
        /// <exception cref="DirectoryNotFoundException">The repository cannot be reached.</exception>
        public InstallationPacket FindLatestPacket(int applicationId, Version currentVersion, out VersionComparisonResult result)
        {
            result = VersionComparisonResult.SameVersion;
            string repositoryFolder = this.GetRepositoryFolder();
            if (!Directory.Exists(repositoryFolder))
            {
                throw new DirectoryNotFoundException(string.Format(CultureInfo.CurrentCulture, "The repository '{0}' cannot be reached.", repositoryFolder));
            }

            string applicationFolder = Path.Combine(repositoryFolder, applicationId.ToString(CultureInfo.InvariantCulture));
            if (!Directory.Exists(applicationFolder))
            {
                return null;
            }

            Version latestVersion = null;
            string latestFolder = null;
            foreach (string versionFolder in Directory.GetDirectories(applicationFolder))
            {
                Version version;
                if (Version.TryParse(Path.GetFileName(versionFolder), out version) && (latestVersion == null || version > latestVersion))
                {
                    latestVersion = version;
                    latestFolder = versionFolder;
                }
            }

            if (latestVersion == null)
            {
                return null;
            }

            int comparison = latestVersion.CompareTo(currentVersion);
            result = comparison > 0 ? VersionComparisonResult.NewerVersionAvailable
                : comparison < 0 ? VersionComparisonResult.OlderVersionAvailable
                : VersionComparisonResult.SameVersion;

            return ReadPacket(latestFolder);
        }

        /// <summary>
        /// Copies the packet's files into the folder. Files already there in full are kept and a
        /// partly copied file is continued, so a cancelled download resumes where it stopped.
        /// </summary>
        /// <returns>True when all files are there; false when CancelDownload stopped it.</returns>
        public bool DownloadPacket(InstallationPacket packet, string targetFolder)
        {
            this.cancelRequested = false;
            long received = 0;
            foreach (string file in packet.Files)
            {
                string source = Path.Combine(packet.Location, file);
                string target = Path.Combine(targetFolder, file);
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                if (!File.Exists(target))
                {
                    // File.Copy creates the file with the source's attributes (under Mono also its
                    // permissions, so a script installer stays executable); the bytes follow below.
                    File.Copy(source, target);
                    using (var stream = new FileStream(target, FileMode.Open, FileAccess.Write))
                    {
                        stream.SetLength(0);
                    }
                }

                using (var input = new FileStream(source, FileMode.Open, FileAccess.Read, FileShare.Read))
                using (var output = new FileStream(target, FileMode.Append, FileAccess.Write))
                {
                    if (output.Length > input.Length)
                    {
                        output.SetLength(0);
                    }

                    input.Seek(output.Length, SeekOrigin.Begin);
                    received += output.Length;
                    var buffer = new byte[BlockSize];
                    int count;
                    while (input.Position < input.Length)
                    {
                        if (this.cancelRequested)
                        {
                            return false;
                        }

                        Thread.Sleep(1000 / BlocksPerSecond);
                        count = input.Read(buffer, 0, buffer.Length);
                        output.Write(buffer, 0, count);
                        received += count;
                        this.OnDownloadProgressChanged(packet, received);
                    }
                }
            }

            this.OnDownloadProgressChanged(packet, received);
            return true;
        }

        /// <summary>
        /// Stops the running download after the block being sent.
        /// </summary>
        public void CancelDownload()
        {
            this.cancelRequested = true;
        }

        private static InstallationPacket ReadPacket(string folder)
        {
            string descriptionFile = Path.Combine(folder, PacketDescriptionFileName);
            string installer = File.Exists(descriptionFile) ? (string)XDocument.Load(descriptionFile).Root.Attribute("installer") : null;
            List<string> files = Directory.GetFiles(folder, "*", SearchOption.AllDirectories)
                .Select(path => path.Substring(folder.Length).TrimStart(Path.DirectorySeparatorChar))
                .Where(name => name != PacketDescriptionFileName)
                .OrderBy(name => name, StringComparer.Ordinal)
                .ToList();
            long size = files.Sum(name => new FileInfo(Path.Combine(folder, name)).Length);
            return new InstallationPacket(folder, installer, files.AsReadOnly(), size);
        }

        private string GetRepositoryFolder()
        {
            string repositoryUrl = this.AccessProperties.ServerConfiguration.RepositoryUrl;
            Uri uri;
            if (Uri.TryCreate(repositoryUrl, UriKind.Absolute, out uri) && uri.IsFile)
            {
                return uri.LocalPath;
            }

            return Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, repositoryUrl));
        }

        private void OnDownloadProgressChanged(InstallationPacket packet, long received)
        {
            EventHandler<ProgressChangedEventArgs> handler = this.DownloadProgressChanged;
            if (handler != null)
            {
                int percentage = packet.Size == 0 ? 100 : (int)(received * 100 / packet.Size);
                handler(this, new ProgressChangedEventArgs(percentage, packet));
            }
        }
    }
}
