using System;
using Nokia.CareSuite.Applications.ApplicationLauncher.Model;

namespace Nokia.CareSuite.Applications.ApplicationLauncher.Controls
{
    /// <summary>
    /// One application row in the launch list.
    /// </summary>
    public interface IApplicationLaunchDisplay
    {
        /// <summary>
        /// Event that is raised when a Command is executed.
        /// </summary>
        event EventHandler<UpdateCommandEventArgs> CommandExecuted;

        /// <summary>
        /// Gets the current application.
        /// </summary>
        ApplicationSoftwareInfo ApplicationInfo { get; }

        /// <summary>
        /// Sets the credential status of the control.
        /// </summary>
        void SetCredentialStatus(CredentialStatus status);

        /// <summary>
        /// Refreshes the UI.
        /// </summary>
        void RefreshUI();
    }
}
