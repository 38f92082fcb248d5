/*
 * Process-wide logger under the fixed category "BackOffice". It forwards each message to the
 * message manager and, except for debug text, also writes it to the Windows event log. The first
 * access to This builds the instance, registering the event source in the Application log when it
 * does not yet exist.
 */
using System.Diagnostics;

namespace Lantedor.QualaZo.Common.Diagnostics
{
    public sealed class MessageLogger : System.IDisposable
    {
        private const string MessageCategory = "BackOffice";
        private readonly EventLog m_eventLog;
        private readonly IMessageManager m_messageManager;
        private static MessageLogger s_this;

        /// <summary>Gets the singleton.</summary>
        public static MessageLogger This
        {
            get
            {
                if (s_this == null)
                {
                    lock (typeof(MessageLogger))
                    {
                        // The second null test stops two threads that both passed the first test
                        // from building two instances.
                        if (s_this == null)
                        {
                            s_this = new MessageLogger();
                        }
                    }
                }

                return s_this;
            }
        }

        #region Constructors

        private MessageLogger()
        {
            m_messageManager = MessageManager.This;

            // Add a component to the list of log sources for a specific log on the local computer
            if (!EventLog.SourceExists(MessageCategory))
            {
                EventLog.CreateEventSource(MessageCategory, "Application");
            }

            // With only Source set, entries go to whichever log that source is registered with,
            // which is Application when the source is created here.
            m_eventLog = new EventLog { Source = MessageCategory };
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            // Do nothing! This class can NEVER be Disposed!
        }

        #endregion

        /// <summary>
        /// Debug text goes only to the message manager and never to the event log.
        /// </summary>
        public void WriteDebug(string pMessage)
        {
            m_messageManager.PostDebugInfo(MessageCategory, pMessage);
        }

        public void WriteError(string pMessage)
        {
            m_messageManager.PostError(MessageCategory, pMessage, (System.Exception)null);
            m_eventLog.WriteEntry(pMessage, EventLogEntryType.Error);
        }

        public void WriteInfo(string pMessage)
        {
            m_messageManager.PostInfo(MessageCategory, pMessage);
            m_eventLog.WriteEntry(pMessage, EventLogEntryType.Information);
        }

        public void WriteWarning(string pMessage)
        {
            m_messageManager.PostWarning(MessageCategory, pMessage);
            m_eventLog.WriteEntry(pMessage, EventLogEntryType.Warning);
        }
    }
}
