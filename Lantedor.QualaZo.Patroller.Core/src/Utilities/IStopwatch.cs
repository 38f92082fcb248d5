using System;

namespace Lantedor.QualaZo.Patroller.Core.Utilities
{
    /// <summary>
    /// Interface representing a stopwatch.
    /// </summary>
    public interface IStopwatch
    {
        /// <summary>
        /// Gets ElapsedMilliseconds of stop watch.
        /// </summary>
        long ElapsedMilliseconds { get; }
        
        /// <summary>
        /// Gets IsRunning of stop watch.
        /// </summary>
        bool IsRunning { get; }

        /// <summary>
        /// Elapsed time.
        /// </summary>
        TimeSpan Elapsed { get; }

        /// <summary>
        /// Starts the stopwatch.
        /// </summary>
        void Start();

        /// <summary>
        /// Stops the stop watch.
        /// </summary>
        void Stop();

        /// <summary>
        /// Restart watch.
        /// </summary>
        void Restart();

        /// <summary>
        /// Reset watch.
        /// </summary>
        void Reset();
    }
}
