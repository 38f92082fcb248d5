/*
 * Collects items through Add, reports them via LatencyReached, and exposes a Latency span; visible
 * only inside its assembly.
 */
using System;

namespace Lantedor.QualaZo.Patroller.Core.ReadFusing
{
    interface IMaxLatencyManager<T> : IDisposable
    {
        void Add(T o);
        event EventHandler<MaxLatencyReachedEventArgs<T>> LatencyReached;
        TimeSpan Latency { get; }
    }
}
