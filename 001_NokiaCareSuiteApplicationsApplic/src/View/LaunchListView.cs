using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using Nokia.CareSuite.Applications.ApplicationLauncher.Controls;
using Nokia.CareSuite.Applications.ApplicationLauncher.Model;

namespace Nokia.CareSuite.Applications.ApplicationLauncher.View
{
    /// <summary>
    /// The launch list: one row per application. The mouse, focus, double click and Enter key
    /// events of a row's whole control tree are raised as ListViewEventOccurred with the row's
    /// application.
    /// </summary>
    public class LaunchListView : UserControl, ILaunchListView
    {
        /// <summary>
        /// Initializes a new instance of the LaunchListView class.
        /// </summary>
        public LaunchListView()
        {
            this.AutoScroll = true;
            this.Dock = DockStyle.Fill;
        }

        public event EventHandler<ListViewEventArgs> ListViewEventOccurred;

        /// <summary>
        /// Builds one row per application and returns them, in the order given.
        /// </summary>
        public List<IApplicationLaunchDisplay> Initialize(ReadOnlyCollection<ApplicationSoftwareInfo> applicationInfos)
        {
            var displays = new List<IApplicationLaunchDisplay>();
            this.SuspendLayout();
            foreach (ApplicationSoftwareInfo applicationInfo in applicationInfos)
            {
                var row = new ApplicationLaunchControl(applicationInfo);
                var binder = new EventBinder(row);
                binder.AddEvent("MouseDown", new MouseEventHandler((sender, e) => row.Select()));
                binder.AddEvent("MouseEnter", new EventHandler((sender, e) => this.OnListViewEventOccurred(ListViewEventType.MouseEnter, applicationInfo)));
                binder.AddEvent("MouseLeave", new EventHandler((sender, e) => this.OnListViewEventOccurred(ListViewEventType.MouseLeave, applicationInfo)));
                binder.AddEvent("Enter", new EventHandler((sender, e) => this.OnListViewEventOccurred(ListViewEventType.Enter, applicationInfo)));
                binder.AddEvent("DoubleClick", new EventHandler((sender, e) => this.OnListViewEventOccurred(ListViewEventType.DoubleClick, applicationInfo)));
                binder.AddEvent("KeyDown", new KeyEventHandler((sender, e) =>
                {
                    // Only Enter starts the application, and not on the row's Sign out link.
                    if (e.KeyCode == Keys.Enter && !(sender is LinkLabel))
                    {
                        this.OnListViewEventOccurred(ListViewEventType.KeyDown, applicationInfo);
                    }
                }));
                binder.Bind();

                // Rows dock to the top, so the last added is shown first.
                this.Controls.Add(row);
                row.BringToFront();
                displays.Add(row);
            }

            this.ResumeLayout(true);
            return displays;
        }

        private void OnListViewEventOccurred(ListViewEventType eventType, ApplicationSoftwareInfo applicationInfo)
        {
            EventHandler<ListViewEventArgs> handler = this.ListViewEventOccurred;
            if (handler != null)
            {
                handler(this, new ListViewEventArgs(eventType, applicationInfo));
            }
        }
    }
}
