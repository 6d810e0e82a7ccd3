namespace Nokia.CareSuite.PlugIns.PreferencesEditor
{
    using System;
    using System.Windows.Forms;
    using Nokia.CareSuite.Applications.ApplicationLauncher.Preferences;

    /// <summary>
    /// The preferences dialog: one tab per preferences item. A change enables Apply; OK and Apply
    /// save the valid tabs; Cancel discards the changes.
    /// </summary>
    public class PreferencesDialog : Form, IPreferencesEditorView
    {
        private readonly IPreferencesEditorModel model;
        private readonly Button applyButton;

        /// <summary>
        /// Initializes a new instance of the <see cref="PreferencesDialog"/> class.
        /// </summary>
        /// <param name="model">The preferences editor model.</param>
        public PreferencesDialog(IPreferencesEditorModel model)
        {
            this.model = model;
            this.Text = "Preferences";
            this.ClientSize = new System.Drawing.Size(460, 330);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            this.MinimizeBox = false;
            this.MaximizeBox = false;

            TabControl tabControl = new TabControl { Dock = DockStyle.Fill };
            foreach (IPreferencesEditorItem item in model.GetPreferencesTabs())
            {
                item.Initialize();
                Control control = (Control)item;
                control.Dock = DockStyle.Fill;
                TabPage page = new TabPage(item.ItemName);
                page.Controls.Add(control);
                tabControl.TabPages.Add(page);
            }

            Button okButton = new Button { Text = "OK" };
            Button cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            this.applyButton = new Button { Text = "Apply" };
            okButton.Click += (sender, e) => this.Save(DialogResult.OK);
            this.applyButton.Click += (sender, e) => this.Save(DialogResult.None);

            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            buttons.Controls.AddRange(new Control[] { this.applyButton, cancelButton, okButton });
            this.Controls.Add(tabControl);
            this.Controls.Add(buttons);
            this.AcceptButton = okButton;
            this.CancelButton = cancelButton;

            this.model.CanSavePreferences = false;
            this.DisableApplyButton();
            this.model.PreferencesChanged += this.HandlePreferencesChanged;
        }

        /// <summary>
        /// Enables the Apply button.
        /// </summary>
        public void EnableApplyButton()
        {
            this.applyButton.Enabled = true;
        }

        /// <summary>
        /// Disables the Apply button.
        /// </summary>
        public void DisableApplyButton()
        {
            this.applyButton.Enabled = false;
        }

        /// <summary>
        /// Releases the dialog. The tabs belong to the model and are shown again next time, so
        /// they are taken out before the dialog disposes its controls.
        /// </summary>
        /// <param name="disposing">True when called from Dispose.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.model.PreferencesChanged -= this.HandlePreferencesChanged;
                foreach (IPreferencesEditorItem item in this.model.GetPreferencesTabs())
                {
                    ((Control)item).Parent = null;
                }
            }

            base.Dispose(disposing);
        }

        private void HandlePreferencesChanged(object sender, EventArgs e)
        {
            this.EnableApplyButton();
        }

        private void Save(DialogResult dialogResult)
        {
            if (this.model.CanSavePreferences)
            {
                foreach (IPreferencesEditorItem item in this.model.GetPreferencesTabs())
                {
                    if (item.IsValid())
                    {
                        item.SavePreferences();
                    }
                }

                this.model.CanSavePreferences = false;
            }

            this.DisableApplyButton();
            if (dialogResult != DialogResult.None)
            {
                this.DialogResult = dialogResult;
            }
        }
    }
}
