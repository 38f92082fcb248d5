using System;
using System.Threading;
using System.Threading.Tasks;

namespace Lantedor.QualaZo.Common.Helpers
{
  /// <summary>
  /// Runs work off any captured synchronization context.
  /// </summary>
  public static class SynchronizationContextHelper
  {
    /// <summary>
    /// Execute the action off the SynchronizationContext
    /// </summary>
    /// <param name="action">Action to be executed</param>
    public static void ExecuteOffSynch(Action action)
    {
      // With a context present, the action is queued to the thread pool and this call returns
      // before it finishes; exceptions are not observed here.
      if (SynchronizationContext.Current != null)
      {
        Task.Run(action);
        return;
      }

      action();
    }
  }
}
