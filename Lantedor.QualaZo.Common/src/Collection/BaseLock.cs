using System;
using System.Threading;

namespace Lantedor.QualaZo.Common.Collection
{
    /// <summary>
    /// Base of the scoped locks over a ReaderWriterLockSlim: taken in the constructor of the
    /// derived class, released by Dispose.
    /// </summary>
    internal abstract class BaseLock : IDisposable
    {
        protected readonly ReaderWriterLockSlim m_locks;

        protected BaseLock(ReaderWriterLockSlim locks)
        {
            m_locks = locks;
        }

        public abstract void Dispose();
    }

    /// <summary>
    /// Takes and releases the locks of a ReaderWriterLockSlim.
    /// </summary>
    internal static class Locks
    {
        public static void GetWriteLock(ReaderWriterLockSlim locks)
        {
            locks.EnterWriteLock();
        }

        public static void ReleaseWriteLock(ReaderWriterLockSlim locks)
        {
            if (locks.IsWriteLockHeld)
            {
                locks.ExitWriteLock();
            }
        }
    }
}
