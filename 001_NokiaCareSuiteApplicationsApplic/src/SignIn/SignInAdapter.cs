using System.Windows.Forms;
using Nokia.Api.Credentials;
using Nokia.CareSuite.Applications.ApplicationLauncher.Application;

namespace Nokia.CareSuite.Applications.ApplicationLauncher.SignIn
{
    /// <summary>
    /// Runs the sign-in dialog and exposes the credential it produced.
    /// </summary>
    public class SignInAdapter : ISignInAdapter
    {
        private readonly IProxyHelper proxyHelper;

        /// <summary>
        /// Initializes a new instance of the SignInAdapter class.
        /// </summary>
        /// <param name="proxyHelper">The proxy the dialog reaches the sign-in service through.</param>
        public SignInAdapter(IProxyHelper proxyHelper)
        {
            this.proxyHelper = proxyHelper;
        }

        /// <summary>
        /// Gets the credential of the last dialog: a signed-in or an offline credential, or null
        /// when it was cancelled.
        /// </summary>
        public UserCredential UserCredential { get; private set; }

        /// <summary>
        /// Shows the sign-in dialog with the server configurations of the file.
        /// </summary>
        /// <returns>true when the dialog closed with OK (signed in or working offline).</returns>
        public bool SignInRequest(string configurationFilePath, bool showWorkOffline)
        {
            using (SignInView view = new SignInView(showWorkOffline))
            {
                view.Initialize(this.proxyHelper, configurationFilePath);
                DialogResult result = view.ShowDialog();
                this.UserCredential = view.UserCredential;
                return result == DialogResult.OK;
            }
        }
    }
}
