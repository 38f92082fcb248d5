/*
 * Reports USB devices as they are plugged in or removed, and lists the USB devices with a COM port
 * that are present now. The constructor sets up two WMI event queries, one for new Win32_PnPEntity
 * instances and one for deleted ones. Start and Stop switch both queries on and off together. Each
 * event's callback keeps only the embedded objects that UsbDevice.IsUsbDevice accepts and raises
 * DeviceAdded or DeviceDeleted with a new UsbDevice for each. Dispose unhooks and releases both
 * watchers and nulls them, so Start and Stop must only be called before disposal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using Lantedor.QualaZo.Common.Infrastructure;
namespace Lantedor.QualaZo.Patroller.Core.IO.Usb
{
    /// <summary>
    /// Report on USB devices arriving and leaving the system.
    /// </summary>
    public class UsbDeviceWatcher : IDisposable
    {
        #region Fields

        /// <summary>
        /// Matches PnP entities that appear; created in the constructor and nulled by Dispose.
        /// </summary>
        private ManagementEventWatcher m_creationWatcher;
        private ManagementEventWatcher m_deletionWatcher;

        /// <summary>
        /// Set at the end of Dispose(bool), so repeated Dispose calls and the finalizer do no
        /// further work.
        /// </summary>
        private bool m_disposed;
        #endregion

        #region Events

        /// <summary>
        /// Occurs when a new device was added to the system.
        /// </summary>
        public event Action<UsbDeviceWatcher, UsbDevice> DeviceAdded;

        /// <summary>
        /// Occurs when a device was removed from the system.
        /// </summary>
        public event Action<UsbDeviceWatcher, UsbDevice> DeviceDeleted;
        #endregion

        /// <summary>
        /// Constructor.
        /// </summary>
        public UsbDeviceWatcher()
        {
            // WITHIN 2 makes WMI poll every 2 seconds, so a plug-in can be reported up to about 2
            // seconds late, and one that is quickly undone may be missed.
            m_creationWatcher = new ManagementEventWatcher(@"SELECT * FROM __InstanceCreationEvent " +
                    "WITHIN 2 WHERE TargetInstance ISA 'Win32_PnPEntity'");
            m_creationWatcher.EventArrived += CreationWatcherOnEventArrived;

            m_deletionWatcher = new ManagementEventWatcher(@"SELECT * FROM __InstanceDeletionEvent " +
                    "WITHIN 2 WHERE TargetInstance ISA 'Win32_PnPEntity'");
            m_deletionWatcher.EventArrived += DeletionWatcherOnEventArrived;
        }

        /// <summary>
        /// Get the list of usb devices installed.
        /// </summary>
        /// <returns>List of usb devices installed.</returns>
        public static List<UsbDevice> GetInstalledUsbDevicesWithComPort()
        {
            // ConfigManagerErrorCode 0 is the WMI value for a device that is working properly, so
            // failed or disabled devices are skipped.
            var query = @"SELECT * FROM Win32_PnPEntity WHERE ConfigManagerErrorCode = 0";

            using (var searcher = new ManagementObjectSearcher(
                    query))
            using (var results = searcher.Get())
            {
                // Filters in three stages: USB devices only, then wrapped as UsbDevice, then only
                // those that report a COM port number.
                return results.Cast<ManagementBaseObject>().Where(o => UsbDevice.IsUsbDevice(o)).Select(o => new UsbDevice(o)).Where(d => d.HasComPortNumber).ToList();
            }
        }

        #region IDispose Methods

        /// <summary>
        /// The standard dispose call to clean up resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The dispose call to clean up resources.
        /// </summary>
        /// <param name="disposing">Whether to clean up managed objects.</param>
        public void Dispose(bool disposing)
        {
            if (m_disposed)
            {
                return;
            }

            if (disposing)
            {
                //
                // Clean up managed objects
                //
                if (m_creationWatcher != null)
                {
                    // Unhooking before disposal stops any callback from reaching this object after
                    // it is torn down.
                    m_creationWatcher.EventArrived -= CreationWatcherOnEventArrived;
                    m_creationWatcher.Dispose();
                }

                if (m_deletionWatcher != null)
                {
                    m_deletionWatcher.EventArrived -= DeletionWatcherOnEventArrived;
                    m_deletionWatcher.Dispose();
                }
            }

            //
            //  Clean up unmanaged objects
            //
            m_creationWatcher = null;
            m_deletionWatcher = null;

            m_disposed = true;
        }

        /// <summary>
        /// Finalizer.
        /// </summary>
        ~UsbDeviceWatcher()
        {
            // Passes false so that other managed objects, which may already be finalized, are left
            // alone.
            Dispose(false);
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Start watching for events.
        /// </summary>
        public void Start()
        {
            // Nothing is reported until this is called; the constructor only builds the queries.
            m_creationWatcher.Start();
            m_deletionWatcher.Start();
        }

        /// <summary>
        /// Stop watching for events.
        /// </summary>
        public void Stop()
        {
            m_creationWatcher.Stop();
            m_deletionWatcher.Stop();
        }
        #endregion

        #region Callbacks
        private void CreationWatcherOnEventArrived(object sender, EventArrivedEventArgs e)
        {
            // TargetInstance carries the affected PnP entity as an embedded object. Scanning all
            // properties for embedded objects that pass the USB test picks it out, and events for
            // non-USB devices yield nothing.
            foreach (ManagementBaseObject baseObject in e.NewEvent.Properties.Cast<PropertyData>().Where(pd => pd.Value is ManagementBaseObject && UsbDevice.IsUsbDevice(pd.Value as ManagementBaseObject)).Select(pd => pd.Value as ManagementBaseObject))
            {
                RaiseDeviceAdded(new UsbDevice(baseObject));
            }
        }

        private void DeletionWatcherOnEventArrived(object sender, EventArrivedEventArgs e)
        {
            foreach (ManagementBaseObject baseObject in e.NewEvent.Properties.Cast<PropertyData>().Where(pd => pd.Value is ManagementBaseObject && UsbDevice.IsUsbDevice(pd.Value as ManagementBaseObject)).Select(pd => pd.Value as ManagementBaseObject))
            {
                RaiseDeviceDeleted(new UsbDevice(baseObject));
            }
        }

        private void RaiseDeviceAdded(UsbDevice device)
        {
            // Copying the delegate first means a handler removed on another thread between the
            // check and the call cannot leave it null.
            var handler = DeviceAdded;

            if (handler != null)
            {
                handler.Invoke(this, device);
            }
        }

        private void RaiseDeviceDeleted(UsbDevice device)
        {
            var handler = DeviceDeleted;

            if (handler != null)
            {
                handler.Invoke(this, device);
            }
        }
        #endregion
    }
}
