using System.Windows.Forms;

namespace Nokia.CareSuite.Applications.ApplicationLauncher.Preferences
{
	/// <summary>
	/// View side of the preferences dialog.
	/// </summary>
	public interface IPreferencesEditorView
	{
        /// <summary>
        /// Sets the DialogResult of the current Dialog.
        /// </summary>
        DialogResult DialogResult { set; }

        /// <summary>
        /// Ensables the apply button so that the changes can be saved.
        /// </summary>
		void EnableApplyButton();

        /// <summary>
        /// Disables the apply button so that no changes can be saved.
        /// </summary>
		void DisableApplyButton();
	}
}
