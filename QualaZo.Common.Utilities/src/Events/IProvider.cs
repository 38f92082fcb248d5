/*
 * Lets callers add and remove listeners of one listener type on a provider.
 */
using Lantedor.QualaZo.Common.Communication;

namespace QualaZo.Common.Utilities.Events
{
    public interface IProvider<TListener>
      where TListener : IListener
    {
        void Add(TListener pListener);
        void Remove(TListener pListener);
    }
}
