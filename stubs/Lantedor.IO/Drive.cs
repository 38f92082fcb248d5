// Stand-in for Lantedor.IO (the maker's file library): Drive, the free space of the drive that holds a path.
using System.IO;

namespace Lantedor.IO
{
    public static class Drive
    {
        /// <summary>Free space available to the current user on the drive of <paramref name="path"/>, in megabytes.</summary>
        public static long AvailableSpace(string path)
        {
            var root = Path.GetPathRoot(Path.GetFullPath(path));
            return new DriveInfo(root).AvailableFreeSpace / (1024 * 1024);
        }
    }
}
