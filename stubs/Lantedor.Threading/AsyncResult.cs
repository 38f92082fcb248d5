// Stand-in for Lantedor.Threading (the maker's threading library): AsyncResult<T>, an
// IAsyncResult that carries the result of an asynchronous operation once it completes.
using System;
using System.Threading;

namespace Lantedor.Threading
{
    public class AsyncResult<T> : IAsyncResult
    {
        private readonly AsyncCallback m_callback;
        private readonly ManualResetEvent m_completed = new ManualResetEvent(false);

        public AsyncResult(AsyncCallback callback, object state)
        {
            m_callback = callback;
            AsyncState = state;
        }

        public T Result { get; private set; }

        public object AsyncState { get; private set; }

        public WaitHandle AsyncWaitHandle => m_completed;

        public bool CompletedSynchronously => false;

        public bool IsCompleted { get; private set; }

        /// <summary>
        /// Stores the result, releases the waiters and calls the callback.
        /// </summary>
        public void SetAsCompleted(T result)
        {
            Result = result;
            IsCompleted = true;
            m_completed.Set();
            m_callback?.Invoke(this);
        }
    }
}
