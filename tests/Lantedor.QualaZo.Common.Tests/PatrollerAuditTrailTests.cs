using System;
using QualaZo.Common.Utilities.AuditTrails;
using Xunit;

namespace Lantedor.QualaZo.Common.Tests
{
    public class PatrollerAuditTrailTests
    {
        // With no user name the line keeps an empty user field, so the later fields stay in place.
        [Fact]
        public void EntryWithoutUserNameKeepsItsColumns()
        {
            var entry = new PatrollerAuditTrail(Guid.NewGuid(), "Unit 7", Guid.Empty, null, AuditTrailActionType.EditPlate, "<Infos />");

            var fields = entry.ToString().Split(',');

            Assert.Equal(7, fields.Length);
            Assert.Equal(string.Empty, fields[4]);
            Assert.Equal("EditPlate", fields[5]);
            Assert.Equal("<Infos />", fields[6]);
        }
    }
}
