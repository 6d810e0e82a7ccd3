/*
 * Lists the product connections the connection manager knows, lets the user pick one into the
 * selected connection, shows the selected product's details, and presents the laid-out features as
 * a tree whose unsupported entries are grayed out. Construction only stores references; Initialize
 * must run once before the window is shown, because it builds every control, subscribes to the
 * connection, product, feature and network events, and paints each area once. Events from other
 * threads reach the controls through InvokeOnUiThread, and every Show method rebuilds its whole
 * area from current state rather than applying the change carried by the event.
 */
namespace Nokia.CareSuite.Applications.ProductSupportToolForStore
{
    #region Using Directives

    using System;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using Nokia.CareSuite.Applications.ApplicationLauncher.Preferences;
    using Nokia.CareSuite.Configuration.ApplicationConfiguration;
    using Nokia.CareSuite.Connectivity;
    using Nokia.CareSuite.DataPackages.DownloadManager;
    using Nokia.CareSuite.Net;
    using Nokia.CareSuite.PlugIns.DataPackageSelection;
    using Nokia.CareSuite.PlugIns.FeatureHost;
    using Nokia.CareSuite.PlugIns.FeatureLayout;
    using Nokia.CareSuite.PlugIns.PreferencesEditor;
    using Nokia.CareSuite.PlugIns.ProductInformation;
    using Nokia.CareSuite.PlugIns.ProductSupportConfigurationReader;
    using Nokia.CareSuite.Preferences;
    using Nokia.CareSuite.ProductSelection;
    using Nokia.CareSuite.Reporting.ActionReporting;

    #endregion

    /// <summary>
    /// The main window: the connected products and the selected one with its product information,
    /// the laid-out features and whether each is supported for the product (the selected one shown),
    /// the product information and product mode plug-ins, online/offline, preferences and Exit.
    /// </summary>
    internal class ProductSupportToolForStoreMainFormView : Form
    {
        #region Fields

        private readonly ConnectionManager connectionManager;
        private readonly SelectedConnection selectedConnection;
        private readonly ISelectedProduct selectedProduct;
        private readonly FeatureLayout featureLayout;
        private readonly IFeatureHost featureHost;
        private readonly IFeatureSupportOverrides featureSupportOverrides;
        private readonly FeatureSupportOverridesWriter featureSupportOverridesWriter;
        private readonly FeatureHostModule productInfoModule;
        private readonly FeatureHostModule productModeModule;
        private readonly IProductInfo productInformation;
        private readonly IApplicationNetworkMode applicationNetworkMode;
        private readonly IPreferencesEditorModel preferencesEditorModel;
        private readonly IApplicationInfo applicationInfo;

        /// <summary>
        /// These controls are created in Initialize and stay null until then, so none of the Show
        /// methods may run before it.
        /// </summary>
        private ComboBox connectionsComboBox;
        private Label productLabel;
        private FlowLayoutPanel productPlugInsPanel;
        private TreeView featuresTreeView;
        private Panel featurePanel;
        private ToolStripMenuItem workOnlineMenuItem;
        private ToolStripStatusLabel networkModeLabel;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ProductSupportToolForStoreMainFormView"/> class.
        /// </summary>
        public ProductSupportToolForStoreMainFormView(
            ConnectionManager connectionManager,
            SelectedConnection selectedConnection,
            IActionReporting actionReporting,
            IPreferences preferences,
            IApplicationConfiguration applicationConfiguration,
            ISelectedProduct selectedProduct,
            FeatureLayout featureLayout,
            IFeatureHost featureHost,
            IFeatureSupportOverrides featureSupportOverrides,
            FeatureSupportOverridesWriter featureSupportOverridesWriter,
            FeatureHostModule productModule,
            FeatureHostModule productInfoModule,
            FeatureHostModule productModeModule,
            IProductInfo productInformation,
            IApplicationNetworkMode applicationNetworkMode,
            IDownloadManager downloadManager,
            IPreferencesEditorModel preferencesEditorModel,
            DataPackageSelection dataPackageSelection,
            IApplicationInfo applicationInfo,
            ProductSupportConfigurationReader productSupportConfigurationReader,
            PlugIns.FiRe.FiRe fiRe)
        {
            // Only references are stored here; no control exists and no event is subscribed yet.
            this.connectionManager = connectionManager;
            this.selectedConnection = selectedConnection;
            this.selectedProduct = selectedProduct;
            this.featureLayout = featureLayout;
            this.featureHost = featureHost;
            this.featureSupportOverrides = featureSupportOverrides;
            this.featureSupportOverridesWriter = featureSupportOverridesWriter;
            this.productInfoModule = productInfoModule;
            this.productModeModule = productModeModule;
            this.productInformation = productInformation;
            this.applicationNetworkMode = applicationNetworkMode;
            this.preferencesEditorModel = preferencesEditorModel;
            this.applicationInfo = applicationInfo;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Builds the window and starts following the products, the features and the network mode.
        /// </summary>
        public void Initialize()
        {
            this.Text = this.applicationInfo.ApplicationDisplayName + " " + this.applicationInfo.ApplicationVersion;
            this.ClientSize = new Size(900, 600);

            MenuStrip menu = new MenuStrip();
            ToolStripMenuItem fileMenu = new ToolStripMenuItem("&File");
            fileMenu.DropDownItems.Add("&Preferences...", null, (sender, e) => this.ShowPreferences());
            fileMenu.DropDownItems.Add(new ToolStripSeparator());
            fileMenu.DropDownItems.Add("E&xit", null, (sender, e) => this.Close());
            ToolStripMenuItem networkMenu = new ToolStripMenuItem("&Network");
            this.workOnlineMenuItem = new ToolStripMenuItem("Work &online");
            // The new mode is the opposite of the mode read from applicationNetworkMode, not of
            // the item's Checked state. The check mark itself changes only when CurrentModeChanged
            // makes ShowNetworkMode run.
            this.workOnlineMenuItem.Click += (sender, e) =>
                this.applicationNetworkMode.SetOnlineMode(!this.applicationNetworkMode.GetCurrentMode().IsOnline);
            networkMenu.DropDownItems.Add(this.workOnlineMenuItem);
            menu.Items.AddRange(new ToolStripItem[] { fileMenu, networkMenu });

            // DropDownList keeps the user from typing, so the selected item is always a
            // ConnectionItem or the placeholder string.
            this.connectionsComboBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 420 };
            // SelectionChangeCommitted is raised for user picks only, not when ShowConnections
            // sets SelectedItem, so rebuilding the list does not loop back into Select. Picking
            // the placeholder string passes null.
            this.connectionsComboBox.SelectionChangeCommitted += (sender, e) =>
                this.selectedConnection.Select(this.connectionsComboBox.SelectedItem is ConnectionItem ? ((ConnectionItem)this.connectionsComboBox.SelectedItem).Connection : null);
            this.productLabel = new Label { AutoSize = true, Padding = new Padding(0, 6, 0, 0) };
            this.productPlugInsPanel = new FlowLayoutPanel { AutoSize = true, Dock = DockStyle.Top };
            FlowLayoutPanel productPanel = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 34, Padding = new Padding(4) };
            productPanel.Controls.AddRange(new Control[] { new Label { Text = "Product:", AutoSize = true, Padding = new Padding(0, 6, 0, 0) }, this.connectionsComboBox, this.productLabel });

            // HideSelection is off so the chosen feature stays highlighted while focus is in the
            // feature panel.
            this.featuresTreeView = new TreeView { Dock = DockStyle.Left, Width = 260, HideSelection = false };
            this.featuresTreeView.AfterSelect += (sender, e) => this.ShowSelectedFeature();
            ContextMenuStrip featureMenu = new ContextMenuStrip();
            // Each entry acts on the currently selected node, not on the node under the mouse.
            featureMenu.Items.Add("Supported", null, (sender, e) => this.OverrideSelectedFeature(true));
            featureMenu.Items.Add("Not supported", null, (sender, e) => this.OverrideSelectedFeature(false));
            // null is the third state of the bool? parameter, beside true and false.
            featureMenu.Items.Add("As configured", null, (sender, e) => this.OverrideSelectedFeature(null));
            this.featuresTreeView.ContextMenuStrip = featureMenu;
            this.featurePanel = new Panel { Dock = DockStyle.Fill, BorderStyle = BorderStyle.Fixed3D };

            StatusStrip statusStrip = new StatusStrip();
            this.networkModeLabel = new ToolStripStatusLabel();
            statusStrip.Items.Add(this.networkModeLabel);

            // Docked controls added later are laid out first, so the status strip and menu take
            // the edges, then the product panels and tree, and the Fill panel added first gets
            // what is left.
            this.Controls.Add(this.featurePanel);
            this.Controls.Add(this.featuresTreeView);
            this.Controls.Add(this.productPlugInsPanel);
            this.Controls.Add(productPanel);
            this.Controls.Add(menu);
            this.Controls.Add(statusStrip);
            this.MainMenuStrip = menu;

            // Reading Value creates each feature of the product info and product mode modules;
            // features that are not controls are skipped, and product info controls come first.
            foreach (Control control in this.productInfoModule.Features.Concat(this.productModeModule.Features).Select(f => f.Value).OfType<Control>())
            {
                this.productPlugInsPanel.Controls.Add(control);
            }

            // The handlers are attached before the initial paint, but InvokeOnUiThread drops them
            // until the window has a handle. That is why the four Show calls below paint the
            // starting state directly.
            this.connectionManager.ConnectionAdded += (sender, e) => this.InvokeOnUiThread(this.ShowConnections);
            this.connectionManager.ConnectionRemoved += (sender, e) => this.InvokeOnUiThread(this.ShowConnections);
            this.selectedConnection.ConnectionChanged += (sender, e) => this.InvokeOnUiThread(this.ShowConnections);
            this.selectedConnection.ConnectionUpdated += (sender, e) => this.InvokeOnUiThread(this.ShowConnections);
            this.selectedProduct.ProductTypeChanged += (sender, e) => this.InvokeOnUiThread(this.ShowProduct);
            this.featureHost.FeatureSupportChanged += (sender, e) => this.InvokeOnUiThread(this.ShowFeatures);
            this.featureLayout.LayoutChanged += (sender, e) => this.InvokeOnUiThread(this.ShowFeatures);
            this.applicationNetworkMode.CurrentModeChanged += (sender, e) => this.InvokeOnUiThread(this.ShowNetworkMode);

            this.selectedConnection.Attach(this.connectionManager);
            this.ShowConnections();
            this.ShowProduct();
            this.ShowFeatures();
            this.ShowNetworkMode();
        }

        private void InvokeOnUiThread(MethodInvoker method)
        {
            // Connection events come from other threads and may still arrive while the window
            // closes; they are dropped once it has no handle.
            if (this.IsDisposed || !this.IsHandleCreated)
            {
                return;
            }

            // BeginInvoke queues the call without waiting, so the raising thread is never blocked
            // by the UI thread. The queued call may run after state changed again, which is
            // harmless because each Show method rereads it.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(method);
            }
            else
            {
                method();
            }
        }

        /// <summary>
        /// The list is rebuilt from scratch on every connection event.
        /// </summary>
        private void ShowConnections()
        {
            this.connectionsComboBox.Items.Clear();
            foreach (IConnection connection in this.connectionManager.GetAllConnections())
            {
                ConnectionItem item = new ConnectionItem(connection);
                this.connectionsComboBox.Items.Add(item);
                // Both sides are interface references, so == compares identity. With three
                // connections and the second selected, the second item becomes selected; if the
                // selected connection is absent, none is.
                if (connection == this.selectedConnection.Connection)
                {
                    this.connectionsComboBox.SelectedItem = item;
                }
            }

            // The placeholder is a plain string, so choosing it gives Select a null connection.
            if (this.connectionsComboBox.Items.Count == 0)
            {
                this.connectionsComboBox.Items.Add("No product connected");
                this.connectionsComboBox.SelectedIndex = 0;
            }

            // Connection changes can change the product too, so the product line is refreshed with
            // the list.
            this.ShowProduct();
        }

        private void ShowProduct()
        {
            // Without a product type the line is blank and ProductInfo is not queried.
            if (this.selectedProduct.ProductType == null)
            {
                this.productLabel.Text = string.Empty;
                return;
            }

            try
            {
                this.productLabel.Text = string.Format(
                    "Type: {0}   Code: {1}   Software version: {2}",
                    this.productInformation.GetProductType(),
                    this.productInformation.GetProductCode(),
                    this.productInformation.GetSoftwareVersion());
            }
            catch (ProductInfoException exception)
            {
                // Only ProductInfoException is caught: the line then falls back to the type known
                // from selectedProduct plus the error text, and any other exception propagates.
                this.productLabel.Text = "Type: " + this.selectedProduct.ProductType + "   (" + exception.Message + ")";
            }
        }

        private void ShowFeatures()
        {
            // Nodes are recreated below, so the selection is carried over by display text alone.
            string selectedName = this.featuresTreeView.SelectedNode == null ? null : this.featuresTreeView.SelectedNode.Text;
            this.featuresTreeView.BeginUpdate();
            this.featuresTreeView.Nodes.Clear();
            foreach (FeatureLayoutGroup group in this.featureLayout.GetLayout())
            {
                TreeNode groupNode = this.featuresTreeView.Nodes.Add(group.Name);
                foreach (Lazy<object, IFeatureMetadata> feature in group.Features)
                {
                    bool supported = this.featureHost.IsFeatureSupported(feature);
                    TreeNode node = groupNode.Nodes.Add(FeatureHost.GetFeatureDisplayName(feature.Metadata.ImplementingType));
                    node.Tag = feature;
                    // Unsupported features stay in the tree but are drawn in the gray text color.
                    node.ForeColor = supported ? SystemColors.ControlText : SystemColors.GrayText;
                    node.ToolTipText = supported ? "Supported" : "Not supported for this product";
                    // Every matching node is assigned in turn, so when two features share a
                    // display name the last one in layout order ends up selected.
                    if (node.Text == selectedName)
                    {
                        this.featuresTreeView.SelectedNode = node;
                    }
                }
            }

            this.featuresTreeView.ExpandAll();
            this.featuresTreeView.EndUpdate();
            // Setting SelectedNode above already raises AfterSelect, but when no node matches,
            // nothing does. This call then clears the panel of the previous feature.
            this.ShowSelectedFeature();
        }

        private void ShowSelectedFeature()
        {
            // Lazy creates a feature on its first Value read and then returns the same instance,
            // so a feature control is reused each time it is shown.
            this.featurePanel.Controls.Clear();
            Lazy<object, IFeatureMetadata> feature = this.featuresTreeView.SelectedNode == null
                ? null
                : this.featuresTreeView.SelectedNode.Tag as Lazy<object, IFeatureMetadata>;
            if (feature == null)
            {
                return;
            }

            // Support is checked again here because overrides or the product may have changed
            // since the node was drawn.
            if (!this.featureHost.IsFeatureSupported(feature))
            {
                this.featurePanel.Controls.Add(new Label { Text = "This feature is not supported for the selected product.", AutoSize = true });
                return;
            }

            Control control = feature.Value as Control;
            if (control != null)
            {
                control.Dock = DockStyle.Fill;
                this.featurePanel.Controls.Add(control);
            }
        }

        private void OverrideSelectedFeature(bool? supported)
        {
            // Group nodes carry no Tag, so the context menu does nothing on them.
            Lazy<object, IFeatureMetadata> feature = this.featuresTreeView.SelectedNode == null
                ? null
                : this.featuresTreeView.SelectedNode.Tag as Lazy<object, IFeatureMetadata>;
            if (feature != null)
            {
                // The override is keyed by the name derived from the implementing type, not by the
                // display text in the tree.
                this.featureSupportOverrides.SetFeatureSupportOverride(FeatureHost.GetFeatureName(feature.Metadata.ImplementingType), supported);
                // The whole override set is written after each change. The tree is redrawn only if
                // the feature host then raises FeatureSupportChanged.
                this.featureSupportOverridesWriter.Write(this.featureSupportOverrides);
            }
        }

        private void ShowNetworkMode()
        {
            // The mode is read fresh rather than taken from the event, so a queued call shows the
            // latest state.
            bool online = this.applicationNetworkMode.GetCurrentMode().IsOnline;
            this.workOnlineMenuItem.Checked = online;
            this.networkModeLabel.Text = online ? "Online" : "Offline";
        }

        private void ShowPreferences()
        {
            // The dialog is modal over this window and is disposed as soon as it closes.
            using (PreferencesDialog dialog = new PreferencesDialog(this.preferencesEditorModel))
            {
                dialog.ShowDialog(this);
            }
        }

        #endregion

        #region Nested Types

        /// <summary>
        /// A connection as the connection list shows it.
        /// </summary>
        private sealed class ConnectionItem
        {
            public ConnectionItem(IConnection connection)
            {
                this.Connection = connection;
            }

            public IConnection Connection { get; private set; }

            /// <summary>
            /// The combo box displays items through ToString. A connection with no product name
            /// shows as "Unknown product", followed by its product type in parentheses, its media
            /// type and its port id.
            /// </summary>
            public override string ToString()
            {
                return string.Format(
                    "{0} ({1}) on {2} {3}",
                    this.Connection.ProductName ?? "Unknown product",
                    this.Connection.ProductType,
                    this.Connection.MediaType,
                    this.Connection.PortId);
            }
        }

        #endregion
    }
}
