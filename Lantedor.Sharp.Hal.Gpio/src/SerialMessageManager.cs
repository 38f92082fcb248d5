/*
 * Wraps a serial port with a background reader thread that turns incoming bytes into text
 * messages, raises MessageReady for each one and remembers the latest. The constructor picks one
 * of two reader loops: framed messages between '>' and '<' parsed by SerialMessageParser, or modem
 * replies gathered until they contain OK or ERROR followed by CRLF. Start configures and opens the
 * port before it launches the thread, and Stop closes the port before it ends the thread. Write
 * tells the modem loop to drop any unfinished reply before sending. Sent text, received text and
 * errors are appended to a log file only if that file already exists.
 */
using System;
using System.Runtime.CompilerServices;
using System.Linq;
using System.Threading;
using System.IO.Ports;
using System.IO;

namespace Lantedor.Sharp.Hal.Gpio
{
    public class SerialMessageManager : IDisposable
    {
        public delegate void MessageReadyEventHandler(object sender, string message);
        /// <summary>
        /// Size in bytes above which Log rotates the log file.
        /// </summary>
        private const int maxLogSize = 10000000;
        public event MessageReadyEventHandler MessageReady;

        #region private fields
        private SerialPort _SerialPort;
        private ThreadStart _ReceiveBytesProcess;
        private Thread _ReceiveBytes;
        /// <summary>
        /// Volatile because Start and Stop write it on the caller's thread while the reader loop
        /// reads it.
        /// </summary>
        private volatile bool _ThreadRun;
        /// <summary>
        /// Guards the reset flag against the modem loop's check-and-read step, so a reset from
        /// Write lands either before or after a whole ReadExisting.
        /// </summary>
        private object rxBufferLock = new object();
        private object logLock = new object();
        private string logFile = "e:\\Logs\\Modem.log";
        private string logBakFile = "e:\\Logs\\Modem.log.bak";
        private string _LastMessage = "";
        /// <summary>
        /// Set by Write and consumed only by the modem loop, which logs and discards any partial
        /// reply so that the next reply starts empty; the framed loop never reads it.
        /// </summary>
        private volatile bool _ResetRxBuffer; 
        #endregion

        /// <summary>
        /// ModemType true selects the OK/ERROR reader and false selects the '&gt;'...'&lt;' reader;
        /// the port is not opened here.
        /// </summary>
        public SerialMessageManager(string PortName, int BaudRate, bool ModemType = false)
        {
            _SerialPort = new SerialPort();
            _SerialPort.BaudRate = BaudRate;
            _SerialPort.PortName = PortName;
            if (ModemType)
            {
                _ReceiveBytesProcess = ReceiveBytesEndingOkError;
            }
            else
            {
                _ReceiveBytesProcess = ReceiveBytes;
            }
        }

        public Boolean IsStarted
        {
            // True if either the port is open or the run flag is set, so a manager that is half
            // started or half stopped still reports as started.
            get { return _SerialPort.IsOpen || _ThreadRun; }
        }

        public string PortName
        {
            get { return _SerialPort.PortName; }
            set { _SerialPort.PortName = value; }
        }

        public int BaudRate
        {
            get { return _SerialPort.BaudRate; }
            set { _SerialPort.BaudRate = value; }
        }



        /// <summary>
        /// commPort replaces PortName only when it contains "COM": "COM3" is used, while "" keeps
        /// the configured name.
        /// </summary>
        public void Start(string commPort = "")
        {
            OpenSerialPort(commPort);
            StartThread();
        }

        public void Stop()
        {
            // Closing first makes a blocking ReadByte throw, so the framed loop can exit; with an
            // infinite read timeout it would otherwise stay blocked past the Join.
            CloseSerialPort();
            StopThread();
        }

        public void Write(string message)
        {
            lock (rxBufferLock)
            {
                _ResetRxBuffer = true;
            }

            _SerialPort.Write(message);
            Log("TX: " + message);
        }

        public string GetLastRxMessage()
        {
            return _LastMessage;
        }

        private void StartThread()
        {
            _ResetRxBuffer =false;
            // A Thread object cannot be restarted, so a new one is built unless the current thread
            // is still alive, in which case Start returns without doing anything.
            if (_ReceiveBytes == null || !_ReceiveBytes.IsAlive)
            {
                _ReceiveBytes = new Thread(_ReceiveBytesProcess);
                _ReceiveBytes.IsBackground = true;
            }

            if (_ReceiveBytes.IsAlive)
            {
                return;
            }

            _ThreadRun = true;
            _ReceiveBytes.Start();
        }

        private void OpenSerialPort(string commPort = "")
        {
            if (_SerialPort == null)
            {
                return;
            }

            if (_SerialPort.IsOpen)
            {
                _SerialPort.Close();
            }

            if (!string.IsNullOrEmpty(commPort) && commPort.Contains("COM"))
            {
                _SerialPort.PortName = commPort;
            }

            _SerialPort.Parity = Parity.None;
            _SerialPort.StopBits = StopBits.One;
            _SerialPort.RtsEnable = true;
            _SerialPort.DtrEnable = true;
            // -1 is an infinite timeout, so ReadByte blocks until a byte arrives.
            _SerialPort.ReadTimeout = -1;
            _SerialPort.Open();

            // Up to 10 attempts, one second apart, to flush both buffers and drain pending input;
            // a failing discard is ignored and tried again.
            for (int i = 0; i < 10; i++)
            {
                try
                {
                    _SerialPort.DiscardOutBuffer();
                    _SerialPort.DiscardInBuffer();
                    if (_SerialPort.IsOpen)
                    {
                        _SerialPort.ReadExisting();
                        break;
                    }
                }
                catch (System.Exception)
                {

                }

                Thread.Sleep(1000);
            }
            if (!_SerialPort.IsOpen)
              Log("Error: COM port is not open");
        }

        private void OnMessageReady(string message)
        {
            // Handlers run on the reader thread before _LastMessage is updated, so calling
            // GetLastRxMessage inside a handler returns the previous message.
            if (MessageReady != null)MessageReady(this, message);
            // Stored per instance, so each manager keeps its own last message.
            _LastMessage = message;
        }

        private void CloseSerialPort()
        {
            if (_SerialPort != null && _SerialPort.IsOpen)
            {
                _SerialPort.Close();
            }
        }

        private void StopThread()
        {
            _ThreadRun = false;
            if (_ReceiveBytes != null)
            {
                if (_ReceiveBytes.IsAlive)
                {
                    // Waits at most 500 ms; the reference is cleared either way, so the next
                    // StartThread builds a new thread.
                    _ReceiveBytes.Join(500);
                }
                _ReceiveBytes = null;
            }
        }

        private void ReceiveBytes()
        {
            // A fresh parser for each run: the bytes ">AB<" yield "AB", and the next byte resets
            // the parser from its MessageReady state.
            SerialMessageParser msgParser = new SerialMessageParser('>', '<');

            while (_ThreadRun)
            {
                try
                {
                    msgParser.AddByte((byte)_SerialPort.ReadByte());
                    if (msgParser.IsMessageReady)
                    {
                        OnMessageReady(msgParser.Message);
                    }
                }
                catch (Exception)
                {
                    // Only a closed port (Stop) ends this thread, and the next Start runs a new
                    // one; a throwing MessageReady handler or another read failure is skipped.
                    if (!_SerialPort.IsOpen) break;
                }
            }
        }
        /// <summary>
        /// Polls ReadExisting about every millisecond and appends the text. For example,
        /// "AT\r\r\nok\r\n" upper-cases to text containing "OK\r\n", so the whole text, echo
        /// included, is delivered as one reply.
        /// </summary>
        private void ReceiveBytesEndingOkError()
        {
            string msg = "";
            string okMsg = "OK" + "\r\n";
            string errorMsg = "ERROR" + "\r\n";
            string err = "";
            while (_ThreadRun)
            {
                try
                {
                    lock (rxBufferLock)
                    {
                        if (_ResetRxBuffer)
                        {
                          if(!string.IsNullOrEmpty(msg))
                          {err = "Error: " + msg;msg = "";}
                          _ResetRxBuffer = false;
                        }
                        if (_SerialPort.IsOpen)
                        {
                            msg += _SerialPort.ReadExisting();
                        }
                    }
                    // Log skips empty text, so this writes only after a reset has discarded a
                    // partial reply.
                    Log(err);
                    err = "";
                    if (msg.ToUpperInvariant().Contains(okMsg) || msg.ToUpperInvariant().Contains(errorMsg))
                    {
                        // Cleared before the handlers run, so a throwing handler does not get the
                        // same reply again on the next poll.
                        string reply = msg;
                        msg = "";
                        OnMessageReady(reply);
                        Log("RX: " + reply);
                    }
                    Thread.Sleep(1);
                }
                catch (Exception ex)
                {
                    // The partial reply is kept and the loop continues; it ends only when Stop
                    // clears the run flag.
                    Log("EX: " + ex + "\r\nmsg: " + msg);
                }
            }
            Log("Exit: " + _ThreadRun + "\r\nmsg: " + msg);
        }

        private void Log(string textToLog)
        {
            if (string.IsNullOrEmpty(textToLog)) return;
            // Nothing creates the log file, so logging stays off until it exists.
            if (!File.Exists(logFile)) return;
            lock (logLock)
            {
                FileInfo fLog = new FileInfo(logFile);
                // The first time the size limit is passed, the log is moved to the backup file;
                // once a backup exists, the oversized log is deleted instead and the append below
                // starts a new file.
                if (fLog.Length > maxLogSize)
                {
                    if (!File.Exists(logBakFile))
                    {
                        File.Move(logFile, logBakFile);
                    }
                    else
                    {
                        File.Delete(logFile);
                    }
                }
                // No separator is added, so entries run together unless their text ends with a
                // line break.
                File.AppendAllText(logFile, textToLog);
            }
        }

        #region IDisposable members

        public void Dispose()
        {
            Stop();
            if (_SerialPort != null)
            {
                _SerialPort.Dispose();
            }
        }

        #endregion
    }
}
