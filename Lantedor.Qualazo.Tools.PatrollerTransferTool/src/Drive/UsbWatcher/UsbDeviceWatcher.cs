/*
 * Watches the removable drives by listing them every second on a timer thread while started.
 * A root that was not listed before raises DeviceAdded, one that is gone raises DeviceDeleted,
 * one event per drive. The timer is re-armed only after a round ends, so a slow handler never
 * overlaps the next round.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Lantedor.Qualazo.Tools.PatrollerTransferTool.Drive.UsbWatcher
{
    public class UsbDeviceWatcher : IUsbDeviceWatcher
    {
        private const int PollingIntervalMilliseconds = 1000;

        private readonly object m_lock = new object();
        private List<string> m_knownDrives = new List<string>();
        private bool m_started;
        private Timer m_timer;

        public event Action<UsbDeviceWatcher, UsbDevice> DeviceAdded;

        public event Action<UsbDeviceWatcher, UsbDevice> DeviceDeleted;

        public UsbDeviceWatcher()
        {
            m_timer = new Timer(OnTimer, null, Timeout.Infinite, Timeout.Infinite);
        }

        public void Start()
        {
            lock (m_lock)
            {
                // Drives present at start are the baseline; only later changes are reported.
                m_knownDrives = ListRemovableDrives();
                m_started = true;
                m_timer?.Change(PollingIntervalMilliseconds, Timeout.Infinite);
            }
        }

        public void Stop()
        {
            lock (m_lock)
            {
                m_started = false;
                m_timer?.Change(Timeout.Infinite, Timeout.Infinite);
            }
        }

        public void Dispose()
        {
            lock (m_lock)
            {
                m_started = false;
                m_timer?.Dispose();
                m_timer = null;
            }
        }

        private static List<string> ListRemovableDrives()
        {
            return LoadDrives.LoadRemovableDrives().Select(drive => drive.Name).ToList();
        }

        private void OnTimer(object state)
        {
            if (!m_started)
                return;

            List<string> currentDrives = ListRemovableDrives();
            List<string> added = currentDrives.Except(m_knownDrives).ToList();
            List<string> removed = m_knownDrives.Except(currentDrives).ToList();
            m_knownDrives = currentDrives;

            foreach (string drive in added)
            {
                DeviceAdded?.Invoke(this, new UsbDevice(drive));
            }

            foreach (string drive in removed)
            {
                DeviceDeleted?.Invoke(this, new UsbDevice(drive));
            }

            lock (m_lock)
            {
                if (m_started)
                    m_timer?.Change(PollingIntervalMilliseconds, Timeout.Infinite);
            }
        }
    }
}
