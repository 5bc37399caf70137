using System.Runtime.InteropServices;

namespace SelvaLio
{
    /// <summary>
    /// A click in a Windows console with quick edit on pauses the program's output, and with it the
    /// service run from a console; this turns quick edit off.
    /// </summary>
    public static class ConsoleHelper
    {
        private const int STD_INPUT_HANDLE = -10;
        private const uint ENABLE_QUICK_EDIT_MODE = 0x0040;
        private const uint ENABLE_EXTENDED_FLAGS = 0x0080;

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern IntPtr GetStdHandle(int handle);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool GetConsoleMode(IntPtr handle, out uint mode);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool SetConsoleMode(IntPtr handle, uint mode);

        public static bool DisableQuickEditMode()
        {
            IntPtr handle = GetStdHandle(STD_INPUT_HANDLE);
            if (!GetConsoleMode(handle, out uint mode))
                return false;
            return SetConsoleMode(handle, (mode & ~ENABLE_QUICK_EDIT_MODE) | ENABLE_EXTENDED_FLAGS);
        }
    }
}
