namespace Nokia.CareSuite.DataPackages.DownloadManager
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.IO;
    using System.Net;
    using Nokia.CareSuite.Applications;
    using Nokia.CareSuite.Diagnostics;
    using Nokia.CareSuite.FiRe;
    using Nokia.FiRe.Repository;

    /// <summary>
    /// The state of a download.
    /// </summary>
    public enum DownloadTaskState
    {
        /// <summary>The file is being downloaded.</summary>
        Downloading,

        /// <summary>The file has been downloaded.</summary>
        Completed,

        /// <summary>The download was cancelled.</summary>
        Cancelled,

        /// <summary>The download failed.</summary>
        Failed,
    }

    /// <summary>
    /// Downloads files from the file repository server.
    /// </summary>
    public interface IDownloadManager
    {
        /// <summary>
        /// Raised when a download has progressed, finished, failed or been cancelled.
        /// </summary>
        event EventHandler<DownloadTaskEventArgs> TaskChanged;

        /// <summary>
        /// Gets the downloads, running and finished.
        /// </summary>
        ReadOnlyCollection<DownloadTask> Tasks { get; }

        /// <summary>
        /// Starts a download with the signed-in user's credential and the selected proxy.
        /// </summary>
        /// <param name="source">The file on the server.</param>
        /// <param name="destinationFilePath">Where to save it.</param>
        /// <returns>The download.</returns>
        DownloadTask Download(Uri source, string destinationFilePath);

        /// <summary>
        /// Cancels a running download.
        /// </summary>
        /// <param name="task">The download.</param>
        void CancelDownload(DownloadTask task);
    }

    /// <summary>
    /// One download.
    /// </summary>
    public class DownloadTask
    {
        private readonly WebClient webClient;

        internal DownloadTask(Uri source, string destinationFilePath, WebClient webClient)
        {
            this.Source = source;
            this.DestinationFilePath = destinationFilePath;
            this.webClient = webClient;
        }

        /// <summary>Gets the file on the server.</summary>
        public Uri Source { get; private set; }

        /// <summary>Gets where the file is saved.</summary>
        public string DestinationFilePath { get; private set; }

        /// <summary>Gets the state.</summary>
        public DownloadTaskState State { get; internal set; }

        /// <summary>Gets the percentage done.</summary>
        public int ProgressPercentage { get; internal set; }

        /// <summary>Gets the error of a failed download.</summary>
        public Exception Error { get; internal set; }

        internal void Cancel()
        {
            this.webClient.CancelAsync();
        }
    }

    /// <summary>
    /// Carries the download that has changed.
    /// </summary>
    public class DownloadTaskEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DownloadTaskEventArgs"/> class.
        /// </summary>
        /// <param name="task">The download.</param>
        public DownloadTaskEventArgs(DownloadTask task)
        {
            this.Task = task;
        }

        /// <summary>Gets the download.</summary>
        public DownloadTask Task { get; private set; }
    }

    /// <summary>
    /// Downloads files from the file repository server.
    /// </summary>
    public class DownloadManager : IDownloadManager
    {
        private readonly IFiReManager fiReManager;
        private readonly IApplicationInfo applicationInfo;
        private readonly List<DownloadTask> tasks = new List<DownloadTask>();

        /// <summary>
        /// Initializes a new instance of the <see cref="DownloadManager"/> class.
        /// </summary>
        /// <param name="fiReManager">How the server is reached.</param>
        /// <param name="applicationInfo">The application that downloads.</param>
        public DownloadManager(IFiReManager fiReManager, IApplicationInfo applicationInfo)
        {
            if (fiReManager == null)
            {
                throw new ArgumentNullException("fiReManager");
            }

            this.fiReManager = fiReManager;
            this.applicationInfo = applicationInfo;
        }

        /// <inheritdoc />
        public event EventHandler<DownloadTaskEventArgs> TaskChanged;

        /// <inheritdoc />
        public ReadOnlyCollection<DownloadTask> Tasks
        {
            get
            {
                lock (this.tasks)
                {
                    return Array.AsReadOnly(this.tasks.ToArray());
                }
            }
        }

        /// <inheritdoc />
        public DownloadTask Download(Uri source, string destinationFilePath)
        {
            WebClient webClient = new WebClient();
            webClient.Headers[HttpRequestHeader.UserAgent] = this.applicationInfo.ApplicationDisplayName + "/" + this.applicationInfo.ApplicationVersion;
            ServerAccessProperties serverAccess = this.fiReManager.GetServerAccessProperties();
            if (serverAccess != null)
            {
                webClient.Proxy = serverAccess.Proxy;
                webClient.Credentials = new NetworkCredential(serverAccess.UserName, serverAccess.Password);
            }

            DownloadTask task = new DownloadTask(source, destinationFilePath, webClient);
            lock (this.tasks)
            {
                this.tasks.Add(task);
            }

            webClient.DownloadProgressChanged += delegate(object sender, DownloadProgressChangedEventArgs e)
            {
                task.ProgressPercentage = e.ProgressPercentage;
                this.OnTaskChanged(task);
            };
            webClient.DownloadFileCompleted += delegate(object sender, AsyncCompletedEventArgs e)
            {
                task.Error = e.Error;
                task.State = e.Cancelled ? DownloadTaskState.Cancelled : e.Error != null ? DownloadTaskState.Failed : DownloadTaskState.Completed;
                if (task.State != DownloadTaskState.Completed)
                {
                    File.Delete(destinationFilePath);
                    Tracer<DownloadManager>.WriteWarning("Download of '{0}' {1}.", source, task.State);
                }

                webClient.Dispose();
                this.OnTaskChanged(task);
            };

            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(destinationFilePath)));
            webClient.DownloadFileAsync(source, destinationFilePath);
            return task;
        }

        /// <inheritdoc />
        public void CancelDownload(DownloadTask task)
        {
            if (task == null)
            {
                throw new ArgumentNullException("task");
            }

            if (task.State == DownloadTaskState.Downloading)
            {
                task.Cancel();
            }
        }

        private void OnTaskChanged(DownloadTask task)
        {
            EventHandler<DownloadTaskEventArgs> handler = this.TaskChanged;
            if (handler != null)
            {
                handler(this, new DownloadTaskEventArgs(task));
            }
        }
    }
}
