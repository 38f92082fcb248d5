using Lantedor.QualaZo.Common.Infrastructure.Interfaces.Threading;

namespace Lantedor.QualaZo.Common.Infrastructure.Implementations.Threading
{
    /// <summary>
    /// Lock object that does nothing at all.<br/>
    /// Used to indicate a disposable object that represents a failure or that simply does nothing whatsoever.
    /// </summary>
    public sealed class NoOperationAutoReleaseLock : IAutoReleaseLock
    {
        /// <summary>
        /// Shared instance; it holds no state, so one object serves every failed wait.
        /// </summary>
        public static readonly NoOperationAutoReleaseLock Default = new NoOperationAutoReleaseLock();

        /// <summary>
        /// Always false, so callers can tell a timed-out wait from a real acquisition.
        /// </summary>
        public bool Acquired => false;
        public void Dispose() { }
    }
}
