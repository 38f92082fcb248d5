using System;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.DataSharing;
using Lantedor.QualaZo.DataSharing.Collection;
using Lantedor.QualaZo.DataSharing.Mappings;
using Xunit;

namespace Data.Tests
{
    public class DataSharingTests
    {
        [Fact]
        public void Read_is_shared_under_its_overtime_zone_else_its_permit_else_not_at_all()
        {
            Guid zone = Guid.NewGuid(), permit = Guid.NewGuid();
            var read = new Vehicle(Guid.NewGuid(), DateTime.UtcNow, new Unit("Unit 1", Guid.NewGuid()), null, ReadSourceType.None, "ABC123", null)
            {
                ReadType = ReadType.Overtime | ReadType.Permit,
                ZoneGuid = zone,
                PermitGuid = permit
            };
            Assert.Equal(zone.ToString(), RuleIdFactory.BuildRuleId(read));

            read.ReadType = ReadType.Permit;
            Assert.Equal(permit.ToString(), RuleIdFactory.BuildRuleId(read));

            read.ReadType = ReadType.Standard;
            Assert.Equal(string.Empty, RuleIdFactory.BuildRuleId(read));
        }

        [Fact]
        public void Shared_read_goes_out_under_its_first_unit_and_comes_back_marked_shared_and_locked()
        {
            var sourceUnit = new Unit("Unit 1", Guid.NewGuid());
            var read = new Vehicle(Guid.NewGuid(), DateTime.UtcNow, new Unit("Unit 2", Guid.NewGuid()), null, ReadSourceType.None, "ABC123", null)
            {
                ReadType = ReadType.Standard,
                OldVehicleId = null
            };
            read.AddOrReplaceAttribute(new RecordAttribute("hide_SourceUnit", Newtonsoft.Json.JsonConvert.SerializeObject(Lantedor.QualaZo.DataSharing.Services.Contracts.UnitInfo.BuildFromUnit(sourceUnit))));

            var readEvent = VehicleConverter.ToReadEvent(read);
            Assert.Equal(sourceUnit.UnitId, readEvent.PatrollerId);

            var received = VehicleConverter.ToVehicle(readEvent);
            Assert.Equal("ABC123", received.PlateNumber);
            Assert.True(received.IsSharedRead);
            Assert.Throws<InvalidOperationException>(() => received.CheckForSharedRead());
        }

        [Fact]
        public void Shared_read_comes_back_with_its_read_type_and_watermark()
        {
            var read = new Vehicle(Guid.NewGuid(), DateTime.UtcNow, new Unit("Unit 1", Guid.NewGuid()), null, ReadSourceType.None, "ABC123", null)
            {
                ReadType = ReadType.Overtime,
                Watermark = new byte[] { 1, 2, 3 }
            };

            var received = VehicleConverter.ToVehicle(VehicleConverter.ToReadEvent(read));

            Assert.Equal(ReadType.Overtime, received.ReadType);
            Assert.Equal(new byte[] { 1, 2, 3 }, received.Watermark);
        }

        [Fact]
        public void Shared_read_without_a_position_comes_back_without_one()
        {
            var unit = new Unit("Unit 1", Guid.NewGuid());
            var read = new Vehicle(Guid.NewGuid(), DateTime.UtcNow, unit, null, ReadSourceType.None, "ABC123",
                                   new UnitState(DateTime.UtcNow, unit, null, null, 0, null, 0, 0, null));

            var received = VehicleConverter.ToVehicle(VehicleConverter.ToReadEvent(read));

            Assert.Null(received.UnitState.Position);
            Assert.Null(received.Location);
        }

        [Fact]
        public void Selected_overtime_and_permit_rules_are_downloaded_together_until_one_is_unselected()
        {
            Guid zone = Guid.NewGuid(), permit = Guid.NewGuid();
            using (var queue = new RuleSelectionsQueue())
            {
                queue.Enqueue(OvertimeRuleSelection.BuildSelectedRule(zone));
                queue.Enqueue(PermitRuleSelection.BuildSelectedRule(permit));

                Assert.True(queue.TryDequeue(null, out Selection both));
                var merged = Assert.IsType<OvertimeAndPermitRuleSelection>(both);
                Assert.Equal(zone, merged.OvertimeRule.RuleId);
                Assert.Equal(permit, merged.PermitRule.RuleId);

                queue.Enqueue(PermitRuleSelection.BuildUnselectedRule(permit));

                Assert.True(queue.TryDequeue(both, out Selection remaining));
                Assert.Equal(zone, Assert.IsType<OvertimeRuleSelection>(remaining).RuleId);
            }
        }
    }
}
