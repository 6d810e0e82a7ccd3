/*
 * Loads update information for the given applications, checks for updates and downloads
 * installation packets using a user credential, reports download progress through
 * PacketDownloadStatusChanged, and removes an update's temporary directory.
 */
using System;
using System.Collections.ObjectModel;
using Nokia.Api.Credentials;
using Nokia.CareSuite.Applications.ApplicationLauncher.Model;

namespace Nokia.CareSuite.Applications.ApplicationLauncher.UpdateService
{
    public interface IApplicationUpdateService
    {
        event EventHandler<PacketDownloadEventArgs> PacketDownloadStatusChanged;

        ReadOnlyCollection<ApplicationUpdateInfo> ApplicationUpdateInfos { get; }

        void ReadUpdateInformations(ReadOnlyCollection<ApplicationSoftwareInfo> applicationSoftwareInfos);
        void CheckForUpdates(ApplicationUpdateInfo info, UserCredential userCredential);
        void DownloadInstallationPacket(ApplicationUpdateInfo applicationUpdateInfo, UserCredential userCredential);
        /// <summary>
        /// Cancellation takes an application id, unlike the other operations, which take the update
        /// info.
        /// </summary>
        void CancelDownloadInstallationPacket(int applicationId);
        void DeleteTempDirectory(ApplicationUpdateInfo applicationUpdateInfo);
    }
}
