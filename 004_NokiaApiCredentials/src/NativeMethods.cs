/*
 * Exposes Kernel32's RtlZeroMemory as ZeroMemory, which fills unmanaged memory with zeros.
 * SharedMemory uses it to wipe its view.
 */
using System;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;

namespace Nokia.Api.Credentials
{
    internal static class NativeMethods
    {
        [DllImport("Kernel32", EntryPoint = "RtlZeroMemory")]
        [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
        public static extern void ZeroMemory(IntPtr Destination, int Length);
    }
}
