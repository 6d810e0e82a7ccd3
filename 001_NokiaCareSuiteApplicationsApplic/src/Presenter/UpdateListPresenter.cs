using System;
using System.Collections.Generic;
using System.Linq;

using Nokia.CareSuite.Applications.ApplicationLauncher.UpdateService;
using Nokia.CareSuite.Applications.ApplicationLauncher.Model;
using Nokia.CareSuite.Applications.ApplicationLauncher.Controls;
using Nokia.CareSuite.Applications.ApplicationLauncher.View;

namespace Nokia.CareSuite.Applications.ApplicationLauncher.Presenter
{

    using Nokia.CareSuite.Applications.ApplicationLauncher.Properties;

    /// <summary>Presenter for the update list</summary>
    internal sealed class UpdateListPresenter
    {
        /// <summary>
        /// Update displays by application id
        /// </summary>
        private readonly Dictionary<int, IApplicationUpdateDisplay> updateDisplays;

        /// <summary>
        /// Update list view
        /// </summary>
        private readonly IUpdateListView view;

        /// <summary>
        /// The model for the view
        /// </summary>
        private readonly IApplicationLauncherModel model;

        private readonly IApplicationLauncherMainFormView mainFormView;

		/// <summary>
		/// Lock object
		/// </summary>
		private readonly object displaysLock = new object();

		#region construction

		/// <summary>
		/// Initializes a new instance of the UpdateListPresenter class.
		/// </summary>
		/// <param name="mainFormView">Main form view</param>
		/// <param name="view">List View</param>
		/// <param name="model">Launcher model</param>
        public UpdateListPresenter(IApplicationLauncherMainFormView mainFormView, IUpdateListView view, IApplicationLauncherModel model)
		{
            this.mainFormView = mainFormView;
			this.view = view;
            this.model = model;
			// The presenter subscribes here and never unsubscribes, so the model keeps it alive.
			model.UpdateProcessStatusChanged += new EventHandler<UpdateProcessEventArgs>(HandleUpdateProcessStatusChanged);
			model.PacketDownloadStatusChanged += new EventHandler<PacketDownloadEventArgs>(HandlePacketDownloadStatusChanged);
			model.InstallationProgressChanged += new EventHandler<InstallationProgressEventArgs>(HandleInstallationProgressChanged);
			model.InstallationFailed += new EventHandler<InstallationFailedEventArgs>(HandleInstallationFailed);
			model.CredentialChanged += new EventHandler<CredentialsChangedEventArgs>(HandleCredentialChanged);

			this.updateDisplays = new Dictionary<int, IApplicationUpdateDisplay>();
		}

		#endregion

		///<summary>
		/// Initializes the presenter
		///</summary>
		public void Initialize()
		{
            // This must run before the model raises events for these applications, because the
            // handlers look rows up in updateDisplays.
            List<IApplicationUpdateDisplay> itemsToAdd = view.Initialize(model.ApplicationUpdatesList);

            foreach (IApplicationUpdateDisplay item in itemsToAdd)
            {
                item.CommandExecuted += new EventHandler<UpdateCommandEventArgs>(HandleUpdateDisplayCommandExecuted);
                CredentialStatus credentialStatus = model.ReadCredentialStatus(item.ApplicationUpdateInfo.ApplicationInfo, CredentialStatusSources.LaunchCredential);
                item.SetCredentialStatus(credentialStatus);
                // Add throws on a duplicate id, so each application may appear only once in the
                // list.
                updateDisplays.Add(item.ApplicationUpdateInfo.ApplicationId, item);
            }
            
		}
		/// <summary>
		/// Called when a command is executed from the update view
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void HandleUpdateDisplayCommandExecuted(object sender, UpdateCommandEventArgs e)
		{
            // The sender must be an IApplicationUpdateDisplay; only the rows subscribed in
            // Initialize raise this event.
            IApplicationUpdateDisplay display = (IApplicationUpdateDisplay)sender;

			switch (e.UpdateCommand)
			{
				case UpdateCommand.CheckForUpdates:
				    // The row is set busy before the model call so no command is offered while the
				    // request runs. If the model raises a status event synchronously, that event
				    // overwrites this status.
				    SetStatusToDisplay(display, UpdateStatus.CheckingForUpdates);
                    model.CheckForUpdates(display.ApplicationUpdateInfo);
					break;
				case UpdateCommand.Download:
                    model.DownloadUpdate(display.ApplicationUpdateInfo);
					break;
				case UpdateCommand.CancelDownload:
                    model.CancelDownloadUpdate(display.ApplicationUpdateInfo);
					break;
				case UpdateCommand.ResumeDownload:
                    model.DownloadUpdate(display.ApplicationUpdateInfo);
					break;
				case UpdateCommand.Install:
                    // The row shows the install state with no command at 0 percent until the first
                    // progress event arrives.
                    SetStatusToDisplay(display, UpdateStatus.InstallProgress);
                    model.InstallUpdate(display.ApplicationUpdateInfo);
					break;
				case UpdateCommand.SignOut:
					model.InvalidateCredentials(display.ApplicationUpdateInfo.ApplicationInfo);
					break;
				default:
					break;
			}
		}
        /// <summary>
        /// Sets status to an application update list item.
        /// </summary>
        /// <param name="display"></param>
        /// <param name="status">Application status</param>
        /// <param name="progressPercentage">Progress percentage if any</param>
        /// <param name="error">Error if any</param>
        private void SetStatusToDisplay(IApplicationUpdateDisplay display, UpdateStatus status, int progressPercentage = 0, Exception error = null)
        {
            // InstallCompleted and InstallError fall through to the default case and change
            // nothing; their handlers set the row themselves.
            switch (status)
            {
                case UpdateStatus.NotStarted:
                case UpdateStatus.DownloadError:
                case UpdateStatus.UpToDate:
                case UpdateStatus.NotAvailable:
                case UpdateStatus.CheckForUpdatesError:
                    // Every idle or error state offers CheckForUpdates and clears the main form's
                    // updates-available flag, unless another application is still out of date.
                    display.SetUpdateStatus(status, UpdateCommand.CheckForUpdates, 0, null, error);
                    ClearUpdatesAvailableStatus(display);
                    break;
                case UpdateStatus.CheckingForUpdates:
                    display.SetUpdateStatus(status, UpdateCommand.None, 0, null, null);
                    break;
                case UpdateStatus.DownloadProgress:
                    display.SetUpdateStatus(status, UpdateCommand.CancelDownload, progressPercentage, null, null);
                    break;
                case UpdateStatus.OutOfDate:
                    display.SetUpdateStatus(status, UpdateCommand.Download, 0, null, null);
                    // This is the only place that raises the updates-available flag.
                    mainFormView.SetUpdatesAvailableStatus(Resources.UpdatesAvailableStatus_OutOfDate, true);
                    break;
                case UpdateStatus.DownloadCompleted:
                    display.SetUpdateStatus(status, UpdateCommand.Install, progressPercentage, null, null);
                    break;
                case UpdateStatus.DownloadCanceled:
                    // A canceled download keeps its percentage and offers ResumeDownload, which
                    // sends the same DownloadUpdate request as Download.
                    display.SetUpdateStatus(status, UpdateCommand.ResumeDownload, progressPercentage, null, null);
                    break;
                case UpdateStatus.InstallProgress:
                    display.SetUpdateStatus(status, UpdateCommand.None, progressPercentage, null, null);
                    break;
                default:
                    break;
            }
            
        }

        /// <summary>
        /// Clears the main form's updates-available flag unless an application other than the
        /// display's is still out of date.
        /// </summary>
        /// <param name="display">The display whose state changed</param>
        private void ClearUpdatesAvailableStatus(IApplicationUpdateDisplay display)
        {
            if (!updateDisplays.Values.Any(other => other != display && other.ApplicationUpdateInfo.UpdateStatus == UpdateStatus.OutOfDate))
            {
                mainFormView.SetUpdatesAvailableStatus(string.Empty, false);
            }
        }


		#region update process events

		/// <summary>
		/// Handler for the update process status change event
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void HandleUpdateProcessStatusChanged(object sender, UpdateProcessEventArgs e)
		{
			// Every handler takes the same lock before reading updateDisplays and updating a row,
			// so row updates from different events do not interleave.
			lock (displaysLock)
			{
				// Throws KeyNotFoundException if the id was not registered in Initialize, so the
				// model must only raise this event for applications that are in the list.
				var display = this.updateDisplays[e.ApplicationId];
                SetStatusToDisplay(display, e.Status, 0, e.Error);
			}
		}

		/// <summary>
		/// Handler for the download status changed event
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void HandlePacketDownloadStatusChanged(object sender, PacketDownloadEventArgs e)
		{
			lock (displaysLock)
			{
				var display = this.updateDisplays[e.ApplicationId];
				if (e.Error)
				{
                    // SetStatusToDisplay always shows DownloadError with 0 progress, so the 100
                    // passed here does not reach the display.
                    SetStatusToDisplay(display, UpdateStatus.DownloadError, 100, e.Exception);
				}
				else if (e.Cancelled)
				{
                    SetStatusToDisplay(display, UpdateStatus.DownloadCanceled, e.ProgressPercentage);
				}
				else if (e.Finished)
				{
                    SetStatusToDisplay(display, UpdateStatus.DownloadCompleted, 100);
				}
				else
				{
                    SetStatusToDisplay(display, UpdateStatus.DownloadProgress, e.ProgressPercentage);
				}
			}
		}

		/// <summary>
		/// Handler for the installation progress changed event
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void HandleInstallationProgressChanged(object sender, InstallationProgressEventArgs e)
		{
			lock (displaysLock)
			{
				var display = this.updateDisplays[e.ApplicationId];
				if (e.Finished)
				{
					// InstallCompleted is not handled by SetStatusToDisplay, so the row is set
					// here directly, carrying the installer message.
					display.SetUpdateStatus(UpdateStatus.InstallCompleted, UpdateCommand.CheckForUpdates, 100, e.Message, null);
					display.RefreshUI();
					// Only a warning result opens a dialog; a normal completion shows its message
					// in the row only.
					if (e.Type == InstallationProgressType.Warning)
					{
						// msgbox
						mainFormView.ShowWarningDialog(e.Message);
					}

					// Cleared after a finished install unless another application is still out of date.
					ClearUpdatesAvailableStatus(display);
				}
				else
				{
                    SetStatusToDisplay(display, UpdateStatus.InstallProgress, e.ProgressPercentage);
				}
			}
		}

		/// <summary>Handles the installation failed</summary>
		/// <param name="sender">
		/// The source of the event.
		/// </param>
		/// <param name="e">
		/// A <see cref="InstallationFailedEventArgs"/> that contains the event data.
		/// </param>
		private void HandleInstallationFailed(object sender, InstallationFailedEventArgs e)
		{
			lock (displaysLock)
			{
				var display = this.updateDisplays[e.ApplicationId];
				display.SetUpdateStatus(UpdateStatus.InstallError, UpdateCommand.CheckForUpdates, 0, e.ErrorMessage, e.Exception);
			}
		}

		/// <summary>Handles the credential changed</summary>
		/// <param name="sender">
		/// The source of the event.
		/// </param>
		/// <param name="e">
		/// A <see cref="CredentialsChangedEventArgs"/> that contains the event data.
		/// </param>
		private void HandleCredentialChanged(object sender, CredentialsChangedEventArgs e)
		{
			lock (displaysLock)
			{
				IApplicationUpdateDisplay display;
				// Credential events can arrive for applications that have no row here; they are
				// ignored rather than failing like the other handlers.
				if (!this.updateDisplays.TryGetValue(e.ApplicationId, out display))
				{
					return;
				}

                // This reads every credential source, while Initialize reads only the launch
                // credential, so a row's sign-in state can change after the first event.
                CredentialStatus status = model.ReadCredentialStatus(display.ApplicationUpdateInfo.ApplicationInfo, CredentialStatusSources.All);
				display.SetCredentialStatus(status);

				// Only invalidation resets the row. The update state returns to NotStarted so a
				// signed-out application offers CheckForUpdates again; other credential changes
				// leave the update state as it is.
				if (e.Status == CredentialStatus.Invalidated)
				{
					display.SetUpdateStatus(UpdateStatus.NotStarted, UpdateCommand.CheckForUpdates, 0, null, null);
				}
			}


		}

		#endregion
	}
}
