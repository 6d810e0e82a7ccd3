// Stand-in for the outside update-repository library
// (Nokia.Enterprise.Repository.InstallationPackets): one installation packet of the repository.
namespace Nokia.Enterprise.Repository.InstallationPackets
{
    using System.Collections.ObjectModel;

    /// <summary>
    /// A version of an application in the repository: the files of its folder, one of them the
    /// installer.
    /// </summary>
    public class InstallationPacket
    {
        public InstallationPacket(string location, string installerFileName, ReadOnlyCollection<string> files, long size)
        {
            this.Location = location;
            this.InstallerFileName = installerFileName;
            this.Files = files;
            this.Size = size;
        }

        /// <summary>
        /// Gets the folder of the packet in the repository.
        /// </summary>
        public string Location { get; private set; }

        /// <summary>
        /// Gets the name of the file that installs the packet, relative to the packet's folder.
        /// </summary>
        public string InstallerFileName { get; private set; }

        /// <summary>
        /// Gets the names of the packet's files, relative to the packet's folder.
        /// </summary>
        public ReadOnlyCollection<string> Files { get; private set; }

        /// <summary>
        /// Gets the size of all files in bytes.
        /// </summary>
        public long Size { get; private set; }
    }
}
