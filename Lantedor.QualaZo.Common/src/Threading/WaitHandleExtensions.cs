using System.Threading;
using System.Threading.Tasks;

namespace Lantedor.QualaZo.Common.Threading;

/// <summary>
/// Extensions for synching on the event.
/// </summary>
public static class WaitHandleExtensions
{
	#region Extension Methods

	/// <summary>
	/// Creates a task that completes when the wait handle is signaled.
	/// </summary>
	/// <param name="waitHandle">The wait handle.</param>
	/// <returns>Task to catch on.</returns>
	public static Task ToTask(this WaitHandle waitHandle)
	{
		// Null is rejected up front so the failure is raised here rather than later on a
		// thread-pool thread.
		Guard.ArgumentNotNull(waitHandle, nameof(waitHandle));

		var tcs = new TaskCompletionSource<bool>();
		// Timeout -1 waits forever and executeOnlyOnce true stops the callback after the first
		// signal.
		var rwh = ThreadPool.RegisterWaitForSingleObject(waitHandle,
			delegate { tcs.TrySetResult(true);}, null, -1, true);
		var t = tcs.Task;
		// Unregistering once the task completes frees the pool registration.
		t.ContinueWith(_ =>rwh.Unregister(null));
		return t;
	}

	#endregion
}
