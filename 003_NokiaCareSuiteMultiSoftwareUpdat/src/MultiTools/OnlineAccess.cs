using System;
using System.IO;
using Nokia.CareSuite.Net;
using Nokia.FiRe.Repository;

namespace Nokia.CareSuite.MultiTools.OnlineAccess
{
    /// <summary>
    /// Access to the file repository server, allowed only while the application is online.
    /// </summary>
    public interface IOnlineAccess
    {
        /// <summary>
        /// Gets a value indicating whether the application is online.
        /// </summary>
        bool IsOnline { get; }

        /// <summary>
        /// Gets the address of a file in the signed-in server's repository.
        /// </summary>
        /// <param name="relativePath">The file's path in the repository.</param>
        /// <returns>The address.</returns>
        Uri GetRepositoryUri(string relativePath);
    }

    /// <summary>
    /// Access to the file repository server, allowed only while the application is online.
    /// </summary>
    public class OnlineAccess : IOnlineAccess
    {
        private readonly Nokia.CareSuite.PlugIns.FiRe.FiRe fiRe;
        private readonly IApplicationNetworkMode applicationNetworkMode;

        /// <summary>
        /// Initializes a new instance of the <see cref="OnlineAccess"/> class.
        /// </summary>
        /// <param name="fiRe">The file repository access.</param>
        /// <param name="applicationNetworkMode">The network mode.</param>
        public OnlineAccess(Nokia.CareSuite.PlugIns.FiRe.FiRe fiRe, IApplicationNetworkMode applicationNetworkMode)
        {
            this.fiRe = fiRe;
            this.applicationNetworkMode = applicationNetworkMode;
        }

        /// <inheritdoc />
        public bool IsOnline
        {
            get { return this.applicationNetworkMode.GetCurrentMode().IsOnline; }
        }

        /// <inheritdoc />
        public Uri GetRepositoryUri(string relativePath)
        {
            if (!this.IsOnline)
            {
                throw new InvalidOperationException("The server can be used only online.");
            }

            ServerAccessProperties serverAccess = this.fiRe.FiReManager.GetServerAccessProperties();
            if (serverAccess == null)
            {
                throw new InvalidOperationException("No user is signed in to the server.");
            }

            // The repository is an absolute address, or a folder relative to the program's folder.
            string repositoryUrl = serverAccess.ServerConfiguration.RepositoryUrl;
            Uri repository;
            if (!Uri.TryCreate(repositoryUrl, UriKind.Absolute, out repository))
            {
                repository = new Uri(Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, repositoryUrl)));
            }

            return new Uri(new Uri(repository.AbsoluteUri.TrimEnd('/') + "/"), relativePath.Replace('\\', '/'));
        }
    }
}
