using System;

namespace Nokia.CareSuite.Applications.ApplicationLauncher.Model
{
    /// <summary>
    /// Defines an enumerator for credential status.
    /// </summary>
    public enum CredentialStatus
    {
        /// <summary>
        /// State of the stored credentials for an application.
        /// </summary>
        Saved,
        Invalidated,
    }

    /// <summary>
    /// Sources combine by bitwise OR. All, with the value 3, covers both the update and the launch
    /// credential.
    /// </summary>
    [Flags]
    public enum CredentialStatusSources
    {
        /// <summary>
        /// Gets a value indicating none.
        /// </summary>
        None = 0, // 0x0

        /// <summary>
        /// Gets a value indicating the update credential.
        /// </summary>
        UpdateCredential = 1,

        /// <summary>
        /// Gets a value indicating the launch credential.
        /// </summary>
        LaunchCredential = 2, // 0x2

        /// <summary>
        /// Gets a value indicating all.
        /// </summary>
        All = LaunchCredential | UpdateCredential, // 0x3
    }
}
