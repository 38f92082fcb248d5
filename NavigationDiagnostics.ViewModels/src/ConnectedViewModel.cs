/*
 * Tracks the link to the navigation unit for the status display: IP address, connected flag,
 * status color, error count, time of last data and firmware version. Aggregator events drive all
 * of it. Connect stores the address and calls the service's Refresh. State and timeout events
 * recompute the color. Error events add to a locked counter and may beep. Each data event stamps
 * the local time. On connect the version model is read and logged. A service-unavailable event
 * shows a stop message and shuts the application down.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

using log4net;
using NavigationDiagnostics.Infrastructure;
using NavigationDiagnostics.Infrastructure.Events;
using NavigationDiagnostics.Models;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;

namespace NavigationDiagnostics.ViewModels
{
    public class ConnectedViewModel : BindableBase
    {
        private const string SERVICE_UNAVAILABLE_TEXT = "Navigation Web Service is temporarily unavailable due to firmware update in progress. The diagnostic tool will now be closed. " +
                                                        "Please restart the diagnostic tool after the firmware update.";
        private const string SERVICE_UNAVAILABLE_TITLE = "Service unavailable";

        private string m_ipAddress;
        private bool m_isConnected;
        private SolidColorBrush m_connectedColor;
        /// <summary>
        /// Changed only under lock(this), in OnConnectionError and OnResetNumberOfConnectionErrors.
        /// </summary>
        private int m_numberOfConnectionErrors;
        /// <summary>
        /// Set by the sound checkbox and read under the lock to decide whether an error beeps.
        /// </summary>
        private bool m_soundEnabled;
        private string m_lastHeard;
        private readonly INavigationCommService m_navigationCommService;
        private readonly IEventAggregator m_eventAggregator;

        private static readonly ILog LOGGER = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        public NavigationVersion Version { get; }
        public ICommand ResetNumberOfConnectionErrors { get; private set; }

        /// <summary>
        /// Local time with its UTC offset, used for LastHeard.
        /// </summary>
        private string _timestampFormat = "yyyy-MM-dd HH:mm:ss zzz";

        public ConnectedViewModel(IEventAggregator eventAggregator, INavigationCommService navigationCommService)
        {
            eventAggregator.GetEvent<ConnectEvent>().Subscribe(OnConnect);
            eventAggregator.GetEvent<ConnectionStateChangeEvent>().Subscribe(OnConnectionStateChanged, ThreadOption.PublisherThread);
            eventAggregator.GetEvent<ConnTimeoutStateChangeEvent>().Subscribe(OnConnTimeoutStateChanged, ThreadOption.PublisherThread);
            eventAggregator.GetEvent<ConnectionErrorEvent>().Subscribe(OnConnectionError, ThreadOption.PublisherThread);
            eventAggregator.GetEvent<NavigationDataUpdatedEvent>().Subscribe(OnNavigationDataUpdated, ThreadOption.PublisherThread);
            eventAggregator.GetEvent<NavServiceUnavailableEvent>().Subscribe(OnNavServiceUnavailableUpdated, ThreadOption.PublisherThread);

            // Shows N/A until the first connect event supplies an address.
            m_ipAddress = "N/A";
            m_eventAggregator = eventAggregator;
            m_navigationCommService = navigationCommService;
            // Starts orange-red, because the link counts as down until state events say otherwise.
            ConnectedColor = new SolidColorBrush(Colors.OrangeRed);
            Version = new NavigationVersion();

            ResetNumberOfConnectionErrors = new DelegateCommand(OnResetNumberOfConnectionErrors);
        }

        private void OnNavServiceUnavailableUpdated(bool obj)
        {
            // Modal to the main window, so shutdown waits until the user closes the box; the bool
            // payload is not read.
            System.Windows.MessageBox.Show(System.Windows.Application.Current.MainWindow, SERVICE_UNAVAILABLE_TEXT, SERVICE_UNAVAILABLE_TITLE, MessageBoxButton.OK, MessageBoxImage.Stop);

            System.Windows.Application.Current.Shutdown(1);
        }

        private void OnResetNumberOfConnectionErrors()
        {
            lock (this)
            {
                m_numberOfConnectionErrors = 0;
            }

            // Raised outside the lock, so bound handlers do not run while it is held.
            RaisePropertyChanged("NumberOfConnectionErrors");
        }

        private void OnNavigationDataUpdated(IEnumerable<INavigationField> diagnosticsList)
        {
            LastHeard = DateTime.Now.ToString(_timestampFormat);
        }

        private void OnConnectionError(int numberOfConnectionErrors)
        {
            lock (this)
            {
                // Adds the reported count rather than one, so a single event can carry several
                // errors.
                m_numberOfConnectionErrors += numberOfConnectionErrors;

                if (m_soundEnabled)
                {
                    Action beep = () => Console.Beep(4000, 500);
                    // Runs the 4 kHz, 500 ms beep on a thread-pool thread through the delegate's
                    // BeginInvoke, so neither the lock nor the caller is held for half a second;
                    // EndInvoke in the callback completes the call.
                    beep.BeginInvoke(a => beep.EndInvoke(a), null);
                }
            }

            RaisePropertyChanged("NumberOfConnectionErrors");
        }

        public bool IsConnected
        {
            get { return m_isConnected; }
            set
            {
                m_isConnected = value;
                RaisePropertyChanged("IsConnected");
            }
        }

        /// <summary>
        /// Starts false, so the color stays orange-red after connecting until a timeout event
        /// reports no timeout.
        /// </summary>
        public bool IsConnectionNotTimedOut { get; set; }

        private void OnConnectionStateChanged(bool isConnected)
        {
            LOGGER.Debug("isConnected=" + isConnected.ToString());

            IsConnected = isConnected;
            ConnectedColor = GetConnectedColor();

            if (IsConnected)
            {
                // The version model is filled on every connect and logged; it is not cleared on
                // disconnect, so the last version stays shown.
                m_navigationCommService?.Get(Version);
                LOGGER.Info(String.Format("ApiVersion={0}, FirmwareVersion={1}, BuildDate='{2}', BoardId={3}, AssemblyId={4}",
                     Version.ApiVersion, Version.FirmwareVersion, Version.BuildDate, Version.BoardId, Version.AssemblyId));

                RaisePropertyChanged("Version");
                RaisePropertyChanged("IsConnected");
                RaisePropertyChanged("ConnectedColor");
            }
        }

        private void OnConnTimeoutStateChanged(bool isConnectionTimedOut)
        {
            LOGGER.Debug("isConnectionTimedout=" + isConnectionTimedOut.ToString());

            IsConnectionNotTimedOut = !isConnectionTimedOut;
            ConnectedColor = GetConnectedColor();

            RaisePropertyChanged("IsConnectionNotTimedOut");
            RaisePropertyChanged("ConnectedColor");
        }

        private SolidColorBrush GetConnectedColor()
        {
            // Green only when both flags are true; for example, connected but timed out gives
            // orange-red.
            return (IsConnected & IsConnectionNotTimedOut) ? new SolidColorBrush(Colors.LimeGreen) : new SolidColorBrush(Colors.OrangeRed);
        }

        private void OnConnect(IPAddress ipAddress)
        {
            // Refresh then receives the current connected flag, which is still false if no state
            // event has arrived yet.
            IpAddress = ipAddress.ToString();

            // Tell the servers to send data.
            m_navigationCommService.Refresh(IsConnected);
        }

        /// <summary>
        /// Read-only to bindings; changes come only from error events and the reset command.
        /// </summary>
        public int NumberOfConnectionErrors { get { return m_numberOfConnectionErrors; } }

        public bool SoundEnabledChecked
        {
            get { return m_soundEnabled; }
            // Raises no change notification; the value is only read when the next error arrives.
            set { m_soundEnabled = value; }
        }

        public string LastHeard
        {
            get { return m_lastHeard; }
            private set
            {
                m_lastHeard = value;
                RaisePropertyChanged("LastHeard");
            }
        }

        public string IpAddress
        {
            get { return m_ipAddress; }
            private set
            {
                m_ipAddress = value;
                RaisePropertyChanged("IpAddress");
            }
        }

        public SolidColorBrush ConnectedColor
        {
            get { return m_connectedColor; }
            set
            {
                m_connectedColor = value;
                RaisePropertyChanged("ConnectedColor");
            }
        }
    }
}
