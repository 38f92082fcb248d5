namespace Lantedor.QualaZo.Patroller.Core.IO.Ports
{
    using System;
    using System.IO;
    using System.Text.RegularExpressions;
    using System.Threading;

    using Lantedor.QualaZo.Patroller.Core.Devices.Sensors;

    /// <summary>
    /// Simulates the behavior of a serial port.
    /// </summary>
    public class SimulatedSerialPort : ISerialPort
    {
        /// <summary>
        /// Selected once per Open by DetectFileFormat and read by ReadNextLine to decide how each
        /// log line becomes a reply.
        /// </summary>
        private enum FileFormat
        {
            Legacy = 0,
            /// <summary>
            /// Timestamped log where only lines holding a tab followed by "IN: " are replayed, and
            /// only the text after that marker.
            /// </summary>
            F201010
        };

        private FileFormat m_fileFormat;

        private readonly string m_fileName;
        private readonly string m_portName;
        private readonly Timer m_timer;
        private readonly object m_sync = new object();
        /// <summary>
        /// Each pending-request flag is set by Write and cleared by ReadExisting after it returns
        /// one fixed reply.
        /// </summary>
        private bool m_isRequestOdomoterScale;
        private bool m_isRequestOdomoterSensitivity;
        private bool m_isRequestStopTime;

        private StreamReader m_reader;

        /// <summary>
        /// Gets or sets the BaudRate on the serial port. Not supported.
        /// </summary>
        public int BaudRate
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to enable DTR signal. Not supported.
        /// </summary>
        public bool DtrEnable
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
            }
        }

        /// <summary>
        /// Gets a value indicating whether the serial port is open and ready to be accessed.
        /// </summary>
        public bool IsOpen => m_reader != null;

        /// <summary>
        /// Gets the name of the serial port.
        /// </summary>
        public string PortName
        {
            get => m_portName;
            set
            {
            }
        }

        /// <summary>
        /// Gets or sets the read timeout on the serial port. Not supported.
        /// </summary>
        public int ReadTimeout
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to enable RTS signal. Not supported.
        /// </summary>
        public bool RtsEnable
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
            }
        }

        /// <summary>
        /// This event is triggered when there is data on the stream to be read.
        /// </summary>
        public event EventHandler<EventArgs> DataReceived;

        /// <summary>
        /// This event is triggered when there is error data on the stream to be read. Not supported.
        /// </summary>
        public event EventHandler<System.IO.Ports.Lantedor.SerialErrorReceivedEventArgs> ErrorReceived;

        #region Lifecycle

        /// <summary>
        /// Initializes a new instance of the <see cref="SimulatedSerialPort"/> class.
        /// </summary>
        public SimulatedSerialPort(string fileName)
        {
            // An empty name is rejected too, although the exception type names only null.
            if (string.IsNullOrEmpty(fileName))
            {
                throw new ArgumentNullException(nameof(fileName));
            }

            m_fileName = fileName;
            m_portName = "Simulated " + Path.GetFileNameWithoutExtension(fileName);
            // Created stopped; Open arms it and Close disarms it.
            m_timer = new Timer(OnTimerTick, null, Timeout.Infinite, Timeout.Infinite);
        }

        /// <summary>
        /// Clean up serial port.
        /// </summary>
        public void Dispose()
        {
            Close();

            if (m_reader != null)
            {
                m_reader.Dispose();
                m_reader = null;
            }

            m_timer.Dispose();
        }

        #endregion

        /// <summary>
        /// The timer is one-shot, so the finally block re-arms it after every tick, even when a
        /// handler throws. The re-arm is skipped once the port has been closed.
        /// </summary>
        private void OnTimerTick(object state)
        {
            try
            {
                var eventHandler = DataReceived;
                eventHandler?.Invoke(this, EventArgs.Empty);
            }
            finally
            {
                // Restart timer
                lock (m_sync)
                {
                    if (m_reader != null)
                    {
                        m_timer.Change(TimeSpan.FromSeconds(1), TimeSpan.FromMilliseconds(-1));
                    }
                }
            }
        }

        /// <summary>
        /// Close the serial port.
        /// </summary>
        public void Close()
        {
            lock (m_sync)
            {
            // Stop timer
            m_timer.Change(Timeout.Infinite, Timeout.Infinite);

            if (m_reader != null)
            {
                m_reader.Close();
                m_reader = null;
            }
            }
        }

        /// <summary>
        /// Discards data from the serial driver's receive buffer. Not supported.
        /// </summary>
        public void DiscardInBuffer()
        {
            // Nothing to do here since this is called when just after creating the serial port
        }

        /// <summary>
        /// Discards data from the serial driver's transmit buffer. Not supported.
        /// </summary>
        public void DiscardOutBuffer()
        {
            // Nothing to do here since this is called when just after creating the serial port
        }

        /// <summary>
        /// Open the serial port.
        /// </summary>
        public void Open()
        {
            // A second Open would replace the current reader without closing it, so it is refused.
            if (IsOpen)
            {
                throw new InvalidOperationException("Serial port is already open.");
            }

            m_reader = new StreamReader(m_fileName);
            // Detection has to run before the first tick, because ReadNextLine filters lines by
            // the detected format.
            DetectFileFormat();

            // Start timer
            m_timer.Change(TimeSpan.FromSeconds(1), TimeSpan.FromMilliseconds(-1));
        }

        /// <summary>
        /// Read any existing data in the buffer.
        /// </summary>
        public string ReadExisting()
        {
            if (!IsOpen)
            {
                throw new InvalidOperationException("Serial port is not open.");
            }

            // Queued replies are checked in a fixed order: scale, then sensitivity, then stop
            // time. Each is served on its own read before any log line.
            if (m_isRequestOdomoterScale)
            {
                m_isRequestOdomoterScale = false;
                return ">R_GET_ODOMETER_SCALE,0.0<";
            }

            if (m_isRequestOdomoterSensitivity)
            {
                m_isRequestOdomoterSensitivity = false;
                return ">R_GET_ODOMETER_SENSITIVITY,2<";
            }

            if (m_isRequestStopTime)
            {
                m_isRequestStopTime = false;
                return ">R_GET_STOP_TIME,0.1<";
            }

            lock (m_sync)
            {
            if (m_reader != null)
            {
                // Infinite loop
                if (m_reader.EndOfStream)
                    {
                        m_reader.BaseStream.Seek(0, SeekOrigin.Begin);
                }

                // This can return an empty string when no later line in a timestamped file has the
                // marker.
                return ReadNextLine();
            }
            }
            return null;
        }

        /// <summary>
        /// Write data to the serial port.
        /// </summary>
        /// <param name="message">Message to be sent.</param>
        public void Write(string message)
        {
            var eventHandler = DataReceived;

            // Requests are only recorded while something listens to DataReceived, since without a
            // listener no reply would ever be read.
            if (eventHandler == null)
            {
                return;
            }

            // Only the first matching request type is flagged. The checks use substring matches
            // against the enum names, so a message containing two request names flags only one of
            // them.
            if (message.Contains(MessageType.GET_ODOMETER_SCALE.ToString()))
            {
                m_isRequestOdomoterScale = true;
            }
            else if (message.Contains(MessageType.GET_ODOMETER_SENSITIVITY.ToString()))
            {
                m_isRequestOdomoterSensitivity = true;
            }
            else if (message.Contains(MessageType.GET_STOP_TIME.ToString()))
            {
                m_isRequestStopTime = true;
            }
        }

        /// <summary>
        /// Detect log file format by searching specific pattern.
        /// </summary>
        private void DetectFileFormat()
        {
            m_reader.BaseStream.Seek(0, SeekOrigin.Begin);
            var firstLine = m_reader.ReadLine();

            // Test for format [Date - 24 chars, Tab]
            // Sample: 2008-12-22 09:58:10.875	MUTE	.........
            // This is done in case we open a LPR bench file.
            if (firstLine != null && firstLine.Length > 24 && Regex.IsMatch(firstLine, "[0-9]{4}-[0-9]{2}-[0-9]{2} [0-9]{2}:[0-9]{2}:[0-9]{2}\\.[0-9]{3}\\t"))
            {
                m_fileFormat = FileFormat.F201010;
            }
            else
            {
                m_fileFormat = FileFormat.Legacy;
            }

            // DetectFileFormat reads the first line, so it rewinds. DiscardBufferedData is needed
            // as well, otherwise StreamReader would return the text it already buffered instead of
            // starting from the top.
            m_reader.BaseStream.Seek(0, SeekOrigin.Begin);
            m_reader.DiscardBufferedData();
        }

        private string ReadNextLine()
        {
            // ReadExisting already holds this lock around the end-of-file check and rewind.
            lock (m_sync)
            {
                if (m_reader == null)
                {
                    return string.Empty;
                }

                string line;
                // Lines without the marker are skipped until a match or end of file.
                while ((line = m_reader.ReadLine()) != null)
                {
                    if (m_fileFormat == FileFormat.F201010)
                    {
                        const string IN = "\tIN: ";

                        int index = line.IndexOf(IN);
                        if (index != -1)
                        {
                            return line.Substring(index + IN.Length);
                        }
                    }
                    else
                    {
                        return line;
                    }
                }
                // Reaching end of file gives an empty string, never null.
                return string.Empty;
            }
        }
    }
}
