/*
 * Reports removable drives as they arrive and leave, between Start and Stop.
 */
using System;

namespace Lantedor.Qualazo.Tools.PatrollerTransferTool.Drive.UsbWatcher
{
    public interface IUsbDeviceWatcher : IDisposable
    {
        event Action<UsbDeviceWatcher, UsbDevice> DeviceAdded;

        event Action<UsbDeviceWatcher, UsbDevice> DeviceDeleted;

        void Start();

        void Stop();
    }
}
