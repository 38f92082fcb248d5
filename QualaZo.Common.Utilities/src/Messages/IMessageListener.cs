/*
 * Listener contract: a message provider calls HandleMessageChanged with itself and the event data.
 */
using Lantedor.QualaZo.Common.Communication;
using Lantedor.QualaZo.Common.Diagnostics;
using QualaZo.Common.Utilities.Events;

#pragma warning disable 0169, 3021
namespace QualaZo.Common.Utilities.Messages
{
    [System.CLSCompliant(false)]
    public interface IMessageListener : IListener
    {
        void HandleMessageChanged(IMessageProvider source, MessageChangedEventArgs e);
    }
}
