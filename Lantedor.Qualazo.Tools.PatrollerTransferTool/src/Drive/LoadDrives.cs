/*
 * Lists the machine's drives through DriveInfo.GetDrives, filtered by drive type. Fixed drives
 * come back as root names, and removable ones as UsbDriveInfo entries holding the name, free and
 * total space, and volume label.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Lantedor.Qualazo.Tools.PatrollerTransferTool.Drive
{
    internal class LoadDrives
    {
        public static List<string> LoadFixedDrives()
        {
            var driveList = DriveInfo.GetDrives();

            // Name is the root path, such as C:\, so callers get paths they can combine with
            // folder names.
            return driveList.Where(drive => drive.DriveType == DriveType.Fixed).Select(drive => drive.Name).ToList();
        }

        public static List<UsbDriveInfo> LoadRemovableDrives()
        {
            var usbDriveInfoList = new List<UsbDriveInfo>();

            var driveList = DriveInfo.GetDrives();

            var removableDrivesList = driveList.Where(drive => drive.DriveType == DriveType.Removable && drive.IsReady);

            foreach (var removableDrive in removableDrivesList)
            {
                // Removable Drive Volume Name | Letter | free size | total size
                usbDriveInfoList.Add(new UsbDriveInfo
                {
                    Name = removableDrive.Name,
                    TotalFreeSpace = removableDrive.TotalFreeSpace,
                    TotalSize = removableDrive.TotalSize,
                    VolumeLabel = removableDrive.VolumeLabel
                });
            }

            return usbDriveInfoList;
        }
    }
}
