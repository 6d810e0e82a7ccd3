using System;
using Nokia.CareSuite.Applications.ApplicationLauncher.Model;

namespace Nokia.CareSuite.Applications.ApplicationLauncher.Controls
{
    /// <summary>
    /// One application row in the updates list. It shows the update state and raises the commands
    /// the user picks.
    /// </summary>
    public interface IApplicationUpdateDisplay
    {
        /// <summary>
        /// Event that is raised when a Command is executed.
        /// </summary>
        event EventHandler<UpdateCommandEventArgs> CommandExecuted;

        /// <summary>
        /// Gets the current application updates.
        /// </summary>
        ApplicationUpdateInfo ApplicationUpdateInfo { get; }

        /// <summary>
        /// Sets the UpdateStatus of the control.
        /// </summary>
        void SetUpdateStatus(UpdateStatus updateStatus, UpdateCommand updateCommand = UpdateCommand.None, int progressPercentage = 0, string message = null, Exception error = null);

        /// <summary>
        /// Sets the CredentialStatus of the control.
        /// </summary>
        void SetCredentialStatus(CredentialStatus credentialStatus);

        /// <summary>
        /// Refreshes the UI.
        /// </summary>
        void RefreshUI();
    }
}
