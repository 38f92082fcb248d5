/*
 * Adapts a message manager to the logger interface, posting each info line as a debug message
 * prefixed with the fusion group identifier and a tab.
 */
using Lantedor.QualaZo.Common.Diagnostics;

namespace Lantedor.QualaZo.Patroller.Core.ReadFusing
{
    /// <summary>
    /// Logger adding the fusion group id to each log.
    /// </summary>
    internal class MultiCameraReadFuserLogger : ILogger
    {
        private readonly string m_fusionGroupIdentifier;
        private readonly IMessageManager m_messageManager;

        public MultiCameraReadFuserLogger(IMessageManager messageManager, string fusionGroupIdentifier)
        {
            Guard.ArgumentNotNull(messageManager, nameof(messageManager));

            m_messageManager = messageManager;
            // Not null-checked; a null identifier concatenates as empty, leaving only the tab
            // prefix.
            m_fusionGroupIdentifier = fusionGroupIdentifier;
        }

        /// <inheritdoc />
        public void WriteInfo(string format, params string[] args)
        {
            // The identifier joins the format string, not args, so placeholders still match args.
            m_messageManager.PostDebug(nameof(ReadFusing) + "Debug", m_fusionGroupIdentifier + "\t" + format, args);
        }
    }
}
