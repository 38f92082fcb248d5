using System.Threading;

using Lantedor.QualaZo.Common.Infrastructure.Interfaces.Threading;

namespace Lantedor.QualaZo.Common.Infrastructure.Implementations.Threading
{
    /// <summary>
    /// Wrapper of a SemaphoreSlim that releases the semaphore upon call to Dispose.<br/>
    /// The object is destined to be under a using statement.
    /// </summary>
    public sealed class AutoReleaseSemaphoreSlimLock : IAutoReleaseLock
    {
        /// <summary>
        /// Null means nothing is held: either no semaphore was given or it has already been
        /// released.
        /// </summary>
        private SemaphoreSlim m_semaphore;

        public bool Acquired => m_semaphore != null;
        public AutoReleaseSemaphoreSlimLock(SemaphoreSlim semaphore = null)
        {
            m_semaphore = semaphore;
        }

        /// <summary>
        /// Releases the semaphore if the Acquired property is set to true. Otherwise, doesn't do anything.
        /// </summary>
        public void Dispose()
        {
            // Clearing the field after releasing makes a second Dispose a no-op, so one
            // acquisition is never released twice.
            m_semaphore?.Release();
            m_semaphore = null;
        }
    }
}
