/*
 * Carries a user name, password and server configuration in the older credential format, which has
 * no version number or offline flag. The constructor sets the values once, and they are read-only
 * outside the class.
 */
using Nokia.FiRe.Repository;

namespace Nokia.Api.Credentials.Legacy
{
    /// <summary>
    /// Represents a credential used to login to server.
    /// </summary>
    public class UserCredential
    {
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
            // Arguments are stored as given, without checks. The legacy adapter reads
            // ServerConfiguration when writing, so it must not be null there.
            this.UserName = userName;
            this.Password = password;
            this.ServerConfiguration = serverConfiguration;
        }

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
    }
}
