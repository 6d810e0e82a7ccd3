/*
 * Runs a sign-in request from a configuration file path and exposes the resulting credential.
 */
using Nokia.Api.Credentials;

namespace Nokia.CareSuite.Applications.ApplicationLauncher.SignIn
{
    public interface ISignInAdapter
    {
        UserCredential UserCredential { get; }
        bool SignInRequest(string configurationFilePath, bool showWorkOffline);
    }
}
