using System.Linq;
using Lantedor.QualaZo.Common.Diagnostics;
using log4net.Appender;
using log4net.Config;
using log4net.Core;
using Xunit;

namespace Lantedor.QualaZo.Common.Tests
{
    public class MessageManagerTests
    {
        private sealed class Listener : IMessageListener
        {
            public Message Received;

            public void HandleMessageChanged(IMessageProvider source, MessageChangedEventArgs e)
            {
                // Other tests post at the same time; keep only this test's category.
                if (e.Message.Category == "UnitTest")
                {
                    Received = e.Message;
                }
            }
        }

        [Fact]
        public void PostedWarningReachesLogListenersAndHistory()
        {
            var appender = new MemoryAppender();
            BasicConfigurator.Configure(appender);
            var listener = new Listener();
            MessageManager.Provider.Add(listener);
            try
            {
                MessageManager.This.PostWarning("UnitTest", "Disk {0}% full", 93);

                Assert.Equal("Disk 93% full", listener.Received.ShortMessage);
                Assert.Equal(MessageType.Warning, listener.Received.MessageType);
                var logged = appender.GetEvents().Single(e => e.RenderedMessage.Contains("Disk 93% full"));
                Assert.Equal(Level.Warn, logged.Level);
                Assert.Contains(listener.Received, MessageManager.This.GetMessagesFromHistory(new[] { "UnitTest" }));

                // Debug messages are dropped unless debug logging is on; "once" posts only once.
                MessageManager.This.PostDebugInfo("UnitTest", "hidden");
                MessageManager.This.PostErrorOnce("UnitTest", "only once");
                MessageManager.This.PostErrorOnce("UnitTest", "only once");
                var texts = MessageManager.This.GetMessagesFromHistory(new[] { "UnitTest" }).Select(m => m.ShortMessage).ToList();
                Assert.DoesNotContain("hidden", texts);
                Assert.Single(texts, t => t == "only once");
            }
            finally
            {
                MessageManager.Provider.Remove(listener);
            }
        }
    }
}
