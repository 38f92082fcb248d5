using Lantedor.QualaZo.Common.Diagnostics;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Lantedor.QualaZo.Common.Helpers
{
  /// <summary>
  /// Retries async work until success, cancellation or exhausted attempts, logging each failure or
  /// only the first.
  /// </summary>
  public class RetryHelper
  {
    /// <summary>
    /// Retries the action with the given delay between each retry.
    /// </summary>
    /// <param name="action">Action to execute.</param>
    /// <param name="token">Cancellation token.</param>
    /// <param name="retryDelay">Delay between each retry action.</param>
    /// <param name="messageManager">Message manager to log errors.</param>
    /// <param name="callerSource">Source used to log messages.</param>
    /// <param name="logMessage">Message to log in case of error.</param>
    /// <param name="logOnce">True if the exception should be only logged once, otherwise will be logged at each retry.</param>
    /// <param name="retryCount">Number of retries before failing, default to -1 (infinite retry).</param>
    /// <returns>A task.</returns>
    public static async Task DoAsync(Func<Task> action, CancellationToken token, TimeSpan retryDelay, IMessageManager messageManager, string callerSource, string logMessage, bool logOnce, int retryCount = -1)
    {
      // Only -1 (infinite) or a positive count is accepted; retryCount counts total attempts, so 3
      // means at most three calls.
      if (retryCount <= 0 && retryCount != -1)
        throw new ArgumentOutOfRangeException(nameof(retryCount));

      int logCount = 0;
      int retryCounter = 0;

      while (true)
      {
        try
        {
          await action();
          break;
        }
        catch (Exception ex)
        {
          // Rethrow cancellation
          if (ex is OperationCanceledException || token.IsCancellationRequested)
            throw;

          // Only log once
          if (logOnce)
          {
            // We only log once for a failure
            if (logCount < 1)
            {
              messageManager.PostError(callerSource, $"{logMessage}. \nException Message: {ex.Message}", ex);
              logCount++;
            }
          }
          else
          {
            messageManager.PostError(callerSource, $"{logMessage}. \nRetry count: {retryCounter}. Exception Message: {ex.Message}", ex);
          }

          // Infinite retry
          if (retryCount == -1)
            await Task.Delay(retryDelay, token);
          else
          {
            // The last failure is rethrown without a delay after it.
            if (--retryCount == 0)
              throw;

            await Task.Delay(retryDelay, token);
          }
        }

        retryCounter++;
      }
    }

    /// <summary>
    /// Retries the action with the given delay between each retry.
    /// </summary>
    /// <typeparam name="T">Type of result.</typeparam>
    /// <param name="action">Action to execute.</param>
    /// <param name="token">Cancellation token.</param>
    /// <param name="retryDelay">Delay between each retry action.</param>
    /// <param name="messageManager">Message manager to log errors.</param>
    /// <param name="callerSource">Source used to log messages.</param>
    /// <param name="logMessage">Message to log in case of error.</param>
    /// <param name="logOnce">True if the exception should be only logged once, otherwise will be logged at each retry.</param>
    /// <param name="retryCount">Number of retries before failing, default to -1 (infinite retry).</param>
    /// <returns>Result of the action.</returns>
    public static async Task<T> DoAsync<T>(Func<Task<T>> action, CancellationToken token, TimeSpan retryDelay, IMessageManager messageManager, string callerSource, string logMessage, bool logOnce, int retryCount = -1)
    {
      // Same rules as the non-generic overload, but failures are logged as warnings instead of
      // errors.
      if (retryCount <= 0 && retryCount != -1)
        throw new ArgumentOutOfRangeException(nameof(retryCount));

      int logCount = 0;
      int retryCounter = 0;

      while (true)
      {
        try
        {
          return await action();
        }
        catch (Exception ex)
        {
          // Rethrow cancellation
          if (ex is OperationCanceledException || token.IsCancellationRequested)
            throw;

          // Only log once
          if (logOnce)
          {
            // We only log once for a failure
            if (logCount < 1)
            {
              messageManager.PostWarning(callerSource, $"{logMessage}. \nException Message: {ex.Message}", ex);
              logCount++;
            }
          }
          else
          {
            messageManager.PostWarning(callerSource, $"{logMessage}. \nRetry count: {retryCounter}. Exception Message: {ex.Message}", ex);
          }

          // Infinite retry
          if (retryCount == -1)
            await Task.Delay(retryDelay, token);
          else
          {
            if (--retryCount == 0)
              throw;

            await Task.Delay(retryDelay, token);
          }
        }

        retryCounter++;
      }
    }
  }
}
