using System;
using System.Diagnostics;
using System.IO;

namespace Nokia.CareSuite.MultiSoftwareUpdater
{
    /// <summary>
    /// Launches the Fuse service.
    /// </summary>
    public interface IFuseHelper
    {
        /// <summary>
        /// Starts the Fuse service program.
        /// </summary>
        void Start();
    }

    /// <summary>
    /// Launches the Fuse service program installed beside the application.
    /// </summary>
    public class FuseHelper : IFuseHelper
    {
        /// <summary>
        /// The file name of the Fuse service program.
        /// </summary>
        public const string FuseServiceFileName = "FuseService.exe";

        private readonly string fuseServicePath;

        /// <summary>
        /// Initializes a new instance of the <see cref="FuseHelper"/> class for the Fuse service
        /// beside the application.
        /// </summary>
        public FuseHelper()
            : this(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, FuseServiceFileName))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FuseHelper"/> class.
        /// </summary>
        /// <param name="fuseServicePath">The path of the Fuse service program.</param>
        internal FuseHelper(string fuseServicePath)
        {
            this.fuseServicePath = fuseServicePath;
        }

        /// <summary>
        /// Gets the process of the Fuse service last started; null before.
        /// </summary>
        internal Process FuseProcess { get; private set; }

        /// <summary>
        /// Starts the Fuse service program.
        /// </summary>
        public void Start()
        {
            if (!File.Exists(this.fuseServicePath))
            {
                throw new FileNotFoundException("The Fuse service is not installed.", this.fuseServicePath);
            }

            this.FuseProcess = Process.Start(new ProcessStartInfo(this.fuseServicePath) { UseShellExecute = false });
        }
    }
}
