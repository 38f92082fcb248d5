/*
 * A removable drive that arrived or left, as UsbDeviceWatcher reports it.
 */
namespace Lantedor.Qualazo.Tools.PatrollerTransferTool.Drive.UsbWatcher
{
    public class UsbDevice
    {
        public UsbDevice(string name)
        {
            Name = name;
        }

        /// <summary>
        /// The drive's root path, such as E:\.
        /// </summary>
        public string Name { get; private set; }
    }
}
