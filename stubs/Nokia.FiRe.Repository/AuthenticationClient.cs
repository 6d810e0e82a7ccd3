// Stand-in for the sign-in service client of the outside file-repository library
// (Nokia.FiRe.Authentication). No server is contacted: a configuration without an authentication
// address is unreachable (WebException); one that needs authentication accepts only the accounts
// listed in the accounts file (AuthenticationException for any other); one that needs none
// accepts anybody. The accounts file holds one "user name:password" per line ('#' starts a
// comment); the environment variable FIRE_ACCOUNTS names it, else accounts.txt beside this
// assembly is used.
namespace Nokia.FiRe.Authentication
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Security.Authentication;
    using Nokia.FiRe.Repository;

    /// <summary>
    /// Signs a user in to the server of a configuration.
    /// </summary>
    public class AuthenticationClient
    {
        private const string AccountsFileVariable = "FIRE_ACCOUNTS";

        private readonly ServerAccessProperties serverAccessProperties;

        /// <summary>
        /// The timeout (milliseconds) is not used: the stand-in answers at once.
        /// </summary>
        public AuthenticationClient(ServerAccessProperties serverAccessProperties, int timeout)
        {
            this.serverAccessProperties = serverAccessProperties;
        }

        /// <summary>
        /// Signs the user in and returns what the server answered.
        /// </summary>
        public AuthenticationData GetAuthenticationData()
        {
            ServerConfiguration configuration = serverAccessProperties.ServerConfiguration;
            if (string.IsNullOrEmpty(configuration.AuthenticationUrl))
            {
                throw new WebException("The authentication server cannot be reached.", WebExceptionStatus.NameResolutionFailure);
            }

            if (configuration.AuthenticationRequired && !IsListed(serverAccessProperties.UserName, serverAccessProperties.Password))
            {
                throw new AuthenticationException("The user name or password is incorrect.");
            }

            return new AuthenticationData();
        }

        private static bool IsListed(string userName, string password)
        {
            string accountsFile = Environment.GetEnvironmentVariable(AccountsFileVariable);
            if (string.IsNullOrEmpty(accountsFile))
            {
                accountsFile = Path.Combine(Path.GetDirectoryName(typeof(AuthenticationClient).Assembly.Location), "accounts.txt");
            }

            return File.Exists(accountsFile) && File.ReadAllLines(accountsFile)
                .Select(line => line.Trim())
                .Where(line => line.Length > 0 && !line.StartsWith("#", StringComparison.Ordinal))
                .Any(line => line == userName + ":" + password);
        }
    }

    /// <summary>
    /// What the sign-in service answered for a signed-in user.
    /// </summary>
    public class AuthenticationData
    {
    }
}
