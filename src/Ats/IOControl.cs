using System;

namespace Ats
{
    /// <summary>
    /// The board's GPIO driver "GIO1:": digital outputs, digital inputs and analog inputs 0-3.
    /// It cannot be opened twice at once, so the program opens it once for all and closes it at
    /// the end.
    /// </summary>
    public class IOControl
    {
        const uint IOCTL_GPIO_SET_DO = 0x2231C0;
        const uint IOCTL_GPIO_GET_DI = 0x2231C4;
        const uint IOCTL_GPIO_GET_AI = 0x2231C8;

        static IntPtr handle = new IntPtr(-1);

        public static void Open()
        {
            handle = Win32Function.CreateFile("GIO1:",
                (uint)(EnumAccessFlags.GENERIC_READ | EnumAccessFlags.GENERIC_WRITE), 0, IntPtr.Zero,
                (uint)EnumCrateFlags.OPEN_EXISTING, 0, IntPtr.Zero);
        }

        public static void Close()
        {
            if (handle.ToInt32() != -1)
                Win32Function.CloseHandle(handle);
            handle = new IntPtr(-1);
        }

        // False when the driver is not open or refuses the call; value is then 0.
        static bool Control(uint code, uint in_value, out uint value)
        {
            byte[] inBuffer = BitConverter.GetBytes(in_value);
            byte[] outBuffer = new byte[4];
            Int32 nBytesReturned = 0;

            value = 0;
            if (handle.ToInt32() == -1)
                return false;
            if (Win32Function.DeviceIoControl(handle, code, inBuffer, inBuffer.Length,
                    outBuffer, outBuffer.Length, ref nBytesReturned, IntPtr.Zero) == 0)
                return false;

            value = BitConverter.ToUInt32(outBuffer, 0);
            return true;
        }

        public static bool SetDo(uint value)
        {
            uint unused;
            return Control(IOCTL_GPIO_SET_DO, value, out unused);
        }

        public static bool GetDi(out uint value)
        {
            return Control(IOCTL_GPIO_GET_DI, 0, out value);
        }

        public static bool GetAi(int channel, out uint value)
        {
            return Control(IOCTL_GPIO_GET_AI, (uint)channel, out value);
        }
    }
}
