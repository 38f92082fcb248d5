/*
 * Connects a submodule to a serial port. The port's data event reads the available text and hands
 * it to the base class through RaiseRawDataReceived. The error event counts consecutive errors and
 * either restarts the port or discards its buffers. Initialize opens the port with up to three
 * attempts. StartDevice and StopDevice are shared by Initialize and Restart, and StartDevice also
 * resets the error counter.
 */
using System;
using System.IO.Ports.Lantedor;
using Lantedor.QualaZo.Patroller.Core.Diagnostics;
using Lantedor.QualaZo.Patroller.Core.IO.Ports;

namespace Lantedor.QualaZo.Patroller.Core.Devices
{
    /// <summary>
    /// Base class for serial submodule
    /// </summary>
    public abstract class SerialSubmodule : Submodule
    {
        /// <summary>
        /// Gets the serial port. 
        /// </summary>
        /// <value>The serial port.</value>
        protected ISerialPort SerialPort { get; private set; }
        /// <summary>
        /// Counts consecutive serial errors; StartDevice and each successful read reset it.
        /// </summary>
        private int m_errorCount;
        /// <summary>
        /// Written to the port after each successful open; null or empty means nothing is written.
        /// </summary>
        private readonly string m_initalizationString;

        /// <summary>
        /// Zero turns off restarting on errors.
        /// </summary>
        private readonly int m_consecutiveErrorBeforeRestart;

        /// <summary>
        /// Leaves SerialPort unset; Dispose checks for that case.
        /// </summary>
        protected SerialSubmodule(SubmoduleType submoduleType) :
            base(submoduleType)
        {
        }

        /// <summary>
        /// Throws ArgumentNullException on a null port, and subscribes to its events at once,
        /// before the port is opened.
        /// </summary>
        protected SerialSubmodule(ISerialPort serialPort, SubmoduleType submoduleType, string initalizationString = null, int consecutiveErrorBeforeRestart = 0) :
            base(submoduleType)
        {
            if (serialPort == null)
                throw new ArgumentNullException("serialPort");

            SerialPort = serialPort;
            SerialPort.ErrorReceived += OnErrorReceived;
            SerialPort.DataReceived += OnDataReceived;
            m_initalizationString = initalizationString;
            m_consecutiveErrorBeforeRestart = consecutiveErrorBeforeRestart;
        }

        /// <summary>
        /// Handlers are removed before the port is disposed, so a late port event cannot call back
        /// into this object.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && SerialPort != null)
            {
                SerialPort.DataReceived -= OnDataReceived;
                SerialPort.ErrorReceived -= OnErrorReceived;
                SerialPort.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Runs on the port's event thread.
        /// </summary>
        private void OnDataReceived(object sender, EventArgs e)
        {
            try
            {
                // Data events that arrive after the port is closed are ignored.
                if (SerialPort.IsOpen)
                {
                    // The timeout is set before every read and is one second long.
                    SerialPort.ReadTimeout = 1000;
                    var receivedData = SerialPort.ReadExisting();
                    // A successful read clears the error count, so only uninterrupted runs of
                    // errors lead to a restart.
                    m_errorCount = 0;
                    RaiseRawDataReceived(receivedData);
                }
            }
            catch (TimeoutException ex)
            {
                Tracer.TraceWarning("Serial port read operation timed out: {0}", ex);
            }
            catch (Exception ex)
            {
                // Any other failure is logged, and the buffers are discarded so that stale partial
                // data is not mixed with the next read; a failure to discard is only logged.
                Tracer.TraceWarning("Unknown exception while receiving serial data: {0}", ex);
                try
                {
                    if (SerialPort != null && SerialPort.IsOpen)
                    {
                        SerialPort.DiscardInBuffer();
                        SerialPort.DiscardOutBuffer();
                    }
                }
                catch (Exception exception)
                {
                    Tracer.TraceWarning("Error discarding input and output buffers: {0}", exception);
                }
            }
        }

        private void OnErrorReceived(object sender, SerialErrorReceivedEventArgs e)
        {
            Tracer.TraceError("Serial error: {0}. Reinitializing the serial port connection.", e.EventType);
            // With a limit of 3, the first and second errors discard the buffers and the third
            // restarts the port, which resets the count to zero.
            m_errorCount++;

            if (m_consecutiveErrorBeforeRestart != 0 && m_errorCount >= m_consecutiveErrorBeforeRestart)
            {
                Tracer.TraceWarning("Maximum number of consecutive invalid strings has been reached. Restarting port.");
                Restart();
            }
            else
            {
                try
                {
                    if (SerialPort.IsOpen)
                    {
                        SerialPort.DiscardInBuffer();
                        SerialPort.DiscardOutBuffer();
                    }
                }
                catch (Exception exception)
                {
                    Tracer.TraceWarning("Error discarding input and output buffers: {0}", exception);
                }
            }
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            Exception exception = null;
            try
            {
                // Makes at most three attempts, with 5 s sleeps before the second and third, for
                // 10 s of waiting plus 250 ms per stop.
                for (int i = 0; i < 3; i++)
                {
                    if (i > 0)
                    {
                        System.Threading.Thread.Sleep(5000);
                    }

                    // Returns on the first success; with an empty port name StartDevice reports
                    // success without opening anything.
                    if (StartDevice())
                    {
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception escaping StartDevice ends the retries and becomes the inner
                // exception.
                exception = ex;
            }
            // Reached when every attempt has failed or an exception escaped.
            throw new InitializationException(string.Format("{0} - Cannot open the serial port: {1} after 3 retries in 10 seconds.", Type, SerialPort.PortName), exception);
        }

        private void Restart()
        {
            // The result of StartDevice is ignored here, so a failed reopen is only traced.
            StopDevice();
            StartDevice();
        }

        private bool StartDevice()
        {
            // Every start, successful or not, clears the consecutive error count.
            m_errorCount = 0;
            if (!string.IsNullOrEmpty(SerialPort.PortName))
            {
                // Any open connection is closed first, so Open is not called on a port that is
                // already open.
                StopDevice();
                try
                {
                    SerialPort.Open();

                    if (!string.IsNullOrEmpty(m_initalizationString))
                    {
                        // A failed write is caught like a failed open and returns false, even
                        // though the port was opened.
                        SerialPort.Write(m_initalizationString);
                    }
                }
                catch (Exception ex)
                {
                    Tracer.TraceError("Cannot open port {0}. {1}", SerialPort.PortName, ex);
                    return false;
                }
            }

            return true;
        }

        private void StopDevice()
        {
            try
            {
                // Close is attempted only on an open port; any failure is logged and not rethrown.
                if (SerialPort.IsOpen)
                    SerialPort.Close();
            }
            catch (Exception ex)
            {
                Tracer.TraceError("Cannot close port {0}. {1}", SerialPort.PortName, ex);
            }

            // Every stop waits 250 ms, even when nothing was closed.
            System.Threading.Thread.Sleep(250);
        }
    }
}
