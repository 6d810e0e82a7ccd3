/*
 * Provides a feature panel that lists every connected phone with the adaptation that supports it,
 * its software version and the last update result, and updates the selected phone's software on a
 * thread-pool task. Each lookup scans the supports in the order AddSupport added them and takes
 * the first whose IsSupported accepts the connection. An update reserves the connection first, and
 * a reserved connection's version is not read. Results live in a locked dictionary written by
 * update tasks, and every change rebuilds the whole list through RunOnUiThread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Nokia.CareSuite.Connectivity;
using Nokia.CareSuite.Diagnostics;
using Nokia.CareSuite.Features.Incubation;
using Nokia.CareSuite.MultiTools.ConnectionReservation;
using Nokia.CareSuite.MultiTools.FeatureHost;
using Nokia.CareSuite.MultiTools.Primitives;
using Nokia.CareSuite.Net;
using Nokia.CareSuite.Reporting.ActionReporting;

namespace Nokia.CareSuite.PlugIns.MultiRefurbish
{
    /// <summary>
    /// The software update feature: lists the connected phones with the adaptation that supports
    /// each, and updates the software of the chosen phone while its connection is reserved.
    /// </summary>
    public class MultiRefurbishView : UserControl, IFeature
    {
        private readonly IConnectionManager connectionManager;
        private readonly IApplicationNetworkMode applicationNetworkMode;
        private readonly ConnectionReservationManager connectionReservationManager;
        /// <summary>
        /// Order matters: the first adaptation accepting a connection wins, both for display and
        /// for updating.
        /// </summary>
        private readonly List<KeyValuePair<IProductAdaptation, IMultiRefurbish>> supports = new List<KeyValuePair<IProductAdaptation, IMultiRefurbish>>();
        /// <summary>
        /// Last result text per connection, read on the UI thread and written from update tasks, so
        /// every access locks it; entries are overwritten, never removed.
        /// </summary>
        private readonly Dictionary<IConnection, string> results = new Dictionary<IConnection, string>();
        private readonly ListView phoneList;
        private readonly Button updateButton;
        private readonly Label networkModeLabel;

        /// <summary>
        /// Initializes a new instance of the <see cref="MultiRefurbishView"/> class.
        /// </summary>
        /// <param name="connectionManager">The connections of the phones.</param>
        /// <param name="applicationFeaturesConfiguration">The features' configuration.</param>
        /// <param name="actionReporting">The action reporting.</param>
        /// <param name="applicationNetworkMode">The network mode.</param>
        /// <param name="connectionReservationManager">Reserves a connection while it is updated.</param>
        public MultiRefurbishView(
            IConnectionManager connectionManager,
            IApplicationFeaturesConfiguration applicationFeaturesConfiguration,
            IActionReporting actionReporting,
            IApplicationNetworkMode applicationNetworkMode,
            ConnectionReservationManager connectionReservationManager)
        {
            this.connectionManager = connectionManager;
            this.applicationNetworkMode = applicationNetworkMode;
            this.connectionReservationManager = connectionReservationManager;

            this.phoneList = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, MultiSelect = false, HideSelection = false };
            this.phoneList.Columns.Add("Connection", 160);
            this.phoneList.Columns.Add("Product", 90);
            this.phoneList.Columns.Add("Name", 100);
            this.phoneList.Columns.Add("Adaptation", 80);
            this.phoneList.Columns.Add("Software version", 140);
            this.phoneList.Columns.Add("Result", 300);

            this.updateButton = new Button { Text = "Update", Dock = DockStyle.Right, Width = 100 };
            this.updateButton.Click += (sender, e) =>
            {
                if (this.phoneList.SelectedItems.Count > 0)
                {
                    // The returned task is not awaited; its text reaches the list through
                    // SetResult.
                    this.UpdateSoftware((IConnection)this.phoneList.SelectedItems[0].Tag);
                }
            };

            this.networkModeLabel = new Label { Dock = DockStyle.Fill, TextAlign = System.Drawing.ContentAlignment.MiddleLeft };
            Panel buttonPanel = new Panel { Dock = DockStyle.Bottom, Height = 32, Padding = new Padding(4) };
            buttonPanel.Controls.Add(this.networkModeLabel);
            buttonPanel.Controls.Add(this.updateButton);

            this.Controls.Add(this.phoneList);
            this.Controls.Add(buttonPanel);

            // Any add, removal or update of a connection rebuilds the whole list on the UI thread.
            this.connectionManager.ConnectionAdded += (sender, e) => this.RunOnUiThread(this.RefreshPhones);
            this.connectionManager.ConnectionRemoved += (sender, e) => this.RunOnUiThread(this.RefreshPhones);
            this.connectionManager.ConnectionUpdated += (sender, e) => this.RunOnUiThread(this.RefreshPhones);
            this.applicationNetworkMode.CurrentModeChanged += (sender, e) => this.RunOnUiThread(this.RefreshNetworkMode);

            this.RefreshNetworkMode();
        }

        /// <inheritdoc />
        public string FeatureName
        {
            get { return "Software update"; }
        }

        /// <summary>
        /// Adds a product adaptation and the refurbish implementation for the phones it supports.
        /// </summary>
        /// <param name="productAdaptation">The product adaptation.</param>
        /// <param name="multiRefurbish">The refurbish implementation.</param>
        public void AddSupport(IProductAdaptation productAdaptation, IMultiRefurbish multiRefurbish)
        {
            // Appended after the existing supports, so it wins only for phones no earlier
            // adaptation accepts.
            this.supports.Add(new KeyValuePair<IProductAdaptation, IMultiRefurbish>(productAdaptation, multiRefurbish));
            this.RefreshPhones();
        }

        /// <summary>
        /// Updates the software of the phone on a connection, in the background, while the
        /// connection is reserved.
        /// </summary>
        /// <param name="connection">The connection.</param>
        /// <returns>The update; its result is the text shown for the phone.</returns>
        internal Task<string> UpdateSoftware(IConnection connection)
        {
            KeyValuePair<IProductAdaptation, IMultiRefurbish> support = this.supports.FirstOrDefault(s => s.Key.IsSupported(connection));
            // With no match FirstOrDefault yields a default pair whose Value is null, which serves
            // as the not-supported test.
            if (support.Value == null)
            {
                // Early outcomes return an already completed task carrying the text also shown in
                // the Result column.
                return Task.FromResult(this.SetResult(connection, "No product adaptation supports this phone."));
            }

            // A connection already reserved, for example by an update still running, is refused as
            // busy.
            if (!this.connectionReservationManager.TryReserve(connection))
            {
                return Task.FromResult(this.SetResult(connection, "The phone is busy."));
            }

            // Shown before the background work starts, so the row reads Updating... while the task
            // runs.
            this.SetResult(connection, "Updating...");
            return Task.Run(() =>
            {
                string result;
                try
                {
                    // Built from what UpdateSoftware returns; a return of 10.5 gives Updated to
                    // 10.5.
                    result = "Updated to " + support.Value.UpdateSoftware(connection) + ".";
                }
                catch (Exception exception)
                {
                    Tracer<MultiRefurbishView>.WriteError(exception, "Software update failed.");
                    // Any exception is traced and becomes Failed: plus its message, so the task
                    // does not fault because of the update call.
                    result = "Failed: " + exception.Message;
                }
                finally
                {
                    // Runs on success and failure alike, and before SetResult, so the refresh
                    // SetResult triggers reads the version again.
                    this.connectionReservationManager.Release(connection);
                }

                return this.SetResult(connection, result);
            });
        }

        /// <summary>
        /// Stores the text under the lock, asks for a rebuild on the UI thread, and returns the
        /// text so the update task can return it.
        /// </summary>
        private string SetResult(IConnection connection, string result)
        {
            lock (this.results)
            {
                this.results[connection] = result;
            }

            this.RunOnUiThread(this.RefreshPhones);
            return result;
        }

        private void RefreshPhones()
        {
            // The selection is remembered by connection because the rows are rebuilt from scratch.
            IConnection selected = this.phoneList.SelectedItems.Count > 0 ? (IConnection)this.phoneList.SelectedItems[0].Tag : null;
            this.phoneList.BeginUpdate();
            this.phoneList.Items.Clear();
            foreach (IConnection connection in this.connectionManager.GetAllConnections())
            {
                KeyValuePair<IProductAdaptation, IMultiRefurbish> support = this.supports.FirstOrDefault(s => s.Key.IsSupported(connection));
                string softwareVersion = string.Empty;
                // Only supported phones that are not reserved are read, so a phone being updated
                // shows an empty version.
                if (support.Value != null && !this.connectionReservationManager.IsReserved(connection))
                {
                    try
                    {
                        softwareVersion = support.Value.ReadSoftwareVersion(connection);
                    }
                    catch (Exception exception)
                    {
                        // A failed read is traced as a warning and leaves the version empty; the
                        // row is still added.
                        Tracer<MultiRefurbishView>.WriteWarning(exception, "Software version not read.");
                    }
                }

                string result;
                lock (this.results)
                {
                    // With no stored result, result stays null and shows as an empty cell.
                    this.results.TryGetValue(connection, out result);
                }

                ListViewItem item = new ListViewItem(new[]
                {
                    connection.ConnectionId,
                    connection.ProductType,
                    connection.ProductName,
                    support.Key != null ? support.Key.ProductAdaptation : "Not supported",
                    softwareVersion,
                    result ?? string.Empty,
                });
                item.Tag = connection;
                // Reselects the previously selected connection, compared by reference; a removed
                // connection leaves nothing selected.
                item.Selected = connection == selected;
                this.phoneList.Items.Add(item);
            }

            this.phoneList.EndUpdate();
        }

        private void RefreshNetworkMode()
        {
            this.networkModeLabel.Text = this.applicationNetworkMode.GetCurrentMode().IsOnline
                ? "Online: a software package missing from the local data packages is downloaded."
                : "Offline: software packages are taken from the local data packages only.";
        }

        private void RunOnUiThread(Action action)
        {
            if (this.IsHandleCreated && this.InvokeRequired)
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
