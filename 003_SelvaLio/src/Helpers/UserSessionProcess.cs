/*
 * Starts the tray executable from the service's folder in the session at the physical console,
 * under that session's user token. It finds the active console session, queries the user's token,
 * builds that user's environment block, and creates the process on the interactive desktop. Each
 * failure is logged as a warning, with the Win32 error where one is read, and returns false. The
 * token and environment block are released in finally. The new process's handles are closed at
 * once, since nothing here waits on the process.
 */
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using Microsoft.Extensions.Logging;

namespace SelvaLio.Helpers
{
    /// <summary>
    /// Starts the tray program beside the service in the session of the user at the console; a
    /// service runs in session 0 and can't show it there itself.
    /// </summary>
    [SupportedOSPlatform("windows")]
    public static class UserSessionProcess
    {
        private const string TrayFileName = "DraroViaTray.exe";
        /// <summary>
        /// CreateEnvironmentBlock produces a Unicode block, so this flag has to accompany it.
        /// </summary>
        private const uint CREATE_UNICODE_ENVIRONMENT = 0x00000400;

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct STARTUPINFO
        {
            /// <summary>
            /// cb must hold the structure's size, which the code sets with Marshal.SizeOf.
            /// </summary>
            public int cb;
            public string lpReserved, lpDesktop, lpTitle;
            public int dwX, dwY, dwXSize, dwYSize, dwXCountChars, dwYCountChars, dwFillAttribute, dwFlags;
            public short wShowWindow, cbReserved2;
            public IntPtr lpReserved2, hStdInput, hStdOutput, hStdError;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct PROCESS_INFORMATION
        {
            public IntPtr hProcess, hThread;
            public int dwProcessId, dwThreadId;
        }

        [DllImport("kernel32.dll")]
        private static extern uint WTSGetActiveConsoleSessionId();

        [DllImport("wtsapi32.dll", SetLastError = true)]
        private static extern bool WTSQueryUserToken(uint sessionId, out IntPtr token);

        [DllImport("userenv.dll", SetLastError = true)]
        private static extern bool CreateEnvironmentBlock(out IntPtr environment, IntPtr token, bool inherit);

        [DllImport("userenv.dll")]
        private static extern bool DestroyEnvironmentBlock(IntPtr environment);

        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern bool CreateProcessAsUser(IntPtr token, string applicationName, string commandLine,
            IntPtr processAttributes, IntPtr threadAttributes, bool inheritHandles, uint creationFlags,
            IntPtr environment, string currentDirectory, ref STARTUPINFO startupInfo, out PROCESS_INFORMATION processInformation);

        [DllImport("kernel32.dll")]
        private static extern bool CloseHandle(IntPtr handle);

        public static bool StartTrayInActiveSession(ILogger logger)
        {
            string trayPath = Path.Combine(AppContext.BaseDirectory, TrayFileName);
            // A missing file is caught before any session or token work.
            if (!File.Exists(trayPath))
            {
                logger?.LogWarning("[StartTray] {0} not found", trayPath);
                return false;
            }

            uint sessionId = WTSGetActiveConsoleSessionId();
            // 0xFFFFFFFF means no session is attached to the console. The || skips the token query
            // in that case.
            if (sessionId == 0xFFFFFFFF || !WTSQueryUserToken(sessionId, out IntPtr token))
            {
                logger?.LogWarning("[StartTray] no user session: {0}", Marshal.GetLastWin32Error());
                return false;
            }

            // Starts at zero so finally can tell whether a block was made.
            IntPtr environment = IntPtr.Zero;
            try
            {
                // The result is not checked. On failure environment stays zero, and
                // CreateProcessAsUser then gives the process the service's own environment.
                CreateEnvironmentBlock(out environment, token, false);
                // winsta0\default is the interactive desktop, where the tray window can be seen.
                var startup = new STARTUPINFO { cb = Marshal.SizeOf<STARTUPINFO>(), lpDesktop = @"winsta0\default" };
                // The command line repeats the path in quotes, so the program's first argument is
                // the full path even when it contains spaces.
                if (!CreateProcessAsUser(token, trayPath, "\"" + trayPath + "\"", IntPtr.Zero, IntPtr.Zero, false,
                    CREATE_UNICODE_ENVIRONMENT, environment, AppContext.BaseDirectory, ref startup, out PROCESS_INFORMATION info))
                {
                    logger?.LogWarning("[StartTray] CreateProcessAsUser: {0}", Marshal.GetLastWin32Error());
                    return false;
                }
                // Closing the handles does not stop the process; it only releases this service's
                // references.
                CloseHandle(info.hThread);
                CloseHandle(info.hProcess);
                logger?.LogInformation("[StartTray] started in session {0}", sessionId);
                return true;
            }
            finally
            {
                // Destroyed only when CreateEnvironmentBlock produced one.
                if (environment != IntPtr.Zero)
                    DestroyEnvironmentBlock(environment);
                // Reached on every path after the token query succeeded, so the token is always
                // closed.
                CloseHandle(token);
            }
        }
    }
}
