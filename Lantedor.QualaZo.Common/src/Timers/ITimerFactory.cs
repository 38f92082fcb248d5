namespace Lantedor.QualaZo.Common.Timers
{
    /// <summary>
    /// Default interface for custom timer creation.
    /// </summary>
    public interface ITimerFactory
    {
        /// <summary>
        /// Create a timer.
        /// </summary>
        /// <returns>The timer.</returns>
        ITimer Create();
    }
}
