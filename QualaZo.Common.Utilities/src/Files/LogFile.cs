/*
 * Appends diagnostic text to a log file, opening and closing the file on every write so no handle
 * stays open between calls. One lock object guards the indent level, the flags and each file
 * write, so lines from several threads do not interleave within a write. Constructors work out the
 * path, delete any old file unless appending, and turn on timestamps and logging. Each WriteLine
 * passes its text through IndentText, which puts a timestamp and indent in front of every line
 * before it is appended. Write failures are swallowed and reported as a count of 0.
 */
using System;
using System.IO;
using System.Reflection;

namespace QualaZo.Common.Utilities.Files
{
    /// <summary>
    /// A simple class to help with file logging
    /// </summary>
    public class LogFile
    {       
        /// <summary>
        /// Added once per indent level to the line prefix, so level 2 puts six spaces after the
        /// timestamp.
        /// </summary>
        private const string _indentUnit = "   ";
        
        private string _fileName;
        private bool _append;
        private bool _printTime;
        private bool _enabled;

        /// <summary>
        /// Not clamped: calling Unindent more often than Indent leaves this negative, and lines
        /// stay unindented until enough Indent calls bring it above zero.
        /// </summary>
        private int _indentLevel;
        private readonly object _lock = new object();
        
        /// <summary>
        /// The full name of the file being logged to.
        /// </summary>
        public string FileName
        {
            // Read without the lock because the constructor sets it once and nothing changes it
            // afterwards.
            get { return _fileName; }
        }

        /// <summary>
        /// Whether or not the new lines were appended to the previous log file.
        /// If the value is false, then the logfile was replaced with a new one when the object was constructed.
        /// </summary>
        public bool Append
        {
            get { return _append; }
        }

        /// <summary>
        /// Whether or not logged lines will show the time they were written.
        /// </summary>
        public bool PrintTime
        {
            get { lock (_lock) return _printTime; }
            set { lock (_lock) _printTime = value; }
        }

        /// <summary>
        /// Whether or not logging is enabled.
        /// </summary>
        public bool Enabled
        {
            get { lock (_lock) return _enabled; }
            set { lock (_lock) _enabled = value; }
        }

        /// <summary>
        /// Creates a new logfile with the name of the given type in the same directory
        /// as the calling assembly.  The existing log file of this name, if any, will be overwritten.
        /// </summary>
        /// <param name="pType"></param>
        public LogFile(Type pType)
            : this(pType, false)
        {
        }

        /// <summary>
        /// Creates a new logfile with the name of the given type in the same directory
        /// as the calling assembly.  Whether the appended to a pre-existing logfile
        /// is dependent on the given argument.
        /// </summary>
        /// <param name="pType"></param>
        /// <param name="pAppend">If TRUE, will append new logs to an existing logfile.  If FALSE, will first delete the existing logs of the same name.</param>
        public LogFile(Type pType, bool pAppend)
            : this(Path.Combine(Path.GetDirectoryName(Assembly.GetCallingAssembly().Location), pType.FullName + ".log"), pAppend)
        {
        }

        /// <summary>
        /// Creates a new logfile at the given path. The existing log file of this path, if any, will be overwritten.
        /// </summary>
        /// <param name="pFileName"></param>
        public LogFile(string pFileName)
            : this(pFileName, false)
        {
        }

        /// <summary>
        /// Creates a new logfile at the given path.  Whether the appended to a pre-existing logfile
        /// is dependent on the given argument.
        /// </summary>
        /// <param name="pFileName"></param>
        /// <param name="pAppend">If TRUE, will append new logs to an existing logfile.  If FALSE, will first delete the existing logs of the same name.</param>
        public LogFile(string pFileName, bool pAppend)
        {
            // Timestamps and logging start switched on, and callers can turn either off through
            // the properties.
            _fileName = pFileName;
            _append = pAppend;
            _printTime = true;
            _enabled = true;

            try
            {
                // With append off, an existing file is removed here; either way File.AppendText
                // creates the file on the first write. A failed delete, for example on a locked
                // file, is ignored, so the old content can stay and new lines go after it.
                if (!_append && File.Exists(_fileName))
                {
                    File.Delete(_fileName);
                }

            }
            catch { }
        }

        /// <summary>
        /// Indents the lines written to the log.
        /// </summary>
        public void Indent()
        {
            lock (_lock)
            {
                _indentLevel++;
            }
        }

        /// <summary>
        /// Unindents the lines written to the log.  Usually as a result of returning from a log call to helper method.
        /// </summary>
        public void Unindent()
        {
            lock (_lock)
            {
                _indentLevel--;
            }
        }

        /// <summary>
        /// Writes a newline to the log file
        /// </summary>
        /// <returns>Number of bytes written</returns>
        public int WriteLine()
        {
            lock (_lock)
            {
                // A disabled log returns 0 without opening the file.
                if (!_enabled) return 0;
                try
                {
                    // The using block closes the file after every call, so other readers can open
                    // it between writes.
                    using (StreamWriter s = File.AppendText(_fileName))
                    {
                        s.WriteLine();
                        // Returns a fixed 2 for the carriage return and line feed rather than
                        // counting what was written.
                        return 2;
                    }
                }
                catch { }

                // Reached only when opening or writing the file threw.
                return 0;
            }
        }

        /// <summary>
        /// Writes the given text along with a newline to the log file.
        /// </summary>
        /// <param name="pText"></param>
        /// <returns>Number of characters written</returns>
        public int WriteLine(string pText)
        {
            lock (_lock)
            {
                if (!_enabled) return 0;

                try
                {
                    using (StreamWriter s = File.AppendText(_fileName))
                    {
                        // Runs inside the lock, so the timestamp flag and indent level it reads
                        // cannot change partway through formatting.
                        var line = IndentText(pText);
                        // Write rather than WriteLine, because IndentText already ends every line
                        // with a newline.
                        s.Write(line);
                        // Counts characters, including the prefixes and newlines. Two lines at
                        // level 1 with no timestamp give 2 × (3 + text + 2).
                        return line.Length;
                    }
                }
                catch { }

                return 0;
            }
        }

        /// <summary>
        /// Writes a new divider line to the log file
        /// </summary>
        public void WriteDivider()
        {
            // Each call takes the lock separately, so another thread's line can fall between the
            // parts of the divider.
            WriteLine();
            WriteLine(@"----------------------------------------------------------------");
            WriteLine();
        }

        /// <summary>
        /// Inserts the current indent level at the start of each line of the given text, and the time stamp
        /// if enabled to this object.
        /// </summary>
        /// <param name="pText"></param>
        /// <returns>The indented text</returns>
        private string IndentText(string pText)
        {
            //Apply the indenting and time stamp
            string prefix = String.Empty;
            if (_printTime)
            {
                prefix = "(" + DateTime.Now.ToString("yyyy/MMM/dd HH:mm:ss:ffff") + ") ";
            }

            // The prefix is built once here and then reused for every line of the text.
            for (int i = 0; i < _indentLevel; i++)
            {
                prefix = prefix + _indentUnit;
            }

            //Insert this after each newline
            pText = pText.Replace(Environment.NewLine, "\n");
            // CRLF pairs were first turned into LF so that splitting leaves no stray '\r'. A null
            // pText throws, and the catch in WriteLine turns that into a count of 0.
            string[] lines = pText.Split(new char[] { '\n' });
            string outputText = string.Empty;
            foreach (string textLine in lines)
            {
                // For "a\r\nb" at level 1 with no timestamp, this gives "   a\r\n   b\r\n". Text
                // ending in a newline adds one extra prefixed empty line.
                outputText = outputText + prefix + textLine + Environment.NewLine;
            }

            return outputText;
        }
    }
}
