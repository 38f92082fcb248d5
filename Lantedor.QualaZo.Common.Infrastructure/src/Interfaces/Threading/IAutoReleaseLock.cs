using System;
using System.Threading;

namespace Lantedor.QualaZo.Common.Infrastructure.Interfaces.Threading
{
    /// <summary>
    /// Interface providing the common behavior but not restricted to: <see cref="SemaphoreSlim.Wait()"/>, <see cref="SemaphoreSlim.WaitAsync()"/>, <see cref="SemaphoreSlim.Release()"/>
    /// </summary>
    /// <example>
    /// using (var lock = semaphore.SafeWait())
    /// {
    ///     //Perform actions that need the semaphore to be locked
    /// }
    /// =>
    /// SemaphoreSlim's Wait() will be called when the using block is entered. Upon exiting the block the Dispose method on the lock object
    /// will be called and we will release the semaphore count.
    /// </example>
    public interface IAutoReleaseLock : IDisposable
    {
        /// <summary>
        /// Used to check if the Semaphore is acquired by a thread <br/>
        /// In cases where a lock times out, it will be set to false.
        /// </summary>
        bool Acquired { get; }
    }
}
