using System;
using System.Windows;
using Lantedor.QualaZo.Common.Facades;
using Lantedor.Workspace.Services;
namespace Lantedor.QualaZo.Patroller.Controls.TopPane
{
    /// <summary>
    /// Interaction logic for ReadItem.xaml
    /// </summary>
    public partial class ReadItem
    {
        /// <summary>
        /// Read property key.
        /// </summary>
        private static readonly DependencyPropertyKey ReadPropertyKey = DependencyProperty.RegisterReadOnly("Read", typeof(Read), typeof(ReadItem), null);
        private IPatrollerWorkspace m_workspace;
        private IReadsHitsService m_readsHitsService;
        private Guid m_readId;

        private ICancelAsyncResult m_ar;

        /// <summary>
        /// Creates a new read item.
        /// </summary>
        public ReadItem()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets the read.
        /// </summary>
        public Read Read
        {
            get { return (Read)GetValue(ReadPropertyKey.DependencyProperty); }
            private set { SetValue(ReadPropertyKey, value); }
        }

        /// <summary>
        /// Initializes the read item.
        /// </summary>
        /// <param name="workspace"></param>
        public void Initialize(IPatrollerWorkspace workspace, Guid id)
        {
            m_workspace = workspace;
            m_readId = id;
            m_readsHitsService = workspace.Services.Get<IReadsHitsService>();
            // A cached small image is used straight away and no request is started, so m_ar stays
            // null and Cancel does nothing.
            var read = m_readsHitsService.GetReadFromCache(m_readId, ImageSizeMode.Small);
            if (read != null)
            {
                Read = read;
                return;
            }
            // The result comes back on a worker callback; m_ar is kept so a recycled or removed
            // item can cancel it.
            m_ar = m_readsHitsService.BeginGetRead(m_readId, ImageSizeMode.Small, OnReadReceived, null);
        }

        /// <summary>
        /// Cancel the read item async call.
        /// </summary>
        public void Cancel()
        {
            if (m_ar != null)
            {
                m_ar.Cancel();
            }
        }

        /// <summary>
        /// Called when the read has been received.
        /// </summary>
        /// <param name="ar"></param>
        private void OnReadReceived(IAsyncResult ar)
        {
            // Only a non-null read is applied; on null the item keeps showing no read.
            var read = m_readsHitsService.EndGetRead(ar);
            if (read != null)
            {
                Action action = () =>
                {
                    Read = read;
                };
                // Read is a dependency property, so it is set on this item's dispatcher rather
                // than the callback thread.
                Dispatcher.BeginInvoke(action);
            }
        }
    }
}
