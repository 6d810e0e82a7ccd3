/*
 * A Windows Forms sign-in dialog, exported through MEF as ISignInView, that serves as the passive
 * view of a SignInPresenter. Initialize builds a SignInModel and the presenter. The form's load,
 * text-change, selection-change and button-click events are forwarded to that presenter. The
 * presenter calls back through the view's members to fill the server list, toggle controls, show
 * errors and set the dialog result. Every such member except SetUserCredential checks
 * InvokeRequired and re-calls itself on the UI thread, so the presenter may call from any thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Drawing;
using System.Windows.Forms;
using Nokia.Api.Credentials;
using Nokia.CareSuite.Applications.ApplicationLauncher.Application;
using Nokia.CareSuite.Applications.ApplicationLauncher.Properties;
using Nokia.CareSuite.UI.Controls;
using Action = System.Action;
using Resources = Nokia.CareSuite.Applications.ApplicationLauncher.Properties.Resources;

namespace Nokia.CareSuite.Applications.ApplicationLauncher.SignIn
{
    [Export(typeof(ISignInView))]
    public sealed class SignInView : CareSuiteForm, ISignInView
    {
        private IContainer components;
        private CareSuiteButtonPanel careSuiteButtonPanel1;
        private CareSuiteButton signInButton;
        private CareSuiteButton offlineButton;
        private ComboBox serverConfigurationComboBox;
        private Label label1;
        private TextBox userNameTextBox;
        private TextBox passwordTextBox;
        private Label label2;
        private Label label3;
        private Panel userCredentialPanel;
        private Panel userGroupSelectionPanel;
        private Panel errorMessagePanel;
        private PictureBox pictureBox1;
        private Label errorMessageLabel;
        private PictureBox progressIndicatorPictureBox;
        /// <summary>
        /// Assigned only by Initialize; every event handler below dereferences it, so Initialize
        /// must run before the form loads or receives input.
        /// </summary>
        private SignInPresenter presenter;
        /// <summary>
        /// Null until the presenter calls SetUserCredential; callers read it through
        /// UserCredential, typically after the dialog has closed.
        /// </summary>
        private UserCredential userCredential;

        /// <summary>
        /// When showWorkOffline is false, the offline button is repurposed as a plain Cancel
        /// button.
        /// </summary>
        public SignInView(bool showWorkOffline)
        {
            InitializeComponent();

            if (!showWorkOffline)
            {
                this.offlineButton.Text = "Cancel";
                this.offlineButton.DialogResult = DialogResult.Cancel;

                // Detaching the handler that InitializeComponent attached means a click no longer
                // reaches presenter.OnOfflineButtonClicked. The button's DialogResult.Cancel alone
                // closes the modal dialog.
                this.offlineButton.Click -= this.HandleOfflineButtonClick;

                // Makes the Escape key click this Cancel button.
                this.CancelButton = this.offlineButton;
            }
        }

        public UserCredential UserCredential
        {
            get { return this.userCredential; }
        }

        /// <summary>
        /// components is disposed only when non-null; base.Dispose always runs afterwards.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls; the order in which panels are added matters for docking. Controls
        /// added later are docked first, so the button panel takes the bottom, then the server
        /// panel takes the top. The error panel then sits just above the buttons, and the
        /// credential panel fills what is left. The error panel and progress indicator start
        /// hidden. AcceptButton makes Enter click Sign in.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SignInView));
            this.careSuiteButtonPanel1 = new CareSuiteButtonPanel();
            this.progressIndicatorPictureBox = new PictureBox();
            this.signInButton = new CareSuiteButton();
            this.offlineButton = new CareSuiteButton();
            this.serverConfigurationComboBox = new ComboBox();
            this.label1 = new Label();
            this.userNameTextBox = new TextBox();
            this.passwordTextBox = new TextBox();
            this.label2 = new Label();
            this.label3 = new Label();
            this.userCredentialPanel = new Panel();
            this.userGroupSelectionPanel = new Panel();
            this.errorMessagePanel = new Panel();
            this.errorMessageLabel = new Label();
            this.pictureBox1 = new PictureBox();
            this.careSuiteButtonPanel1.SuspendLayout();
            ((ISupportInitialize)this.progressIndicatorPictureBox).BeginInit();
            this.userCredentialPanel.SuspendLayout();
            this.userGroupSelectionPanel.SuspendLayout();
            this.errorMessagePanel.SuspendLayout();
            ((ISupportInitialize)this.pictureBox1).BeginInit();
            this.SuspendLayout();
            // 
            // careSuiteButtonPanel1
            // 
            this.careSuiteButtonPanel1.Controls.Add(this.progressIndicatorPictureBox);
            this.careSuiteButtonPanel1.Controls.Add(this.signInButton);
            this.careSuiteButtonPanel1.Controls.Add(this.offlineButton);
            this.careSuiteButtonPanel1.Dock = DockStyle.Bottom;
            this.careSuiteButtonPanel1.Location = new Point(0, 170);
            this.careSuiteButtonPanel1.Name = "careSuiteButtonPanel1";
            this.careSuiteButtonPanel1.Size = new Size(393, 58);
            this.careSuiteButtonPanel1.TabIndex = 20;
            // 
            // progressIndicatorPictureBox
            // 
            this.progressIndicatorPictureBox.Image = Resources.Progress;
            this.progressIndicatorPictureBox.Location = new Point(175, 20);
            this.progressIndicatorPictureBox.Name = "progressIndicatorPictureBox";
            this.progressIndicatorPictureBox.Size = new Size(16, 16);
            this.progressIndicatorPictureBox.SizeMode = PictureBoxSizeMode.AutoSize;
            this.progressIndicatorPictureBox.TabIndex = 23;
            this.progressIndicatorPictureBox.TabStop = false;
            this.progressIndicatorPictureBox.Visible = false;
            // 
            // signInButton
            // 
            this.signInButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.signInButton.BackColor = Color.Transparent;
            this.signInButton.ImageDocked = true;
            this.signInButton.Location = new Point(197, 11);
            this.signInButton.Name = "signInButton";
            this.signInButton.Size = new Size(89, 35);
            this.signInButton.TabIndex = 21;
            this.signInButton.Text = "Sign in";
            this.signInButton.UseVisualStyleBackColor = true;
            this.signInButton.Click += new EventHandler(this.HandleSignInButtonClick);
            // 
            // offlineButton
            // 
            this.offlineButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.offlineButton.BackColor = Color.Transparent;
            this.offlineButton.ImageDocked = true;
            this.offlineButton.Location = new Point(292, 11);
            this.offlineButton.Name = "offlineButton";
            this.offlineButton.Size = new Size(89, 35);
            this.offlineButton.TabIndex = 22;
            this.offlineButton.Text = "Work offline";
            this.offlineButton.UseVisualStyleBackColor = true;
            this.offlineButton.Click += new EventHandler(this.HandleOfflineButtonClick);
            // 
            // serverConfigurationComboBox
            // 
            this.serverConfigurationComboBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.serverConfigurationComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.serverConfigurationComboBox.FormattingEnabled = true;
            this.serverConfigurationComboBox.Location = new Point(78, 22);
            this.serverConfigurationComboBox.Name = "serverConfigurationComboBox";
            this.serverConfigurationComboBox.Size = new Size(233, 21);
            this.serverConfigurationComboBox.TabIndex = 0;
            this.serverConfigurationComboBox.SelectedIndexChanged += new EventHandler(this.HandleServerConfigurationComboBoxSelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(18, 25);
            this.label1.Name = "label1";
            this.label1.Size = new Size(54, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "&Sign in to:";
            // 
            // userNameTextBox
            // 
            this.userNameTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.userNameTextBox.Location = new Point(78, 11);
            this.userNameTextBox.Name = "userNameTextBox";
            this.userNameTextBox.Size = new Size(303, 20);
            this.userNameTextBox.TabIndex = 10;
            this.userNameTextBox.TextChanged += new EventHandler(this.HandleUserCredentialInputControlValueChanged);
            // 
            // passwordTextBox
            // 
            this.passwordTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.passwordTextBox.Location = new Point(78, 37);
            this.passwordTextBox.Name = "passwordTextBox";
            this.passwordTextBox.Size = new Size(303, 20);
            this.passwordTextBox.TabIndex = 11;
            this.passwordTextBox.UseSystemPasswordChar = true;
            this.passwordTextBox.WordWrap = false;
            this.passwordTextBox.TextChanged += new EventHandler(this.HandleUserCredentialInputControlValueChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(11, 14);
            this.label2.Name = "label2";
            this.label2.Size = new Size(61, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "&User name:";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new Point(16, 40);
            this.label3.Name = "label3";
            this.label3.Size = new Size(56, 13);
            this.label3.TabIndex = 2;
            this.label3.Text = "&Password:";
            // 
            // userCredentialPanel
            // 
            this.userCredentialPanel.Controls.Add(this.label2);
            this.userCredentialPanel.Controls.Add(this.passwordTextBox);
            this.userCredentialPanel.Controls.Add(this.userNameTextBox);
            this.userCredentialPanel.Controls.Add(this.label3);
            this.userCredentialPanel.Dock = DockStyle.Fill;
            this.userCredentialPanel.Location = new Point(0, 53);
            this.userCredentialPanel.Name = "userCredentialPanel";
            this.userCredentialPanel.Padding = new Padding(8);
            this.userCredentialPanel.Size = new Size(393, 71);
            this.userCredentialPanel.TabIndex = 10;
            // 
            // userGroupSelectionPanel
            // 
            this.userGroupSelectionPanel.AutoSize = true;
            this.userGroupSelectionPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.userGroupSelectionPanel.Controls.Add(this.label1);
            this.userGroupSelectionPanel.Controls.Add(this.serverConfigurationComboBox);
            this.userGroupSelectionPanel.Dock = DockStyle.Top;
            this.userGroupSelectionPanel.Location = new Point(0, 0);
            this.userGroupSelectionPanel.Name = "userGroupSelectionPanel";
            this.userGroupSelectionPanel.Padding = new Padding(7, 20, 7, 7);
            this.userGroupSelectionPanel.Size = new Size(393, 53);
            this.userGroupSelectionPanel.TabIndex = 0;
            // 
            // errorMessagePanel
            // 
            this.errorMessagePanel.Controls.Add(this.errorMessageLabel);
            this.errorMessagePanel.Controls.Add(this.pictureBox1);
            this.errorMessagePanel.Dock = DockStyle.Bottom;
            this.errorMessagePanel.Location = new Point(0, 124);
            this.errorMessagePanel.Name = "errorMessagePanel";
            this.errorMessagePanel.Padding = new Padding(7);
            this.errorMessagePanel.Size = new Size(393, 46);
            this.errorMessagePanel.TabIndex = 30;
            this.errorMessagePanel.Visible = false;
            // 
            // errorMessageLabel
            // 
            this.errorMessageLabel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.errorMessageLabel.Location = new Point(29, 7);
            this.errorMessageLabel.Name = "errorMessageLabel";
            this.errorMessageLabel.Size = new Size(352, 32);
            this.errorMessageLabel.TabIndex = 0;
            this.errorMessageLabel.Text = "Could not sign in";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Dock = DockStyle.Left;
            this.pictureBox1.Image = Resources.warning;
            this.pictureBox1.Location = new Point(7, 7);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(16, 32);
            this.pictureBox1.SizeMode = PictureBoxSizeMode.AutoSize;
            this.pictureBox1.TabIndex = 1;
            this.pictureBox1.TabStop = false;
            // 
            // SignInView
            // 
            this.AcceptButton = this.signInButton;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            this.ClientSize = new Size(393, 228);
            this.Controls.Add(this.userCredentialPanel);
            this.Controls.Add(this.errorMessagePanel);
            this.Controls.Add(this.userGroupSelectionPanel);
            this.Controls.Add(this.careSuiteButtonPanel1);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SignInView";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Sign In";
            this.TopMost = true;
            this.Load += new EventHandler(this.HandleSignInViewLoad);
            this.careSuiteButtonPanel1.ResumeLayout(false);
            this.careSuiteButtonPanel1.PerformLayout();
            ((ISupportInitialize)this.progressIndicatorPictureBox).EndInit();
            this.userCredentialPanel.ResumeLayout(false);
            this.userCredentialPanel.PerformLayout();
            this.userGroupSelectionPanel.ResumeLayout(false);
            this.userGroupSelectionPanel.PerformLayout();
            this.errorMessagePanel.ResumeLayout(false);
            this.errorMessagePanel.PerformLayout();
            ((ISupportInitialize)this.pictureBox1).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Must be called once before the form is shown; the presenter receives this view together
        /// with a model built from the proxy helper and configuration path.
        /// </summary>
        public void Initialize(IProxyHelper proxyHelper, string configurationFilePath)
        {
            ISignInModel model = new SignInModel(proxyHelper, configurationFilePath);
            this.presenter = new SignInPresenter(this, model);
        }

        /// <summary>
        /// When called off the UI thread, Invoke re-runs this method on the UI thread and the early
        /// return keeps the body from running twice. Clearing first means each call replaces the
        /// list rather than appending to it.
        /// </summary>
        void ISignInView.SetServerConfigurationListItems(IEnumerable<ServerConfigurationListItem> listItems)
        {
            if (this.serverConfigurationComboBox.InvokeRequired)
            {
                this.serverConfigurationComboBox.Invoke(
                    new Action<IEnumerable<ServerConfigurationListItem>>(((ISignInView)this).SetServerConfigurationListItems),
                    new object[] { listItems });
                return;
            }

            this.serverConfigurationComboBox.Items.Clear();
            foreach (ServerConfigurationListItem item in listItems)
                this.serverConfigurationComboBox.Items.Add(item);
        }

        /// <summary>
        /// Changing SelectedItem raises SelectedIndexChanged, which calls back into
        /// presenter.OnSelectedServerConfigurationListItemChanged.
        /// </summary>
        void ISignInView.SelectServerConfigurationListItem(ServerConfigurationListItem listItem)
        {
            if (this.serverConfigurationComboBox.InvokeRequired)
            {
                this.serverConfigurationComboBox.Invoke(
                    new Action<ServerConfigurationListItem>(((ISignInView)this).SelectServerConfigurationListItem),
                    new object[] { listItem });
                return;
            }

            this.serverConfigurationComboBox.SelectedItem = listItem;
        }

        void ISignInView.SetSignInButtonEnabled(bool isEnabled)
        {
            if (this.signInButton.InvokeRequired)
            {
                this.signInButton.Invoke(new Action<bool>(((ISignInView)this).SetSignInButtonEnabled), new object[] { isEnabled });
                return;
            }

            this.signInButton.Enabled = isEnabled;
        }

        void ISignInView.SetUserCredentialPanelEnabled(bool isEnabled)
        {
            if (this.userCredentialPanel.InvokeRequired)
            {
                this.userCredentialPanel.Invoke(
                    new Action<bool>(((ISignInView)this).SetUserCredentialPanelEnabled),
                    new object[] { isEnabled });
                return;
            }

            this.userCredentialPanel.Enabled = isEnabled;
        }

        /// <summary>
        /// Invoke returns the delegate's result as object, so it is cast back. The InvokeRequired
        /// check uses signInButton, which belongs to the same form thread as the combo box.
        /// </summary>
        ServerConfigurationListItem ISignInView.GetSelectedServerConfigurationListItem()
        {
            if (this.signInButton.InvokeRequired)
            {
                return (ServerConfigurationListItem)
                       this.signInButton.Invoke(new Func<ServerConfigurationListItem>(((ISignInView)this).GetSelectedServerConfigurationListItem));
            }

            return (ServerConfigurationListItem)this.serverConfigurationComboBox.SelectedItem;
        }

        /// <summary>
        /// Invoke hands back the UI-thread result as object, which is cast to string.
        /// </summary>
        string ISignInView.GetUserNameInputControlText()
        {
            if (this.userNameTextBox.InvokeRequired)
            {
                return (string)this.userNameTextBox.Invoke(new Func<string>(((ISignInView)this).GetUserNameInputControlText));
            }

            return this.userNameTextBox.Text;
        }

        /// <summary>
        /// Setting Text raises TextChanged, so the presenter's
        /// OnUserCredentialInputControlValueChanged also runs for programmatic changes.
        /// </summary>
        void ISignInView.SetUserNameInputControlText(string userName)
        {
            if (this.userNameTextBox.InvokeRequired)
            {
                this.userNameTextBox.Invoke(new Action<string>(((ISignInView)this).SetUserNameInputControlText), new object[] { userName });
                return;
            }

            this.userNameTextBox.Text = userName;
        }

        string ISignInView.GetPasswordInputControlText()
        {
            if (this.passwordTextBox.InvokeRequired)
            {
                return (string)this.passwordTextBox.Invoke(new Func<string>(((ISignInView)this).GetPasswordInputControlText));
            }

            return this.passwordTextBox.Text;
        }

        /// <summary>
        /// Marshals like the other setters, then sets the password text. This raises TextChanged
        /// and notifies the presenter just as typing does.
        /// </summary>
        public void SetPasswordInputControlText(string password)
        {
            if (this.userNameTextBox.InvokeRequired)
            {
                this.userNameTextBox.Invoke(new Action<string>(this.SetPasswordInputControlText), new object[] { password });
                return;
            }

            this.passwordTextBox.Text = password;
        }

        /// <summary>
        /// Setting DialogResult on a modally shown form closes it, and that value becomes
        /// ShowDialog's return value.
        /// </summary>
        void ISignInView.Close(DialogResult dialogResult)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Action<DialogResult>(((ISignInView)this).Close), new object[] { dialogResult });
                return;
            }

            this.DialogResult = dialogResult;
        }

        /// <summary>
        /// Shows the initially hidden error panel before setting its text; no member here hides the
        /// panel again.
        /// </summary>
        void ISignInView.SetErrorMessageLabelText(string text)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Action<string>(((ISignInView)this).SetErrorMessageLabelText), new object[] { text });
                return;
            }

            this.errorMessagePanel.Visible = true;
            this.errorMessageLabel.Text = text;
        }

        /// <summary>
        /// Only stores the value, with no thread marshaling, for the UserCredential getter.
        /// </summary>
        public void SetUserCredential(UserCredential credential)
        {
            this.userCredential = credential;
        }

        /// <summary>
        /// Marshals through the form's Invoke, since the picture box runs on the same UI thread,
        /// then hides the spinner.
        /// </summary>
        public void DisableProgressIndicator()
        {
            if (this.progressIndicatorPictureBox.InvokeRequired)
            {
                this.Invoke(new Action(this.DisableProgressIndicator));
                return;
            }

            this.progressIndicatorPictureBox.Visible = false;
        }

        /// <summary>
        /// Shows the progress spinner in the button panel, marshaling to the UI thread when needed.
        /// </summary>
        public void EnableProgressIndicator()
        {
            if (this.progressIndicatorPictureBox.InvokeRequired)
            {
                this.Invoke(new Action(this.EnableProgressIndicator));
                return;
            }

            this.progressIndicatorPictureBox.Visible = true;
        }

        /// <summary>
        /// Same effect as SetSignInButtonEnabled(false), marshaled through the form.
        /// </summary>
        public void DisableSignInButton()
        {
            if (this.signInButton.InvokeRequired)
            {
                this.Invoke(new Action(this.DisableSignInButton));
                return;
            }

            this.signInButton.Enabled = false;
        }

        public void EnableSignInButton()
        {
            if (this.signInButton.InvokeRequired)
            {
                this.Invoke(new Action(this.EnableSignInButton));
                return;
            }

            this.signInButton.Enabled = true;
        }

        /// <summary>
        /// Forwards the form's Load event so the presenter can populate the view once it is shown.
        /// </summary>
        private void HandleSignInViewLoad(object sender, EventArgs e)
        {
            this.presenter.OnViewLoaded();
        }

        /// <summary>
        /// Both the user name and password text boxes are wired to this handler, so a change in
        /// either notifies the presenter.
        /// </summary>
        private void HandleUserCredentialInputControlValueChanged(object sender, EventArgs e)
        {
            this.presenter.OnUserCredentialInputControlValueChanged();
        }

        /// <summary>
        /// Raised by user selection and by SelectServerConfigurationListItem alike.
        /// </summary>
        private void HandleServerConfigurationComboBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            this.presenter.OnSelectedServerConfigurationListItemChanged();
        }

        private void HandleSignInButtonClick(object sender, EventArgs e)
        {
            this.presenter.OnSignInButtonClicked();
        }

        /// <summary>
        /// Wired only when showWorkOffline is true, because the constructor detaches it otherwise.
        /// </summary>
        private void HandleOfflineButtonClick(object sender, EventArgs e)
        {
            this.presenter.OnOfflineButtonClicked();
        }
    }
}
