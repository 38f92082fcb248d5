using Lantedor.QualaZo.Common.Identity;

namespace Lantedor.QualaZo.Common.Communication
{
    /// <summary>
    /// Listener interface for classes handling the user provider raised events.
    /// </summary>
    public interface IUserListener : IListener
    {
        /// <summary>
        /// Process that handles a new user change event.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="e">The <see cref="UserChangedEventArgs"/> instance containing the event data.</param>
        void HandleUserChanged(IUserProvider source, UserChangedEventArgs e);
    }
}
