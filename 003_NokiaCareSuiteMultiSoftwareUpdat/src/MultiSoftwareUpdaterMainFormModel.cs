using System;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using Nokia.CareSuite.DataPackages.DownloadManager;
using Nokia.CareSuite.Features.Incubation;
using Nokia.CareSuite.MultiTools.ConnectionReservation;
using Nokia.CareSuite.MultiTools.FeatureHost;
using Nokia.CareSuite.Net;
namespace Nokia.CareSuite.MultiSoftwareUpdater
{
	/// <summary>
	/// Model for the MultiSoftwareUpdaterMainForm
	/// </summary>
	public class MultiSoftwareUpdaterMainFormModel : IMultiSoftwareUpdaterMainFormModel
	{
        private readonly IFuseHelper fuseHelper;
		private readonly IApplicationNetworkMode applicationNetworkMode;
		private readonly IDownloadManager downloadManager;
		private readonly IReservationNotification reservationNotification;
		private readonly IFeatureManager featureManager;
		private readonly IFeatures features;

		/// <summary>
		/// Initializes a new instance of the <see cref="MultiSoftwareUpdaterMainFormModel"/> class.
		/// </summary>
		/// <param name="applicationNetworkMode">The application network mode.</param>
		/// <param name="downloadManager">The download manager.</param>
		/// <param name="reservationNotification">The reservation notification.</param>
		/// <param name="featureManager">The feature manager.</param>
		/// <param name="features">The features.</param>
		public MultiSoftwareUpdaterMainFormModel(IApplicationNetworkMode applicationNetworkMode, IDownloadManager downloadManager, IReservationNotification reservationNotification, IFeatureManager featureManager, IFeatures features)
            : this(applicationNetworkMode, downloadManager, reservationNotification, featureManager, features, new FuseHelper())
		{
            
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="MultiSoftwareUpdaterMainFormModel"/> class.
		/// </summary>
		/// <param name="applicationNetworkMode">The application network mode.</param>
		/// <param name="downloadManager">The download manager.</param>
		/// <param name="reservationNotification">The reservation notification.</param>
		/// <param name="featureManager">The feature manager.</param>
		/// <param name="features">The features.</param>
		/// <param name="fuseHelper">The fuse helper.</param>
        internal MultiSoftwareUpdaterMainFormModel(IApplicationNetworkMode applicationNetworkMode, IDownloadManager downloadManager, IReservationNotification reservationNotification, IFeatureManager featureManager, IFeatures features, IFuseHelper fuseHelper)
		{
            // Subscriptions below are never removed, so this model stays referenced by the network
            // mode, reservation and feature sources for their lifetime.
            this.fuseHelper = fuseHelper;
			this.applicationNetworkMode = applicationNetworkMode;
			this.downloadManager = downloadManager;
			this.reservationNotification = reservationNotification;
			this.featureManager = featureManager;
			this.features = features;
			// Network mode and reservation events are re-raised with this model as sender; active
			// feature changes keep the original sender.
			this.applicationNetworkMode.CurrentModeChanged += HandleApplicationNetworkModeCurrentModeChanged;
			this.applicationNetworkMode.IsOnlineModeChanging += HandleIsOnlineModeChanging;
			this.reservationNotification.ReservationStateChanged += HandleReservationStateChanged;
			this.features.ActiveFeatureChanged += HandleActiveFeatureChanged;
		}

		#region Events

		/// <summary>
		/// Triggered when application network or offline mode changed.
		/// </summary>
		public event EventHandler<ApplicationNetworkModeChangedEventArgs> ApplicationNetworkModeChanged;

        /// <summary>
        /// Triggered when application is moving from one network mode to another.
        /// </summary>
        public event EventHandler<IsOnlineModeChangingEventArgs> ApplicationNetworkModeChanging;

        /// <summary>
		/// Occurs when reservation changed.
		/// </summary>
		public event EventHandler<ReservationStateChangedEventArgs> ReservationStateChanged;

		/// <summary>
		/// Occurs when active feature changed.
		/// </summary>
		public event EventHandler<ActiveFeatureChangedEventArgs> ActiveFeatureChanged;

		#endregion

		#region Methods

		/// <summary>
		/// Starts fuse.
		/// </summary>
		public void StartFuse()
		{
		    try
		    {
		        fuseHelper.Start();
		    }
		    catch (Exception ex)
		    {
		        // Any failure to start Fuse is reported as an InvalidOperationException, with the
		        // original exception kept as the inner exception.
		        throw new InvalidOperationException("Cannot launch Fuse", ex);
		    }
		}

		/// <summary>
		/// Closes main form.
		/// </summary>
		public void ApplicationExit()
		{
			// Exits the whole application message loop, not only this form.
			Application.Exit();
		}

		/// <summary>
		/// Gets the tool menu items from feature manager.
		/// </summary>
		/// <returns>available FeatureInfos.</returns>
		public ReadOnlyCollection<FeatureInfo> GetToolMenuItems()
		{
			return featureManager.GetFeatures();
		}

		/// <summary>
		/// Gets the application network mode info.
		/// </summary>
		/// <returns>The current application network mode info.</returns>
		public ApplicationNetworkModeInfo GetApplicationNetworkMode()
		{
			return applicationNetworkMode.GetCurrentMode();
		}

		/// <summary>
		/// Sets the application network mode.
		/// </summary>
		/// <param name="onlineMode">flag if online mode enabled.</param>
		public void SetApplicationNetworkMode(bool onlineMode)
		{
			applicationNetworkMode.SetOnlineMode(onlineMode);
		}

		/// <summary>
		/// Cancels the download manager task.
		/// </summary>
		/// <param name="downloadTask">The download task.</param>
		public void CancelDownloadManagerTask(DownloadTask downloadTask)
		{
			downloadManager.CancelDownload(downloadTask);
		}

		/// <summary>
		/// Gets the download manager tasks.
		/// </summary>
		/// <returns>ReadOnlyCollection of DownloadTasks.</returns>
		public ReadOnlyCollection<DownloadTask> GetDownloadManagerTasks()
		{
			return downloadManager.Tasks;
		}

		/// <summary>
		/// Activates the feature.
		/// </summary>
		/// <param name="featureName">Name of the feature.</param>
		public void ActivateFeature(string featureName)
		{
			featureManager.SetIsActive(featureName, true);
		}

		private void HandleApplicationNetworkModeCurrentModeChanged(object sender, ApplicationNetworkModeChangedEventArgs e)
		{
			OnApplicationNetworkModeChanged(e);
		}

		private void HandleIsOnlineModeChanging(object sender, IsOnlineModeChangingEventArgs e)
		{
			OnApplicationNetworkModeChanging(e);
		}

		private void HandleActiveFeatureChanged(object sender, ActiveFeatureChangedEventArgs e)
		{
			// Copying the delegate to a local before the null check avoids a race with a handler
			// being removed between check and call.
			var handler = ActiveFeatureChanged;
			if (handler != null)
			{
				handler(sender, e);
			}
		}

		private void OnApplicationNetworkModeChanged(ApplicationNetworkModeChangedEventArgs args)
		{
			var handler = ApplicationNetworkModeChanged;
			if (handler != null)
			{
				handler(this, args);
			}
		}

        private void OnApplicationNetworkModeChanging(IsOnlineModeChangingEventArgs args)
        {
            EventHandler<IsOnlineModeChangingEventArgs> handler = ApplicationNetworkModeChanging;

            if (handler != null)
            {
                handler(this, args);
            }
        }

		private void HandleReservationStateChanged(object sender, ReservationStateChangedEventArgs e)
		{
			var handler = ReservationStateChanged;
			if (handler != null)
			{
				handler(this, e);
			}
		}

		#endregion
	}
}
