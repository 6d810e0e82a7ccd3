/*
 * Base class for a service that runs one background worker thread. Start calls the Init hook and
 * then runs DoWork on that thread. Stop clears IsRunning and blocks until DoWork returns. The
 * static folder properties pick the Program Files paths that match the process's bitness.
 */
using System;
using System.Threading;

namespace Nokia.ApplicationService.Services
{
    /// <summary>
    /// Represents a service object for the applications
    /// </summary>
    public class Service : IDisposable
    {
        private readonly Thread worker;
        private bool disposed;
        private readonly AutoResetEvent waitServiceStop = new AutoResetEvent(false);

        public Service()
        {
            // A background thread does not keep the process alive on exit.
            this.worker = new Thread(this.Worker) {IsBackground = true};
        }

        public bool IsRunning { get; protected set; }

        /// <summary>
        /// Gets a platform specific Program Files directory.
        /// </summary>
        public static string ProgramFilesFolder
        {
            get
            {
                // Taken as true for a 64-bit process (8-byte pointers) or for a 32-bit process
                // under WOW64, which sets PROCESSOR_ARCHITEW6432. Either case selects the x86
                // folder.
                bool isWow64 = 8 == IntPtr.Size || (!String.IsNullOrEmpty(Environment.GetEnvironmentVariable("PROCESSOR_ARCHITEW6432")));
                return isWow64 ? Environment.GetEnvironmentVariable("ProgramFiles(x86)") : Environment.GetEnvironmentVariable("ProgramFiles");
            }
        }

        /// <summary>
        /// Gets a platform specific Common Files directory.
        /// </summary>
        public static string CommonFilesFolder
        {
            get
            {
                bool isWow64 = 8 == IntPtr.Size || (!String.IsNullOrEmpty(Environment.GetEnvironmentVariable("PROCESSOR_ARCHITEW6432")));
                return isWow64 ? Environment.GetEnvironmentVariable("CommonProgramFiles(x86)") : Environment.GetEnvironmentVariable("CommonProgramFiles");
            }
        }

        public void Stop()
        {
            if (IsRunning)
            {
                IsRunning = false;
                // Blocks until Worker signals after DoWork returns. A DoWork that never checks
                // IsRunning keeps Stop waiting.
                this.waitServiceStop.WaitOne();
            }
        }

        public void Start(IMainService mainService)
        {
            this.Init(mainService);
            // Set before the thread starts so DoWork sees IsRunning true at once; a Thread cannot
            // be started twice, so Start works once per instance.
            IsRunning = true;
            this.worker.Start();
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The disposed flag makes repeated Dispose calls do nothing.
            if (!this.disposed)
            {
                if (disposing)
                {
                    if (this.waitServiceStop != null)
                    {
                        this.waitServiceStop.Close();
                    }
                }

                this.disposed = true;
            }
        }

        protected virtual void Init(IMainService mainService)
        {
        }

        protected virtual void DoWork()
        {
        }

        private void Worker()
        {
            this.DoWork();
            // Signalled whether DoWork ended by itself or because Stop cleared IsRunning.
            this.waitServiceStop.Set();
        }
    }
}
