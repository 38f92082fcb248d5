using Lantedor.QualaZo.Common.Communication;

namespace Lantedor.QualaZo.Common.Diagnostics
{

  /// <summary>
  /// Repersents a listener for Message changed mesages.
  /// </summary>
  public interface IMessageListener : IListener
  {
    /// <summary>
    /// Called when a message has changed.
    /// </summary>
    /// <param name="source">The source provider.</param>
    /// <param name="e">Contains the Message.</param>
    void HandleMessageChanged(IMessageProvider source, MessageChangedEventArgs e);
  }
}
