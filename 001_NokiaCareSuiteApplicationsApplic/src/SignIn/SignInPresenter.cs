/*
 * Runs the sign-in dialog's logic between view and model. On load, it lists the model's server
 * configurations, preselects the default, and enables controls for that selection. Selection and
 * input changes re-evaluate the sign-in button and credential panel. Clicking sign in starts an
 * asynchronous verification, and the completion handler either closes the dialog with the
 * credential or shows the error. Working offline closes the dialog with an empty credential.
 */
using System.Collections.Generic;
using System.Linq;
using Nokia.FiRe.Repository;

namespace Nokia.CareSuite.Applications.ApplicationLauncher.SignIn
{
    internal sealed class SignInPresenter
    {
        private readonly ISignInView view;
        private readonly ISignInModel model;

        /// <summary>
        /// The completion handler is subscribed here, so verification results are handled from
        /// construction onward.
        /// </summary>
        public SignInPresenter(ISignInView view, ISignInModel model)
        {
            this.view = view;
            this.model = model;

            // subscribe to the model events
            this.model.VerifyCredentialCompleted += new System.EventHandler<VerifyCredentialCompletedEventArgs>(HandleVerifyCredentialCompleted);
        }

        /// <summary>
        /// With no configurations, the list is set empty and the button and panel are not
        /// refreshed, leaving their current state. The default is matched by comparing each item's
        /// DataItem with ==, and if none matches, FirstOrDefault gives null and null is passed to
        /// the view as the selection.
        /// </summary>
        public void OnViewLoaded()
        {
            // load all server configurations
            this.model.LoadServerConfigurations();

            // create server configuration list items
            List<ServerConfigurationListItem> serverConfigurationListItems = new List<ServerConfigurationListItem>();
            foreach (ServerConfiguration serverConfiguration in this.model.GetServerConfigurations())
            {
                serverConfigurationListItems.Add(new ServerConfigurationListItem(serverConfiguration.Name, serverConfiguration));
            }
            this.view.SetServerConfigurationListItems(serverConfigurationListItems);

            // check if there are at least one server configuration 
            if (serverConfigurationListItems.Count > 0)
            {
                // select server configuration list item
                // the selected item is the default server configuration
                ServerConfigurationListItem serverConfigurationListItem = serverConfigurationListItems.FirstOrDefault(item => item.DataItem == this.model.GetDefaultServerConfiguration());
                this.view.SelectServerConfigurationListItem(serverConfigurationListItem);

                // refresh sign in button
                RefreshSignInButton();

                RefreshUserCredentialPanel();
            }
        }

        public void OnSelectedServerConfigurationListItemChanged()
        {
            RefreshSignInButton();
            RefreshUserCredentialPanel();
        }

        public void OnUserCredentialInputControlValueChanged()
        {
            RefreshSignInButton();
        }

        /// <summary>
        /// Dereferences the selection directly. RefreshSignInButton enables the button only when an
        /// item is selected. For a configuration that needs no authentication, the credential is
        /// built with empty user name and password, whatever the input controls contain.
        /// </summary>
        public void OnSignInButtonClicked()
        {
            // retrieve input values
            ServerConfigurationListItem serverConfigurationListItem = this.view.GetSelectedServerConfigurationListItem();
            ServerConfiguration serverConfiguration = serverConfigurationListItem.DataItem;

            string userName = string.Empty;
            string password = string.Empty;

            if (serverConfiguration.AuthenticationRequired)
            {
                userName = this.view.GetUserNameInputControlText();
                password = this.view.GetPasswordInputControlText();
            }

            // disable sign in button
            this.view.DisableSignInButton();

            // enable progress indicator
            this.view.EnableProgressIndicator();

            // initiate user credential verification
            Nokia.Api.Credentials.UserCredential userCredential = new Nokia.Api.Credentials.UserCredential(userName, password, serverConfiguration);
            this.model.VerifyCredential(userCredential);
        }

        /// <summary>
        /// This closes with OK just like a successful sign-in, so the caller can tell offline from
        /// signed in only by the credential.
        /// </summary>
        public void OnOfflineButtonClicked()
        {
            // reset user credential
            this.view.SetUserCredential(new Nokia.Api.Credentials.UserCredential());

            // close view with OK
            this.view.Close(System.Windows.Forms.DialogResult.OK);
        }

        /// <summary>
        /// The button is enabled only when an item is selected and either no authentication is
        /// needed or both fields are non-empty. For example, with authentication required, user "a"
        /// and an empty password, it stays disabled.
        /// </summary>
        internal void RefreshSignInButton()
        {
            bool signInButtonEnabled = false;

            ServerConfigurationListItem serverConfigurationListItem = this.view.GetSelectedServerConfigurationListItem();
            if (serverConfigurationListItem != null)
            {
                ServerConfiguration serverConfiguration = serverConfigurationListItem.DataItem;
                string userName = this.view.GetUserNameInputControlText();
                string password = this.view.GetPasswordInputControlText();

                if (!serverConfiguration.AuthenticationRequired || (!string.IsNullOrEmpty(userName) && !string.IsNullOrEmpty(password)))
                {
                    signInButtonEnabled = true;
                }
            }

            this.view.SetSignInButtonEnabled(signInButtonEnabled);
        }

        /// <summary>
        /// The panel is enabled only when the selected configuration requires authentication, so
        /// with no selection it is disabled.
        /// </summary>
        internal void RefreshUserCredentialPanel()
        {
            bool userCredentialPanelEnabled = false;

            ServerConfigurationListItem serverConfigurationListItem = this.view.GetSelectedServerConfigurationListItem();
            if (serverConfigurationListItem != null)
            {
                ServerConfiguration serverConfiguration = serverConfigurationListItem.DataItem;
                if (serverConfiguration.AuthenticationRequired)
                {
                    userCredentialPanelEnabled = true;
                }
            }

            this.view.SetUserCredentialPanelEnabled(userCredentialPanelEnabled);
        }

        /// <summary>
        /// Button and progress are restored before the result is checked, so a failed attempt
        /// leaves the dialog ready for another try. On success the credential is stored on the view
        /// before Close, so it is in place when the dialog result is returned.
        /// </summary>
        private void HandleVerifyCredentialCompleted(object sender, VerifyCredentialCompletedEventArgs e)
        {
            // disable progress indicator
            this.view.DisableProgressIndicator();

            // enable sign in button
            this.view.EnableSignInButton();

            // check verification result
            if (e.VerificationSucceded)
            {
                // set view user credential
                this.view.SetUserCredential(e.Credential);

                // close view with OK
                this.view.Close(System.Windows.Forms.DialogResult.OK);
            }
            else
            {
                // set error message label text
                this.view.SetErrorMessageLabelText(e.ErrorMessage);
            }
        }
    }
}
