/*
 * Exercises the sign-in dialog in two ways: by opening it non-modally so a test can set its
 * controls and read them back, and by running it modally through SignInAdapter the way the
 * application does. Each test instance gets its own temporary folder holding an accounts file and
 * a server-configuration XML. FIRE_ACCOUNTS is pointed at that accounts file for the test and
 * restored afterwards. Controls are reached by their designer names through Find, so renaming a
 * control in the view breaks these tests.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Nokia.Api.Credentials;
using Nokia.CareSuite.Applications.ApplicationLauncher.Application;
using Nokia.CareSuite.Applications.ApplicationLauncher.Properties;
using Nokia.CareSuite.Applications.ApplicationLauncher.SignIn;
using Nokia.CareSuite.Net.SelectedProxy;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The sign-in dialog (the real SignInView with its presenter and model) against the sign-in
    /// stand-in, with accounts and server configurations of the test's own.
    /// </summary>
    public class SignInDialogTests : IDisposable
    {
        /// <summary>
        /// A fresh GUID per instance keeps parallel or leftover runs from sharing files; xUnit
        /// builds a new instance for every test.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "signin-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Captured in the field initializer, before the constructor overwrites the variable, so
        /// Dispose can put back whatever value the process had, including null.
        /// </summary>
        private readonly string previousAccounts = Environment.GetEnvironmentVariable("FIRE_ACCOUNTS");
        private readonly string configurationFile;

        public SignInDialogTests()
        {
            Directory.CreateDirectory(folder);
            // Holds a single account, anna with password secret; the successful and wrong-password
            // tests both depend on exactly this pair.
            File.WriteAllText(Path.Combine(folder, "accounts.txt"), "# test accounts\nanna:secret\n");
            Environment.SetEnvironmentVariable("FIRE_ACCOUNTS", Path.Combine(folder, "accounts.txt"));
            // The default file names Partners, a group that requires authentication, so the dialog
            // opens with the credential panel enabled.
            configurationFile = WriteConfigurations("Partners");
        }

        public void Dispose()
        {
            // The environment variable is process-wide, so it must be restored before the next
            // test class reads it.
            Environment.SetEnvironmentVariable("FIRE_ACCOUNTS", previousAccounts);
            Directory.Delete(folder, true);
        }

        [Fact]
        public void OpensWithTheFileConfigurationsAndTheDefaultSelected()
        {
            using (SignInView view = Open(true, configurationFile))
            {
                ComboBox list = Find<ComboBox>(view, "serverConfigurationComboBox");
                Assert.Equal(new[] { "Public", "Partners", "Unreachable" }, list.Items.Cast<object>().Select(item => item.ToString()));
                Assert.Equal("Partners", list.SelectedItem.ToString());
                Assert.True(Find<Panel>(view, "userCredentialPanel").Enabled);
            }
        }

        [Fact]
        public void DefaultNamingNoConfigurationSelectsTheFirst()
        {
            using (SignInView view = Open(true, WriteConfigurations("Nobody")))
            {
                Assert.Equal("Public", Find<ComboBox>(view, "serverConfigurationComboBox").SelectedItem.ToString());
                // Public has authentication_required='false', so selecting it by fallback leaves
                // the credential panel disabled.
                Assert.False(Find<Panel>(view, "userCredentialPanel").Enabled);
            }
        }

        [Fact]
        public void SignInIsEnabledOnlyWithoutAuthenticationOrWithUserNameAndPassword()
        {
            using (SignInView view = Open(true, configurationFile))
            {
                Button signIn = Find<Button>(view, "signInButton");
                // Partners requires authentication and both boxes are still empty.
                Assert.False(signIn.Enabled);
                Find<TextBox>(view, "userNameTextBox").Text = "anna";
                Assert.False(signIn.Enabled);
                Find<TextBox>(view, "passwordTextBox").Text = "x";
                Assert.True(signIn.Enabled);
                Find<TextBox>(view, "userNameTextBox").Text = string.Empty;
                Assert.False(signIn.Enabled);
                // Public needs no authentication, so the button enables even with an empty user
                // name.
                Select(view, "Public");
                Assert.True(signIn.Enabled);
            }
        }

        [Fact]
        public void ListedAccountClosesWithOkAndItsCredential()
        {
            UserCredential credential;
            Assert.True(Run(true, view => SignIn(view, "anna", "secret"), out credential));
            Assert.Equal("anna", credential.UserName);
            Assert.Equal("secret", credential.Password);
            Assert.Equal("Partners", credential.ServerConfiguration.Name);
            Assert.False(credential.WorkOffline);
        }

        [Fact]
        public void WrongPasswordShowsIncorrectCredentialAndStaysOpen()
        {
            using (SignInView view = Open(true, configurationFile))
            {
                SignIn(view, "anna", "wrong");
                Assert.Equal(Resources.SignIn_ErrorMessage_IncorrectCredential, Find<Label>(view, "errorMessageLabel").Text);
                Assert.True(view.Visible);
                Assert.Null(view.UserCredential);
                // After a rejected password the button is enabled again so the user can retry.
                Assert.True(Find<Button>(view, "signInButton").Enabled);
            }
        }

        [Fact]
        public void ConfigurationWithoutAuthenticationAddressShowsTheNetworkMessage()
        {
            using (SignInView view = Open(true, configurationFile))
            {
                // Unreachable has no authentication_url, which makes the dialog report a network
                // error instead of a credential error.
                Select(view, "Unreachable");
                Find<Button>(view, "signInButton").PerformClick();
                Assert.Equal(Resources.SignIn_ErrorMessage_ErrorOccuredWhileAccessingNetwork, Find<Label>(view, "errorMessageLabel").Text);
                Assert.Null(view.UserCredential);
            }
        }

        [Fact]
        public void WorkOfflineClosesWithOkAndAnOfflineCredential()
        {
            UserCredential credential;
            Assert.True(Run(true, view => Find<Button>(view, "offlineButton").PerformClick(), out credential));
            Assert.True(credential.WorkOffline);
        }

        [Fact]
        public void WithoutWorkOfflineTheSecondButtonCancels()
        {
            UserCredential credential;
            // With showWorkOffline false the same button acts as cancel: SignInRequest returns
            // false and no credential is set.
            Assert.False(Run(false, view => Find<Button>(view, "offlineButton").PerformClick(), out credential));
            Assert.Null(credential);
        }

        /// <summary>
        /// Each call writes a separate file named after the default group, so a second file never
        /// overwrites configurationFile. The three groups cover no authentication, authentication
        /// required, and a group with no authentication address. A default that matches no group,
        /// such as Nobody, makes the dialog select the first group.
        /// </summary>
        private string WriteConfigurations(string defaultName)
        {
            string file = Path.Combine(folder, defaultName + ".xml");
            File.WriteAllText(file, "<configuration><user_groups default='" + defaultName + "'>" +
                "<user_group name='Public' authentication_required='false' authentication_url='https://localhost/auth' />" +
                "<user_group name='Partners' authentication_required='true' authentication_method='Basic' authentication_url='https://localhost/auth' />" +
                "<user_group name='Unreachable' authentication_required='false' /></user_groups></configuration>");
            return file;
        }

        /// <summary>
        /// Shows the dialog non-modally so the call returns at once and the test can drive
        /// controls; the caller owns the view and disposes it with using. Initialize runs before
        /// Show so the list is filled when the form first appears.
        /// </summary>
        private static SignInView Open(bool showWorkOffline, string file)
        {
            SignInView view = new SignInView(showWorkOffline);
            view.Initialize(new ProxyHelper(new SelectedProxy()), file);
            view.Show();
            return view;
        }

        /// <summary>
        /// Shows the dialog modally through SignInAdapter and acts on it once it is idle; a timer
        /// aborts it after five seconds so that a test never blocks.
        /// </summary>
        private bool Run(bool showWorkOffline, Action<Form> act, out UserCredential credential)
        {
            // SignInRequest shows the dialog modally and blocks until it closes, so all
            // interaction has to happen from inside its message loop.
            SignInAdapter adapter = new SignInAdapter(new ProxyHelper(new SelectedProxy()));
            bool timedOut = false;
            using (Timer watchdog = new Timer { Interval = 5000 })
            {
                EventHandler idle = null;
                idle = (sender, e) =>
                {
                    // The handler unsubscribes itself so it runs on the first idle only; otherwise
                    // act would repeat on every idle.
                    System.Windows.Forms.Application.Idle -= idle;
                    // Single throws if no SignInView is open or if more than one is, which would
                    // mean another test left a dialog behind.
                    Form view = System.Windows.Forms.Application.OpenForms.OfType<SignInView>().Single();
                    watchdog.Tick += (s, a) =>
                    {
                        timedOut = true;
                        // This is a Windows Forms timer, so it ticks on the UI thread inside the
                        // modal loop; setting DialogResult there closes the dialog and lets
                        // SignInRequest return.
                        view.DialogResult = DialogResult.Abort;
                    };
                    watchdog.Start();
                    act(view);
                };
                System.Windows.Forms.Application.Idle += idle;
                // Always uses configurationFile, so modal runs start with Partners selected.
                bool result = adapter.SignInRequest(configurationFile, showWorkOffline);
                credential = adapter.UserCredential;
                // Checked after the dialog has returned, so a hung dialog fails the test instead
                // of blocking it.
                Assert.False(timedOut, "The dialog stayed open.");
                return result;
            }
        }

        private static void SignIn(Form view, string userName, string password)
        {
            Find<TextBox>(view, "userNameTextBox").Text = userName;
            Find<TextBox>(view, "passwordTextBox").Text = password;
            Find<Button>(view, "signInButton").PerformClick();
        }

        private static void Select(Form view, string name)
        {
            ComboBox list = Find<ComboBox>(view, "serverConfigurationComboBox");
            // Items are matched by their ToString text; Single throws when no item has that name.
            list.SelectedItem = list.Items.Cast<object>().Single(item => item.ToString() == name);
        }

        private static T Find<T>(Control parent, string name) where T : Control
        {
            // Searches all nested containers, because the controls sit inside panels; Single
            // rejects both a missing name and a duplicated one.
            return (T)parent.Controls.Find(name, true).Single();
        }
    }
}
