/*
 * A message source typed to IMessageListener through IProvider. It exposes a change event and the
 * current Message, and returns history messages for an array of category names.
 */
using System;
using System.Collections.Generic;
using Lantedor.QualaZo.Common.Diagnostics;
using QualaZo.Common.Utilities.Events;

#pragma warning disable 0169, 3021
namespace QualaZo.Common.Utilities.Messages
{
    [System.CLSCompliant(false)]
    public interface IMessageProvider : IProvider<IMessageListener>
    {
        event ProviderEventArgsDelegate<IMessageProvider, MessageChangedEventArgs> _messageChanged;
        Message Message { get; }
        List<Message> GetMessagesFromHistory(string[] pCategories);
    }
}
