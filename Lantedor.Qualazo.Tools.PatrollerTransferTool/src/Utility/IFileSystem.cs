/*
 * The file-system questions the pages ask before a transfer, behind an interface so that each page
 * gets its own FileSystem from its view.
 */
namespace Lantedor.Qualazo.Tools.PatrollerTransferTool.Utility
{
    public interface IFileSystem
    {
        bool DirectoryExists(string path);

        /// <summary>
        /// Files directly in the folder, the ones a transfer copies.
        /// </summary>
        int GetDirectoryFileCount(string path);

        /// <summary>
        /// Bytes of every file in the folder and its subfolders; 0 for a missing folder.
        /// </summary>
        long GetDirectorySize(string path);

        /// <summary>
        /// Free bytes on the drive with this root, or null when no ready drive has that root.
        /// </summary>
        long? GetDriveAvailableFreeSpace(string driveRoot);

        /// <summary>
        /// The file's size in bytes; 0 for a missing file.
        /// </summary>
        long GetFileLength(string path);
    }
}
