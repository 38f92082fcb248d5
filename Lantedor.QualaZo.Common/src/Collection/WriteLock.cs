/*
 * Calls Locks.GetWriteLock when constructed and Locks.ReleaseWriteLock in Dispose, so a using
 * block marks the span the write lock is held.
 */
using System.Threading;

namespace Lantedor.QualaZo.Common.Collection
{
    internal class WriteLock : BaseLock
    {
        public WriteLock(ReaderWriterLockSlim locks) : base(locks)
        {
            Locks.GetWriteLock(m_locks);
        }

        public override void Dispose()
        {
            Locks.ReleaseWriteLock(m_locks);
        }
    }
}
