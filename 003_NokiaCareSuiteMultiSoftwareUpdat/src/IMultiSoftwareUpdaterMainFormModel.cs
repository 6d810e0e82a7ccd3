using System;
using System.Collections.ObjectModel;
using Nokia.CareSuite.DataPackages.DownloadManager;
using Nokia.CareSuite.MultiTools.ConnectionReservation;
using Nokia.CareSuite.MultiTools.FeatureHost;
using Nokia.CareSuite.Net;

namespace Nokia.CareSuite.MultiSoftwareUpdater
{
    /// <summary>
    /// What the main form asks of its model.
    /// </summary>
    public interface IMultiSoftwareUpdaterMainFormModel
    {
        /// <summary>
        /// Triggered when application network or offline mode changed.
        /// </summary>
        event EventHandler<ApplicationNetworkModeChangedEventArgs> ApplicationNetworkModeChanged;

        /// <summary>
        /// Triggered when application is moving from one network mode to another.
        /// </summary>
        event EventHandler<IsOnlineModeChangingEventArgs> ApplicationNetworkModeChanging;

        /// <summary>
        /// Occurs when reservation changed.
        /// </summary>
        event EventHandler<ReservationStateChangedEventArgs> ReservationStateChanged;

        /// <summary>
        /// Occurs when active feature changed.
        /// </summary>
        event EventHandler<ActiveFeatureChangedEventArgs> ActiveFeatureChanged;

        /// <summary>
        /// Starts fuse.
        /// </summary>
        void StartFuse();

        /// <summary>
        /// Closes main form.
        /// </summary>
        void ApplicationExit();

        /// <summary>
        /// Gets the tool menu items from feature manager.
        /// </summary>
        /// <returns>available FeatureInfos.</returns>
        ReadOnlyCollection<FeatureInfo> GetToolMenuItems();

        /// <summary>
        /// Gets the application network mode info.
        /// </summary>
        /// <returns>The current application network mode info.</returns>
        ApplicationNetworkModeInfo GetApplicationNetworkMode();

        /// <summary>
        /// Sets the application network mode.
        /// </summary>
        /// <param name="onlineMode">flag if online mode enabled.</param>
        void SetApplicationNetworkMode(bool onlineMode);

        /// <summary>
        /// Cancels the download manager task.
        /// </summary>
        /// <param name="downloadTask">The download task.</param>
        void CancelDownloadManagerTask(DownloadTask downloadTask);

        /// <summary>
        /// Gets the download manager tasks.
        /// </summary>
        /// <returns>ReadOnlyCollection of DownloadTasks.</returns>
        ReadOnlyCollection<DownloadTask> GetDownloadManagerTasks();

        /// <summary>
        /// Activates the feature.
        /// </summary>
        /// <param name="featureName">Name of the feature.</param>
        void ActivateFeature(string featureName);
    }
}
