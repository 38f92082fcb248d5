using System;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Enumerations;
using QualaZo.Mobile.ServerContext;
using Xunit;

namespace PatrollerCommon.Tests
{
    // Part 003: the base every server context derives from, as the Patroller's context manager
    // calls it.
    public class ServerContextTests
    {
        private sealed class PlainContext : BaseContext
        {
        }

        [Fact]
        public void PlainContextPassesReadsOnAndSharesTheMinimizedState()
        {
            IContext first = new PlainContext();
            IContext second = new PlainContext();
            var vehicle = new Vehicle(DateTime.Now, new Unit("Car 7", Guid.NewGuid()), null, ReadSourceType.None, "ABC123", null);

            // A context that handles nothing keeps every read and hit and stays active.
            Assert.Same(vehicle, first.OnVehicle(vehicle));
            Assert.True(first.IsHitValid);
            Assert.True(first.IsActive);
            Assert.False(first.DisplayHitAcceptReasons);
            Assert.False(first.MinimizeApplication);

            // The minimized flag lives in the application state, so every context sees it.
            first.ApplicationMinimized = true;
            Assert.True(second.ApplicationMinimized);
            second.ApplicationMinimized = false;
            Assert.False(first.ApplicationMinimized);
        }
    }
}
