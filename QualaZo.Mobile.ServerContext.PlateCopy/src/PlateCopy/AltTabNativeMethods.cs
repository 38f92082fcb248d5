using System;
using System.Runtime.InteropServices;

namespace QualaZo.Mobile.ServerContext.PlateCopy
{
    /// <summary>
    /// Brings the previously active application back to the front by pressing Alt+Tab.
    /// </summary>
    internal static class AltTabNativeMethods
    {
        private const byte VkMenu = 0x12;
        private const byte VkTab = 0x09;
        private const uint KeyEventFKeyUp = 0x0002;

        [DllImport("user32.dll")]
        private static extern void keybd_event(byte bVk, byte bScan, uint dwFlags, UIntPtr dwExtraInfo);

        /// <summary>
        /// Sends Alt+Tab; returns false, doing nothing, where there is no Windows desktop.
        /// </summary>
        public static bool TrySwitchApplications()
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
                return false;

            try
            {
                keybd_event(VkMenu, 0, 0, UIntPtr.Zero);
                keybd_event(VkTab, 0, 0, UIntPtr.Zero);
                keybd_event(VkTab, 0, KeyEventFKeyUp, UIntPtr.Zero);
                keybd_event(VkMenu, 0, KeyEventFKeyUp, UIntPtr.Zero);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
