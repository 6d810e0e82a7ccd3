/*
 * Passes COM checks and releases straight to Marshal, letting ChiTestConnection take another
 * IMarshalHelper when it releases its FUSE objects on Dispose.
 */
namespace Nokia.CareSuite.Connectivity
{
    using System.Runtime.InteropServices;

    using FuseLib;

    /// <summary>
    /// Helper class which marshals COM components.
    /// </summary>
    internal sealed class MarshalHelper : IMarshalHelper
    {
        bool IMarshalHelper.IsComObject(object o)
        {
            return Marshal.IsComObject(o);
        }

        int IMarshalHelper.ReleaseComObject(object o)
        {
            // ChiTestConnection ignores the returned reference count.
            return Marshal.ReleaseComObject(o);
        }
    }
}
