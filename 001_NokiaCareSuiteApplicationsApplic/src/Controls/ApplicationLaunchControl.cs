using System;
using System.Drawing;
using System.Windows.Forms;
using Nokia.CareSuite.Applications.ApplicationLauncher.Model;

namespace Nokia.CareSuite.Applications.ApplicationLauncher.Controls
{
    /// <summary>
    /// One application row in the launch list: its name, its signed-in state and Sign out.
    /// </summary>
    public class ApplicationLaunchControl : UserControl, IApplicationLaunchDisplay
    {
        private readonly Label nameLabel;
        private readonly Label credentialLabel;
        private readonly LinkLabel signOutLinkLabel;

        /// <summary>
        /// Initializes a new instance of the ApplicationLaunchControl class.
        /// </summary>
        /// <param name="applicationInfo">The application the row shows.</param>
        public ApplicationLaunchControl(ApplicationSoftwareInfo applicationInfo)
        {
            this.ApplicationInfo = applicationInfo;
            // The width the list gives its rows, set first so the right-anchored link keeps its place.
            this.Size = new Size(590, 54);

            this.nameLabel = new Label { Name = "nameLabel", Text = applicationInfo.FriendlyName, Font = new Font(this.Font, FontStyle.Bold), AutoSize = true, Location = new Point(8, 8) };
            this.credentialLabel = new Label { Name = "credentialLabel", AutoSize = true, Location = new Point(8, 30) };
            this.signOutLinkLabel = new LinkLabel { Name = "signOutLinkLabel", Text = "Sign out", AutoSize = true, Anchor = AnchorStyles.Top | AnchorStyles.Right, Location = new Point(500, 30), TabStop = false };
            this.signOutLinkLabel.LinkClicked += this.HandleSignOutLinkClicked;

            this.Dock = DockStyle.Top;
            this.BackColor = SystemColors.Window;
            this.BorderStyle = BorderStyle.FixedSingle;

            // The row itself takes the focus, so the Enter key starts its application.
            this.SetStyle(ControlStyles.Selectable, true);
            this.TabStop = true;
            this.Controls.Add(this.nameLabel);
            this.Controls.Add(this.credentialLabel);
            this.Controls.Add(this.signOutLinkLabel);
            this.SetCredentialStatus(CredentialStatus.Invalidated);
        }

        /// <summary>
        /// Event that is raised when a Command is executed.
        /// </summary>
        public event EventHandler<UpdateCommandEventArgs> CommandExecuted;

        /// <summary>
        /// Gets the current application.
        /// </summary>
        public ApplicationSoftwareInfo ApplicationInfo { get; private set; }

        /// <summary>
        /// Shows whether the application has a stored credential; Sign out is offered only then.
        /// </summary>
        public void SetCredentialStatus(CredentialStatus status)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Action<CredentialStatus>(this.SetCredentialStatus), status);
                return;
            }

            this.credentialLabel.Text = status == CredentialStatus.Saved ? "Signed in" : "Signed out";
            this.signOutLinkLabel.Visible = status == CredentialStatus.Saved;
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

            this.nameLabel.Text = this.ApplicationInfo.FriendlyName;
            this.Refresh();
        }

        protected override void OnEnter(EventArgs e)
        {
            this.BackColor = SystemColors.GradientInactiveCaption;
            base.OnEnter(e);
        }

        protected override void OnLeave(EventArgs e)
        {
            this.BackColor = SystemColors.Window;
            base.OnLeave(e);
        }

        private void HandleSignOutLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            EventHandler<UpdateCommandEventArgs> handler = this.CommandExecuted;
            if (handler != null)
            {
                handler(this, new UpdateCommandEventArgs(UpdateCommand.SignOut));
            }
        }
    }
}
