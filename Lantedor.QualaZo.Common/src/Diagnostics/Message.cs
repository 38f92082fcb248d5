/*
 * Immutable, serializable message record stamped at creation with a new GUID, a timestamp and the
 * creating process name. Identity rests on the GUID alone, and the stored process name lets a
 * receiver tell whether the message crossed a process boundary.
 */
using System.Diagnostics;
using System;
using Lantedor.QualaZo.Common.Infrastructure.Extensions;

namespace Lantedor.QualaZo.Common.Diagnostics
{
    [Serializable]
    public sealed class Message
    {
        private readonly Guid m_messageId;
        private readonly MessageType m_messageType;
        private readonly string m_sourceProcess;
        private readonly DateTime m_timeStamp;

        private static string s_processName;

        public string Category { get; private set; }

        /// <summary>
        /// Compares the name recorded at construction with this process's name, ignoring case, so a
        /// message deserialized in another process reports true.
        /// </summary>
        public bool IsRemote
        {
            get { return GetCurrentProcessName().ToLower() != SourceProcess.ToLower(); }
        }

        public string LongMessage { get; private set; }

        public Guid MessageId
        {
            get { return m_messageId; }
        }

        public MessageType MessageType
        {
            get { return m_messageType; }
        }

        public string ShortMessage { get; private set; }

        public string SourceProcess
        {
            get { return m_sourceProcess; }
        }

        public DateTime TimeStamp
        {
            get { return m_timeStamp; }
        }

        public Message(MessageType pMessageType, string pCategory, string pShortMessage, string pLongMessage)
        {
            m_messageId = Guid.NewGuid();
            m_timeStamp = QuickDateTime.Now;
            m_sourceProcess = GetCurrentProcessName();
            m_messageType = pMessageType;
            Category = StringExtension.Normalize(pCategory);
            ShortMessage = StringExtension.Normalize(pShortMessage);
            LongMessage = StringExtension.Normalize(pLongMessage);
        }

        /// <summary>
        /// Two messages with identical texts are unequal unless they share the GUID, as a
        /// serialized copy does; GetHashCode uses the same field.
        /// </summary>
        public override bool Equals(object pObject)
        {
            var message = pObject as Message;
            return message != null && m_messageId.Equals(message.m_messageId);
        }

        public override int GetHashCode()
        {
            return m_messageId.GetHashCode();
        }

        public override string ToString()
        {
            return ShortMessage;
        }

        /// <summary>
        /// The name is looked up once and cached in a static field for the life of the process;
        /// static fields are not serialized, so each process caches its own.
        /// </summary>
        private static string GetCurrentProcessName()
        {
            if (s_processName == null)
            {
                var currentProcess = Process.GetCurrentProcess();
                s_processName = StringExtension.Normalize(currentProcess.ProcessName);
            }
            return s_processName;
        }
    }
}
