/*
 * A single WinForms row that shows one application's update state and turns the user's clicks into
 * commands for its owner. The owner pushes state in through SetUpdateStatus and
 * SetCredentialStatus, and may call them from any thread, because each call hops to the UI thread
 * first. SetUpdateStatus remembers which command it offered. A later button click reports that
 * command through CommandExecuted. The Sign out link always reports SignOut. A new row starts as
 * "Not checked", offers Check for updates, and hides Sign out until a saved credential is
 * reported.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Nokia.CareSuite.Applications.ApplicationLauncher.Model;

namespace Nokia.CareSuite.Applications.ApplicationLauncher.Controls
{
    /// <summary>
    /// One application row in the update list: its update status, progress, one button for the
    /// command the status offers, and Sign out.
    /// </summary>
    public class ApplicationUpdateControl : UserControl, IApplicationUpdateDisplay
    {
        /// <summary>
        /// Every status passed to SetUpdateStatus must be a key here, because the indexer lookup
        /// there throws KeyNotFoundException for a missing key.
        /// </summary>
        private static readonly Dictionary<UpdateStatus, string> StatusTexts = new Dictionary<UpdateStatus, string>
        {
            { UpdateStatus.NotStarted, "Not checked" },
            { UpdateStatus.CheckingForUpdates, "Checking for updates..." },
            { UpdateStatus.DownloadProgress, "Downloading..." },
            { UpdateStatus.DownloadError, "Download failed" },
            { UpdateStatus.DownloadCompleted, "Downloaded" },
            { UpdateStatus.DownloadCanceling, "Cancelling..." },
            { UpdateStatus.DownloadCanceled, "Download cancelled" },
            { UpdateStatus.InstallProgress, "Installing..." },
            { UpdateStatus.InstallCompleted, "Installed" },
            { UpdateStatus.InstallError, "Installation failed" },
            { UpdateStatus.UpToDate, "Up to date" },
            { UpdateStatus.OutOfDate, "Out of date" },
            { UpdateStatus.NotAvailable, "Not available" },
            { UpdateStatus.CheckForUpdatesError, "Check for updates failed" },
        };

        /// <summary>
        /// Commands with no entry here, such as None or SignOut, get an empty button text through
        /// TryGetValue rather than an exception.
        /// </summary>
        private static readonly Dictionary<UpdateCommand, string> CommandTexts = new Dictionary<UpdateCommand, string>
        {
            { UpdateCommand.CheckForUpdates, "Check for updates" },
            { UpdateCommand.Download, "Download" },
            { UpdateCommand.CancelDownload, "Cancel" },
            { UpdateCommand.ResumeDownload, "Resume" },
            { UpdateCommand.Install, "Install" },
        };

        private readonly Label nameLabel;
        private readonly Label statusLabel;
        private readonly Label messageLabel;
        private readonly ProgressBar progressBar;
        private readonly Button commandButton;
        private readonly LinkLabel signOutLinkLabel;
        /// <summary>
        /// The command offered by the last SetUpdateStatus call. A click reports this stored value
        /// and does not work it out again from the status.
        /// </summary>
        private UpdateCommand offeredCommand;

        /// <summary>
        /// Initializes a new instance of the ApplicationUpdateControl class.
        /// </summary>
        /// <param name="applicationUpdateInfo">The application update the row shows.</param>
        public ApplicationUpdateControl(ApplicationUpdateInfo applicationUpdateInfo)
        {
            this.ApplicationUpdateInfo = applicationUpdateInfo;
            // The width the list gives its rows, set first so the right-anchored controls keep their place.
            this.Size = new Size(590, 86);

            // The title is the friendly name and the version joined by one space, in a bold copy
            // of the control's own font.
            this.nameLabel = new Label { Name = "nameLabel", Text = applicationUpdateInfo.ApplicationInfo.FriendlyName + " " + applicationUpdateInfo.ApplicationInfo.Version, Font = new Font(this.Font, FontStyle.Bold), AutoSize = true, Location = new Point(8, 8) };
            this.statusLabel = new Label { Name = "statusLabel", AutoSize = true, Location = new Point(8, 30) };
            // The bar stays hidden until SetUpdateStatus receives one of the statuses that shows
            // it.
            this.progressBar = new ProgressBar { Name = "progressBar", Location = new Point(180, 28), Size = new Size(150, 16), Visible = false };
            // With AutoSize off, the label keeps its 470 by 30 box, so a long error message wraps
            // inside the row instead of widening it.
            this.messageLabel = new Label { Name = "messageLabel", AutoSize = false, Location = new Point(8, 52), Size = new Size(470, 30), ForeColor = Color.DarkRed };
            // The Top and Right anchors keep the button at a fixed distance from the right edge
            // when docking makes the row wider than its initial 590 pixels.
            this.commandButton = new Button { Name = "commandButton", Location = new Point(340, 24), Size = new Size(140, 24), Anchor = AnchorStyles.Top | AnchorStyles.Right, UseVisualStyleBackColor = true };
            this.commandButton.Click += this.HandleCommandButtonClick;
            this.signOutLinkLabel = new LinkLabel { Name = "signOutLinkLabel", Text = "Sign out", AutoSize = true, Location = new Point(490, 28), Anchor = AnchorStyles.Top | AnchorStyles.Right };
            this.signOutLinkLabel.LinkClicked += this.HandleSignOutLinkClicked;

            // Docked to the top, rows added to the same parent stack vertically and stretch to its
            // width.
            this.Dock = DockStyle.Top;
            this.BackColor = SystemColors.Window;
            this.BorderStyle = BorderStyle.FixedSingle;
            this.Controls.AddRange(new Control[] { this.nameLabel, this.statusLabel, this.progressBar, this.messageLabel, this.commandButton, this.signOutLinkLabel });
            // Before the window handle exists, InvokeRequired is false, so these two calls set the
            // child controls directly on the constructing thread.
            this.SetUpdateStatus(UpdateStatus.NotStarted, UpdateCommand.CheckForUpdates);
            this.SetCredentialStatus(CredentialStatus.Invalidated);
        }

        /// <summary>
        /// Event that is raised when a Command is executed.
        /// </summary>
        public event EventHandler<UpdateCommandEventArgs> CommandExecuted;

        /// <summary>
        /// Gets the current application updates.
        /// </summary>
        public ApplicationUpdateInfo ApplicationUpdateInfo { get; private set; }

        /// <summary>
        /// Shows the status, the progress while downloading or installing, the message or the
        /// error, and the button for the offered command.
        /// </summary>
        public void SetUpdateStatus(UpdateStatus updateStatus, UpdateCommand updateCommand = UpdateCommand.None, int progressPercentage = 0, string message = null, Exception error = null)
        {
            // When called from a worker thread, the call is queued on the UI thread with the same
            // arguments and this one returns at once without waiting. Queued calls run in the
            // order they were posted.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Action(() => this.SetUpdateStatus(updateStatus, updateCommand, progressPercentage, message, error)));
                return;
            }

            this.statusLabel.Text = StatusTexts[updateStatus];
            // The bar is shown for DownloadProgress, DownloadCanceled and InstallProgress, and
            // hidden for every other status.
            this.progressBar.Visible = updateStatus == UpdateStatus.DownloadProgress || updateStatus == UpdateStatus.DownloadCanceled || updateStatus == UpdateStatus.InstallProgress;
            // Clamped because ProgressBar.Value throws outside its default 0 to 100 range. For
            // example, 130 becomes 100 and -5 becomes 0.
            this.progressBar.Value = Math.Max(0, Math.Min(100, progressPercentage));
            // An error takes precedence over the message. When both are null, the label ends up
            // empty.
            this.messageLabel.Text = error != null ? error.Message : message;
            // Dark red marks an error; plain messages use the normal text colour.
            this.messageLabel.ForeColor = error != null ? Color.DarkRed : SystemColors.ControlText;
            this.offeredCommand = updateCommand;
            // None hides the button, so a click can never report None.
            this.commandButton.Visible = updateCommand != UpdateCommand.None;
            string text;
            this.commandButton.Text = CommandTexts.TryGetValue(updateCommand, out text) ? text : string.Empty;
        }

        /// <summary>
        /// Shows whether the application has a stored credential; Sign out is offered only then.
        /// </summary>
        public void SetCredentialStatus(CredentialStatus credentialStatus)
        {
            if (this.InvokeRequired)
            {
                // The same thread hop as SetUpdateStatus, passing the status as the delegate's
                // argument.
                this.BeginInvoke(new Action<CredentialStatus>(this.SetCredentialStatus), credentialStatus);
                return;
            }

            // Sign out is visible only for Saved; any other status hides it.
            this.signOutLinkLabel.Visible = credentialStatus == CredentialStatus.Saved;
        }

        /// <summary>
        /// Refreshes the UI.
        /// </summary>
        public void RefreshUI()
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Action(this.RefreshUI));
                return;
            }

            // Refresh invalidates the control and repaints it immediately instead of waiting for
            // the next paint message.
            this.Refresh();
        }

        private void HandleCommandButtonClick(object sender, EventArgs e)
        {
            this.OnCommandExecuted(this.offeredCommand);
        }

        private void HandleSignOutLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Reported regardless of which command the button currently offers.
            this.OnCommandExecuted(UpdateCommand.SignOut);
        }

        private void OnCommandExecuted(UpdateCommand command)
        {
            // Copying the delegate to a local first means a handler removed between the null check
            // and the call cannot cause a null dereference.
            EventHandler<UpdateCommandEventArgs> handler = this.CommandExecuted;
            if (handler != null)
            {
                handler(this, new UpdateCommandEventArgs(command));
            }
        }
    }
}
