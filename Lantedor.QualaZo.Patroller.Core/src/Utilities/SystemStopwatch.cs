using System;
using System.Diagnostics;

namespace Lantedor.QualaZo.Patroller.Core.Utilities
{
    /// <summary>
    /// IStopwatch over the system's <see cref="Stopwatch"/>.
    /// </summary>
    public class SystemStopwatch : IStopwatch
    {
        private readonly Stopwatch m_stopwatch = new Stopwatch();

        public long ElapsedMilliseconds => m_stopwatch.ElapsedMilliseconds;

        public bool IsRunning => m_stopwatch.IsRunning;

        public TimeSpan Elapsed => m_stopwatch.Elapsed;

        public void Start() => m_stopwatch.Start();

        public void Stop() => m_stopwatch.Stop();

        public void Restart() => m_stopwatch.Restart();

        public void Reset() => m_stopwatch.Reset();
    }
}
