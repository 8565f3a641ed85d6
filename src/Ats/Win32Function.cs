/*
 * Declares the coredll.dll entry points and flag values that IOControl uses to open the GIO1:
 * driver, exchange four-byte values with it through DeviceIoControl, and close its handle.
 */
using System;
using System.Runtime.InteropServices;

namespace Ats
{
    public enum EnumAccessFlags : uint
    {
        GENERIC_READ = 0x80000000,
        GENERIC_WRITE = 0x40000000
    }

    public enum EnumCrateFlags : uint
    {
        OPEN_EXISTING = 3
    }

    /// <summary>
    /// Calls into coredll.dll, the board's Windows CE system library, to reach its stream drivers.
    /// </summary>
    public class Win32Function
    {
        /// <summary>
        /// The returned handle is kept by IOControl, which treats -1 as "not open", the value a
        /// failed open returns and its Close resets to.
        /// </summary>
        [DllImport("coredll.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern IntPtr CreateFile(string lpFileName, uint dwDesiredAccess, uint dwShareMode,
            IntPtr lpSecurityAttributes, uint dwCreationDisposition, uint dwFlagsAndAttributes,
            IntPtr hTemplateFile);

        /// <summary>
        /// A zero return means the call failed; IOControl.Control turns that into false with a
        /// value of 0.
        /// </summary>
        [DllImport("coredll.dll", SetLastError = true)]
        public static extern Int32 DeviceIoControl(IntPtr hDevice, uint dwIoControlCode,
            byte[] lpInBuffer, Int32 nInBufferSize, byte[] lpOutBuffer, Int32 nOutBufferSize,
            ref Int32 lpBytesReturned, IntPtr lpOverlapped);

        [DllImport("coredll.dll", SetLastError = true)]
        public static extern Int32 CloseHandle(IntPtr hObject);
    }
}
