using System;

namespace Nokia.CareSuite.Applications.ApplicationLauncher.Shell32.ShellLinkCreator
{
    /// <summary>
    /// Flags for resolving a shell link. They can be combined.
    /// </summary>
    [Flags]
    public enum ResolveStyle
    {
        // Do not display a dialog box if the link cannot be resolved.
        NoUI = 0x0001,

        // If the link object has changed, update its path and list of
        // identifiers.  If SLR_UPDATE is set, you do not need to call
        // IPersistFile::IsDirty to determine whether or not the link
        // object has changed.
        Update = 0x0004,

        // Do not update the link information.
        NoUpdate = 0x0008,

        // Do not execute the search heuristics.
        NoSearch = 0x0010,

        // Do not use distributed link tracking.
        NoTrack = 0x0020,

        // Disable distributed link tracking.  By default, distributed
        // link tracking tracks removable media across multiple devices
        // based on the volume name.  It also uses the UNC path to track
        // remote file systems whose drive letter has changed.  Setting
        // SLR_NOLINKINFO disables both types of tracking.
        NoLinkInfo = 0x0040,

        // Call the Microsoft Installer only if the shortcut was
        // installed in the registry.
        InvokeMSI = 0x0080,
    }
}
