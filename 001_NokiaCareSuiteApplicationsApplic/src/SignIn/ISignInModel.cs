/*
 * Supplies the sign-in data. SignInPresenter calls LoadServerConfigurations before reading the
 * list and default, and VerifyCredential reports its outcome through VerifyCredentialCompleted.
 */
using System;
using System.Collections.ObjectModel;
using Nokia.FiRe.Repository;

namespace Nokia.CareSuite.Applications.ApplicationLauncher.SignIn
{
    internal interface ISignInModel
    {
        event EventHandler<VerifyCredentialCompletedEventArgs> VerifyCredentialCompleted;

        ReadOnlyCollection<ServerConfiguration> GetServerConfigurations();
        ServerConfiguration GetDefaultServerConfiguration();

        void LoadServerConfigurations();
        void VerifyCredential(Nokia.Api.Credentials.UserCredential userCredential);
    }
}
