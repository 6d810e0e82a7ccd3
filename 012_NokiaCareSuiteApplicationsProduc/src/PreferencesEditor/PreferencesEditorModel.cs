namespace Nokia.CareSuite.PlugIns.PreferencesEditor
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using Nokia.CareSuite.Applications.ApplicationLauncher.Preferences;

    /// <summary>
    /// The tabs of the preferences dialog; preferences can be saved once a tab changed.
    /// </summary>
    public class PreferencesEditorModel : IPreferencesEditorModel
    {
        private readonly List<IPreferencesEditorItem> tabs = new List<IPreferencesEditorItem>();

        /// <summary>Raised when a tab changed.</summary>
        public event EventHandler<EventArgs> PreferencesChanged;

        /// <summary>Gets or sets a value indicating whether there are changes to save.</summary>
        public bool CanSavePreferences { get; set; }

        /// <summary>
        /// Adds a tab.
        /// </summary>
        /// <param name="preferencesControl">The tab.</param>
        public void AddPreferencesTab(IPreferencesEditorItem preferencesControl)
        {
            this.tabs.Add(preferencesControl);
            preferencesControl.PreferencesChanged += this.HandleTabPreferencesChanged;
        }

        /// <summary>
        /// Gets the tabs in the order they were added.
        /// </summary>
        /// <returns>The tabs.</returns>
        public ReadOnlyCollection<IPreferencesEditorItem> GetPreferencesTabs()
        {
            return this.tabs.AsReadOnly();
        }

        private void HandleTabPreferencesChanged(object sender, EventArgs e)
        {
            this.CanSavePreferences = true;
            EventHandler<EventArgs> handler = this.PreferencesChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }
}
