/*
 * Describes the launcher model, which runs installed applications, takes each update through
 * checking, download, cancel and install, tracks credential status, and reports progress and
 * failures through its events. It is disposable, and ApplicationLauncherPresenter disposes it in
 * Deactivate and turns its ModelErrorOccurred events into dialogs.
 */
using System;
using System.Collections.ObjectModel;

namespace Nokia.CareSuite.Applications.ApplicationLauncher.Model
{
    public interface IApplicationLauncherModel : IDisposable
    {
        event EventHandler<UpdateProcessEventArgs> UpdateProcessStatusChanged;
        event EventHandler<UpdateService.PacketDownloadEventArgs> PacketDownloadStatusChanged;
        event EventHandler<UpdateService.InstallationProgressEventArgs> InstallationProgressChanged;
        event EventHandler<UpdateService.InstallationFailedEventArgs> InstallationFailed;
        event EventHandler<CredentialsChangedEventArgs> CredentialChanged;
        event EventHandler<ModelErrorEventArgs> ModelErrorOccurred;

        ReadOnlyCollection<ApplicationSoftwareInfo> ApplicationInfoList { get; }
        ReadOnlyCollection<ApplicationUpdateInfo> ApplicationUpdatesList { get; }

        void RunApplication(ApplicationSoftwareInfo applicationInfo);
        void CheckForUpdates(ApplicationUpdateInfo updateInfo);
        void DownloadUpdate(ApplicationUpdateInfo updateInfo);
        void CancelDownloadUpdate(ApplicationUpdateInfo updateInfo);
        void InstallUpdate(ApplicationUpdateInfo updateInfo);
        void InvalidateCredentials(ApplicationSoftwareInfo applicationInfo);
        void CloseApplication();

        /// <summary>
        /// The sources flags choose which credentials are consulted, and All combines the update
        /// and launch credentials.
        /// </summary>
        CredentialStatus ReadCredentialStatus(ApplicationSoftwareInfo applicationInfo, CredentialStatusSources sources);
    }
}
