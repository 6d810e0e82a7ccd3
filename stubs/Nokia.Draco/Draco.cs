// Stand-in for the outside Draco libraries (a phone's libraries: connection, crash files, product
// information). The phone is the stand-in phone (stubs/StandInPhone): its crash files are the files
// in its crash-file folder ("x_*" files are X-files, the others mobile crash files), its product
// information the values of its file. Every call fails with an InvalidOperationException when that
// phone is not connected on the connection in use.
namespace Nokia.Draco
{
    using System;
    using StandInPhone;

    /// <summary>
    /// A component that must be initialized before use.
    /// </summary>
    public interface IInitializable
    {
        /// <summary>Initializes the component.</summary>
        void Initialize();
    }

    /// <summary>
    /// A component that must be released after use.
    /// </summary>
    public interface IReleasable
    {
        /// <summary>Releases the component.</summary>
        void Release();
    }

    /// <summary>
    /// Base of the components that work on one connection.
    /// </summary>
    public abstract class DracoComponent : IInitializable, IReleasable
    {
        private readonly Connectivity.IDracoConnection connection;
        private bool initialized;

        /// <summary>
        /// Initializes a new instance of the <see cref="DracoComponent"/> class.
        /// </summary>
        /// <param name="connection">The connection.</param>
        protected DracoComponent(Connectivity.IDracoConnection connection)
        {
            this.connection = connection;
        }

        /// <summary>Initializes the component.</summary>
        public void Initialize()
        {
            this.ReadPhone();
            this.initialized = true;
        }

        /// <summary>Releases the component.</summary>
        public void Release()
        {
            this.initialized = false;
        }

        /// <summary>
        /// Reads the phone on the connection; throws when it is not there or not initialized.
        /// </summary>
        /// <returns>The phone.</returns>
        protected PhoneDescription ReadPhone()
        {
            PhoneDescription phone = Phone.Read();
            if (phone == null || phone.ConnectionId != this.connection.ConnectionId)
            {
                throw new InvalidOperationException("Product is not connected on " + this.connection.ConnectionId + ".");
            }

            return phone;
        }

        /// <summary>
        /// Reads the phone; throws when the component is not initialized.
        /// </summary>
        /// <returns>The phone.</returns>
        protected PhoneDescription ReadInitializedPhone()
        {
            if (!this.initialized)
            {
                throw new InvalidOperationException("Component is not initialized.");
            }

            return this.ReadPhone();
        }
    }
}

namespace Nokia.Draco.Connectivity
{
    /// <summary>
    /// A connection to a product.
    /// </summary>
    public interface IDracoConnection
    {
        /// <summary>Gets the connection id.</summary>
        string ConnectionId { get; }
    }

    /// <summary>
    /// A connection to the product on one connection id.
    /// </summary>
    public sealed class DracoConnection : IDracoConnection
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DracoConnection"/> class.
        /// </summary>
        /// <param name="connectionId">The connection id.</param>
        public DracoConnection(string connectionId)
        {
            this.ConnectionId = connectionId;
        }

        /// <summary>Gets the connection id.</summary>
        public string ConnectionId { get; private set; }
    }
}

namespace Nokia.Draco.CrashFiles
{
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using Nokia.Draco.Connectivity;

    /// <summary>
    /// A mobile crash file read from a product.
    /// </summary>
    public sealed class MobileCrashFile
    {
        internal MobileCrashFile(string fullName)
        {
            this.FullName = fullName;
        }

        /// <summary>Gets the full path the file was saved to.</summary>
        public string FullName { get; private set; }
    }

    /// <summary>
    /// Reads and erases the crash files of a product.
    /// </summary>
    public interface IDracoCrashFiles : IInitializable, IReleasable
    {
        /// <summary>Saves the X-files into a folder; returns the saved paths.</summary>
        IEnumerable<string> ReadXFiles(string savePath);

        /// <summary>Erases the X-files on the product.</summary>
        void EraseXFiles();

        /// <summary>Saves the mobile crash files into a folder.</summary>
        IEnumerable<MobileCrashFile> ReadMobileCrashFiles(string savePath);

        /// <summary>Erases the mobile crash files on the product.</summary>
        void EraseMobileCrashFiles();
    }

    /// <summary>
    /// Creates crash-file components.
    /// </summary>
    public static class DracoCrashFiles
    {
        /// <summary>
        /// Creates a crash-file component on a connection.
        /// </summary>
        /// <param name="connection">The connection.</param>
        /// <returns>The component.</returns>
        public static IDracoCrashFiles CreateInstance(IDracoConnection connection)
        {
            return new CrashFilesComponent(connection);
        }

        private sealed class CrashFilesComponent : DracoComponent, IDracoCrashFiles
        {
            internal CrashFilesComponent(IDracoConnection connection)
                : base(connection)
            {
            }

            public IEnumerable<string> ReadXFiles(string savePath)
            {
                return this.Copy(this.GetFiles(true), savePath);
            }

            public void EraseXFiles()
            {
                this.GetFiles(true).ForEach(File.Delete);
            }

            public IEnumerable<MobileCrashFile> ReadMobileCrashFiles(string savePath)
            {
                return this.Copy(this.GetFiles(false), savePath).Select(path => new MobileCrashFile(path)).ToList();
            }

            public void EraseMobileCrashFiles()
            {
                this.GetFiles(false).ForEach(File.Delete);
            }

            private List<string> GetFiles(bool xFiles)
            {
                string folder = this.ReadInitializedPhone().CrashFileFolder;
                if (folder == null || !Directory.Exists(folder))
                {
                    return new List<string>();
                }

                return Directory.GetFiles(folder)
                    .Where(path => Path.GetFileName(path).StartsWith("x_", System.StringComparison.OrdinalIgnoreCase) == xFiles)
                    .ToList();
            }

            private List<string> Copy(List<string> files, string savePath)
            {
                List<string> saved = new List<string>();
                foreach (string file in files)
                {
                    string target = Path.Combine(savePath, Path.GetFileName(file));
                    File.Copy(file, target, true);
                    saved.Add(target);
                }

                return saved;
            }
        }
    }
}

namespace Nokia.Draco.ProductInformation
{
    using Nokia.Draco.Connectivity;

    /// <summary>
    /// Reads the product information of a product.
    /// </summary>
    public interface IDracoInformation
    {
        /// <summary>Reads the product type.</summary>
        string ReadProductType();

        /// <summary>Reads the product code.</summary>
        string ReadProductCode();

        /// <summary>Reads the MCU software version.</summary>
        string ReadMcuswVersion();

        /// <summary>Reads the IMEI.</summary>
        string ReadImei();
    }

    /// <summary>
    /// Creates product-information components.
    /// </summary>
    public static class DracoInformation
    {
        /// <summary>
        /// Creates a product-information component on a connection.
        /// </summary>
        /// <param name="connection">The connection.</param>
        /// <returns>The component.</returns>
        public static IDracoInformation CreateInstance(IDracoConnection connection)
        {
            return new InformationComponent(connection);
        }

        private sealed class InformationComponent : DracoComponent, IDracoInformation
        {
            internal InformationComponent(IDracoConnection connection)
                : base(connection)
            {
            }

            public string ReadProductType()
            {
                return this.ReadInitializedPhone().ProductType;
            }

            public string ReadProductCode()
            {
                return this.ReadInitializedPhone().ProductCode;
            }

            public string ReadMcuswVersion()
            {
                return this.ReadInitializedPhone().SoftwareVersion;
            }

            public string ReadImei()
            {
                return this.ReadInitializedPhone().Imei;
            }
        }
    }
}
