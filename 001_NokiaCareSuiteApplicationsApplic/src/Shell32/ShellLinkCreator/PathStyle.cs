using System;

namespace Nokia.CareSuite.Applications.ApplicationLauncher.Shell32.ShellLinkCreator
{
    /// <summary>
    /// Style bits for getting a path from a shell link. They can be combined.
    /// </summary>
    [Flags]
    public enum PathStyle
    {
        // The path is a short path name.
        ShortPath = 0x01,

        // The path is a universal naming convention (UNC) name.
        UncPath = 0x02,

        // The path is to be returned exactly as retrieved from the link. The function does not fail if the path does not exist.
        RawPath = 0x04,
    }
}
