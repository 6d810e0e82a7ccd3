using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Nokia.CareSuite.Applications.ApplicationLauncher.Application;
using Nokia.CareSuite.Applications.ApplicationLauncher.Presenter;
using Nokia.CareSuite.Applications.ApplicationLauncher.View;

namespace Nokia.CareSuite.Applications.ApplicationLauncher
{
    /// <summary>
    /// The launcher's main window: the features on the left switch between the launch list and the
    /// update list; the description of the application under the mouse shows below them, and a
    /// panel above them tells when updates are available. Calls from worker threads are passed to
    /// the window's thread.
    /// </summary>
    public class ApplicationLauncherMainForm : Form, IApplicationLauncherMainFormView
    {
        private readonly FlowLayoutPanel featurePanel;
        private readonly Panel contentPanel;
        private readonly Panel updatesAvailablePanel;
        private readonly Label updatesAvailableLabel;
        private readonly Label descriptionLabel;
        private readonly Dictionary<string, Control> featureViews;
        private readonly Dictionary<string, CheckBox> featureButtons;

        /// <summary>
        /// Initializes a new instance of the ApplicationLauncherMainForm class.
        /// </summary>
        public ApplicationLauncherMainForm()
        {
            this.LaunchList = new LaunchListView();
            this.UpdateList = new UpdateListView();
            this.featureViews = new Dictionary<string, Control>
            {
                { ApplicationLauncherPresenter.ApplicationsFeatureName, this.LaunchList },
                { ApplicationLauncherPresenter.UpdatesFeatureName, this.UpdateList },
            };
            this.featureButtons = new Dictionary<string, CheckBox>();

            this.featurePanel = new FlowLayoutPanel { Dock = DockStyle.Left, Width = 110, FlowDirection = FlowDirection.TopDown, BackColor = SystemColors.ControlDark, Padding = new Padding(4) };
            this.contentPanel = new Panel { Dock = DockStyle.Fill, Padding = new Padding(6) };
            this.updatesAvailableLabel = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft, Cursor = Cursors.Hand };
            this.updatesAvailableLabel.Click += (sender, e) => this.SelectFeature(ApplicationLauncherPresenter.UpdatesFeatureName);
            this.updatesAvailablePanel = new Panel { Dock = DockStyle.Top, Height = 30, BackColor = Color.LightYellow, Visible = false };
            this.updatesAvailablePanel.Controls.Add(this.updatesAvailableLabel);
            this.descriptionLabel = new Label { Dock = DockStyle.Bottom, Height = 60, Padding = new Padding(8), BackColor = SystemColors.Info };

            this.contentPanel.Controls.Add(this.LaunchList);
            this.contentPanel.Controls.Add(this.UpdateList);
            this.Controls.Add(this.contentPanel);
            this.Controls.Add(this.updatesAvailablePanel);
            this.Controls.Add(this.descriptionLabel);
            this.Controls.Add(this.featurePanel);

            this.Text = "Application Launcher";
            this.ClientSize = new Size(720, 480);
            this.StartPosition = FormStartPosition.CenterScreen;
        }

        /// <summary>
        /// Gets the launch list shown by the Applications feature.
        /// </summary>
        public LaunchListView LaunchList { get; private set; }

        /// <summary>
        /// Gets the update list shown by the Updates feature.
        /// </summary>
        public UpdateListView UpdateList { get; private set; }

        /// <summary>
        /// Adds a button per feature and selects the first.
        /// </summary>
        public void InitializeFeatures(IEnumerable<Feature> features)
        {
            foreach (Feature feature in features)
            {
                string name = feature.Name;
                var button = new CheckBox
                {
                    Appearance = Appearance.Button,
                    Text = feature.Text,
                    Image = feature.Icon,
                    TextImageRelation = TextImageRelation.ImageAboveText,
                    Size = new Size(100, 64),
                    FlatStyle = FlatStyle.Flat,
                    BackColor = SystemColors.Control,
                };
                button.Click += (sender, e) => this.SelectFeature(name);
                this.featureButtons.Add(name, button);
                this.featurePanel.Controls.Add(button);
            }

            foreach (Feature feature in features)
            {
                this.SelectFeature(feature.Name);
                break;
            }
        }

        /// <summary>
        /// Shows the view of the feature and marks its button.
        /// </summary>
        public void SelectFeature(string featureName)
        {
            foreach (KeyValuePair<string, CheckBox> featureButton in this.featureButtons)
            {
                featureButton.Value.Checked = featureButton.Key == featureName;
                featureButton.Value.BackColor = featureButton.Key == featureName ? SystemColors.Window : SystemColors.Control;
                this.featureViews[featureButton.Key].Visible = featureButton.Key == featureName;
            }
        }

        public void SetApplicationDescription(string description)
        {
            this.InvokeOnFormThread(() => this.descriptionLabel.Text = description);
        }

        public void SetCursor(Cursor cursor)
        {
            this.InvokeOnFormThread(() =>
            {
                this.Cursor = cursor;
                Cursor.Current = cursor;
            });
        }

        public void ShowWarningDialog(string message)
        {
            this.InvokeOnFormThread(() => MessageBox.Show(this, message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning));
        }

        public void ShowErrorDialog(Exception error)
        {
            this.InvokeOnFormThread(() => MessageBox.Show(this, error.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error));
        }

        public void SetUpdatesAvailableStatus(string message, bool panelVisible)
        {
            this.InvokeOnFormThread(() =>
            {
                this.updatesAvailableLabel.Text = message;
                this.updatesAvailablePanel.Visible = panelVisible;
            });
        }

        /// <summary>
        /// Runs the action now on the form's thread, or queues it there from another thread.
        /// Queuing, not waiting, keeps a worker that holds a presenter's lock from blocking on a
        /// form thread that waits for the same lock.
        /// </summary>
        private void InvokeOnFormThread(Action action)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(action);
            }
            else
            {
                action();
            }
        }
    }
}
