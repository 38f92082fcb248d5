/*
 * One removable drive as the drive lists show it. LoadDrives fills the name and sizes; the pages
 * then mark whether it has room for the transfer or holds files to import.
 */
namespace Lantedor.Qualazo.Tools.PatrollerTransferTool.Drive
{
    public class UsbDriveInfo
    {
        public bool FilesAvailable { get; set; }

        public bool HasEnoughSpace { get; set; }

        /// <summary>
        /// The root path, such as E:\.
        /// </summary>
        public string Name { get; set; }

        public long TotalFreeSpace { get; set; }

        public long TotalSize { get; set; }

        public string VolumeLabel { get; set; }
    }
}
