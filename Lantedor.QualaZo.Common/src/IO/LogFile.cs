/*
 * Appends text to a log file through an auto-flushing writer. It can prefix every line with a
 * timestamp and the calling thread, and it shows a write failure to the user once per kind of
 * failure. Each public write method returns 0 after disposal. Otherwise it formats the text with
 * IndentText, which splits it into lines and adds the prefix and indentation, and then passes it
 * to WriteInLogFile. WriteInLogFile and Dispose take the same lock, so a write never reaches a
 * closed writer and lines from different threads don't interleave.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows;
using Lantedor.QualaZo.Common.Infrastructure.Extensions;
using Lantedor.QualaZo.Resource.Strings;
using Lantedor.Windows.Controls;

namespace Lantedor.QualaZo.Common.IO
{
    /// <summary>
    /// Helper to create Trace file.
    /// </summary>
    public class LogFile : IDisposable
    {
        #region Constants
        /// <summary>
        /// One indent level is three spaces, so indentLevel 2 adds six spaces after any time and
        /// thread prefix.
        /// </summary>
        private const string IndentSize = "   ";
        #endregion

        #region Private
        private readonly bool m_printTime;
        private readonly FileStream m_streamFile;
        private readonly StreamWriter m_streamWriter;
        /// <summary>
        /// Guards both the writer and the disposed flag, so Dispose cannot close the stream while a
        /// write is in progress.
        /// </summary>
        private readonly object m_writeLock = new object();
        #endregion

        /// <summary>
        /// These flags are read in the catch block outside the lock, so they are volatile. Each
        /// stays set until a write succeeds.
        /// </summary>
        private volatile bool m_diskFullErrorNotified;
        private volatile bool m_disposed;
        private volatile bool m_writeErrorNotified;
        public string FileName { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="LogFile"/> class.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="fileMode">The file mode.</param>
        /// <param name="printTime">if set to <c>true</c>, log time</param>
        public LogFile(string fileName, FileMode fileMode, bool printTime)
        {
            FileName = fileName;
            m_printTime = printTime;

            // Open file.
            m_streamFile = new FileStream(fileName, fileMode);
            // With AutoFlush, every Write is pushed to the FileStream at once, so logged lines
            // reach the file even if the object is never disposed.
            m_streamWriter = new StreamWriter(m_streamFile)
            {
                // Enable auto flush.
                AutoFlush = true
            };
        }

        #region IDisposable Members Cleanup
        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <filterpriority>2</filterpriority>
        public void Dispose()
        {
            // This unlocked check is only a shortcut. The flag is set again under the lock, and
            // WriteInLogFile checks it again under the same lock.
            if (m_disposed)
            {
                return;
            }

            lock (m_writeLock)
            {
                m_streamWriter?.Dispose();
                m_streamFile?.Dispose();

                m_disposed = true;
            }
        }
        #endregion

        #region Methods Log Functions
        /// <summary>
        /// Write a log devider.
        /// </summary>
        public void WriteDivider()
        {
            if (!m_disposed)
            {
                // IndentText splits on the newlines, so this writes three lines: an empty one, the
                // dashes and another empty one. Each gets its own time prefix when printTime is
                // on.
                this.WriteLine(Environment.NewLine + "----------------------------------------------------------------" +
                               Environment.NewLine, 0);
            }
        }

        /// <summary>
        /// Writes to log.
        /// </summary>
        public int WriteLine()
        {
            return m_disposed ? 0 : this.WriteInLogFile(Environment.NewLine);
        }

        /// <summary>
        /// Writes to log.
        /// </summary>
        /// <param name="text">The string to write.</param>
        /// <param name="indentLevel">Indentation level.</param>
        public int WriteLine(string text, int indentLevel = 0)
        {
            // Returns the number of characters written, including prefixes and line endings, or 0
            // when disposed or on failure.
            return m_disposed ? 0 : this.WriteInLogFile(this.IndentText(text, indentLevel));
        }

        /// <summary>
        /// Writes a line.
        /// </summary>
        public int WriteLineFormat(string format, params object[] parameters)
        {
            if (m_disposed) { return 0; }
            // string.Format throws on a malformed format or a missing argument, and this happens
            // before any locking or error handling.
            var s = string.Format(format, parameters);
            return this.WriteInLogFile(this.IndentText(s, 0));
        }
        #endregion

        #region Methods Private Functions
        // Indent and put a date before the text.
        private string IndentText(string pText, int indentLevel)
        {
            var strIndent = string.Empty;

            if (m_printTime)
            {
                // The invariant culture keeps the timestamp layout the same on every machine
                // locale.
                strIndent = $"{QuickDateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture)} ";

                var strThreadName = string.Empty;
                // A named thread is shown as "Name:Id"; an unnamed one shows only its managed id.
                if (Thread.CurrentThread.Name != null)
                {
                    strThreadName += Thread.CurrentThread.Name + ":" + Thread.CurrentThread.ManagedThreadId.ToString(CultureInfo.InvariantCulture);
                }
                else
                {
                    strThreadName += Thread.CurrentThread.ManagedThreadId.ToString(CultureInfo.InvariantCulture);
                }

                strIndent += $"[{strThreadName}] ";
            }

            // Process indentation
            for (var i = 0; i < indentLevel; i++)
            {
                strIndent += IndentSize;
            }

            // Convert back to \n
            pText = pText.Replace(Environment.NewLine, "\n");

            // Split at each \n
            var arrText = pText.Split('\n');

            // Add indentation to multiple line text.
            var strReturn = string.Empty;
            // Every segment gets the same prefix and its own line ending. "a\r\nb" becomes two
            // prefixed lines, and text that ends with a newline produces one more prefixed empty
            // line.
            foreach (var newValue in arrText)
            {
                strReturn = strReturn + strIndent + newValue + Environment.NewLine;
            }
            return strReturn;
        }

        /// <summary>
        /// Returns the length of the string written. It returns 0 if the object is already disposed
        /// under the lock or if the write throws.
        /// </summary>
        private int WriteInLogFile(string strToWrite)
        {
            try
            {
                lock (m_writeLock)
                {
                    if (!m_disposed)
                    {
                        m_streamWriter.Write(strToWrite);
                        // A successful write clears both flags, so a later failure of either kind
                        // is reported again.
                        m_diskFullErrorNotified = false;
                        m_writeErrorNotified = false;
                        return strToWrite.Length;
                    }
                }
            }
            catch (Exception ex)
            {
                string message;
                // Disk-full errors and other errors are tracked separately, so each kind is shown
                // at most once until a write succeeds.
                if (ex.IsDiskFull())
                {
                    if (m_diskFullErrorNotified)
                    {
                        return 0;
                    }

                    m_diskFullErrorNotified = true;
                    message = string.Format(Language.STE_MESSAGE_ERROR_WRITING_LOG_FILE_DISK_FULL, FileName);
                }
                else
                {
                    if (this.m_writeErrorNotified)
                    {
                        return 0;
                    }

                    message = string.Format(Language.STE_MESSAGE_ERROR_WRITING_LOG_FILE, FileName, ex.NonAggregateMessage().TrimEnd('.'));
                    this.m_writeErrorNotified = true;
                }

                // The message goes to an attached debugger only when the debugger is logging.
                if (System.Diagnostics.Debugger.IsAttached && System.Diagnostics.Debugger.IsLogging())
                { System.Diagnostics.Debugger.Log(0, "Fatal Error", message); }

                ShowError(message);
            }

            return 0;
        }

        // Kept apart so that a console program without WPF (the update tool under Mono) can run
        // WriteInLogFile: only this method needs the WPF assemblies.
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void ShowError(string message)
        {
                // The message box is queued on the application dispatcher instead of being shown
                // on the writing thread.
                Application.Current.Dispatcher.SafeBeginInvoke(() =>
                                                               {
                                                                   EmoMessageBox.Show(Language.STE_TITLE_ERROR,
                                                                                      message,
                                                                                      Language.STE_BUTTON_OK,
                                                                                      EmoMessageBoxImage.Error,
                                                                                      null);
                                                               });
        }
        #endregion
    }
}
