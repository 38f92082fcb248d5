/*
 * Describes a serial port that callers can configure, open and close, write text to, read or
 * discard buffered data from, and subscribe to for received-data and error events.
 */
using System;
using JetBrains.Annotations;

namespace Lantedor.QualaZo.Patroller.Core.IO.Ports
{
    public interface ISerialPort : IDisposable
    {
        bool IsOpen { get; }

        string PortName { get; set; }

        int BaudRate { get; set; }

        bool DtrEnable { get; set; }

        bool RtsEnable { get; set; }

        int ReadTimeout { get; set; }

        string ReadExisting();
        void DiscardInBuffer();
        void DiscardOutBuffer();

        event EventHandler<System.IO.Ports.Lantedor.SerialErrorReceivedEventArgs> ErrorReceived;
        event EventHandler<EventArgs> DataReceived;

        void Open();
        /// <summary>
        /// The message argument is annotated as never null.
        /// </summary>
        void Write([NotNull] string message);
        void Close();
    }
}
