using System;
using System.Threading;
using System.Threading.Tasks;

using Lantedor.QualaZo.Common.Infrastructure.Implementations.Threading;
using Lantedor.QualaZo.Common.Infrastructure.Interfaces.Threading;

namespace Lantedor.QualaZo.Common.Infrastructure.Extensions.Threading
{
    public static class SemaphoreSlimExtensions
    {
        /// <summary>
        /// Waits to enter the <see cref="SemaphoreSlim"/>, hiding the Semaphore Count increment and decrement logic completely by automatically
        /// incrementing the count on Dispose of the AutoReleaseSemaphore. <br/>
        /// This allows us to make use of using statement to make locking code cleaner<br/>
        /// => using(semaphore.SafeWait()){ //do something that needs the lock }<br/>
        /// The returned <see cref="IAutoReleaseLock"/> will always be not null but may be internally null after
        /// a successfull call to <see cref="IDisposable.Dispose()"/>.
        /// </summary>
        /// <returns>Returns an <see cref="IAutoReleaseLock"/> that will decrement the semaphore count on Dispose.
        /// Note: Requires a using statement for it to Dispose in a timely manner
        /// </returns>
        /// <example>
        /// using (semaphore.SafeWait())
        /// {
        ///     //Perform actions that need the semaphore to be locked
        /// }
        /// </example>
        public static IAutoReleaseLock SafeWait(this SemaphoreSlim semaphore)
        {
            // Blocks without a limit, so the returned lock is always acquired.
            semaphore.Wait();
            // The caller owns the returned lock and must dispose it exactly once to give the slot
            // back.
            return new AutoReleaseSemaphoreSlimLock(semaphore);
        }

        /// <summary>
        /// Waits to enter the <see cref="SemaphoreSlim"/>, hiding the Semaphore Count increment and decrement logic completely by automatically
        /// incrementing the count on Dispose of the AutoReleaseSemaphore. <br/>
        /// This allows us to make use of using statement to make locking code cleaner<br/>
        /// => using(semaphore.SafeWait()){ //do something that needs the lock }<br/>
        /// The returned <see cref="IAutoReleaseLock"/> will always be not null but may be internally null after
        /// a successfull call to <see cref="IDisposable.Dispose()"/>.
        /// </summary>
        /// <param name="millisecondsTimeout">The number of milliseconds to wait.</param>
        /// <returns>Returns an <see cref="IAutoReleaseLock"/> that will decrement the semaphore count on Dispose.
        /// Note: Requires a using statement for it to Dispose in a timely manner
        /// </returns>
        /// <example>
        /// using (semaphore.SafeWait())
        /// {
        ///     //Perform actions that need the semaphore to be locked
        /// }
        /// </example>
        public static IAutoReleaseLock SafeWait(this SemaphoreSlim semaphore, int millisecondsTimeout)
        {
            // On timeout the shared no-op lock is returned, so using blocks still compile and run,
            // but callers must check Acquired before touching protected state.
            return semaphore.Wait(millisecondsTimeout) ? new AutoReleaseSemaphoreSlimLock(semaphore) : (IAutoReleaseLock)NoOperationAutoReleaseLock.Default;
        }

        /// <summary>
        /// Waits to enter the <see cref="SemaphoreSlim"/>, hiding the Semaphore Count increment and decrement logic completely by automatically
        /// incrementing the count on Dispose of the AutoReleaseSemaphore. <br/>
        /// This allows us to make use of using statement to make locking code cleaner<br/>
        /// => using(semaphore.SafeWait()){ //do something that needs the lock }<br/>
        /// The returned <see cref="IAutoReleaseLock"/> will always be not null but may be internally null after
        /// a successfull call to <see cref="IDisposable.Dispose()"/>.
        /// </summary>
        /// <param name="timeout">A <see cref="TimeSpan"/> that represents the number of milliseconds to wait, or a <see cref="TimeSpan"/>
        /// that represents -1 milliseconds to wait indefinitely.</param>
        /// <returns>Returns an <see cref="IAutoReleaseLock"/> that will decrement the semaphore count on Dispose.
        /// Note: Requires a using statement for it to Dispose in a timely manner
        /// </returns>
        /// <example>
        /// using (semaphore.SafeWait())
        /// {
        ///     //Perform actions that need the semaphore to be locked
        /// }
        /// </example>
        public static IAutoReleaseLock SafeWait(this SemaphoreSlim semaphore, TimeSpan timeout)
        {
            // A timeout of -1 milliseconds waits indefinitely, and then this behaves like the
            // overload without a timeout.
            return semaphore.Wait(timeout) ? new AutoReleaseSemaphoreSlimLock(semaphore) : (IAutoReleaseLock)NoOperationAutoReleaseLock.Default;
        }

        /// <summary>
        /// Asynchronously waits to enter the <see cref="SemaphoreSlim"/>, hiding the Semaphore Count increment and decrement logic completely by automatically
        /// incrementing the count on Dispose of the AutoReleaseSemaphore. <br/>
        /// This allows us to make use of using statement to make locking code cleaner<br/>
        /// => using(semaphore.SafeWait()){ //do something that needs the lock }<br/>
        /// The returned <see cref="IAutoReleaseLock"/> will always be not null but may be internally null after
        /// a successfull call to <see cref="IDisposable.Dispose()"/>.
        /// </summary>
        /// <param name="cancellationToken">The <see cref="CancellationToken"/> to observe.</param>
        /// <returns>Returns an <see cref="IAutoReleaseLock"/> that will decrement the semaphore count on Dispose.
        /// Note: Requires a using statement for it to Dispose in a timely manner
        /// </returns>
        /// <example>
        /// using (await semaphore.SafeWaitAsync())
        /// {
        ///     //Perform actions that need the semaphore to be locked
        /// }
        /// </example>
        public static async Task<IAutoReleaseLock> SafeWaitAsync(this SemaphoreSlim semaphore, CancellationToken cancellationToken = default)
        {
            // On cancellation this throws OperationCanceledException and no slot is taken, so
            // there is nothing to release.
            await semaphore.WaitAsync(cancellationToken);
            return new AutoReleaseSemaphoreSlimLock(semaphore);
        }

        /// <summary>
        /// Asynchronously waits to enter the <see cref="SemaphoreSlim"/>, hiding the Semaphore Count increment and decrement logic completely by automatically
        /// incrementing the count on Dispose of the AutoReleaseSemaphore. <br/>
        /// This allows us to make use of using statement to make locking code cleaner<br/>
        /// => using(semaphore.SafeWait()){ //do something that needs the lock }<br/>
        /// The returned <see cref="IAutoReleaseLock"/> will always be not null but may be internally null after
        /// a successfull call to <see cref="IDisposable.Dispose()"/>.
        /// </summary>
        /// <param name="millisecondsTimeout">The number of milliseconds to wait.</param>
        /// <param name="cancellationToken">The <see cref="CancellationToken"/> to observe.</param>
        /// <returns>Returns an <see cref="IAutoReleaseLock"/> that will decrement the semaphore count on Dispose.
        /// Note: Requires a using statement for it to Dispose in a timely manner
        /// </returns>
        /// <example>
        /// using (await semaphore.SafeWaitAsync())
        /// {
        ///     //Perform actions that need the semaphore to be locked
        /// }
        /// </example>
        public static async Task<IAutoReleaseLock> SafeWaitAsync(this SemaphoreSlim semaphore, int millisecondsTimeout, CancellationToken cancellationToken = default)
        {
            // Returns a no-op lock on timeout and throws on cancellation; only a true result takes
            // a slot.
            return await semaphore.WaitAsync(millisecondsTimeout, cancellationToken) ? new AutoReleaseSemaphoreSlimLock(semaphore) : (IAutoReleaseLock)NoOperationAutoReleaseLock.Default;
        }

        /// <summary>
        /// Asynchronously waits to enter the <see cref="SemaphoreSlim"/>, hiding the Semaphore Count increment and decrement logic completely by automatically
        /// incrementing the count on Dispose of the AutoReleaseSemaphore. <br/>
        /// This allows us to make use of using statement to make locking code cleaner<br/>
        /// => using(semaphore.SafeWait()){ //do something that needs the lock }<br/>
        /// The returned <see cref="IAutoReleaseLock"/> will always be not null but may be internally null after
        /// a successfull call to <see cref="IDisposable.Dispose()"/>.
        /// </summary>
        /// <param name="timeout">A <see cref="TimeSpan"/> that represents the number of milliseconds to wait, or a <see cref="TimeSpan"/>
        /// that represents -1 milliseconds to wait indefinitely.</param>
        /// <param name="cancellationToken">The <see cref="CancellationToken"/> to observe.</param>
        /// <returns>Returns an <see cref="IAutoReleaseLock"/> that will decrement the semaphore count on Dispose.
        /// Note: Requires a using statement for it to Dispose in a timely manner
        /// </returns>
        /// <example>
        /// using (await semaphore.SafeWaitAsync())
        /// {
        ///     //Perform actions that need the semaphore to be locked
        /// }
        /// </example>
        public static async Task<IAutoReleaseLock> SafeWaitAsync(this SemaphoreSlim semaphore, TimeSpan timeout, CancellationToken cancellationToken = default)
        {
            // Same rules as the overload taking milliseconds: check Acquired and expect a throw on
            // cancellation.
            return await semaphore.WaitAsync(timeout, cancellationToken) ? new AutoReleaseSemaphoreSlimLock(semaphore) : (IAutoReleaseLock)NoOperationAutoReleaseLock.Default;
        }

        /// <summary>
        /// Releases without throwing; false means the semaphore was disposed, already at its
        /// maximum count, or failed for another reason.
        /// </summary>
        public static bool TryRelease(this SemaphoreSlim semaphore)
        {
            try
            {
                semaphore.Release();
                return true;
            }
            catch (ObjectDisposedException)
            {
                // semaphore is dead, it doesn't matter
                return false;
            }
            catch (SemaphoreFullException) // number of release calls exceeds the maximum count
            {
                // fine. it appears we are trying to release the semaphore multiple times.
                return false;
            }
            catch (Exception)
            {
            }

            // Any other exception is deliberately swallowed, so callers only ever see the boolean
            // result.
            return false;
        }
    }
}
