using System;
using Lantedor.QualaZo.Common.Diagnostics;
using Monitoring.Common;

namespace Lantedor.QualaZo.Patroller.Core
{
    /// <summary>
    /// Hands what the system monitoring manager logs on to the patroller's message manager.
    /// </summary>
    internal sealed class MessageManagerLoggerAdapter : Monitoring.Common.ILogger
    {
        private const string Category = "System Monitoring";
        private readonly IMessageManager m_messageManager;

        public MessageManagerLoggerAdapter(IMessageManager messageManager)
        {
            m_messageManager = messageManager;
        }

        public void Info(string message)
        {
            m_messageManager.PostInfo(Category, message);
        }

        public void Error(string message, Exception exception)
        {
            m_messageManager.PostError(Category, message, exception);
        }
    }
}
