/*
 * Defines the sign-in dialog as SignInPresenter drives it. The view shows server configurations,
 * enables or disables the sign-in button and the credential panel, reads and writes the user name
 * and password, shows progress and error text, and closes with a dialog result and credential.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace Nokia.CareSuite.Applications.ApplicationLauncher.SignIn
{
    internal interface ISignInView
    {
        Nokia.Api.Credentials.UserCredential UserCredential { get; }

        void SetServerConfigurationListItems(IEnumerable<ServerConfigurationListItem> listItems);
        void SelectServerConfigurationListItem(ServerConfigurationListItem listItem);
        void SetSignInButtonEnabled(bool isEnabled);
        void SetUserCredentialPanelEnabled(bool isEnabled);

        /// <summary>
        /// The refresh methods in SignInPresenter treat a null result as no selection.
        /// </summary>
        ServerConfigurationListItem GetSelectedServerConfigurationListItem();
        string GetUserNameInputControlText();
        void SetUserNameInputControlText(string userName);
        string GetPasswordInputControlText();
        void SetPasswordInputControlText(string password);

        void Close(DialogResult dialogResult);
        void SetErrorMessageLabelText(string text);
        void SetUserCredential(Nokia.Api.Credentials.UserCredential credential);
        void DisableProgressIndicator();
        void EnableProgressIndicator();
        void DisableSignInButton();
        void EnableSignInButton();
    }
}
