using System;
using Lantedor.LicensePlateManagement.Sharp.ApplicationState;
using Xunit;

namespace Libraries.Tests
{
    // Creating the map needs an administrator (root under Mono), as on the unit.
    public class ApplicationStateTests
    {
        private static string NewName() => "Patroller" + Guid.NewGuid().ToString("N");

        [Fact]
        public void StatusWrittenByTheOwnerIsReadByAnother()
        {
            var name = NewName();
            using (var ownerMemory = new SharedMemory(name, true, 2000))
            using (var readerMemory = new SharedMemory(name, false))
            {
                var owner = new ApplicationSharedStatus(ownerMemory);
                owner.SetStatus("IsReady", "True");
                var reader = new ApplicationSharedStatus(readerMemory);
                Assert.Equal("True", reader.GetStatus("IsReady"));

                // A shorter value after a longer one must not keep the longer one's tail.
                owner.SetStatus("Mode", "Scanning");
                owner.SetStatus("Mode", "Off");
                reader.Refresh();
                Assert.Equal("Off", reader.GetStatus("Mode"));
                Assert.Equal("1.0|IsReady=True|Mode=Off", readerMemory.GetContent());
            }
        }

        [Fact]
        public void OnlyTheOwnerWritesAndOnlyPlainText()
        {
            var name = NewName();
            using (var ownerMemory = new SharedMemory(name, true, 20))
            using (var readerMemory = new SharedMemory(name, false))
            {
                var owner = new ApplicationSharedStatus(ownerMemory);
                Assert.Throws<InvalidOperationException>(() => new ApplicationSharedStatus(readerMemory).SetStatus("IsReady", "True"));
                Assert.Throws<ArgumentException>(() => owner.SetStatus("IsReady", "a|b"));
                Assert.Throws<ArgumentException>(() => owner.SetStatus("Is=Ready", "True"));

                // A delayed status is written with the next committed one.
                owner.SetStatus("A", "1", true);
                Assert.Null(new ApplicationSharedStatus(readerMemory).GetStatus("A"));
                owner.SetStatus("B", "2");
                var conditions = new ValuePairs();
                conditions.SetValue("A", "1");
                conditions.SetValue("B", "2");
                Assert.True(new ApplicationSharedStatus(readerMemory).MatchAll(conditions));

                Assert.Throws<ArgumentException>(() => owner.SetStatus("C", "too long for twenty"));
            }
        }
    }
}
