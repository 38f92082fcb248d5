namespace Lantedor.QualaZo.Common.Communication
{
    /// <summary>
    /// Represents a provider that can be used by some listeners.
    /// </summary>
    /// <typeparam name="TListener">The type of the listener this provider can handle.</typeparam>
    public interface IProvider<in TListener>
        where TListener : IListener
    {
        /// <summary>
        /// Adds the specified listener.
        /// </summary>
        /// <param name="listener">The listener.</param>
        void Add(TListener listener);

        /// <summary>
        /// Removes the specified listener.
        /// </summary>
        /// <param name="listener">The listener.</param>
        void Remove(TListener listener);
    }
}
