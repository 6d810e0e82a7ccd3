// Stand-in for the outside file-repository library (Nokia.FiRe.Repository): one server
// configuration as read from a server-configuration file.
namespace Nokia.FiRe.Repository
{
    /// <summary>
    /// The addresses and the sign-in needs of one server configuration (user group).
    /// </summary>
    public class ServerConfiguration
    {
        public AuthenticationMethod AuthenticationMethod { get; set; }

        public bool AuthenticationRequired { get; set; }

        public string AuthenticationUrl { get; set; }

        public string Name { get; set; }

        public string RepositoryUrl { get; set; }

        public string ServiceBreakNotificationUrl { get; set; }
    }

    /// <summary>
    /// How a server configuration signs its users in.
    /// </summary>
    public enum AuthenticationMethod
    {
        None,
        Basic
    }
}
