/*
 * Message kinds, implicitly numbered from DebugInfo as zero through Popup as five.
 */
namespace Lantedor.QualaZo.Common.Diagnostics
{
  /// <summary>
  /// MessageTypeenum values
  /// </summary>
  public enum MessageType
  {
    DebugInfo,

    Info,

    Warning,

    Error,

    FatalError,

    Popup
  }
}
