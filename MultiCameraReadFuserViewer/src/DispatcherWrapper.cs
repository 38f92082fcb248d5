using System;
using System.Windows.Threading;

namespace MultiCameraReadFuserViewer
{
    /// <summary>
    /// Runs report updates on the thread of the dispatcher that owns the bound view, waiting for
    /// them to finish. On that thread itself the action runs at once.
    /// </summary>
    public class DispatcherWrapper
    {
        readonly Dispatcher m_dispatcher;

        public DispatcherWrapper(Dispatcher dispatcher)
        {
            m_dispatcher = dispatcher;
        }

        public void Invoke(Action action)
        {
            if (m_dispatcher.CheckAccess())
                action();
            else
                m_dispatcher.Invoke(DispatcherPriority.Normal, action);
        }
    }
}
