using System.IO.Ports.Lantedor;
using System.Threading;
using System;

namespace Lantedor.QualaZo.Patroller.Core.IO.Ports
{
    /// <summary>
    /// Representation of the serial port on the device.
    /// </summary>
    public class RealSerialPort : ISerialPort, IDisposable
    {
        #region Fields
        
        /// <summary>
        /// Watchdog design: a one-shot timer is pushed back by every DataReceived. If ten seconds
        /// pass with no data, the tick closes and reopens the port.
        /// </summary>
        private readonly SerialPort m_serialPort;
        private readonly Timer m_timer;
        private bool m_disposed;
        
        /// <summary>
        /// -1 ms is the Timer's infinite value, which leaves the timer disarmed.
        /// </summary>
        private static readonly TimeSpan InfiniteTimeout = TimeSpan.FromMilliseconds(-1);
        private static readonly TimeSpan UnresponsivenessTimeout = TimeSpan.FromSeconds(10);

        #endregion Fields

        #region Public Interface

        /// <summary>
        /// Creates a new instance of the RealSerialPort class.
        /// </summary>
        public RealSerialPort()
        {
            m_serialPort = new SerialPort();
            m_serialPort.ErrorReceived += OnErrorReceived;
            m_serialPort.DataReceived += OnDataReceived;
            // The timer is created disarmed. Open arms it.
            m_timer = new Timer(OnTimerTick, null, InfiniteTimeout, InfiniteTimeout);
        }

        /// <summary>
        /// Occurs when the port receives some data.
        /// </summary>
        public event EventHandler<EventArgs> DataReceived;

        /// <summary>
        /// Occurs when the receive buffer contains an error.
        /// </summary>
        public event EventHandler<SerialErrorReceivedEventArgs> ErrorReceived;

        /// <summary>
        /// Gets or sets the data terminal ready line for flow control.
        /// </summary>
        public bool DtrEnable
        {
            get { return m_serialPort.DtrEnable; }
            set { m_serialPort.DtrEnable = value; }
        }

        /// <summary>
        /// Gets a value indicating whether the serial port is opened.
        /// </summary>
        public bool IsOpen
        {
            get { return m_serialPort.IsOpen; }
        }

        /// <summary>
        /// Gets or sets the port name of the serial port.
        /// </summary>
        public string PortName
        {
            get { return m_serialPort.PortName; }
            set { m_serialPort.PortName = value; }
        }

        /// <summary>
        /// Gets or sets the request to send signal.
        /// </summary>
        public bool RtsEnable
        {
            get { return m_serialPort.RtsEnable; }
            set { m_serialPort.RtsEnable = value; }
        }

        /// <summary>
        /// Gets or sets the timeout when reading incomming messages.
        /// </summary>
        public int ReadTimeout
        {
            get { return m_serialPort.ReadTimeout; }
            set { m_serialPort.ReadTimeout = value; }
        }

        /// <summary>
        /// Gets or sets the baud rate of the serial port.
        /// </summary>
        public int BaudRate
        {
            get { return m_serialPort.BaudRate; }
            set { m_serialPort.BaudRate = value; }
        }
        #endregion Public Interface

        #region Public Interface

        /// <inheritdoc/>
        public void Close()
        {
            // Disarm the timer before closing, so a pending tick does not reopen a port the caller
            // closed on purpose.
            m_timer.Change(InfiniteTimeout, InfiniteTimeout);
            InternalClose();
        }

        /// <inheritdoc/>
        public void DiscardInBuffer()
        {
            m_serialPort.DiscardInBuffer();
        }

        /// <inheritdoc/>
        public void DiscardOutBuffer()
        {
            m_serialPort.DiscardOutBuffer();
        }

        /// <inheritdoc/>
        public void Open()
        {
            // The timer is armed before Open. If Open throws, the timer is still armed, so the
            // tick will try to open the port again after the timeout.
            m_timer.Change(UnresponsivenessTimeout, InfiniteTimeout);
            m_serialPort.Open();
        }

        /// <inheritdoc/>
        public string ReadExisting()
        {
            return m_serialPort.ReadExisting();
        }

        /// <inheritdoc/>
        public void Write(string message)
        {
            m_serialPort.Write(message);
        }

        /// <inheritdoc/>
        public void Dispose()
        {
            // A second Dispose does nothing. The timer is disposed first so no tick runs against a
            // disposed port.
            if (m_disposed)
            {
                return;
            }
            m_timer.Dispose();
            m_serialPort.ErrorReceived -= OnErrorReceived;
            m_serialPort.DataReceived -= OnDataReceived;
            m_serialPort.Dispose();
            m_disposed = true;
        }

        #endregion Public Interface

        #region Private interface

        #region Helper Methods

        private void OnDataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                // Serial events can arrive on another thread after Dispose. The flag check and the
                // ObjectDisposedException catch cover that race.
                if (m_disposed)
                {
                    return;
                }
                // Each burst of data moves the deadline ten seconds out, so only silence triggers
                // a reset.
                m_timer.Change(UnresponsivenessTimeout, InfiniteTimeout);
                var handler = DataReceived;
                if (handler != null)
                {
                    handler(this, e);
                }
            }
            catch (ObjectDisposedException)
            {
                // Ignore the exception if it's because the serial port is already disposed.
            }
        }

        private void OnErrorReceived(object sender, SerialErrorReceivedEventArgs e)
        {
            try
            {
                if (m_disposed)
                {
                    return;
                }
                var handler = ErrorReceived;
                if (handler != null)
                {
                    handler(this, e);
                }
            }
            catch (ObjectDisposedException)
            {
                // Ignore the exception if it's because the serial port is already disposed.
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread once ten seconds pass without any data.
        /// </summary>
        private void OnTimerTick(object unused)
        {
            try
            {
                if (m_disposed)
                {
                    return;
                }
                // Stop the timer while the reset runs so ticks do not overlap.
                m_timer.Change(InfiniteTimeout, InfiniteTimeout);
                InternalClose();

                // Still open here means the close failed. Skip the reopen and let the finally
                // rearm the timer so the reset is tried again.
                if (m_serialPort.IsOpen)
                {
                    return;
                }
                try
                {
                    // Open failures are ignored. The timer rearmed in finally retries after
                    // another ten seconds, so the port keeps being retried while the device is
                    // absent.
                    m_serialPort.Open();
                }
                catch (System.IO.IOException)
                {
                    // Swallow it.
                }
                catch (UnauthorizedAccessException)
                {
                    // Swallow it.
                }
                catch (ObjectDisposedException)
                {
                    // Swallow it.
                }
            }
            catch (ObjectDisposedException)
            {
                // Ignore the exception if it's because Dispose ran during the tick.
            }
            finally
            {
                // Rearm the timer after every reset attempt, whatever its outcome, unless Dispose
                // has disposed it.
                try
                {
                    m_timer.Change(UnresponsivenessTimeout, InfiniteTimeout);
                }
                catch (ObjectDisposedException)
                {
                    // Swallow it.
                }
            }
        }

        private void InternalClose()
        {
            // Closing an already closed port is skipped. Close errors are swallowed so the tick
            // and Close() always finish.
            if (!m_serialPort.IsOpen)
            {
                return;
            }
            try
            {
                m_serialPort.Close();
            }
            catch (System.IO.IOException)
            {
                // Swallow it.
            }
            catch (UnauthorizedAccessException)
            {
                // Swallow it.
            }
        }

        #endregion Helper Methods
        #endregion Private interface
    }
}
