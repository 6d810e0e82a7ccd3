namespace Nokia.Marvin.Utilities.UI
{
    using System;
    using System.ComponentModel;
    using System.IO;
    using System.Windows.Forms.Design;

    /// <summary>
    /// File picker for test plan properties in a property grid; it starts in the default test plan
    /// folder and then remembers the last folder used.
    /// </summary>
    public class TestplanFileNameEditor : FileNameEditor
    {
        private string directory = MarvinInfo.OfflineFileDefaultPath + "Testplan";

        /// <summary>
        /// Edits the value of the specified object using the editor style indicated by the System.Drawing.Design.UITypeEditor.GetEditStyle() method.
        /// </summary>
        /// <param name="context">An System.ComponentModel.ITypeDescriptorContext that can be used to gain additional context information.</param>
        /// <param name="provider">An System.IServiceProvider that this editor can use to obtain services.</param>
        /// <param name="value">The object to edit.</param>
        /// <returns>The new value of the object. If the value of the object hasn't changed, this method returns the same object it was passed.</returns>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // Without a property context the standard file name editor is used instead.
            if (context == null || provider == null || context.Instance == null)
            {
                return base.EditValue(context, provider, value);
            }

            using (System.Windows.Forms.OpenFileDialog fileBrowser = new System.Windows.Forms.OpenFileDialog())
            {
                // This prompts the user with a dialog box from which to choose the test plan file.
                fileBrowser.InitialDirectory = directory;
                fileBrowser.Filter = "Testplan Files (*.tp)|*.tp|All files(*.*)|*.*";
                // The dialog title uses the property's display name.
                fileBrowser.Title = "Select " + context.PropertyDescriptor.DisplayName;

                // If Ok is pressed, sets the new file name as the edited value.
                if (fileBrowser.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    value = fileBrowser.FileName;
                }
                // The folder is remembered on this editor instance and used as the starting folder
                // next time.
                if (fileBrowser.FileName != "")
                    directory = Path.GetDirectoryName(fileBrowser.FileName).ToString();
            }

            // Returns the new value.
            return value;
        }
    }
}
