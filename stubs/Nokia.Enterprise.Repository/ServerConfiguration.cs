// Stand-in for the outside update-repository library (Nokia.Enterprise.Repository): the server
// configuration a repository is reached through, as the file-repository library describes it.
namespace Nokia.Enterprise.Repository
{
    using Nokia.FiRe.Repository;

    /// <summary>
    /// The addresses and the sign-in needs of one server configuration.
    /// </summary>
    public class ServerConfiguration
    {
        public AuthenticationMethod AuthenticationMethod { get; set; }

        public bool AuthenticationRequired { get; set; }

        public string AuthenticationUrl { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the repository address. The stand-in's repository is a folder of this
        /// machine: an absolute path, a file: URL, or a path relative to the program's folder.
        /// </summary>
        public string RepositoryUrl { get; set; }

        public string ServiceBreakNotificationUrl { get; set; }
    }
}
