// Stand-in for the maker's Lantedor.Collections notifying collection base: the change events and
// the helpers a derived collection calls to raise them. Does the work for real: raises
// CollectionChanged and PropertyChanged, and refuses a change made from inside a CollectionChanged
// handler while more than one handler listens, as ObservableCollection does.
using System;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Lantedor.Collections
{
    public abstract class NotificationCollection : INotifyCollectionChanged, INotifyPropertyChanged
    {
        private bool m_isNotifying;

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public event PropertyChangedEventHandler PropertyChanged;

        protected void CheckReentrancy()
        {
            var handler = CollectionChanged;
            if (m_isNotifying && handler != null && handler.GetInvocationList().Length > 1)
                throw new InvalidOperationException("The collection cannot be changed during a CollectionChanged event.");
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected void OnCollectionChanged(NotifyCollectionChangedAction action, object item, int index)
        {
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(action, item, index));
        }

        protected virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            var handler = CollectionChanged;
            if (handler == null)
                return;

            m_isNotifying = true;
            try
            {
                handler(this, e);
            }
            finally
            {
                m_isNotifying = false;
            }
        }
    }
}
