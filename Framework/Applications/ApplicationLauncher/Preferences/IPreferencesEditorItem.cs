using System;

namespace Nokia.CareSuite.Applications.ApplicationLauncher.Preferences
{
	/// <summary>
	/// One tab of the preferences editor.
	/// </summary>
	public interface IPreferencesEditorItem
	{
        /// <summary>
        /// Event that is raised when a preference has changed.
        /// </summary>
		event EventHandler<EventArgs> PreferencesChanged;

        /// <summary>
        /// Gets the name of the preferences item.
        /// </summary>
		string ItemName { get; }

        /// <summary>
        /// Saves all preferences.
        /// </summary>
		void SavePreferences();

        /// <summary>
        /// Provides a mechanism to raise a event whenever a preferences has been changed.
        /// </summary>
		void OnPreferencesChanged();

        /// <summary>
        /// Validates all Preferences.
        /// </summary>
        /// <returns>Returns true if all preferences are valid otherwise false.</returns>
		bool IsValid();

        /// <summary>
        /// Provides a mechanism to initialize all relevant UI Controls.
        /// </summary>
		void Initialize();
	}
}
