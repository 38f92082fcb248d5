/*
 * Logging abstraction with one informational write taking a format string and string arguments.
 */
namespace Lantedor.QualaZo.Common.Diagnostics
{
  public interface ILogger
  {
    void WriteInfo(string format, params string[] args);
  }
}
