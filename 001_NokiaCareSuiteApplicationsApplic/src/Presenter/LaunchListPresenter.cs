/*
 * Connects the launch list view to the application model. Initialize has the view build one
 * display per application in the model's list, hooks each display's command event, sets its
 * starting launch credential status and indexes it by application key. After that, list view
 * events either show an application's description in the main form or run the application under a
 * wait cursor. A sign-out command from a display invalidates that application's credentials. Model
 * events for credential changes and finished installations reach the matching display through the
 * key index, under a shared lock.
 */
namespace Nokia.CareSuite.Applications.ApplicationLauncher.Presenter
{
    using System.Collections.Generic;
    using Nokia.CareSuite.Applications.ApplicationLauncher.Controls;
    using Nokia.CareSuite.Applications.ApplicationLauncher.Model;
    using Nokia.CareSuite.Applications.ApplicationLauncher.UpdateService;
    using Nokia.CareSuite.Applications.ApplicationLauncher.View;

    internal sealed class LaunchListPresenter
    {
        private readonly IApplicationLauncherMainFormView mainFormView;
        private readonly ILaunchListView view;
        private readonly IApplicationLauncherModel model;
        /// <summary>
        /// Maps each application's AppKey to its display, so model events that carry only a key can
        /// find the display to update.
        /// </summary>
        private readonly Dictionary<string, IApplicationLaunchDisplay> launchDisplays;
        private readonly object displaysLock = new object();

        public LaunchListPresenter(IApplicationLauncherMainFormView mainFormView, ILaunchListView view, IApplicationLauncherModel model)
        {
            this.mainFormView = mainFormView;
            this.view = view;
            this.model = model;

            // The model handlers are subscribed here, but they can only find displays once
            // Initialize has filled launchDisplays.
            this.model.CredentialChanged += this.HandleCredentialChanged;
            this.model.InstallationProgressChanged += this.HandleInstallationProgressChanged;

            this.launchDisplays = new Dictionary<string, IApplicationLaunchDisplay>();
        }

        /// <summary>
        /// Call this once: a second call would subscribe the handlers again, and Dictionary.Add
        /// would throw on the AppKeys that are already present.
        /// </summary>
        public void Initialize()
        {
            var displayList = 
                this.view.Initialize(model.ApplicationInfoList);

            this.view.ListViewEventOccurred += this.HandleListViewEventOccurred;
            foreach (var display in displayList)
            {
                display.CommandExecuted += this.HandleLaunchDisplayCommandExecuted;
                // The status is read from the launch credential source, the same one
                // HandleCredentialChanged reads later.
                var status = 
                    model.ReadCredentialStatus(display.ApplicationInfo, CredentialStatusSources.LaunchCredential);
                display.SetCredentialStatus(status);

                launchDisplays.Add(display.ApplicationInfo.AppKey, display);
            }
        }

        private void HandleListViewEventOccurred(object sender, Nokia.CareSuite.Applications.ApplicationLauncher.View.ListViewEventArgs e)
        {
            switch (e.EventType)
            {
                case ListViewEventType.MouseEnter:
                case ListViewEventType.Enter:
                    // StateObject is cast directly, so an event whose state is not an
                    // ApplicationSoftwareInfo throws InvalidCastException.
                    var appInfo = (ApplicationSoftwareInfo)e.StateObject;
                    mainFormView.SetApplicationDescription(appInfo.Description);
                    break;
                case ListViewEventType.MouseLeave:
                    mainFormView.SetApplicationDescription(string.Empty);
                    break;
                case ListViewEventType.DoubleClick:
                case ListViewEventType.KeyDown:
                    var appInfoToRun = (ApplicationSoftwareInfo)e.StateObject;
                    // Every KeyDown the view raises starts the application, just like a
                    // double-click.
                    mainFormView.SetCursor(System.Windows.Forms.Cursors.WaitCursor);
                    try
                    {
                        model.RunApplication(appInfoToRun);
                    }
                    finally
                    {
                        // The finally block restores the default cursor even if RunApplication
                        // throws.
                        mainFormView.SetCursor(System.Windows.Forms.Cursors.Default);
                    }
                    break;
            }
        }

        private void HandleLaunchDisplayCommandExecuted(object sender, UpdateCommandEventArgs e)
        {
            // Commands other than SignOut are ignored.
            if (e.UpdateCommand != UpdateCommand.SignOut)
            {
                return;
            }

            // The sender is taken to be the display that raised the command.
            var display = (IApplicationLaunchDisplay)sender;
            this.model.InvalidateCredentials(display.ApplicationInfo);
        }

        private void HandleInstallationProgressChanged(object sender, InstallationProgressEventArgs e)
        {
            //update the ui when an update has finished
            if (!e.Finished)
            {
                return;
            }

            // The lock keeps lookups from the model's events from overlapping with each other on
            // launchDisplays. Keys not in the list are ignored, as in HandleCredentialChanged.
            lock (this.displaysLock)
            {
                IApplicationLaunchDisplay display;
                if (this.launchDisplays.TryGetValue(e.ApplicationKey, out display))
                {
                    display.RefreshUI();
                }
            }
        }

        private void HandleCredentialChanged(object sender, CredentialsChangedEventArgs e)
        {
            lock (this.displaysLock)
            {
                IApplicationLaunchDisplay display;
                if (!this.launchDisplays.TryGetValue(e.ApplicationKey, out display))
                {
                    return;
                }

                // The status is read again from the model rather than taken from the event args,
                // so the display shows the model's current state.
                var status = model.ReadCredentialStatus(display.ApplicationInfo, CredentialStatusSources.LaunchCredential);
                display.SetCredentialStatus(status);
            }
        }
    }
}
