using System;

namespace Nokia.CareSuite.Applications.ApplicationLauncher.Shell32
{
    /// <summary>
    /// Each bit marks which fields of a file descriptor are valid. The bits can be combined.
    /// </summary>
    [Flags]
    public enum FileDescriptorFlags : uint
    {
        None = 0x00000000,
        Clsid = 0x00000001,            // clsid field is valid
        SizePoint = 0x00000002,        // sizel and pointl fields are valid
        Attributes = 0x00000004,       // attributes field is valid
        CreateTime = 0x00000008,       // createtime field is valid
        AccessTime = 0x00000010,       // accesstime field is valid
        WriteTime = 0x00000020,        // writetime field is valid
        FileSize = 0x00000040,         // nFileSize field is valid
        /// <summary>
        /// The UI bits sit apart from the field-validity bits in the low byte.
        /// </summary>
        ProgressUI = 0x00004000,       // Show Progress in UI
        LinkUI = 0x00008000,           // Show Linking in UI
    }
}
