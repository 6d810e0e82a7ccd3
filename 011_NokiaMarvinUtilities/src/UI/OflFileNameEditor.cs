/*
 * Property-grid editor that picks an offline configuration file with an OpenFileDialog, which
 * starts in MarvinInfo's default folder and uses its file filter.
 */
using System;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Design;
using System.ComponentModel.Design;

namespace Nokia.Marvin.Utilities.UI
{
    public class OflFileNameEditor : FileNameEditor
    {
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {


            // Without a context, a provider or a target object, editing falls back to the stock
            // FileNameEditor.
            if ((context == null) || (provider == null) || (context.Instance == null))
            {
                return base.EditValue(context, provider, value);
            }

            OpenFileDialog fileDialog = new OpenFileDialog();

            fileDialog.InitialDirectory = MarvinInfo.OfflineFileDefaultPath;

            fileDialog.Filter = MarvinInfo.OfflineFileFilter;

            // The dialog title reuses the display name of the property being edited.
            fileDialog.Title = "Select " + context.PropertyDescriptor.DisplayName;

            // On cancel, the incoming value is returned unchanged.
            if (fileDialog.ShowDialog() == DialogResult.OK)
            {
                value = fileDialog.FileName;
            }

            fileDialog.Dispose();
            fileDialog = null;

            return value;
        }
    }
}
