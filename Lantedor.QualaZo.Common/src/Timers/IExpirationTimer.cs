using System;

namespace Lantedor.QualaZo.Common.Timers
{
    /// <summary>
    /// A <see cref="ITimer"/> that stops after a specified amount of time.
    /// </summary>
    public interface IExpirationTimer : IDisposable
    {
        /// <summary>
        /// Gets whether the timer is started or not.
        /// </summary>
        bool IsStarted { get; }

        /// <summary>
        /// Starts the timer at the specified expiration time.
        /// </summary>
        void Start(DateTime expirationUtc, Action expirationCallback);

        /// <summary>
        /// Starts the timer after a specified expiration delay.
        /// </summary>
        void Start(TimeSpan expirationDelay, Action expirationCallback);

        /// <summary>
        /// Stops the timer.
        /// </summary>
        void Stop();
    }
}
