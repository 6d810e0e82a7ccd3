/*
 * Builds the main window in code and keeps it in step with a model that owns the network mode,
 * downloads, connection reservations and features. The constructor only builds the menus, download
 * list and status bar. Initialize must be called afterwards to add the Tools entries, subscribe to
 * the model's events and start the one-second download poll. Each event handler goes through
 * RunOnUiThread before it touches a control. Download rows are matched to tasks through each row's
 * Tag, and reserved connections are tracked in a local set fed by reservation events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Nokia.CareSuite.Applications;
using Nokia.CareSuite.DataPackages.DownloadManager;
using Nokia.CareSuite.Features.Incubation;
using Nokia.CareSuite.MultiTools.ConnectionReservation;
using Nokia.CareSuite.MultiTools.FeatureHost;
using Nokia.CareSuite.Net;
using Nokia.CareSuite.Preferences;
using Nokia.CareSuite.Reporting.ActionReporting;

namespace Nokia.CareSuite.MultiSoftwareUpdater
{
    /// <summary>
    /// The main window: the active feature, the Tools menu of features, online/offline, the
    /// downloads with a cancel, Start Fuse, Exit, and the connection reservations.
    /// </summary>
    public class MultiSoftwareUpdaterMainFormView : Form
    {
        private readonly IMultiSoftwareUpdaterMainFormModel model;
        private readonly IApplicationFeaturesConfiguration applicationFeaturesConfiguration;
        /// <summary>
        /// Connection ids reported as reserved; a set, so a repeated reserve event adds no
        /// duplicate and removing an unknown id does nothing.
        /// </summary>
        private readonly HashSet<string> reservedConnections = new HashSet<string>();
        private readonly ToolStripMenuItem toolsMenu = new ToolStripMenuItem("&Tools");
        private readonly ToolStripMenuItem onlineMenuItem = new ToolStripMenuItem("&Online");
        private readonly Panel featurePanel = new Panel { Dock = DockStyle.Fill };
        /// <summary>
        /// Single selection; each row's Tag holds its DownloadTask, which RefreshDownloads matches
        /// on and CancelSelectedDownload casts back.
        /// </summary>
        private readonly ListView downloadList = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, MultiSelect = false, HideSelection = false };
        private readonly Button cancelDownloadButton = new Button { Text = "Cancel download", Dock = DockStyle.Right, Width = 120 };
        private readonly ToolStripStatusLabel networkModeLabel = new ToolStripStatusLabel();
        private readonly ToolStripStatusLabel reservationLabel = new ToolStripStatusLabel();
        private readonly ToolStripStatusLabel messageLabel = new ToolStripStatusLabel { Spring = true, TextAlign = System.Drawing.ContentAlignment.MiddleLeft };
        /// <summary>
        /// A Windows Forms timer, so Tick runs on the UI thread every 1000 ms and polls the
        /// download tasks.
        /// </summary>
        private readonly Timer downloadTimer = new Timer { Interval = 1000 };

        /// <summary>
        /// Initializes a new instance of the <see cref="MultiSoftwareUpdaterMainFormView"/> class
        /// and creates its model.
        /// </summary>
        /// <param name="actionReporting">The action reporting.</param>
        /// <param name="applicationFeaturesConfiguration">The features' configuration.</param>
        /// <param name="applicationNetworkMode">The network mode.</param>
        /// <param name="downloadManager">The download manager.</param>
        /// <param name="preferences">The preferences.</param>
        /// <param name="connectionReservationManager">The connection reservations.</param>
        /// <param name="featureManager">The feature manager.</param>
        /// <param name="features">The features.</param>
        public MultiSoftwareUpdaterMainFormView(
            IActionReporting actionReporting,
            IApplicationFeaturesConfiguration applicationFeaturesConfiguration,
            ApplicationNetworkMode applicationNetworkMode,
            DownloadManager downloadManager,
            IPreferences preferences,
            ConnectionReservationManager connectionReservationManager,
            FeatureManager featureManager,
            Nokia.CareSuite.MultiTools.FeatureHost.Features features)
            : this(new MultiSoftwareUpdaterMainFormModel(applicationNetworkMode, downloadManager, connectionReservationManager, featureManager, features), applicationFeaturesConfiguration)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MultiSoftwareUpdaterMainFormView"/> class.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="applicationFeaturesConfiguration">The features' configuration.</param>
        internal MultiSoftwareUpdaterMainFormView(IMultiSoftwareUpdaterMainFormModel model, IApplicationFeaturesConfiguration applicationFeaturesConfiguration)
        {
            // Only stores the dependencies; nothing is read from the model until Initialize or a
            // user action.
            this.model = model;
            this.applicationFeaturesConfiguration = applicationFeaturesConfiguration;

            this.Size = new System.Drawing.Size(1000, 600);
            this.StartPosition = FormStartPosition.CenterScreen;

            ToolStripMenuItem fileMenu = new ToolStripMenuItem("&File");
            fileMenu.DropDownItems.Add("E&xit", null, (sender, e) => this.model.ApplicationExit());
            ToolStripMenuItem networkMenu = new ToolStripMenuItem("&Network");
            networkMenu.DropDownItems.Add(this.onlineMenuItem);
            this.onlineMenuItem.Click += (sender, e) =>
            {
                // Requests the opposite of the current check, then re-reads the mode from the
                // model, so the check shows what the model reports rather than the click itself.
                this.model.SetApplicationNetworkMode(!this.onlineMenuItem.Checked);
                this.RefreshNetworkMode();
            };
            ToolStripMenuItem fuseMenu = new ToolStripMenuItem("F&use");
            fuseMenu.DropDownItems.Add("&Start Fuse", null, (sender, e) => this.StartFuse());

            MenuStrip menuStrip = new MenuStrip();
            menuStrip.Items.AddRange(new ToolStripItem[] { fileMenu, this.toolsMenu, networkMenu, fuseMenu });

            this.downloadList.Columns.Add("Download", 420);
            this.downloadList.Columns.Add("State", 100);
            this.downloadList.Columns.Add("%", 50);
            this.cancelDownloadButton.Click += (sender, e) => this.CancelSelectedDownload();
            GroupBox downloadBox = new GroupBox { Text = "Downloads", Dock = DockStyle.Bottom, Height = 140 };
            downloadBox.Controls.Add(this.downloadList);
            downloadBox.Controls.Add(this.cancelDownloadButton);

            StatusStrip statusStrip = new StatusStrip();
            statusStrip.Items.AddRange(new ToolStripItem[] { this.messageLabel, this.reservationLabel, this.networkModeLabel });

            // Docking is laid out from the last added control back, so the menu strip takes the
            // top and the status strip the bottom before the download box docks above it, and the
            // Fill panel gets what is left; reordering these adds changes the layout.
            this.Controls.Add(this.featurePanel);
            this.Controls.Add(downloadBox);
            this.Controls.Add(statusStrip);
            this.Controls.Add(menuStrip);
            this.MainMenuStrip = menuStrip;

            // Only wired here; the timer starts at the end of Initialize, after the list is first
            // filled.
            this.downloadTimer.Tick += (sender, e) => this.RefreshDownloads();
        }

        /// <summary>
        /// Fills the window from the model and follows its events.
        /// </summary>
        public void Initialize()
        {
            IApplicationInfo applicationInfo = this.applicationFeaturesConfiguration.ApplicationConfiguration.ApplicationInfo;
            this.Text = applicationInfo.ApplicationDisplayName + " " + applicationInfo.ApplicationVersion;

            foreach (FeatureInfo featureInfo in this.model.GetToolMenuItems())
            {
                // Copied into a local so each click handler captures its own name; activating it
                // makes the model raise ActiveFeatureChanged, which shows the feature.
                string featureName = featureInfo.Name;
                this.toolsMenu.DropDownItems.Add(featureName, null, (sender, e) => this.model.ActivateFeature(featureName));
            }

            // Routed through RunOnUiThread so that an event raised on another thread still updates
            // the controls on the UI thread.
            this.model.ActiveFeatureChanged += (sender, e) => this.RunOnUiThread(() => this.ShowFeature(e.ActiveFeature));
            // The progress text stays until RefreshNetworkMode, run on the Changed event, clears
            // messageLabel.
            this.model.ApplicationNetworkModeChanging += (sender, e) => this.RunOnUiThread(() => this.messageLabel.Text = e.OnlineMode ? "Going online..." : "Going offline...");
            this.model.ApplicationNetworkModeChanged += (sender, e) => this.RunOnUiThread(this.RefreshNetworkMode);
            this.model.ReservationStateChanged += (sender, e) => this.RunOnUiThread(() => this.ShowReservation(e));

            // Draws the current state once, because the events only report later changes;
            // ShowReservation(null) writes the empty-set text.
            this.RefreshNetworkMode();
            this.ShowReservation(null);
            this.RefreshDownloads();
            this.downloadTimer.Start();
        }

        /// <summary>
        /// Disposes the window and stops following the downloads.
        /// </summary>
        /// <param name="disposing">True when disposing.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Stops the poll so no Tick reaches a disposed form.
                this.downloadTimer.Dispose();
            }

            base.Dispose(disposing);
        }

        private void ShowFeature(IFeature feature)
        {
            // Clear removes the previous feature's control without disposing it, so that feature
            // can be shown again later.
            this.featurePanel.Controls.Clear();
            // A feature that is not a Control leaves the panel empty, yet the menu checks below
            // still follow it.
            Control control = feature as Control;
            if (control != null)
            {
                control.Dock = DockStyle.Fill;
                this.featurePanel.Controls.Add(control);
            }

            foreach (ToolStripMenuItem item in this.toolsMenu.DropDownItems)
            {
                // Checks only the item whose text equals FeatureName; a null feature unchecks all.
                // Item texts come from FeatureInfo.Name, so an item is checked only when both
                // names agree.
                item.Checked = feature != null && item.Text == feature.FeatureName;
            }
        }

        private void RefreshNetworkMode()
        {
            bool isOnline = this.model.GetApplicationNetworkMode().IsOnline;
            this.onlineMenuItem.Checked = isOnline;
            this.networkModeLabel.Text = isOnline ? "Online" : "Offline";
            this.messageLabel.Text = string.Empty;
        }

        private void ShowReservation(ReservationStateChangedEventArgs e)
        {
            // Null skips the set update and only redraws the label.
            if (e != null)
            {
                if (e.IsReserved)
                {
                    this.reservedConnections.Add(e.Connection.ConnectionId);
                }
                else
                {
                    this.reservedConnections.Remove(e.Connection.ConnectionId);
                }
            }

            // Ids are joined with commas and each & is doubled so the label shows it instead of
            // taking it as a mnemonic marker; ids A&B and C show as Reserved: A&B, C.
            this.reservationLabel.Text = this.reservedConnections.Count == 0
                ? "No connection reserved"
                : "Reserved: " + string.Join(", ", this.reservedConnections.ToArray()).Replace("&", "&&");
        }

        private void StartFuse()
        {
            try
            {
                this.model.StartFuse();
                this.messageLabel.Text = "Fuse started.";
            }
            catch (InvalidOperationException exception)
            {
                // Only InvalidOperationException is caught; message X with inner message Y shows
                // as X: Y, and any other exception leaves the click handler.
                this.messageLabel.Text = exception.Message + (exception.InnerException != null ? ": " + exception.InnerException.Message : string.Empty);
            }
        }

        private void RefreshDownloads()
        {
            // Snapshot, so both passes below work on the same task list.
            List<DownloadTask> tasks = this.model.GetDownloadManagerTasks().ToList();
            // Rows whose task is gone are removed; ToList copies them first because Items cannot
            // change while being enumerated.
            foreach (ListViewItem item in this.downloadList.Items.Cast<ListViewItem>().Where(i => !tasks.Contains((DownloadTask)i.Tag)).ToList())
            {
                this.downloadList.Items.Remove(item);
            }

            foreach (DownloadTask task in tasks)
            {
                // Tag is typed object, so == compares references; with no match a new row is
                // appended with the task's source.
                ListViewItem item = this.downloadList.Items.Cast<ListViewItem>().FirstOrDefault(i => i.Tag == task);
                if (item == null)
                {
                    item = new ListViewItem(new[] { task.Source.ToString(), string.Empty, string.Empty }) { Tag = task };
                    this.downloadList.Items.Add(item);
                }

                item.SubItems[1].Text = task.State.ToString();
                item.SubItems[2].Text = task.ProgressPercentage.ToString();
            }
        }

        private void CancelSelectedDownload()
        {
            if (this.downloadList.SelectedItems.Count > 0)
            {
                this.model.CancelDownloadManagerTask((DownloadTask)this.downloadList.SelectedItems[0].Tag);
                // Refreshes at once instead of waiting up to a second for the next tick.
                this.RefreshDownloads();
            }
        }

        private void RunOnUiThread(Action action)
        {
            // Without a handle BeginInvoke cannot post, so the action then runs directly on the
            // calling thread.
            if (this.IsHandleCreated && this.InvokeRequired)
            {
                // Posts the action and returns without waiting, so the raising thread never blocks
                // on the UI.
                this.BeginInvoke(action);
            }
            else
            {
                action();
            }
        }
    }
}
