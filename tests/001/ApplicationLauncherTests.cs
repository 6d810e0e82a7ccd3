/*
 * Builds the launcher from its real model, services, presenters and main form over a temporary
 * folder. The folder holds three shell-script applications, a packet repository, a
 * server-configuration file and an accounts file. Each test calls Start and then drives the
 * controls as a user would: it finds update rows by application id and clicks commands by their
 * button text. It answers sign-in dialogs from a Forms timer and checks the labels, recorded
 * dialogs and files the launcher leaves behind. Waits pump the message loop, so work that reports
 * back to the controls can land. Dispose undoes the environment change and removes the folder.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Nokia.Api.Credentials;
using Nokia.CareSuite.Applications.ApplicationLauncher;
using Nokia.CareSuite.Applications.ApplicationLauncher.Application;
using Nokia.CareSuite.Applications.ApplicationLauncher.Controls;
using Nokia.CareSuite.Applications.ApplicationLauncher.InfoService;
using Nokia.CareSuite.Applications.ApplicationLauncher.Model;
using Nokia.CareSuite.Applications.ApplicationLauncher.Presenter;
using Nokia.CareSuite.Applications.ApplicationLauncher.Properties;
using Nokia.CareSuite.Applications.ApplicationLauncher.SignIn;
using Nokia.CareSuite.Applications.ApplicationLauncher.UpdateService;
using Nokia.CareSuite.Net.SelectedProxy;
using Xunit;
using Timer = System.Windows.Forms.Timer;

namespace Tests
{
    /// <summary>
    /// The launcher joined as its Main joins it (real model, services, sign-in dialog, main form and
    /// lists; the dialogs of the main form are recorded instead of shown) over applications, a
    /// repository, server configurations and accounts of the test's own. Apps 1, 2, 3: the
    /// repository has a newer packet, the same version, nothing.
    /// </summary>
    public sealed class ApplicationLauncherTests : IDisposable
    {
        /// <summary>
        /// A fresh folder per test instance, so applications, packets and ".ran" markers never leak
        /// between tests.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "launcher-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Saved so Dispose can restore it; the constructor points the variable at this test's
        /// accounts file.
        /// </summary>
        private readonly string previousAccounts = Environment.GetEnvironmentVariable("FIRE_ACCOUNTS");
        /// <summary>
        /// Application keys are this prefix followed by the id, so each instance gets keys no other
        /// instance uses.
        /// </summary>
        private readonly string keyPrefix = Guid.NewGuid().ToString("N");
        /// <summary>
        /// Texts of the warning and error dialogs RecordingView records instead of showing; tests
        /// count them or expect the queue to stay empty.
        /// </summary>
        private readonly ConcurrentQueue<string> dialogMessages = new ConcurrentQueue<string>();
        private ApplicationLauncherMainForm form;
        private RecordingView view;
        private ApplicationLauncherModel model;
        /// <summary>
        /// Raised by the timer in Check once per visible sign-in dialog it answers.
        /// </summary>
        private int signInDialogs;

        public ApplicationLauncherTests()
        {
            Directory.CreateDirectory(folder);
            string applications = "<applications>";
            for (int id = 1; id <= 3; id++)
            {
                // "$0" is the script's own path, so running app2.sh leaves app2.sh.ran beside it,
                // which tests poll for.
                WriteScript("app" + id + ".sh", "touch \"$0.ran\"");
                applications += "<application key='" + keyPrefix + id + "' id='" + id + "' name='App " + id + "' version='1.0.0.0' path='app" + id + ".sh'><description>Does " + id + "</description></application>";
            }

            // An extra entry with no id and a script that is never written; the launch list test
            // expects only Apps 1 to 3 as rows.
            File.WriteAllText(Path.Combine(folder, "Applications.xml"), applications + "<application key='missing' name='Missing' version='1.0.0.0' path='missing.sh' /></applications>");
            WritePacket(1, "1.1.0.0", "echo \"Installed $(wc -c < payload.bin) bytes.\"", 40000);
            WritePacket(2, "1.0.0.0", "echo same", 0);
            WriteConfigurations(Path.Combine(folder, "repository"));
            // The only account: user anna, password secret.
            File.WriteAllText(Path.Combine(folder, "accounts.txt"), "anna:secret\n");
            Environment.SetEnvironmentVariable("FIRE_ACCOUNTS", Path.Combine(folder, "accounts.txt"));
        }

        public void Dispose()
        {
            // Form and model are null when the test never called Start, as in the mutex test.
            if (form != null)
            {
                form.Dispose();
                model.Dispose();
            }

            Environment.SetEnvironmentVariable("FIRE_ACCOUNTS", previousAccounts);
            Directory.Delete(folder, true);
        }

        [Fact]
        public void ListShowsTheInstalledApplicationsAndStartsTheOneDoubleClickedOrEntered()
        {
            Start();
            // Rows are compared as sorted names, so the list's own order does not matter.
            List<ApplicationLaunchControl> rows = form.LaunchList.Controls.OfType<ApplicationLaunchControl>().ToList();
            Assert.Equal(new[] { "App 1", "App 2", "App 3" }, rows.Select(row => row.ApplicationInfo.FriendlyName).OrderBy(text => text));
            Label name = Find<Label>(Row(rows, 2), "nameLabel");

            // Raise calls the protected On... handlers directly, so hover, double-click and key
            // events fire without real input.
            Raise(name, "OnMouseEnter", EventArgs.Empty);
            Assert.Equal("Does 2", view.Description);
            Raise(name, "OnMouseLeave", EventArgs.Empty);
            Assert.Equal(string.Empty, view.Description);

            Raise(name, "OnDoubleClick", EventArgs.Empty);
            // The script runs as its own process, so its marker file appears only after some
            // delay.
            WaitFor(() => File.Exists(Path.Combine(folder, "app2.sh.ran")));
            Raise(Row(rows, 3), "OnKeyDown", new KeyEventArgs(Keys.Enter));
            WaitFor(() => File.Exists(Path.Combine(folder, "app3.sh.ran")));
            // Neither launch recorded a warning or error dialog.
            Assert.Empty(dialogMessages);
        }

        [Fact]
        public void StartExitsWhileTheSessionMutexIsHeld()
        {
            using (var held = new ManualResetEvent(false))
            using (var release = new ManualResetEvent(false))
            {
                // The mutex is taken on another thread; a mutex owned by the test thread could be
                // re-entered by Main on that same thread.
                var holder = new Thread(() =>
                {
                    using (var mutex = new Mutex(true, Program.ApplicationUniqueId))
                    {
                        held.Set();
                        release.WaitOne();
                        mutex.ReleaseMutex();
                    }
                });
                holder.Start();
                // Main must run only after the holder owns the mutex; Main then returns -1.
                held.WaitOne();
                Assert.Equal(-1, Program.Main());
                // The holder releases the mutex itself, since only the owning thread may release
                // it.
                release.Set();
                holder.Join();
            }
        }

        [Fact]
        public void CheckForUpdatesAsksToSignInAndShowsOutOfDateUpToDateAndNotAvailable()
        {
            Start();
            Check(1, SignInAs("anna", "secret"));
            Assert.Equal("Out of date", Text(1, "statusLabel"));
            Assert.Equal("Download", Text(1, "commandButton"));
            Assert.Equal(Resources.UpdatesAvailableStatus_OutOfDate, view.UpdatesAvailableMessage);
            Assert.True(view.UpdatesAvailablePanelVisible);
            // After a successful signed-in check, the row offers a sign-out link.
            Assert.True(Find<LinkLabel>(UpdateRow(1), "signOutLinkLabel").Visible);

            Check(2, SignInAs("anna", "secret"));
            Assert.Equal("Up to date", Text(2, "statusLabel"));
            Check(3, SignInAs("anna", "secret"));
            Assert.Equal("Not available", Text(3, "statusLabel"));
            // Each of the three checks opened its own sign-in dialog.
            Assert.Equal(3, signInDialogs);
            Assert.True(view.UpdatesAvailablePanelVisible);
        }

        [Fact]
        public void DownloadShowsProgressCancelsResumesAndInstallRunsTheInstaller()
        {
            Start();
            Check(1, SignInAs("anna", "secret"));
            Click(1, "Download");
            WaitFor(() => Text(1, "statusLabel") == "Downloading..." && Find<ProgressBar>(UpdateRow(1), "progressBar").Value > 0);
            Click(1, "Cancel");
            WaitFor(() => Text(1, "statusLabel") == "Download cancelled");
            int cancelledAt = Find<ProgressBar>(UpdateRow(1), "progressBar").Value;
            // A value strictly between 0 and 100 shows the cancel came partway through the
            // download.
            Assert.InRange(cancelledAt, 1, 99);

            Click(1, "Resume");
            WaitFor(() => Text(1, "statusLabel") == "Downloaded");
            string downloadFolder = model.ApplicationUpdatesList.Single(info => info.ApplicationId == 1).InstallationExecutableFolder;
            // After resuming, the whole 40000-byte payload is in place in the update's download
            // folder.
            Assert.Equal(40000, new FileInfo(Path.Combine(downloadFolder, "payload.bin")).Length);

            Click(1, "Install");
            WaitFor(() => Text(1, "statusLabel") == "Installed");
            // The installer's output shows up in the row; the byte count proves the resumed file
            // was complete.
            Assert.Equal("Installed 40000 bytes.", Text(1, "messageLabel"));
            Assert.Equal("Check for updates", Text(1, "commandButton"));
            Assert.False(view.UpdatesAvailablePanelVisible);
            // A finished install removes the downloaded folder and hides the updates-available
            // panel.
            Assert.False(Directory.Exists(downloadFolder));
        }

        [Fact]
        public void SignOutMarksTheRowSignedOutAndTheNextCheckAsksAgain()
        {
            Start();
            Check(2, SignInAs("anna", "secret"));
            // A signed-in check leaves the credential status Saved for that application.
            Assert.Equal(CredentialStatus.Saved, model.ReadCredentialStatus(UpdateRow(2).ApplicationUpdateInfo.ApplicationInfo, CredentialStatusSources.All));

            LinkLabel signOut = Find<LinkLabel>(UpdateRow(2), "signOutLinkLabel");
            // Link click handlers take the clicked link, here the label's first one.
            Raise(signOut, "OnLinkClicked", new LinkLabelLinkClickedEventArgs(signOut.Links[0]));
            Assert.False(signOut.Visible);
            Assert.Equal("Not checked", Text(2, "statusLabel"));

            Check(2, SignInAs("anna", "secret"));
            // After sign-out, the second check asked for credentials again.
            Assert.Equal(2, signInDialogs);
            Assert.Equal("Up to date", Text(2, "statusLabel"));
        }

        [Fact]
        public void WrongPasswordLeavesTheRowInItsErrorStateWithTheMessage()
        {
            Start();
            string dialogError = null;
            Check(1, dialog =>
            {
                SignIn(dialog, "anna", "wrong");
                // Read before the offline button closes the dialog; the dialog stays open after a
                // wrong password and shows the error.
                dialogError = Find<Label>(dialog, "errorMessageLabel").Text;
                Find<Button>(dialog, "offlineButton").PerformClick();
            });

            Assert.Equal(Resources.SignIn_ErrorMessage_IncorrectCredential, dialogError);
            Assert.Equal("Check for updates failed", Text(1, "statusLabel"));
            Assert.Equal(Resources.SignInRequired_ErrorMessage, Text(1, "messageLabel"));
            Assert.Equal("Check for updates", Text(1, "commandButton"));
        }

        [Fact]
        public void UnreachableRepositoryEndsTheCheckInItsErrorState()
        {
            // Overwrites the configuration before Start reads it, pointing the repository at a
            // folder that does not exist.
            WriteConfigurations(Path.Combine(folder, "nowhere"));
            Start();
            Check(1, SignInAs("anna", "secret"));
            Assert.Equal("Check for updates failed", Text(1, "statusLabel"));
            Assert.Contains("cannot be reached", Text(1, "messageLabel"));
        }

        [Fact]
        public void ModelReportsInstallerFailureAndWarningsAndDownloadAndStartErrors()
        {
            WritePacket(3, "2.0.0.0", "echo \"Restart to finish.\" >&2", 0);
            Start();
            var failures = new ConcurrentQueue<InstallationFailedEventArgs>();
            var progress = new ConcurrentQueue<InstallationProgressEventArgs>();
            var downloads = new ConcurrentQueue<PacketDownloadEventArgs>();
            var errors = new ConcurrentQueue<ModelErrorEventArgs>();
            model.InstallationFailed += (sender, e) => failures.Enqueue(e);
            model.InstallationProgressChanged += (sender, e) => progress.Enqueue(e);
            model.PacketDownloadStatusChanged += (sender, e) => downloads.Enqueue(e);
            model.ModelErrorOccurred += (sender, e) => errors.Enqueue(e);

            ApplicationUpdateInfo update = UpdateRow(3).ApplicationUpdateInfo;
            Check(3, SignInAs("anna", "secret"));
            // Replaced after the check, so the downloaded installer prints "broken" and exits 1;
            // the failure message is built from that exit code and output.
            File.WriteAllText(Path.Combine(folder, "repository", "3", "2.0.0.0", "install.sh"), "#!/bin/sh\necho broken\nexit 1\n");
            Click(3, "Download");
            WaitFor(() => Text(3, "statusLabel") == "Downloaded");
            Click(3, "Install");
            WaitFor(() => failures.Count == 1);
            Assert.Equal(string.Format(Resources.Installation_FailedExitCode, 1, "broken"), failures.Single().ErrorMessage);
            WaitFor(() => Text(3, "statusLabel") == "Installation failed");

            // Restores the working installer, so a fresh check, download and install run it.
            WritePacket(3, "2.0.0.0", "echo \"Restart to finish.\" >&2", 0);
            Click(3, "Check for updates");
            WaitFor(() => Text(3, "statusLabel") == "Out of date");
            Click(3, "Download");
            WaitFor(() => Text(3, "statusLabel") == "Downloaded");
            Click(3, "Install");
            WaitFor(() => progress.Count == 1);
            // Error output from a successful install arrives as a single Warning progress event
            // for the app's key and as a warning dialog with that text.
            Assert.Equal(InstallationProgressType.Warning, progress.Single().Type);
            Assert.Equal(update.ApplicationInfo.AppKey, progress.Single().ApplicationKey);
            WaitFor(() => dialogMessages.Count == 1);
            Assert.Equal("Restart to finish.", dialogMessages.Single());

            // Downloading with no packet is expected to report an error event carrying a
            // PacketDownloadException.
            update.InstallationPacket = null;
            model.DownloadUpdate(update);
            WaitFor(() => downloads.Any(e => e.Error));
            Assert.IsType<PacketDownloadException>(downloads.Last().Exception);

            // Running an application whose script is gone raises one model error and records a
            // second dialog message.
            File.Delete(Path.Combine(folder, "app1.sh"));
            model.RunApplication(UpdateRow(1).ApplicationUpdateInfo.ApplicationInfo);
            Assert.Single(errors);
            Assert.Equal(2, dialogMessages.Count);
        }

        private void Start()
        {
            var proxyHelper = new ProxyHelper(new SelectedProxy());
            // Wires the parts the way Main does: the model gets the services and the configuration
            // file path.
            model = new ApplicationLauncherModel(
                new ApplicationInfoService(Path.Combine(folder, "Applications.xml")),
                new ApplicationUpdateService(proxyHelper),
                new CredentialStore(),
                new SignInAdapter(proxyHelper),
                new SystemHelper(),
                Path.Combine(folder, "ServerConfigurations.xml"));
            form = new ApplicationLauncherMainForm();
            view = new RecordingView(form, dialogMessages);
            var presenter = new ApplicationLauncherPresenter(view, model);
            // Both list presenters are initialized before the main presenter is activated.
            new LaunchListPresenter(view, form.LaunchList, model).Initialize();
            new UpdateListPresenter(view, form.UpdateList, model).Initialize();
            presenter.Activate();
            // The updates feature is selected before the form is shown, since most tests work on
            // update rows.
            form.SelectFeature(ApplicationLauncherPresenter.UpdatesFeatureName);
            form.Show();
        }

        /// <summary>
        /// Clicks Check for updates; a sign-in dialog that opens is answered by the action.
        /// </summary>
        private void Check(int id, Action<Form> answerSignIn)
        {
            // If a click opens the sign-in dialog modally, PerformClick returns only after that
            // dialog closes. The timer ticks inside the dialog's message loop so it can fill the
            // dialog in, and it stops before answering so each click is answered once.
            using (var timer = new Timer { Interval = 100 })
            {
                timer.Tick += (sender, e) =>
                {
                    Form dialog = System.Windows.Forms.Application.OpenForms.OfType<SignInView>().FirstOrDefault();
                    if (dialog != null && dialog.Visible)
                    {
                        timer.Stop();
                        signInDialogs++;
                        answerSignIn(dialog);
                    }
                };
                timer.Start();
                Click(id, "Check for updates");
                timer.Stop();
            }

            // A dialog left open means the answer did not close it.
            Assert.Empty(System.Windows.Forms.Application.OpenForms.OfType<SignInView>());
            // The check can finish after the click returns, so the test waits for the row to leave
            // its checking state.
            WaitFor(() => Text(id, "statusLabel") != "Checking for updates...");
        }

        private static Action<Form> SignInAs(string userName, string password)
        {
            return dialog => SignIn(dialog, userName, password);
        }

        private static void SignIn(Form dialog, string userName, string password)
        {
            Find<TextBox>(dialog, "userNameTextBox").Text = userName;
            Find<TextBox>(dialog, "passwordTextBox").Text = password;
            Find<Button>(dialog, "signInButton").PerformClick();
        }

        private void Click(int id, string command)
        {
            Button button = Find<Button>(UpdateRow(id), "commandButton");
            // Asserting the button text first also checks that the row is in the state offering
            // that command.
            Assert.Equal(command, button.Text);
            button.PerformClick();
        }

        private string Text(int id, string name)
        {
            return Find<Control>(UpdateRow(id), name).Text;
        }

        private ApplicationUpdateControl UpdateRow(int id)
        {
            // Single fails when the row for the id is missing or appears more than once.
            return form.UpdateList.Controls.OfType<ApplicationUpdateControl>().Single(row => row.ApplicationUpdateInfo.ApplicationId == id);
        }

        private static ApplicationLaunchControl Row(IEnumerable<ApplicationLaunchControl> rows, int id)
        {
            // Launch rows hold the application id as text, so the number is converted for
            // comparison.
            return rows.Single(row => row.ApplicationInfo.ApplicationId == id.ToString());
        }

        private static void WaitFor(Func<bool> condition)
        {
            // Polls every 20 ms for up to 15 seconds. DoEvents lets handlers queued to the UI
            // thread run, because the test itself is on that thread.
            DateTime end = DateTime.Now.AddSeconds(15);
            while (!condition())
            {
                Assert.True(DateTime.Now < end, "Timed out.");
                System.Windows.Forms.Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        private static void Raise(Control control, string method, EventArgs e)
        {
            // Looks up the non-public method whose one parameter matches e's runtime type, so
            // KeyEventArgs selects OnKeyDown(KeyEventArgs). A wrong name yields null and the call
            // throws.
            control.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { e.GetType() }, null).Invoke(control, new object[] { e });
        }

        private static T Find<T>(Control parent, string name) where T : Control
        {
            // Searches all nested controls and requires exactly one control with that name.
            return (T)parent.Controls.Find(name, true).Single();
        }

        private void WriteScript(string path, string body)
        {
            path = Path.Combine(folder, path);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, "#!/bin/sh\n" + body + "\n");
            // The script must be executable to be started directly; the test waits for chmod to
            // finish before going on.
            System.Diagnostics.Process.Start("chmod", "+x \"" + path + "\"").WaitForExit();
        }

        private void WritePacket(int id, string version, string installer, int payloadSize)
        {
            // Layout is repository/<id>/<version>/ with install.sh, a packet.xml naming the
            // installer, and, when payloadSize > 0, a payload.bin of that many zero bytes.
            string packet = Path.Combine("repository", id.ToString(), version);
            WriteScript(Path.Combine(packet, "install.sh"), installer);
            File.WriteAllText(Path.Combine(folder, packet, "packet.xml"), "<packet installer='install.sh' />");
            if (payloadSize > 0)
            {
                File.WriteAllBytes(Path.Combine(folder, packet, "payload.bin"), new byte[payloadSize]);
            }
        }

        private void WriteConfigurations(string repository)
        {
            // Writes one user group, Partners, which is also the default; it requires Basic
            // sign-in and uses the given folder as its repository URL.
            File.WriteAllText(Path.Combine(folder, "ServerConfigurations.xml"), "<configuration><user_groups default='Partners'>" +
                "<user_group name='Partners' authentication_required='true' authentication_method='Basic' authentication_url='https://localhost/auth' repository_url='" + repository + "' />" +
                "</user_groups></configuration>");
        }

        /// <summary>
        /// The main form for the presenters, with its dialogs recorded instead of shown.
        /// </summary>
        private sealed class RecordingView : IApplicationLauncherMainFormView
        {
            /// <summary>
            /// Forwards display calls to the real form but keeps copies of the description and
            /// updates status so tests can assert on them.
            /// </summary>
            private readonly ApplicationLauncherMainForm form;
            private readonly ConcurrentQueue<string> dialogMessages;

            public RecordingView(ApplicationLauncherMainForm form, ConcurrentQueue<string> dialogMessages)
            {
                this.form = form;
                this.dialogMessages = dialogMessages;
            }

            public string Description { get; private set; }

            public string UpdatesAvailableMessage { get; private set; }

            public bool UpdatesAvailablePanelVisible { get; private set; }

            public void InitializeFeatures(IEnumerable<Feature> features)
            {
                form.InitializeFeatures(features);
            }

            public void SetApplicationDescription(string description)
            {
                Description = description;
                form.SetApplicationDescription(description);
            }

            public void SetCursor(Cursor cursor)
            {
                form.SetCursor(cursor);
            }

            public void ShowWarningDialog(string message)
            {
                // Recorded instead of shown, so no modal message box stops the test.
                dialogMessages.Enqueue(message);
            }

            public void ShowErrorDialog(Exception error)
            {
                // Only the exception's message is recorded.
                dialogMessages.Enqueue(error.Message);
            }

            public void SetUpdatesAvailableStatus(string message, bool panelVisible)
            {
                UpdatesAvailableMessage = message;
                UpdatesAvailablePanelVisible = panelVisible;
                form.SetUpdatesAvailableStatus(message, panelVisible);
            }
        }
    }
}
