namespace Nokia.CareSuite.PlugIns.SignInWorkflow
{
    using System;
    using System.IO;
    using Nokia.Api.Credentials;
    using Nokia.CareSuite.Applications;
    using Nokia.CareSuite.Applications.ApplicationLauncher.Application;
    using Nokia.CareSuite.Applications.ApplicationLauncher.SignIn;
    using Nokia.CareSuite.Diagnostics;
    using Nokia.CareSuite.FiRe;
    using Nokia.CareSuite.Net;
    using Nokia.CareSuite.Net.SelectedProxy;
    using Nokia.CareSuite.Preferences;

    /// <summary>
    /// Asks the user to sign in when the application is about to go online. The credential is
    /// stored in the credential store under the application's id and handed to the file repository
    /// access; working offline or cancelling keeps the application offline.
    /// </summary>
    public class SignInWorkflow
    {
        /// <summary>
        /// The file of server configurations shipped beside the application.
        /// </summary>
        public const string ServerConfigurationsFileName = "ServerConfigurations.xml";

        private readonly IApplicationNetworkMode applicationNetworkMode;
        private readonly IFiReManager fiReManager;
        private readonly string applicationId;
        private readonly string serverConfigurationsFilePath;
        private readonly ISignInAdapter signInAdapter;
        private readonly ICredentialStore credentialStore;
        private UserCredential restoredCredential;

        /// <summary>
        /// Initializes a new instance of the <see cref="SignInWorkflow"/> class and starts
        /// following the network mode.
        /// </summary>
        /// <param name="applicationNetworkMode">The network mode of the application.</param>
        /// <param name="fiReManager">The file repository access that gets the credential.</param>
        /// <param name="preferences">The application preferences.</param>
        /// <param name="selectedProxy">The proxy the sign-in goes through.</param>
        /// <param name="applicationInfo">The application.</param>
        /// <param name="applicationId">The id the credential is stored under.</param>
        /// <param name="signInAdapter">Shows the sign-in dialog; null for the standard dialog.</param>
        public SignInWorkflow(
            IApplicationNetworkMode applicationNetworkMode,
            IFiReManager fiReManager,
            IPreferences preferences,
            SelectedProxy selectedProxy,
            IApplicationInfo applicationInfo,
            string applicationId,
            ISignInAdapter signInAdapter = null)
        {
            if (applicationNetworkMode == null)
            {
                throw new ArgumentNullException("applicationNetworkMode");
            }

            if (fiReManager == null)
            {
                throw new ArgumentNullException("fiReManager");
            }

            if (applicationInfo == null)
            {
                throw new ArgumentNullException("applicationInfo");
            }

            this.applicationNetworkMode = applicationNetworkMode;
            this.fiReManager = fiReManager;
            this.applicationId = applicationId;
            this.serverConfigurationsFilePath = Path.Combine(applicationInfo.ApplicationAssemblyDirectoryPath, ServerConfigurationsFileName);
            this.signInAdapter = signInAdapter ?? new SignInAdapter(new ProxyHelper(selectedProxy));
            this.credentialStore = new CredentialStore();

            applicationNetworkMode.IsOnlineModeChanging += this.HandleIsOnlineModeChanging;
        }

        /// <summary>
        /// Goes online without asking when a credential for the application is stored.
        /// </summary>
        /// <returns>True when the application is now online.</returns>
        public bool TryRestoreSignOnState()
        {
            UserCredential credential = this.credentialStore.ReadCredentials(this.applicationId);
            if (credential == null || credential.WorkOffline)
            {
                return false;
            }

            this.restoredCredential = credential;
            this.applicationNetworkMode.SetOnlineMode(true);
            this.restoredCredential = null;

            Tracer<SignInWorkflow>.WriteInformation("Sign-on state restored for '{0}'.", credential.UserName);
            return this.applicationNetworkMode.GetCurrentMode().IsOnline;
        }

        private void HandleIsOnlineModeChanging(object sender, IsOnlineModeChangingEventArgs e)
        {
            if (!e.OnlineMode)
            {
                return;
            }

            UserCredential credential = this.restoredCredential;
            if (credential == null)
            {
                if (!this.signInAdapter.SignInRequest(this.serverConfigurationsFilePath, true) ||
                    this.signInAdapter.UserCredential == null ||
                    this.signInAdapter.UserCredential.WorkOffline)
                {
                    Tracer<SignInWorkflow>.WriteInformation("Sign-in cancelled or offline chosen; staying offline.");
                    e.Cancel = true;
                    return;
                }

                credential = this.signInAdapter.UserCredential;
                this.credentialStore.WriteCredentials(this.applicationId, credential);
            }

            this.fiReManager.SetCredential(credential);
        }
    }
}
