/*
 * Drives the sign-in workflow two ways. The first test lets the workflow open its sign-in form and
 * scripts that form through a polling timer; the second swaps in an adapter that throws if sign-in
 * is requested, so only the stored-credential path can pass. Each test uses a fresh application id
 * and invalidates its credential at the end so credential store entries do not carry over.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Nokia.Api.Credentials;
using Nokia.CareSuite.Applications.ApplicationLauncher.SignIn;
using Nokia.CareSuite.FiRe;
using Nokia.CareSuite.Net;
using Nokia.CareSuite.Net.SelectedProxy;
using Nokia.CareSuite.PlugIns.SignInWorkflow;
using Nokia.FiRe.Repository;
using Xunit;

namespace Nokia.CareSuite.Tests.Framework
{
    public class SignInWorkflowTests
    {
        [Fact]
        public void GoingOnlineSignsInAListedAccountAndWorkOfflineStaysOffline()
        {
            using (TemporaryApplication application = new TemporaryApplication())
            {
                // The server configurations file beside the assembly defining ServerConfiguration
                // is copied into the program folder under the name the workflow looks for.
                string serverConfigurations = Path.Combine(Path.GetDirectoryName(typeof(ServerConfiguration).Assembly.Location), "ServerConfigurations.xml");
                File.Copy(serverConfigurations, Path.Combine(application.ApplicationAssemblyDirectoryPath, SignInWorkflow.ServerConfigurationsFileName));
                string applicationId = Guid.NewGuid().ToString();
                ApplicationNetworkMode networkMode = new ApplicationNetworkMode();
                FiReManager fiReManager = new FiReManager();
                // With a null last argument the workflow is expected to show its own SignInView,
                // which DriveSignInDialog then operates.
                SignInWorkflow signInWorkflow = new SignInWorkflow(
                    networkMode, fiReManager, new Preferences.Preferences(application), new SelectedProxy(), application, applicationId, null);

                // The dialog's offline button: the mode stays offline.
                DriveSignInDialog(view => Click(view, "offlineButton"));
                // The script is armed before this call because a Windows Forms timer ticks only
                // through this thread's message loop, so it can run only while the dialog opened
                // here is pumping messages.
                networkMode.SetOnlineMode(true);
                Assert.False(networkMode.GetCurrentMode().IsOnline);
                Assert.Null(fiReManager.Credential);

                // An account listed for the stand-in server signs in: online, credential stored.
                DriveSignInDialog(view =>
                {
                    Find<TextBox>(view, "userNameTextBox").Text = "technician";
                    Find<TextBox>(view, "passwordTextBox").Text = "service123";
                    Click(view, "signInButton");
                });
                networkMode.SetOnlineMode(true);
                Assert.True(networkMode.GetCurrentMode().IsOnline);
                Assert.Equal("technician", fiReManager.Credential.UserName);
                using (CredentialStore store = new CredentialStore())
                {
                    Assert.Equal("technician", store.ReadCredentials(applicationId).UserName);
                    store.InvalidateCredentials(applicationId);
                }

                // Keeps the workflow reachable to this point; nothing else in the test references
                // it after construction.
                GC.KeepAlive(signInWorkflow);
            }
        }

        [Fact]
        public void StoredCredentialRestoresSignOnWithoutTheDialog()
        {
            using (TemporaryApplication application = new TemporaryApplication())
            using (CredentialStore store = new CredentialStore())
            {
                string applicationId = Guid.NewGuid().ToString();
                ApplicationNetworkMode networkMode = new ApplicationNetworkMode();
                FiReManager fiReManager = new FiReManager();
                SignInWorkflow signInWorkflow = new SignInWorkflow(
                    networkMode, fiReManager, new Preferences.Preferences(application), new SelectedProxy(), application, applicationId, new RefusingSignInAdapter());

                // Nothing is stored yet under the new id, so restoring fails and the mode stays
                // offline without the adapter being asked.
                Assert.False(signInWorkflow.TryRestoreSignOnState());
                Assert.False(networkMode.GetCurrentMode().IsOnline);

                // No server configurations file is copied in this test; the restore has to work
                // from the credential and the configuration stored with it.
                store.WriteCredentials(applicationId, new UserCredential("technician", "service123", new ServerConfiguration
                {
                    Name = "Service partners",
                    AuthenticationUrl = "https://localhost/fire/authentication",
                    RepositoryUrl = "https://localhost/fire/repository",
                    ServiceBreakNotificationUrl = "https://localhost/fire/servicebreak",
                }));
                Assert.True(signInWorkflow.TryRestoreSignOnState());
                Assert.True(networkMode.GetCurrentMode().IsOnline);
                Assert.Equal("technician", fiReManager.Credential.UserName);
                store.InvalidateCredentials(applicationId);
            }
        }

        private static void DriveSignInDialog(Action<Form> act)
        {
            // Polls every 100 ms for a visible SignInView among the open forms; the timer is
            // stopped and disposed before act runs, so an action that closes the form is never
            // started twice.
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += delegate
            {
                Form view = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f is SignInView && f.Visible);
                if (view != null)
                {
                    timer.Stop();
                    timer.Dispose();
                    act(view);
                }
            };
            timer.Start();
        }

        private static T Find<T>(Control parent, string name) where T : Control
        {
            // Searches all nested controls; Single throws unless exactly one control has the name,
            // and the cast throws if it is not a T.
            return (T)parent.Controls.Find(name, true).Single();
        }

        private static void Click(Form view, string buttonName)
        {
            Find<Button>(view, buttonName).PerformClick();
        }

        private sealed class RefusingSignInAdapter : ISignInAdapter
        {
            public UserCredential UserCredential
            {
                get { return null; }
            }

            public bool SignInRequest(string configurationFilePath, bool showWorkOffline)
            {
                // Makes the test fail if restoring ever falls back to asking the user.
                throw new InvalidOperationException("The sign-in dialog must not open.");
            }
        }
    }
}
