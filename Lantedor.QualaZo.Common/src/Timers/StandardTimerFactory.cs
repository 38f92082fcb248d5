/*
 * Returns a new, disabled StandardTimer on every Create call, so each caller gets its own
 * independent timer.
 */
namespace Lantedor.QualaZo.Common.Timers
{
    /// <summary>
	/// A factory that produces <see cref="ITimer"/> instances of <see cref="StandardTimer"/>.
	/// </summary>
    public class StandardTimerFactory : ITimerFactory
    {
        #region Methods

        /// <inheritdoc/>
        public ITimer Create()
        {
            return new StandardTimer();
        }

        #endregion Methods
    }
}
