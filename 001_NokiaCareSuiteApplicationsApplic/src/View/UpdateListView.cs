using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using Nokia.CareSuite.Applications.ApplicationLauncher.Controls;
using Nokia.CareSuite.Applications.ApplicationLauncher.Model;

namespace Nokia.CareSuite.Applications.ApplicationLauncher.View
{
    /// <summary>
    /// The update list: one row per updatable application.
    /// </summary>
    public class UpdateListView : UserControl, IUpdateListView
    {
        /// <summary>
        /// Initializes a new instance of the UpdateListView class.
        /// </summary>
        public UpdateListView()
        {
            this.AutoScroll = true;
            this.Dock = DockStyle.Fill;
        }

        /// <summary>
        /// Builds one row per application update and returns them, in the order given.
        /// </summary>
        public List<IApplicationUpdateDisplay> Initialize(ReadOnlyCollection<ApplicationUpdateInfo> applicationInfos)
        {
            var displays = new List<IApplicationUpdateDisplay>();
            this.SuspendLayout();
            foreach (ApplicationUpdateInfo applicationUpdateInfo in applicationInfos)
            {
                var row = new ApplicationUpdateControl(applicationUpdateInfo);

                // Rows dock to the top, so the last added is shown first.
                this.Controls.Add(row);
                row.BringToFront();
                displays.Add(row);
            }

            this.ResumeLayout(true);
            return displays;
        }
    }
}
