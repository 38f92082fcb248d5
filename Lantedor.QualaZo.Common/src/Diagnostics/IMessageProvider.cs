using System.Collections.Generic;
using Lantedor.QualaZo.Common.Communication;

namespace Lantedor.QualaZo.Common.Diagnostics
{
  /// <summary>
  /// Provides a single message.
  /// </summary>
  public interface IMessageProvider : IProvider<IMessageListener>
  {

    /// <summary>
    /// Triggered when a message has changed.
    /// </summary>
    event ProviderEventArgsDelegate<IMessageProvider, MessageChangedEventArgs> MessageChanged;

    /// <summary>
    /// Gets the Message.
    /// </summary>
    Message Message { get; }

    /// <summary>
    /// Retreives all messages from the message history.
    /// </summary>
    /// <param name="categories">Chosen categories.</param>
    List<Message> GetMessagesFromHistory(string[] categories);

  }
}
