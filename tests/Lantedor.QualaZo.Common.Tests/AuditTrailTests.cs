using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using QualaZo.Common.Utilities.AuditTrails;
using Xunit;

namespace Lantedor.QualaZo.Common.Tests
{
    public class AuditTrailTests
    {
        [Fact]
        public void AuditTrailLineIsAppendedAsCsv()
        {
            // The file sits beside the assembly that first built the manager.
            var candidates = new[] { typeof(PatrollerAuditTrailManager).Assembly, Assembly.GetExecutingAssembly() }
                .Select(a => Path.Combine(Path.GetDirectoryName(a.Location), "PatrollerAuditTrails.csv")).Distinct().ToList();
            candidates.ForEach(File.Delete);
            var patrollerId = Guid.NewGuid();
            var userId = Guid.NewGuid();

            PatrollerAuditTrailManager.This.Log(patrollerId, "Unit, 7", userId, "jdoe", AuditTrailActionType.EditPlate,
                new Dictionary<string, string> { { "Plate", "ABC123" } });

            var fields = File.ReadAllLines(candidates.Single(File.Exists)).Last().Split(',');
            Assert.Equal(patrollerId.ToString(), fields[1]);
            Assert.Equal("Unit  7", fields[2]);
            Assert.Equal(userId.ToString(), fields[3]);
            Assert.Equal("jdoe", fields[4]);
            Assert.Equal("EditPlate", fields[5]);
            Assert.Equal("<Infos><Attributes><Attribute key=\"Plate\" value=\"ABC123\" /></Attributes></Infos>", fields[6]);
        }
    }
}
