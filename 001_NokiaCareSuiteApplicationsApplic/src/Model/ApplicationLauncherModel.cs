/*
 * Holds the launcher's state and mediates between the window and the info, update, credential,
 * sign-in and system services. The constructor scans the installed applications and loads their
 * update data before anything else can run. Checking and downloading first obtain an update
 * credential on the calling thread, which may show the sign-in dialog. The work itself is then
 * queued on a worker thread. Results and errors come back only as events, often raised on those
 * worker threads, so subscribers must marshal to their own UI thread. Installing runs the
 * installer process, reports its outcome and always removes the downloaded files.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using Nokia.Api.Credentials;
using Nokia.CareSuite.Applications.ApplicationLauncher.Application;
using Nokia.CareSuite.Applications.ApplicationLauncher.InfoService;
using Nokia.CareSuite.Applications.ApplicationLauncher.SignIn;
using Nokia.CareSuite.Applications.ApplicationLauncher.UpdateService;
using Nokia.CareSuite.Applications.ApplicationLauncher.Properties;

namespace Nokia.CareSuite.Applications.ApplicationLauncher.Model
{
    /// <summary>
    /// Model behind the main launcher window: the applications, their updates and their stored
    /// credentials. The launch credential of an application is kept under its key, the update
    /// credential the launcher signs in with under the key and UpdateCredentialSuffix.
    /// </summary>
    public sealed class ApplicationLauncherModel : IApplicationLauncherModel
    {
        /// <summary>
        /// For an AppKey of "abc", the update credential is stored under "abc_Update".
        /// </summary>
        private const string UpdateCredentialSuffix = "_Update";

        private readonly IApplicationInfoService applicationInfoService;
        private readonly IApplicationUpdateService applicationUpdateService;
        private readonly ICredentialStore credentialStore;
        private readonly ISignInAdapter signInAdapter;
        private readonly ISystemHelper systemHelper;
        private readonly string serverConfigurationFilePath;

        /// <summary>
        /// Initializes a new instance of the ApplicationLauncherModel class and reads the applications.
        /// </summary>
        public ApplicationLauncherModel(IApplicationInfoService applicationInfoService, IApplicationUpdateService applicationUpdateService, ICredentialStore credentialStore, ISignInAdapter signInAdapter, ISystemHelper systemHelper, string serverConfigurationFilePath)
        {
            this.applicationInfoService = applicationInfoService;
            this.applicationUpdateService = applicationUpdateService;
            this.credentialStore = credentialStore;
            this.signInAdapter = signInAdapter;
            this.systemHelper = systemHelper;
            this.serverConfigurationFilePath = serverConfigurationFilePath;

            // Order matters: ReadUpdateInformations reads the Applications list that
            // ScanApplications fills.
            this.applicationInfoService.ScanApplications();
            this.applicationUpdateService.ReadUpdateInformations(this.applicationInfoService.Applications);
            // Download progress from the service is passed on through this model's own event.
            // Dispose removes this subscription.
            this.applicationUpdateService.PacketDownloadStatusChanged += this.HandlePacketDownloadStatusChanged;
        }

        public event EventHandler<UpdateProcessEventArgs> UpdateProcessStatusChanged;

        public event EventHandler<PacketDownloadEventArgs> PacketDownloadStatusChanged;

        public event EventHandler<InstallationProgressEventArgs> InstallationProgressChanged;

        public event EventHandler<InstallationFailedEventArgs> InstallationFailed;

        public event EventHandler<CredentialsChangedEventArgs> CredentialChanged;

        public event EventHandler<ModelErrorEventArgs> ModelErrorOccurred;

        public ReadOnlyCollection<ApplicationSoftwareInfo> ApplicationInfoList
        {
            get { return this.applicationInfoService.Applications; }
        }

        public ReadOnlyCollection<ApplicationUpdateInfo> ApplicationUpdatesList
        {
            get { return this.applicationUpdateService.ApplicationUpdateInfos; }
        }

        /// <summary>
        /// Starts the application, or brings its window to front when it runs already.
        /// </summary>
        public void RunApplication(ApplicationSoftwareInfo applicationInfo)
        {
            try
            {
                // GetProcessesByName expects the bare name, so a path ending in "tool.exe" gives
                // "tool".
                string processName = Path.GetFileNameWithoutExtension(applicationInfo.ExecutablePath);
                if (this.systemHelper.ApplicationIsRunning(processName))
                {
                    // Every process with that name is brought to front. A process without a main
                    // window passes a zero handle to BringToFront.
                    foreach (Process process in Process.GetProcessesByName(processName))
                    {
                        this.systemHelper.BringToFront(process.MainWindowHandle);
                    }
                }
                else
                {
                    this.systemHelper.StartProcess(applicationInfo.ExecutablePath);
                }
            }
            catch (Exception ex)
            {
                // Failures are reported through ModelErrorOccurred with a null first argument
                // instead of being thrown to the caller.
                this.OnModelErrorOccurred(new ModelErrorEventArgs(null, ex));
            }
        }

        /// <summary>
        /// Checks on a worker thread whether the repository has a newer version; signs in first
        /// when no update credential is stored.
        /// </summary>
        public void CheckForUpdates(ApplicationUpdateInfo updateInfo)
        {
            // The credential is fetched here, before queuing, so a sign-in dialog appears on the
            // calling thread. The worker then uses the captured credential.
            UserCredential credential = this.GetUpdateCredential(updateInfo);
            if (credential == null)
            {
                // A cancelled sign-in becomes a CheckForUpdatesError carrying an
                // UnauthorizedAccessException, and no work is queued.
                this.OnUpdateProcessStatusChanged(new UpdateProcessEventArgs(updateInfo.ApplicationId, UpdateStatus.CheckForUpdatesError, new UnauthorizedAccessException(Resources.SignInRequired_ErrorMessage)));
                return;
            }

            this.systemHelper.QueueUserWorkItem(
                state =>
                {
                    Exception error = null;
                    try
                    {
                        this.applicationUpdateService.CheckForUpdates(updateInfo, credential);
                    }
                    catch (Exception ex)
                    {
                        error = ex;
                    }

                    // Raised on the worker thread in both outcomes. It carries the status the
                    // service left on updateInfo, plus the exception if the check threw.
                    this.OnUpdateProcessStatusChanged(new UpdateProcessEventArgs(updateInfo.ApplicationId, updateInfo.UpdateStatus, error));
                },
                null);
        }

        /// <summary>
        /// Downloads, or resumes downloading, the installation packet on a worker thread; signs in
        /// first when no update credential is stored.
        /// </summary>
        public void DownloadUpdate(ApplicationUpdateInfo updateInfo)
        {
            UserCredential credential = this.GetUpdateCredential(updateInfo);
            if (credential == null)
            {
                // A cancelled sign-in is reported through the download event instead, since that
                // is the event the caller is watching for this operation.
                this.OnPacketDownloadStatusChanged(new PacketDownloadEventArgs(updateInfo.ApplicationId, new UnauthorizedAccessException(Resources.SignInRequired_ErrorMessage)));
                return;
            }

            this.systemHelper.QueueUserWorkItem(
                state =>
                {
                    try
                    {
                        this.applicationUpdateService.DownloadInstallationPacket(updateInfo, credential);
                    }
                    catch (Exception ex)
                    {
                        // Only exceptions are reported here. Progress and completion arrive
                        // through the service's event, which HandlePacketDownloadStatusChanged
                        // forwards.
                        this.OnModelErrorOccurred(new ModelErrorEventArgs(null, ex));
                    }
                },
                null);
        }

        public void CancelDownloadUpdate(ApplicationUpdateInfo updateInfo)
        {
            // Runs on the caller's thread, by application id, and does not need a credential.
            this.applicationUpdateService.CancelDownloadInstallationPacket(updateInfo.ApplicationId);
        }

        /// <summary>
        /// Runs the installer of the downloaded packet on a worker thread, reports its result and
        /// removes the download folder.
        /// </summary>
        public void InstallUpdate(ApplicationUpdateInfo updateInfo)
        {
            // The caller returns at once. RunInstaller reports success or failure later through
            // events raised on the worker thread.
            this.systemHelper.QueueUserWorkItem(state => this.RunInstaller(updateInfo), null);
        }

        public void InvalidateCredentials(ApplicationSoftwareInfo applicationInfo)
        {
            try
            {
                // The launch credential and the update credential are both removed. If the first
                // removal throws, the second is skipped and no CredentialChanged event is raised.
                this.credentialStore.InvalidateCredentials(applicationInfo.AppKey);
                this.credentialStore.InvalidateCredentials(applicationInfo.AppKey + UpdateCredentialSuffix);
                this.OnCredentialChanged(applicationInfo, CredentialStatus.Invalidated);
            }
            catch (Exception ex)
            {
                this.OnModelErrorOccurred(new ModelErrorEventArgs(null, ex));
            }
        }

        /// <summary>
        /// Saved when a credential of one of the sources is stored, else Invalidated.
        /// </summary>
        public CredentialStatus ReadCredentialStatus(ApplicationSoftwareInfo applicationInfo, CredentialStatusSources sources)
        {
            // Each store read happens only when its flag is set, and the update read is skipped
            // once a launch credential is found. For example, with both flags set and only
            // "abc_Update" stored, the result is Saved. With neither flag set, the result is
            // Invalidated without reading the store.
            bool saved = ((sources & CredentialStatusSources.LaunchCredential) != 0 && this.credentialStore.ReadCredentials(applicationInfo.AppKey) != null)
                || ((sources & CredentialStatusSources.UpdateCredential) != 0 && this.credentialStore.ReadCredentials(applicationInfo.AppKey + UpdateCredentialSuffix) != null);
            return saved ? CredentialStatus.Saved : CredentialStatus.Invalidated;
        }

        /// <summary>
        /// Stops the running downloads and ends the program.
        /// </summary>
        public void CloseApplication()
        {
            // Cancellation is requested for every listed application, whatever its status, before
            // the program ends.
            foreach (ApplicationUpdateInfo updateInfo in this.ApplicationUpdatesList)
            {
                this.applicationUpdateService.CancelDownloadInstallationPacket(updateInfo.ApplicationId);
            }

            // The model's own resources are freed only in Dispose, not here.
            this.systemHelper.CloseApplication();
        }

        public void Dispose()
        {
            // Unsubscribing first means download events that arrive later are no longer forwarded
            // after the credential store is disposed.
            this.applicationUpdateService.PacketDownloadStatusChanged -= this.HandlePacketDownloadStatusChanged;
            this.credentialStore.Dispose();
        }

        /// <summary>
        /// Returns the stored update credential, or asks the user to sign in (without the work
        /// offline choice, as updates need the server) and stores the result. Null when the user
        /// cancelled.
        /// </summary>
        private UserCredential GetUpdateCredential(ApplicationUpdateInfo updateInfo)
        {
            string key = updateInfo.ApplicationInfo.AppKey + UpdateCredentialSuffix;
            UserCredential credential = this.credentialStore.ReadCredentials(key);
            // Sign-in is requested only when nothing is stored under the update key. If the user
            // cancels, the credential stays null.
            if (credential == null && this.signInAdapter.SignInRequest(this.serverConfigurationFilePath, false))
            {
                credential = this.signInAdapter.UserCredential;
                // The stored credential lets later checks and downloads skip sign-in. The Saved
                // event lets the row show Sign out.
                this.credentialStore.WriteCredentials(key, credential);
                this.OnCredentialChanged(updateInfo.ApplicationInfo, CredentialStatus.Saved);
            }

            return credential;
        }

        private void RunInstaller(ApplicationUpdateInfo updateInfo)
        {
            ApplicationSoftwareInfo applicationInfo = updateInfo.ApplicationInfo;
            try
            {
                // The installer path is the packet's installer file name inside the installation
                // folder, which is also the working directory. Redirecting the output streams
                // requires UseShellExecute to be false.
                var startInfo = new ProcessStartInfo(Path.Combine(updateInfo.InstallationExecutableFolder, updateInfo.InstallationPacket.InstallerFileName))
                {
                    WorkingDirectory = updateInfo.InstallationExecutableFolder,
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    CreateNoWindow = true,
                };
                string output;
                string warnings;
                int exitCode;
                using (Process installer = Process.Start(startInfo))
                {
                    // Standard error is read asynchronously while standard output is read to its
                    // end. Reading both one after the other could leave the installer blocked on a
                    // full error pipe.
                    Task<string> errorOutput = installer.StandardError.ReadToEndAsync();
                    output = installer.StandardOutput.ReadToEnd().Trim();
                    // ExitCode can only be read after the process has exited.
                    installer.WaitForExit();
                    // Result waits until the error stream has been read to its end.
                    warnings = errorOutput.Result.Trim();
                    exitCode = installer.ExitCode;
                }

                // An installer that succeeds but writes to its error output has warnings to show.
                if (exitCode == 0)
                {
                    // Exit code 0 reports 100 percent with the final flag set. For example, exit
                    // code 0 with "disk almost full" on standard error gives a Warning carrying
                    // that text. With an empty error output, it gives an Info carrying the
                    // standard output.
                    updateInfo.UpdateStatus = UpdateStatus.InstallCompleted;
                    this.OnInstallationProgressChanged(new InstallationProgressEventArgs(
                        updateInfo.ApplicationId,
                        applicationInfo.AppKey,
                        warnings.Length == 0 ? InstallationProgressType.Info : InstallationProgressType.Warning,
                        warnings.Length == 0 ? output : warnings,
                        100,
                        true));
                }
                else
                {
                    // A nonzero exit code reports the code and the standard output through the
                    // Installation_FailedExitCode format.
                    updateInfo.UpdateStatus = UpdateStatus.InstallError;
                    this.OnInstallationFailed(new InstallationFailedEventArgs(
                        updateInfo.ApplicationId,
                        string.Format(CultureInfo.CurrentCulture, Resources.Installation_FailedExitCode, exitCode, output)));
                }
            }
            catch (Exception ex)
            {
                // A failure to start or read the installer, for example a missing file, is
                // reported with the exception's message and the exception itself.
                updateInfo.UpdateStatus = UpdateStatus.InstallError;
                this.OnInstallationFailed(new InstallationFailedEventArgs(updateInfo.ApplicationId, ex.Message, ex));
            }
            finally
            {
                // The download folder is removed whatever the outcome, so a failed install needs
                // the packet downloaded again.
                this.applicationUpdateService.DeleteTempDirectory(updateInfo);
            }
        }

        private void HandlePacketDownloadStatusChanged(object sender, PacketDownloadEventArgs e)
        {
            // The service's arguments are passed on unchanged; only the sender becomes this model.
            this.OnPacketDownloadStatusChanged(e);
        }

        private void OnCredentialChanged(ApplicationSoftwareInfo applicationInfo, CredentialStatus status)
        {
            int applicationId;
            // The string id is parsed as an integer. If parsing fails, TryParse leaves 0: "12"
            // gives 12 and "abc" gives 0.
            int.TryParse(applicationInfo.ApplicationId, NumberStyles.Integer, CultureInfo.InvariantCulture, out applicationId);
            EventHandler<CredentialsChangedEventArgs> handler = this.CredentialChanged;
            if (handler != null)
            {
                handler(this, new CredentialsChangedEventArgs(applicationInfo.AppKey, applicationId, status));
            }
        }

        private void OnUpdateProcessStatusChanged(UpdateProcessEventArgs args)
        {
            // Each of these raisers copies the delegate to a local first, so a handler removed on
            // another thread between the check and the call cannot cause a null dereference.
            EventHandler<UpdateProcessEventArgs> handler = this.UpdateProcessStatusChanged;
            if (handler != null)
            {
                handler(this, args);
            }
        }

        private void OnPacketDownloadStatusChanged(PacketDownloadEventArgs args)
        {
            EventHandler<PacketDownloadEventArgs> handler = this.PacketDownloadStatusChanged;
            if (handler != null)
            {
                handler(this, args);
            }
        }

        private void OnInstallationProgressChanged(InstallationProgressEventArgs args)
        {
            EventHandler<InstallationProgressEventArgs> handler = this.InstallationProgressChanged;
            if (handler != null)
            {
                handler(this, args);
            }
        }

        private void OnInstallationFailed(InstallationFailedEventArgs args)
        {
            EventHandler<InstallationFailedEventArgs> handler = this.InstallationFailed;
            if (handler != null)
            {
                handler(this, args);
            }
        }

        private void OnModelErrorOccurred(ModelErrorEventArgs args)
        {
            EventHandler<ModelErrorEventArgs> handler = this.ModelErrorOccurred;
            if (handler != null)
            {
                handler(this, args);
            }
        }
    }
}
