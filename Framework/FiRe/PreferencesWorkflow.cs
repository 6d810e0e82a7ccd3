namespace Nokia.CareSuite.PlugIns.PreferencesWorkflow
{
    using System;
    using Nokia.CareSuite.Diagnostics;
    using Nokia.CareSuite.FiRe;
    using Nokia.CareSuite.Net;
    using Nokia.CareSuite.Net.SelectedProxy;
    using Nokia.CareSuite.Preferences;

    /// <summary>
    /// Keeps the selected proxy, and the file repository's proxy, in step with the proxy
    /// preferences when they are saved.
    /// </summary>
    public class PreferencesWorkflow
    {
        /// <summary>The preference that selects the kind of proxy.</summary>
        public const string ProxyTypePreferenceName = "ProxyType";

        /// <summary>The preference that holds the manual proxy's address.</summary>
        public const string ProxyAddressPreferenceName = "ProxyAddress";

        /// <summary>The preference that holds the manual proxy's port.</summary>
        public const string ProxyPortPreferenceName = "ProxyPort";

        /// <summary>The preference that holds the manual proxy's user name.</summary>
        public const string ProxyUserNamePreferenceName = "ProxyUserName";

        /// <summary>The preference that holds the manual proxy's password.</summary>
        public const string ProxyPasswordPreferenceName = "ProxyPassword";

        private readonly IPreferencesAccessor preferencesAccessor;
        private readonly SelectedProxy selectedProxy;
        private readonly IFiReManager fiReManager;

        /// <summary>
        /// Initializes a new instance of the <see cref="PreferencesWorkflow"/> class and starts
        /// following the saved preferences.
        /// </summary>
        /// <param name="preferences">The application preferences.</param>
        /// <param name="selectedProxy">The selected proxy to keep in step.</param>
        /// <param name="fiReManager">The file repository access to keep in step.</param>
        public PreferencesWorkflow(IPreferences preferences, SelectedProxy selectedProxy, IFiReManager fiReManager)
        {
            if (preferences == null)
            {
                throw new ArgumentNullException("preferences");
            }

            if (selectedProxy == null)
            {
                throw new ArgumentNullException("selectedProxy");
            }

            this.preferencesAccessor = preferences.GetApplicationPreferenceAccessor();
            this.selectedProxy = selectedProxy;
            this.fiReManager = fiReManager;
            this.fiReManager.SetProxy(selectedProxy.Proxy);
            preferences.PreferenceChanged += this.HandlePreferenceChanged;
        }

        private void HandlePreferenceChanged(object sender, PreferenceChangedEventArgs e)
        {
            if (!e.Name.StartsWith("Proxy", StringComparison.Ordinal))
            {
                return;
            }

            try
            {
                switch (this.preferencesAccessor.Read<ProxyType>(ProxyTypePreferenceName))
                {
                    case ProxyType.Manual:
                        this.selectedProxy.Proxy = new ManualProxy(
                            this.preferencesAccessor.Read<string>(ProxyAddressPreferenceName),
                            this.preferencesAccessor.Read<int>(ProxyPortPreferenceName),
                            this.preferencesAccessor.Read<string>(ProxyUserNamePreferenceName),
                            this.preferencesAccessor.Read<string>(ProxyPasswordPreferenceName));
                        break;
                    case ProxyType.None:
                        this.selectedProxy.Proxy = Proxies.None;
                        break;
                    case ProxyType.System:
                        this.selectedProxy.Proxy = Proxies.System;
                        break;
                }
            }
            catch (Exception exception)
            {
                this.selectedProxy.Proxy = Proxies.None;
                Tracer<PreferencesWorkflow>.WriteError(exception, "Unable to get proxy settings.");
            }

            this.fiReManager.SetProxy(this.selectedProxy.Proxy);
        }
    }
}
