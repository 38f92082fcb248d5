using Lantedor.QualaZo.Common.Collection;
using Xunit;

namespace Lantedor.QualaZo.Common.Tests
{
    public class SafeFixedSizeQueueTests
    {
        [Fact]
        public void AnEmptyQueueDequeuesNothingAsTheReadThreadsExpect()
        {
            // ImmAdapter's plate thread and the tire-image saver take a null item for an empty queue.
            var queue = new SafeFixedSizeQueue<string>(2, false);

            Assert.Null(queue.Dequeue());
            queue.Enqueue("ABC123");
            Assert.Equal("ABC123", queue.Dequeue());
            Assert.Null(queue.Dequeue());
        }
    }
}
