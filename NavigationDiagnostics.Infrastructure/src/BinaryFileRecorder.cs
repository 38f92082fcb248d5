/*
 * Records raw received bytes to a binary file named from the current UTC time, in the working
 * directory. Start closes any open recording and creates the file, Write appends to it while a
 * recording is open, and Stop closes the stream so buffered bytes reach disk.
 */
using System.IO;
using System.Runtime.CompilerServices;
using log4net;

namespace NavigationDiagnostics.Infrastructure
{
    public class BinaryFileRecorder
    {
        private string _recordingFileName;
        private static readonly ILog LOGGER = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        private BufferedStream _outputStream;

        public string DateNameFormat { get; set; } = "yyyyMMdd_HHmmss";

        public string FileNameFormat { get; set; } = "{0}.bin";

        public BinaryFileRecorder()
        {
        }

        public string RecordingFileName => _recordingFileName;

        public void Start()
        {
            // Closing first means calling Start twice never leaves the earlier file's stream open.
            Stop();
            var dateString = System.DateTime.UtcNow.ToString(DateNameFormat);
            // With the default formats the name is the UTC time as year, month, day, an
            // underscore, then hours, minutes, seconds, followed by .bin.
            _recordingFileName = string.Format(FileNameFormat, dateString);

            LOGGER.Info("Start of logging: _currentLogFileName=" + System.IO.Directory.GetCurrentDirectory() + "\\" + _recordingFileName);
            // FileMode.Create overwrites an existing file, so two Starts within the same second
            // reuse and truncate one name.
            _outputStream = new BufferedStream(new FileStream(_recordingFileName, FileMode.Create));
        }

        public void Stop()
        {
            if (_outputStream != null)
            {
                LOGGER.Info("Stop logging: _currentLogFileName=" + _recordingFileName);
                _outputStream.Close();
                _outputStream = null;
            }
        }

        public void Write(byte[] bytes, int length)
        {
            // Before Start or after Stop the stream is null and the bytes are dropped; only the
            // first length bytes of the array are written.
            _outputStream?.Write(bytes, 0, length);
        }
    }
}
