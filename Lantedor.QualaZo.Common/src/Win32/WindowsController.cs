using System;
using System.Runtime.InteropServices;

namespace Lantedor.QualaZo.Common.Win32
{
    /// <summary>
    /// Logs off, shuts down, restarts, suspends or hibernates Windows; the process first takes the
    /// shutdown privilege in its own token.
    /// </summary>
    public static class WindowsController
    {
        private const int TOKEN_ADJUST_PRIVILEGES = 0x20;
        private const int TOKEN_QUERY = 0x8;
        private const int SE_PRIVILEGE_ENABLED = 0x2;
        private const int EWX_FORCE = 0x4;
        private const string SE_SHUTDOWN_NAME = "SeShutdownPrivilege";

        /// <summary>
        /// Exits Windows the given way.
        /// </summary>
        /// <param name="how">Log off, shut down, reboot, power off, suspend or hibernate.</param>
        /// <param name="force">When true, applications are closed without asking them.</param>
        public static void ExitWindows(RestartOptions how, bool force)
        {
            if (how == RestartOptions.Suspend)
            {
                System.Windows.Forms.Application.SetSuspendState(System.Windows.Forms.PowerState.Suspend, force, false);
                return;
            }
            if (how == RestartOptions.Hibernate)
            {
                System.Windows.Forms.Application.SetSuspendState(System.Windows.Forms.PowerState.Hibernate, force, false);
                return;
            }

            EnableToken(SE_SHUTDOWN_NAME);
            int flags = (int)how;
            if (force)
                flags |= EWX_FORCE;
            if (ExitWindowsEx(flags, 0) == 0)
                throw new PrivilegeException(FormatError(Marshal.GetLastWin32Error()));
        }

        private static void EnableToken(string privilege)
        {
            IntPtr tokenHandle;
            if (OpenProcessToken(System.Diagnostics.Process.GetCurrentProcess().Handle, TOKEN_ADJUST_PRIVILEGES | TOKEN_QUERY, out tokenHandle) == 0)
                throw new PrivilegeException(FormatError(Marshal.GetLastWin32Error()));

            var privileges = new TOKEN_PRIVILEGES { PrivilegeCount = 1 };
            if (LookupPrivilegeValue(string.Empty, privilege, ref privileges.Privileges.pLuid) == 0)
                throw new PrivilegeException(FormatError(Marshal.GetLastWin32Error()));
            privileges.Privileges.Attributes = SE_PRIVILEGE_ENABLED;

            var previous = new TOKEN_PRIVILEGES();
            int returnLength = 0;
            if (AdjustTokenPrivileges(tokenHandle, 0, ref privileges, Marshal.SizeOf(previous), ref previous, ref returnLength) == 0)
                throw new PrivilegeException(FormatError(Marshal.GetLastWin32Error()));
        }

        private static string FormatError(int number)
        {
            return new System.ComponentModel.Win32Exception(number).Message;
        }

        [DllImport("user32.dll", EntryPoint = "ExitWindowsEx", CharSet = CharSet.Ansi, SetLastError = true)]
        private static extern int ExitWindowsEx(int uFlags, int dwReserved);

        [DllImport("advapi32.dll", EntryPoint = "OpenProcessToken", CharSet = CharSet.Ansi, SetLastError = true)]
        private static extern int OpenProcessToken(IntPtr processHandle, int desiredAccess, out IntPtr tokenHandle);

        [DllImport("advapi32.dll", EntryPoint = "LookupPrivilegeValueA", CharSet = CharSet.Ansi, SetLastError = true)]
        private static extern int LookupPrivilegeValue(string lpSystemName, string lpName, ref LUID lpLuid);

        [DllImport("advapi32.dll", EntryPoint = "AdjustTokenPrivileges", CharSet = CharSet.Ansi, SetLastError = true)]
        private static extern int AdjustTokenPrivileges(IntPtr tokenHandle, int disableAllPrivileges, ref TOKEN_PRIVILEGES newState, int bufferLength, ref TOKEN_PRIVILEGES previousState, ref int returnLength);
    }
}
