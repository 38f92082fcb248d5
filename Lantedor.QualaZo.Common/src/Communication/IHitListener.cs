using Lantedor.QualaZo.Common.Enumerations;

namespace Lantedor.QualaZo.Common.Communication
{
    /// <summary>
    /// Listener interface for classes handling the on hit provider raised events.
    /// </summary>
    public interface IHitListener : IListener
    {
        /// <summary>
        /// Occurs when hit is changed.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="e">The <see cref="HitChangedEventArgs"/> instance containing the event data.</param>
        void HandleHitChanged(IHitProvider source, HitChangedEventArgs e);
    }
}
