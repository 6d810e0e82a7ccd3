using System;
using System.Collections.ObjectModel;

namespace Nokia.CareSuite.Applications.ApplicationLauncher.Preferences
{
    /// <summary>
    /// Model of the preferences editor, holding its tabs and whether saving is allowed.
    /// </summary>
    public interface IPreferencesEditorModel
    {
        /// <summary>
        /// Event that is raised when a Preference has been changed.
        /// </summary>
        event EventHandler<EventArgs> PreferencesChanged;

        /// <summary>
        /// Gets or sets a value indicating if new preferences can be saved.
        /// </summary>
        bool CanSavePreferences { get; set; }

        /// <summary>
        /// Adds a new Tab to the preferences editor.
        /// </summary>
        /// <param name="preferencesControl">Control that should be added.</param>
        void AddPreferencesTab(IPreferencesEditorItem preferencesControl);

        /// <summary>
        /// Gets all tabs of the preferences editor.
        /// </summary>
        /// <returns>Returns an collection of preferences items.</returns>
        ReadOnlyCollection<IPreferencesEditorItem> GetPreferencesTabs();
    }
}
