// Stand-in for Lantedor.IO's ExclusiveFileReadLock: opens a file for reading with no sharing, so
// no other process can change it while the lock is held. Owned is false when the file is in use.
using System;
using System.IO;

namespace Lantedor.IO
{
    public sealed class ExclusiveFileReadLock : IDisposable
    {
        public ExclusiveFileReadLock(string path)
        {
            try
            {
                LockedFileStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.None);
            }
            catch (IOException) when (File.Exists(path))
            {
                LockedFileStream = null;
            }
        }

        /// <summary>True when the file was opened exclusively.</summary>
        public bool Owned => LockedFileStream != null;

        /// <summary>The open file, or null when it is not owned.</summary>
        public Stream LockedFileStream { get; private set; }

        public void Dispose()
        {
            LockedFileStream?.Dispose();
            LockedFileStream = null;
        }
    }
}
