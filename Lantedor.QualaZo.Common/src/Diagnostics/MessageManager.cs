using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using log4net;
using log4net.Appender;
using Lantedor.QualaZo.Common.Communication;

namespace Lantedor.QualaZo.Common.Diagnostics
{
    /// <summary>
    /// Application-wide message log. Every posted message goes to the log4net log of its level,
    /// is kept in a bounded history, becomes the current Message and is handed to the registered
    /// listeners and to the MessageChanged event.
    /// </summary>
    public sealed class MessageManager : IMessageManager, IMessageProvider
    {
        private const int HistorySize = 1000;

        private static readonly object s_lock = new object();
        private static MessageManager s_this;

        private readonly ILog m_log = LogManager.GetLogger(typeof(MessageManager));
        private readonly LinkedList<Message> m_history = new LinkedList<Message>();
        private readonly List<IMessageListener> m_listeners = new List<IMessageListener>();
        private readonly HashSet<string> m_postedOnce = new HashSet<string>();
        private Message m_message;

        static MessageManager()
        {
            UserInteractiveMode = Environment.UserInteractive;
        }

        private MessageManager()
        {
        }

        /// <summary>
        /// The single instance.
        /// </summary>
        public static MessageManager This
        {
            get
            {
                if (s_this == null)
                {
                    lock (s_lock)
                    {
                        if (s_this == null)
                        {
                            s_this = new MessageManager();
                        }
                    }
                }
                return s_this;
            }
        }

        /// <summary>
        /// The instance seen as a message provider, for listeners.
        /// </summary>
        public static IMessageProvider Provider
        {
            get { return This; }
        }

        /// <summary>
        /// True when a user can be shown message boxes (false for services and tests).
        /// </summary>
        public static bool UserInteractiveMode { get; set; }

        public bool LogDebugMessages { get; set; }

        public event ProviderEventArgsDelegate<IMessageProvider, MessageChangedEventArgs> MessageChanged;

        public Message Message
        {
            get { lock (m_history) { return m_message; } }
        }

        public void Add(IMessageListener listener)
        {
            lock (m_listeners)
            {
                if (listener != null && !m_listeners.Contains(listener))
                {
                    m_listeners.Add(listener);
                }
            }
        }

        public void Remove(IMessageListener listener)
        {
            lock (m_listeners)
            {
                m_listeners.Remove(listener);
            }
        }

        /// <summary>
        /// Messages kept in the history, oldest first, of the given categories (all when none given).
        /// </summary>
        public List<Message> GetMessagesFromHistory(string[] categories)
        {
            lock (m_history)
            {
                return m_history.Where(m => categories == null || categories.Length == 0
                                            || categories.Any(c => string.Equals(c, m.Category, StringComparison.OrdinalIgnoreCase)))
                                .ToList();
            }
        }

        public void PostDebug(string pCategory, string format, params object[] args)
        {
            PostDebugInfo(pCategory, Format(format, args));
        }

        public void PostDebugInfo(string pCategory, string pShortMessage)
        {
            PostDebugInfo(pCategory, pShortMessage, (string)null);
        }

        public void PostDebugInfo(string pCategory, string pShortMessage, Exception pException)
        {
            PostDebugInfo(pCategory, pShortMessage, ToText(pException));
        }

        public void PostDebugInfo(string pCategory, string pShortMessage, string pLongMessage)
        {
            // Debug messages are dropped unless debug logging is turned on.
            if (LogDebugMessages)
            {
                Post(MessageType.DebugInfo, pCategory, pShortMessage, pLongMessage, null);
            }
        }

        public void PostError(string pCategory, string format, params object[] args)
        {
            PostError(pCategory, Format(format, args));
        }

        public void PostError(string pCategory, string pShortMessage, Exception pException)
        {
            Post(MessageType.Error, pCategory, pShortMessage, ToText(pException), pException);
        }

        public void PostError(string pCategory, string pShortMessage)
        {
            Post(MessageType.Error, pCategory, pShortMessage, null, null);
        }

        public void PostErrorOnce(string pCategory, string pShortMessage, Exception pException)
        {
            if (FirstTime(pCategory + "|" + pShortMessage))
            {
                PostError(pCategory, pShortMessage, pException);
            }
        }

        public void PostErrorOnce(string pCategory, string pShortMessage)
        {
            PostErrorOnce(pCategory, pShortMessage, null);
        }

        public void PostFatalError(string pCategory, string pShortMessage, Exception pException)
        {
            Post(MessageType.FatalError, pCategory, pShortMessage, ToText(pException), pException);
        }

        public void PostFatalError(string pCategory, string pShortMessage)
        {
            PostFatalError(pCategory, pShortMessage, null);
        }

        public void PostInfo(string pCategory, string format, params object[] args)
        {
            PostInfo(pCategory, Format(format, args));
        }

        public void PostInfo(string pCategory, string pShortMessage)
        {
            PostInfo(pCategory, pShortMessage, (string)null);
        }

        public void PostInfo(string pCategory, string pShortMessage, string pLongMessage)
        {
            Post(MessageType.Info, pCategory, pShortMessage, pLongMessage, null);
        }

        public void PostPopup(string pCategory, string pShortMessage, Exception pException)
        {
            Post(MessageType.Popup, pCategory, pShortMessage, ToText(pException), pException);
        }

        public void PostPopup(string pCategory, string pShortMessage, string pLongMessage)
        {
            Post(MessageType.Popup, pCategory, pShortMessage, pLongMessage, null);
        }

        public void PostPopup(string pCategory, string pShortMessage)
        {
            PostPopup(pCategory, pShortMessage, (string)null);
        }

        public void PostWarning(string pCategory, string format, params object[] args)
        {
            PostWarning(pCategory, Format(format, args));
        }

        public void PostWarning(string pShortMessage, Exception pException)
        {
            PostWarning(string.Empty, pShortMessage, pException);
        }

        public void PostWarning(string pCategory, string pShortMessage, string pLongMessage)
        {
            Post(MessageType.Warning, pCategory, pShortMessage, pLongMessage, null);
        }

        public void PostWarning(string pCategory, string pShortMessage)
        {
            PostWarning(pCategory, pShortMessage, (string)null);
        }

        public void PostWarning(string pCategory, string pShortMessage, Exception pException)
        {
            Post(MessageType.Warning, pCategory, pShortMessage, ToText(pException), pException);
        }

        public void PostWarningOnceOverShortMesssage(string pCategory, string pShortMessage, string pLongMessage)
        {
            if (FirstTime(pShortMessage))
            {
                PostWarning(pCategory, pShortMessage, pLongMessage);
            }
        }

        public void PostWarningOnceOverShortMesssage(string pCategory, string pShortMessage, Exception pException)
        {
            if (FirstTime(pShortMessage))
            {
                PostWarning(pCategory, pShortMessage, pException);
            }
        }

        public void PostWarningOnceOverShortMesssage(string pShortMessage, Exception pException)
        {
            PostWarningOnceOverShortMesssage(string.Empty, pShortMessage, pException);
        }

        public void PostWarningOnceOverShortMesssage(string pCategory, string pShortMessage)
        {
            PostWarningOnceOverShortMesssage(pCategory, pShortMessage, (string)null);
        }

        /// <summary>
        /// Opens the log file of the first log4net file appender with the program the system
        /// associates with it.
        /// </summary>
        public void ViewLogFile()
        {
            var file = LogManager.GetRepository().GetAppenders().OfType<FileAppender>().Select(a => a.File).FirstOrDefault();
            if (file != null && File.Exists(file))
            {
                Process.Start(file);
            }
        }

        private void Post(MessageType type, string category, string shortMessage, string longMessage, Exception exception)
        {
            var message = new Message(type, category, shortMessage, longMessage);
            Log(message, exception);

            lock (m_history)
            {
                m_history.AddLast(message);
                if (m_history.Count > HistorySize)
                {
                    m_history.RemoveFirst();
                }
                m_message = message;
            }

            var args = new MessageChangedEventArgs(message);
            IMessageListener[] listeners;
            lock (m_listeners)
            {
                listeners = m_listeners.ToArray();
            }
            foreach (var listener in listeners)
            {
                try
                {
                    listener.HandleMessageChanged(this, args);
                }
                catch (Exception ex)
                {
                    m_log.Error("Message listener failed", ex);
                }
            }

            var handler = MessageChanged;
            if (handler != null)
            {
                handler(this, args);
            }
        }

        private void Log(Message message, Exception exception)
        {
            var text = string.IsNullOrEmpty(message.LongMessage)
                ? string.Format("[{0}] {1}", message.Category, message.ShortMessage)
                : string.Format("[{0}] {1} - {2}", message.Category, message.ShortMessage, message.LongMessage);
            switch (message.MessageType)
            {
                case MessageType.DebugInfo:
                    m_log.Debug(text, exception);
                    break;
                case MessageType.Info:
                case MessageType.Popup:
                    m_log.Info(text, exception);
                    break;
                case MessageType.Warning:
                    m_log.Warn(text, exception);
                    break;
                case MessageType.Error:
                    m_log.Error(text, exception);
                    break;
                default:
                    m_log.Fatal(text, exception);
                    break;
            }
        }

        private bool FirstTime(string key)
        {
            lock (m_postedOnce)
            {
                return m_postedOnce.Add(key ?? string.Empty);
            }
        }

        private static string Format(string format, object[] args)
        {
            return args == null || args.Length == 0 ? format : string.Format(format, args);
        }

        private static string ToText(Exception exception)
        {
            return exception == null ? null : exception.ToString();
        }
    }
}
