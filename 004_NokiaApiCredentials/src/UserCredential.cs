/*
 * Describes a login in the versioned format: user name, password and server configuration, plus a
 * version number and an offline flag. The constructor chosen sets the mode. The one taking
 * arguments builds an online credential, and the parameterless one builds an offline credential
 * with empty strings and no configuration. UserCredentialAdapter writes the version ahead of the
 * fields and checks it when reading back.
 */
using Nokia.FiRe.Repository;

namespace Nokia.Api.Credentials
{
    /// <summary>
    /// Represents a credential used to login to server.
    /// </summary>
    public class UserCredential
    {
        /// <summary>
        /// The version 2
        /// </summary>
        public const int Version2 = 2;

        /// <summary>
        /// Initializes a new instance of the <see cref="UserCredential"/> class.
        /// </summary>
        /// <param name="userName">User name of the user.</param>
        /// <param name="password">Password of the user.</param>
        /// <param name="serverConfiguration">
        /// <see cref="ServerConfiguration"/> . Mostly used to determine the authentication URL.
        /// </param>
        public UserCredential(string userName, string password, ServerConfiguration serverConfiguration)
        {
            // Both constructors set Version2, the only number the adapter's Read accepts, so every
            // instance written can be read back.
            this.Version = Version2;
            this.UserName = userName;
            this.Password = password;
            this.ServerConfiguration = serverConfiguration;
            // Online credentials are written with every field, so the adapter's Write needs
            // ServerConfiguration and its strings to be non-null.
            this.WorkOffline = false;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UserCredential"/> class.
        /// </summary>
        public UserCredential()
        {
            this.Version = Version2;
            this.UserName = string.Empty;
            this.Password = string.Empty;
            this.ServerConfiguration = null;
            // With WorkOffline true, the adapter writes only the id, version and flag, and
            // CredentialStore skips the legacy area. The empty strings and null configuration are
            // never serialized.
            this.WorkOffline = true;
        }

        /// <summary>
        /// Gets the version.
        /// </summary>
        public int Version { get; private set; }

        /// <summary>
        /// Gets the user name.
        /// </summary>
        /// <value>The user name.</value>
        public string UserName { get; private set; }

        /// <summary>
        /// Gets the password.
        /// </summary>
        /// <value>The password.</value>
        public string Password { get; private set; }

        /// <summary>
        /// Gets the ServerConfiguration to connect to.
        /// </summary>
        /// <value>The server configuration.</value>
        public ServerConfiguration ServerConfiguration { get; private set; }

        /// <summary>
        /// Gets a value indicating whether current user is in work offline mode.
        /// </summary>
        /// <value><c>true</c> if user is in work offline mode; otherwise, <c>false</c>.</value>
        public bool WorkOffline { get; private set; }
    }
}
