/*
 * Ejects a removable drive the way Windows does before a stick is pulled out: the volume is
 * opened, locked, dismounted, unlocked for removal and ejected. Any step that fails, including a
 * system without these Windows calls, gives false, and the page shows that the media could not be
 * removed.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace Lantedor.Qualazo.Tools.PatrollerTransferTool.Utility
{
    public static class RemoveDriveTools
    {
        private const uint GenericRead = 0x80000000;
        private const uint GenericWrite = 0x40000000;
        private const uint FileShareRead = 0x1;
        private const uint FileShareWrite = 0x2;
        private const uint OpenExisting = 3;
        private const uint FsctlLockVolume = 0x00090018;
        private const uint FsctlDismountVolume = 0x00090020;
        private const uint IoctlStorageMediaRemoval = 0x002D4804;
        private const uint IoctlStorageEjectMedia = 0x002D4808;

        /// <summary>
        /// Ejects the drive named by its letter and colon, such as "E:".
        /// </summary>
        public static bool RemoveDrive(string driveName)
        {
            try
            {
                using (SafeFileHandle volume = CreateFile(@"\\.\" + driveName, GenericRead | GenericWrite,
                    FileShareRead | FileShareWrite, IntPtr.Zero, OpenExisting, 0, IntPtr.Zero))
                {
                    if (volume.IsInvalid)
                        return false;

                    byte[] preventRemoval = { 0 };
                    return DeviceIoControl(volume, FsctlLockVolume, null, 0, null, 0, out _, IntPtr.Zero)
                           && DeviceIoControl(volume, FsctlDismountVolume, null, 0, null, 0, out _, IntPtr.Zero)
                           && DeviceIoControl(volume, IoctlStorageMediaRemoval, preventRemoval, (uint)preventRemoval.Length, null, 0, out _, IntPtr.Zero)
                           && DeviceIoControl(volume, IoctlStorageEjectMedia, null, 0, null, 0, out _, IntPtr.Zero);
                }
            }
            catch (DllNotFoundException)
            {
                return false;
            }
            catch (EntryPointNotFoundException)
            {
                return false;
            }
            catch (Win32Exception)
            {
                return false;
            }
        }

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern SafeFileHandle CreateFile(string fileName, uint desiredAccess, uint shareMode,
            IntPtr securityAttributes, uint creationDisposition, uint flagsAndAttributes, IntPtr templateFile);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool DeviceIoControl(SafeFileHandle device, uint ioControlCode, byte[] inBuffer,
            uint inBufferSize, byte[] outBuffer, uint outBufferSize, out uint bytesReturned, IntPtr overlapped);
    }
}
