/*
 * Writes each HTTP exchange as one comma-separated line to a text file named from the UTC time at
 * which the file was opened. Turning LoggingEnabled on creates the file and its header row,
 * turning it off flushes and closes it, and an ApplicationClosingEvent subscription turns it off
 * at shutdown. LogTransaction writes only while the flag is set, and serialises writes and the
 * opening and closing of the file with _locker.
 */
using log4net;
using NavigationDiagnostics.Infrastructure;
using NavigationDiagnostics.Infrastructure.Events;
using Prism.Events;
using System;
using System.IO;
using System.Net;
using System.Reflection;

namespace NavigationDiagnostics.Models
{
    public class HttpTransactionLogger
    {
        public string DateNameFormat { get; set; } = "yyyyMMdd_HHmmss";

        public string FileNameFormat { get; set; } = "{0}_http_log.txt";


        public HttpTransactionLogger(IEventAggregator eventAggregator)
        {
            // Never forget to disable logging and close the streams on app closing
            eventAggregator.GetEvent<ApplicationClosingEvent>().Subscribe(OnApplicationClosing);
        }


        /// <summary>
        /// Null while no log file is open.
        /// </summary>
        public string LogFileName {
            get
            {
                return _currentLogFileName;
            }
        }


        public bool LoggingEnabled {
            get
            {
                return _loggingEnabled;
            }
            set
            {
                // The file is opened or closed before the flag changes, so an exception from
                // opening leaves the flag as it was. Enabling while a file is already open keeps
                // that file, because OpenLogFile acts only when no stream exists.
                lock (_locker)
                {
                    if (value)
                    {
                        OpenLogFile();
                    }
                    else
                    {
                        CloseLogFile();
                    }
                    _loggingEnabled = value;
                }
            }
        }


        public void LogTransaction(string uri, string method, HttpStatusCode? statusCode, string response)
        {
            if (_loggingEnabled)
            {
                // Any exception while writing is logged as a warning with the URI and swallowed,
                // so LogTransaction never throws to its caller.
                try
                {
                    lock (_locker)
                    {
                        if (_loggingEnabled)
                        {
                            DoLogTransaction(uri, method, statusCode, response);
                        }
                    }
                }
                catch(Exception)
                {
                    LOGGER.Warn("Failed to log HTTP transaction. URI=" + uri);
                }
            }
        }

        private void DoLogTransaction(string uri, string method, HttpStatusCode? statusCode, string response)
        {
            OpenLogFile();

            string timestamp = DateTime.UtcNow.ToString(_timestampFormat);

            _outputStream.Write(timestamp);
            _outputStream.Write(",");
            _outputStream.Write(method);
            _outputStream.Write(",");
            _outputStream.Write(uri);
            _outputStream.Write(",");
            // TextWriter.Write(object) prints the enum name, such as OK rather than 200, and
            // writes nothing for a null status.
            _outputStream.Write(statusCode);
            _outputStream.Write(",");
            _outputStream.Write("\"");
            _outputStream.Write(response?.Replace("\"", "\"\""));
            _outputStream.Write("\"");
            _outputStream.WriteLine();
        }

        private void OpenLogFile()
        {
            if (_outputStream == null)
            {
                string timestamp = DateTime.UtcNow.ToString(DateNameFormat);
                // A new file is created for every enable that follows a close. Two opens within
                // the same second produce the same name, and FileMode.Create overwrites the
                // earlier file.
                _currentLogFileName = string.Format(FileNameFormat, timestamp);

                LOGGER.Info("Create HTTP transaction log file: " +
                    Directory.GetCurrentDirectory() + @"\" + _currentLogFileName);

                // The relative name resolves against the current directory, which is the path
                // logged just above.
                _outputStream = new StreamWriter(new FileStream(_currentLogFileName, FileMode.Create));

                WriteHeaders();
            }
        }

        private void WriteHeaders()
        {
            _outputStream.Write("timestamp");
            _outputStream.Write(",");
            _outputStream.Write("method");
            _outputStream.Write(",");
            _outputStream.Write("URL");
            _outputStream.Write(",");
            _outputStream.Write("status_code");
            _outputStream.Write(",");
            _outputStream.Write("response");
            _outputStream.WriteLine();
        }

        private void CloseLogFile()
        {
            if (_outputStream != null)
            {
                LOGGER.Info("Closing HTTP transaction log file: " + _currentLogFileName);
                StreamWriter outputStream = _outputStream;      // make method thread-safe
                _outputStream = null;
                _currentLogFileName = null;

                outputStream.Flush();
                outputStream.Close();
            }
        }

        /// <summary>
        /// The event's bool argument is ignored; going through the setter flushes and closes the
        /// file.
        /// </summary>
        private void OnApplicationClosing(bool obj)
        {
            LoggingEnabled = false;
        }

        private bool _loggingEnabled;
        private volatile StreamWriter _outputStream;
        private string _currentLogFileName;
        /// <summary>
        /// Log lines carry UTC time to the millisecond, while file names only carry it to the
        /// second.
        /// </summary>
        private string _timestampFormat = @"yyyy-MM-dd HH:mm:ss.fff";
        private readonly object _locker = new object();
        private static readonly ILog LOGGER = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
