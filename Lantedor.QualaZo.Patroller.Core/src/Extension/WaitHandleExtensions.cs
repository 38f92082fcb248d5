/*
 * Set and wait helpers that report failure as false instead of throwing.
 */
using System;
using System.Threading;

namespace Lantedor.QualaZo.Patroller.Core.Extension
{
    public static class WaitHandleExtensions
    {
        public static bool TrySet(this EventWaitHandle handle)
        {
            try
            {
                // A null handle gives false through the null-conditional operator.
                return handle?.Set() ?? false;
            }
            catch
            {
                return false;
            }
        }

        public static bool TrySet(this ManualResetEventSlim resetEvent)
        {
            try
            {
                // A null or disposed event throws here, and the bare catch turns that into false.
                resetEvent.Set();
                return true;
            }
            catch
            {
                return false;
            }
        }

        public static bool TryWaitOne(this EventWaitHandle handle, int millisecondsTimeout)
        {
            try
            {
                // Only a disposed handle or an abandoned mutex becomes false; any other exception
                // still propagates.
                return handle.WaitOne(millisecondsTimeout);
            }
            catch (ObjectDisposedException)
            {
                return false;
            }
            catch (AbandonedMutexException)
            {
                return false;
            }
        }
    }
}
