/*
 * Contract for objects that follow offload progress: an IOffloadProvider calls
 * HandleOffloadChanged with itself and an OffloadChangedEventArgs whenever its offload state
 * changes.
 */
using Lantedor.QualaZo.Common.Communication;

namespace Lantedor.QualaZo.Patroller.Core.Communication
{
    public interface IOffloadListener : IListener
    {
        /// <summary>
        /// Called when the interface object dispatches a offload changed event.
        /// </summary>
        /// <param name="pIOffloadProvider"></param>
        /// <param name="pOffloadEventArgs"></param>
        void HandleOffloadChanged(IOffloadProvider pIOffloadProvider,OffloadChangedEventArgs pOffloadEventArgs);
    }
}
