/*
 * Shows correction-message statistics as a table, plus a running time since those statistics last
 * changed. Navigation-data events arrive on the publisher's thread. Each one compares the model's
 * items with a private snapshot and rebuilds the bound collection only when something differs,
 * which also restarts a stopwatch. A one-second thread-pool timer turns that stopwatch into
 * display text. On connect, the unit's version model decides whether the monitor model is
 * registered with the communication service, and the reset command sends the monitor model through
 * Set.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using System.Windows.Input;

using log4net;
using NavigationDiagnostics.Infrastructure;
using NavigationDiagnostics.Infrastructure.Events;
using NavigationDiagnostics.Models;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;

namespace NavigationDiagnostics.ViewModels
{
    public class RtcmViewModel : BindableBase
    {
        public class RtcmCollectionItem
        {
            public string MessageType { get; set; }
            public string MessageCount { get; set; }
            public string CrcFailed { get; set; }
            public string ReferenceStation { get; set; }
        }

        private const int RTCM_TIMER_PERIOD_MS = 1000;  // 1000 ms timeout

        private readonly INavigationCommService m_navigationCommService;
        /// <summary>
        /// Thread-pool timer whose due time and period are both one second, so the interval text
        /// first appears one second after construction.
        /// </summary>
        private readonly Timer m_rtcmTimer;
        private RtcmData m_rtcmData = new RtcmData();
        /// <summary>
        /// Restarted whenever RtcmDataChanged sees a change, and read by the timer callback.
        /// </summary>
        private Stopwatch m_rtcmEventStopWatch = new Stopwatch();

        private static readonly ILog LOGGER = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        public RtcmViewModel(IEventAggregator eventAggregator, INavigationCommService navigationCommService)
        {
            ResetRtcmCommand = new DelegateCommand(ResetRtcmDelegateCommand);

            // Fills the table from the model's current data before any event arrives.
            UpdateRtcmCollection(RtcmCollection, RtcmMonitor.RtcmData);

            eventAggregator.GetEvent<NavigationDataUpdatedEvent>().Subscribe(OnNavigationDataUpdated, ThreadOption.PublisherThread);
            eventAggregator.GetEvent<ConnectionStateChangeEvent>().Subscribe(OnConnectionStateChanged, ThreadOption.PublisherThread);

            m_navigationCommService = navigationCommService;

            m_rtcmTimer = new Timer(OnRtcmTimerElapsed, null, RTCM_TIMER_PERIOD_MS, RTCM_TIMER_PERIOD_MS);
            m_rtcmEventStopWatch.Start();
        }

        private void OnNavigationDataUpdated(IEnumerable<INavigationField> diagnosticsList)
        {
            // Takes the same lock as the reset command, so reading the monitor and sending it do
            // not interleave.
            lock (RtcmMonitor)
            {
                UpdateRtcmCollection(RtcmCollection, RtcmMonitor.RtcmData);
            }
        }

        private void ResetRtcmDelegateCommand()
        {
            lock (RtcmMonitor)
            {
                // Sends the monitor model through Set; the table changes only when a later data
                // event brings different values.
                m_navigationCommService.Set(RtcmMonitor);
            }
        }

        /// <summary>
        /// Example: a two-item snapshot against three incoming items returns true at once. With
        /// equal counts, item 1 going from CrcFailed 0 to 1 stops the loop at i = 1 and returns
        /// true.
        /// </summary>
        private bool RtcmDataChanged(RtcmData rtcmData)
        {
            if (m_rtcmData.NbItems != rtcmData.NbItems)
            {
                m_rtcmEventStopWatch.Restart();
                m_rtcmData.NbItems = rtcmData.NbItems;
                m_rtcmData.rtcmItems = new List<RtcmData.RtcmItem>(rtcmData.rtcmItems);
                return true;
            }

            bool changed = false;

            for (int i = 0; i < rtcmData.NbItems; i++)
            {
                RtcmData.RtcmItem oldItem = m_rtcmData.rtcmItems[i];
                RtcmData.RtcmItem newItem = rtcmData.rtcmItems[i];

                if ((oldItem.MessageType != newItem.MessageType) ||
                    (oldItem.MessageCount != newItem.MessageCount) ||
                    (oldItem.ReferenceStation != newItem.ReferenceStation) ||
                    (oldItem.CrcFailed != newItem.CrcFailed))
                {
                    changed = true;
                    break;
                }
            }

            // Unchanged data leaves the stopwatch running, so the interval text keeps growing.
            if (!changed)
            {
                return false;
            }

            m_rtcmEventStopWatch.Restart();
            m_rtcmData.NbItems = rtcmData.NbItems;
            m_rtcmData.rtcmItems = new List<RtcmData.RtcmItem>(rtcmData.rtcmItems);
            return true;
        }

        private void UpdateRtcmCollection(ObservableCollection<RtcmCollectionItem> rtcmCollection, RtcmData rtcmData)
        {
            // Rows are rebuilt only on change, so repeated identical data keeps the existing rows.
            if (RtcmDataChanged(rtcmData))
            {
                rtcmCollection.Clear();

                foreach (RtcmData.RtcmItem rtcmItem in rtcmData.rtcmItems)
                {
                    RtcmCollectionItem item = new RtcmCollectionItem
                    {
                        MessageType = rtcmItem.MessageType.ToString(),
                        MessageCount = rtcmItem.MessageCount.ToString(),
                        CrcFailed = rtcmItem.CrcFailed.ToString(),
                        ReferenceStation = rtcmItem.ReferenceStation.ToString()
                    };

                    rtcmCollection.Add(item);
                }

                RaisePropertyChanged("RtcmCollection");
            }
        }

        private void OnRtcmTimerElapsed(Object state)
        {
            lock (this)
            {
                // Example: 3725000 ms gives 1:02:05; ts.Hours is only the hours part of the span,
                // so whole days do not appear.
                TimeSpan ts = TimeSpan.FromMilliseconds(m_rtcmEventStopWatch.ElapsedMilliseconds);

                RtcmMessageInterval = String.Format("Time since last message: {0}:{1:00}:{2:00}", ts.Hours, ts.Minutes, ts.Seconds);
                RaisePropertyChanged("RtcmMessageInterval");
            }
        }

        public string RtcmMessageInterval { get; private set; }

        private void OnConnectionStateChanged(bool isConnected)
        {
            // Disconnect changes nothing; registration is decided on each connect by the unit's
            // RTK flag, so reconnecting to different hardware can switch it.
            if (isConnected)
            {
                GpsVersionModel gpsVersion = new GpsVersionModel();
                m_navigationCommService?.Get(gpsVersion);

                if (gpsVersion.HwIsRTK)
                {
                    m_navigationCommService.Register(RtcmMonitor);
                }
                else
                {
                    m_navigationCommService.Unregister(RtcmMonitor);
                }
            }
        }

        public ObservableCollection<RtcmCollectionItem> RtcmCollection { get; } =
            new ObservableCollection<RtcmCollectionItem>();

        public RtcmModel RtcmMonitor { get; } = new RtcmModel();

        public ICommand ResetRtcmCommand { get; private set; }
    }
}
