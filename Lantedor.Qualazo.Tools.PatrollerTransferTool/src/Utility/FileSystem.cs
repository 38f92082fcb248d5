/*
 * IFileSystem on the machine's own disks through System.IO.
 */
using System;
using System.IO;
using System.Linq;

namespace Lantedor.Qualazo.Tools.PatrollerTransferTool.Utility
{
    public class FileSystem : IFileSystem
    {
        public bool DirectoryExists(string path)
        {
            return Directory.Exists(path);
        }

        public int GetDirectoryFileCount(string path)
        {
            return Directory.GetFiles(path).Length;
        }

        public long GetDirectorySize(string path)
        {
            if (!Directory.Exists(path))
                return 0;

            return new DirectoryInfo(path).GetFiles("*.*", SearchOption.AllDirectories).Sum(file => file.Length);
        }

        public long? GetDriveAvailableFreeSpace(string driveRoot)
        {
            try
            {
                DriveInfo drive = new DriveInfo(driveRoot);
                if (!drive.IsReady)
                    return null;
                return drive.AvailableFreeSpace;
            }
            catch (ArgumentException)
            {
                return null;
            }
            catch (IOException)
            {
                return null;
            }
        }

        public long GetFileLength(string path)
        {
            return File.Exists(path) ? new FileInfo(path).Length : 0;
        }
    }
}
