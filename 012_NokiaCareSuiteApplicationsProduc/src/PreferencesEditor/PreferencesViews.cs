namespace Nokia.CareSuite.PlugIns.PreferencesEditor
{
    #region Using Directives

    using System;
    using System.Windows.Forms;
    using Nokia.CareSuite.Applications.ApplicationLauncher.Preferences;
    using Nokia.CareSuite.Applications.ProductSupportToolForStore.Properties;
    using Nokia.CareSuite.Net;
    using Nokia.CareSuite.PlugIns.CrashFilesUpload;
    using Nokia.CareSuite.Preferences;

    #endregion

    /// <summary>
    /// A tab of the preferences dialog over some preferences: Initialize shows their values, a
    /// change raises PreferencesChanged, SavePreferences writes them.
    /// </summary>
    public abstract class PreferencesViewBase : UserControl, IPreferencesEditorItem
    {
        private readonly TableLayoutPanel table;
        private bool initializing;

        /// <summary>
        /// Initializes a new instance of the <see cref="PreferencesViewBase"/> class.
        /// </summary>
        /// <param name="preferences">The preferences.</param>
        /// <param name="itemName">The tab title.</param>
        protected PreferencesViewBase(IPreferences preferences, string itemName)
        {
            this.Accessor = preferences.GetApplicationPreferenceAccessor();
            this.ItemName = itemName;
            this.table = new TableLayoutPanel { Dock = DockStyle.Top, AutoSize = true, ColumnCount = 2, Padding = new Padding(8) };
            this.table.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            this.table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            this.Controls.Add(this.table);
        }

        /// <summary>Raised when a value was changed.</summary>
        public event EventHandler<EventArgs> PreferencesChanged;

        /// <summary>Gets the tab title.</summary>
        public string ItemName { get; private set; }

        /// <summary>Gets the preferences accessor.</summary>
        protected IPreferencesAccessor Accessor { get; private set; }

        /// <summary>
        /// Shows the stored values.
        /// </summary>
        public void Initialize()
        {
            this.initializing = true;
            try
            {
                this.LoadPreferences();
            }
            finally
            {
                this.initializing = false;
            }
        }

        /// <summary>
        /// Raises PreferencesChanged, unless the stored values are being shown.
        /// </summary>
        public void OnPreferencesChanged()
        {
            EventHandler<EventArgs> handler = this.PreferencesChanged;
            if (!this.initializing && handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Tells whether the values can be saved.
        /// </summary>
        /// <returns>True when valid.</returns>
        public virtual bool IsValid()
        {
            return true;
        }

        /// <summary>
        /// Writes the values.
        /// </summary>
        public abstract void SavePreferences();

        /// <summary>
        /// Shows the stored values in the controls.
        /// </summary>
        protected abstract void LoadPreferences();

        /// <summary>
        /// Adds a labelled control whose changes count as preference changes.
        /// </summary>
        /// <typeparam name="T">The control type.</typeparam>
        /// <param name="label">The label; null for none.</param>
        /// <param name="control">The control.</param>
        /// <returns>The control.</returns>
        protected T AddRow<T>(string label, T control) where T : Control
        {
            this.table.Controls.Add(new Label { Text = label ?? string.Empty, AutoSize = true, Anchor = AnchorStyles.Left });
            control.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            CheckBox checkBox = control as CheckBox;
            RadioButton radioButton = control as RadioButton;
            if (checkBox != null)
            {
                checkBox.CheckedChanged += (sender, e) => this.OnPreferencesChanged();
            }
            else if (radioButton != null)
            {
                radioButton.CheckedChanged += (sender, e) => this.OnPreferencesChanged();
            }
            else
            {
                control.TextChanged += (sender, e) => this.OnPreferencesChanged();
            }

            this.table.Controls.Add(control);
            return control;
        }
    }

    /// <summary>
    /// The network tab: start in online mode and the crash-upload address.
    /// </summary>
    public class NetworkPreferencesView : PreferencesViewBase
    {
        /// <summary>The preference that starts the application online.</summary>
        public const string StartsInOnlineModePreferenceName = "StartsInOnlineMode";

        private readonly CheckBox startsInOnlineMode;
        private readonly TextBox crashFilesUploadAddress;

        /// <summary>Initializes a new instance of the <see cref="NetworkPreferencesView"/> class.</summary>
        /// <param name="preferences">The preferences.</param>
        /// <param name="itemName">The tab title.</param>
        public NetworkPreferencesView(IPreferences preferences, string itemName)
            : base(preferences, itemName)
        {
            this.startsInOnlineMode = this.AddRow(null, new CheckBox { Text = "Start in online mode", AutoSize = true });
            this.crashFilesUploadAddress = this.AddRow("Crash file upload address:", new TextBox());
        }

        /// <summary>Tells whether the address is an absolute http address.</summary>
        /// <returns>True when valid.</returns>
        public override bool IsValid()
        {
            Uri address;
            return Uri.TryCreate(this.crashFilesUploadAddress.Text, UriKind.Absolute, out address);
        }

        /// <summary>Writes the values.</summary>
        public override void SavePreferences()
        {
            this.Accessor.Write(StartsInOnlineModePreferenceName, this.startsInOnlineMode.Checked);
            this.Accessor.Write(CrashFilesUpload.UploadAddressPreferenceName, this.crashFilesUploadAddress.Text);
        }

        /// <summary>Shows the stored values.</summary>
        protected override void LoadPreferences()
        {
            this.startsInOnlineMode.Checked = this.Accessor.Read<bool>(StartsInOnlineModePreferenceName);
            this.crashFilesUploadAddress.Text = this.Accessor.Read<string>(CrashFilesUpload.UploadAddressPreferenceName);
        }
    }

    /// <summary>
    /// The proxy tab: the proxy type, address, port, user and password the selected proxy is made of.
    /// </summary>
    public class ProxyPreferencesView : PreferencesViewBase
    {
        private readonly RadioButton noProxy;
        private readonly RadioButton systemProxy;
        private readonly RadioButton manualProxy;
        private readonly TextBox address;
        private readonly NumericUpDown port;
        private readonly TextBox userName;
        private readonly TextBox password;

        /// <summary>Initializes a new instance of the <see cref="ProxyPreferencesView"/> class.</summary>
        /// <param name="preferences">The preferences.</param>
        /// <param name="itemName">The tab title.</param>
        public ProxyPreferencesView(IPreferences preferences, string itemName)
            : base(preferences, itemName)
        {
            this.noProxy = this.AddRow("Proxy:", new RadioButton { Text = "No proxy", AutoSize = true });
            this.systemProxy = this.AddRow(null, new RadioButton { Text = "System proxy", AutoSize = true });
            this.manualProxy = this.AddRow(null, new RadioButton { Text = "Manual proxy", AutoSize = true });
            this.address = this.AddRow("Address:", new TextBox());
            this.port = this.AddRow("Port:", new NumericUpDown { Minimum = 0, Maximum = 65535 });
            this.userName = this.AddRow("User name:", new TextBox());
            this.password = this.AddRow("Password:", new TextBox { UseSystemPasswordChar = true });
            this.port.ValueChanged += (sender, e) => this.OnPreferencesChanged();
        }

        /// <summary>Tells whether a manual proxy has an address and a port.</summary>
        /// <returns>True when valid.</returns>
        public override bool IsValid()
        {
            return !this.manualProxy.Checked || (this.address.Text.Trim().Length > 0 && this.port.Value > 0);
        }

        /// <summary>Writes the values.</summary>
        public override void SavePreferences()
        {
            this.Accessor.Write(Resources.Preferences_ProxyAddress, this.address.Text.Trim());
            this.Accessor.Write(Resources.Preferences_ProxyPort, (int)this.port.Value);
            this.Accessor.Write(Resources.Preferences_ProxyUserName, this.userName.Text);
            this.Accessor.Write(Resources.Preferences_ProxyPassword, this.password.Text);
            this.Accessor.Write(
                Resources.Preferences_ProxyType,
                this.manualProxy.Checked ? ProxyType.Manual : (this.systemProxy.Checked ? ProxyType.System : ProxyType.None));
        }

        /// <summary>Shows the stored values.</summary>
        protected override void LoadPreferences()
        {
            ProxyType proxyType = this.Accessor.Read<ProxyType>(Resources.Preferences_ProxyType);
            this.noProxy.Checked = proxyType == ProxyType.None;
            this.systemProxy.Checked = proxyType == ProxyType.System;
            this.manualProxy.Checked = proxyType == ProxyType.Manual;
            this.address.Text = this.Accessor.Read<string>(Resources.Preferences_ProxyAddress);
            this.port.Value = Math.Max(0, Math.Min(65535, this.Accessor.Read<int>(Resources.Preferences_ProxyPort)));
            this.userName.Text = this.Accessor.Read<string>(Resources.Preferences_ProxyUserName);
            this.password.Text = this.Accessor.Read<string>(Resources.Preferences_ProxyPassword);
        }
    }
}

namespace Nokia.CareSuite.PlugIns.PreferencesEditor.DataPackagePreferences
{
    using System.Windows.Forms;
    using Nokia.CareSuite.PlugIns.CrashFilesUpload;
    using Nokia.CareSuite.Preferences;

    /// <summary>
    /// The data package tab: the folders data packages and crash files are kept in.
    /// </summary>
    public class DataPackagePreferencesView : PreferencesViewBase
    {
        /// <summary>The preference naming the data package folder.</summary>
        public const string DataPackagePathPreferenceName = "DataPackagePath";

        private readonly TextBox dataPackagePath;
        private readonly TextBox crashFilePath;

        /// <summary>Initializes a new instance of the <see cref="DataPackagePreferencesView"/> class.</summary>
        /// <param name="preferences">The preferences.</param>
        /// <param name="itemName">The tab title.</param>
        public DataPackagePreferencesView(IPreferences preferences, string itemName)
            : base(preferences, itemName)
        {
            this.dataPackagePath = this.AddRow("Data package folder:", new TextBox());
            this.crashFilePath = this.AddRow("Crash file folder:", new TextBox());
        }

        /// <summary>Tells whether both folders are given.</summary>
        /// <returns>True when valid.</returns>
        public override bool IsValid()
        {
            return this.dataPackagePath.Text.Trim().Length > 0 && this.crashFilePath.Text.Trim().Length > 0;
        }

        /// <summary>Writes the values.</summary>
        public override void SavePreferences()
        {
            this.Accessor.Write(DataPackagePathPreferenceName, this.dataPackagePath.Text.Trim());
            this.Accessor.Write(CrashFilesUpload.CrashFilePathPreferenceName, this.crashFilePath.Text.Trim());
        }

        /// <summary>Shows the stored values.</summary>
        protected override void LoadPreferences()
        {
            this.dataPackagePath.Text = this.Accessor.Read<string>(DataPackagePathPreferenceName);
            this.crashFilePath.Text = this.Accessor.Read<string>(CrashFilesUpload.CrashFilePathPreferenceName);
        }
    }
}

namespace Nokia.CareSuite.PlugIns.PreferencesEditor.LogPreferences
{
    using System.Windows.Forms;
    using Nokia.CareSuite.Applications.ProductSupportToolForStore.Properties;
    using Nokia.CareSuite.Preferences;

    /// <summary>
    /// The log tab: diagnostic logging on or off and the log file; both take effect at the next start.
    /// </summary>
    public class LogPreferencesView : PreferencesViewBase
    {
        private readonly CheckBox diagnosticLogEnabled;
        private readonly TextBox diagnosticLogPath;

        /// <summary>Initializes a new instance of the <see cref="LogPreferencesView"/> class.</summary>
        /// <param name="preferences">The preferences.</param>
        /// <param name="itemName">The tab title.</param>
        public LogPreferencesView(IPreferences preferences, string itemName)
            : base(preferences, itemName)
        {
            this.diagnosticLogEnabled = this.AddRow(null, new CheckBox { Text = "Write a diagnostic log", AutoSize = true });
            this.diagnosticLogPath = this.AddRow("Log file:", new TextBox());
        }

        /// <summary>Tells whether an enabled log has a file.</summary>
        /// <returns>True when valid.</returns>
        public override bool IsValid()
        {
            return !this.diagnosticLogEnabled.Checked || this.diagnosticLogPath.Text.Trim().Length > 0;
        }

        /// <summary>Writes the values.</summary>
        public override void SavePreferences()
        {
            this.Accessor.Write(Resources.Preferences_DiagnosticLogEnabled, this.diagnosticLogEnabled.Checked);
            this.Accessor.Write(Resources.Preferences_DiagnosticLogPath, this.diagnosticLogPath.Text.Trim());
        }

        /// <summary>Shows the stored values.</summary>
        protected override void LoadPreferences()
        {
            this.diagnosticLogEnabled.Checked = this.Accessor.Read<bool>(Resources.Preferences_DiagnosticLogEnabled);
            this.diagnosticLogPath.Text = this.Accessor.Read<string>(Resources.Preferences_DiagnosticLogPath);
        }
    }
}
