using System.IO;
using System.Linq;
using System.Reflection;
using Lantedor.QualaZo.Common.Communication;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Patroller.Core;
using Lantedor.QualaZo.Patroller.Core.Devices.Sensors;
using Lantedor.QualaZo.Patroller.Core.Devices.Sensors.Ip;
using Lantedor.QualaZo.Patroller.Core.Devices.Sensors.IP.Client;
using Lantedor.QualaZo.Patroller.Core.Positioning;
using Xunit;

namespace PatrollerCore.Tests
{
    // Part 015: readers that test the enum member their setter sets.
    public class EnumReadersTests
    {
        private sealed class PolledNavBoxModule : IPNavBoxModule
        {
            public PolledNavBoxModule(INavBoxClient client)
                : base(null, null, MessageManager.This)
            {
                NavClient = client;
            }

            public void Poll() => PollNavigationSystem();
        }

        [Fact]
        public void NavBoxFixCodeZeroMakesTheGpsNotOperational()
        {
            // Replayed nav box lines (as the NavLog simulator reads them): fix code 2, then 0.
            var path = Path.GetTempFileName();
            File.WriteAllLines(path, new[]
            {
                "Data: 12:00:00.00;-73.6;45.5;30;0;0;100;1;1;0;2;8;0",
                "Data: 12:00:00.50;-73.6;45.5;30;0;0;100;1;1;0;0;0;0",
            });
            try
            {
                using (var client = new SimulatedNavBoxClient(path))
                {
                    var module = new PolledNavBoxModule(client);
                    module.Poll();
                    Assert.True(module.IsGpsOperational);

                    module.Poll();
                    Assert.False(module.IsGpsOperational);
                }
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void SmartNodeGeodecoderIsNoneWithoutAnUnknownTypeWarning()
        {
            // Installations without maps ask for the SmartNode geodecoder (PositioningAdapter).
            Assert.Null(MappingBuilder.BuildGeodecoder(MappingMethodType.SmartNode));

            Assert.DoesNotContain(MessageManager.This.GetMessagesFromHistory(new[] { "Map Engine" }),
                m => m.ShortMessage.Contains("Unknown mapping type"));
        }

        [Fact]
        public void EngineHitCarriesItsAnswer()
        {
            // HandleHitChanged and the facade hit it raises do not load under Mono (PresentationCore
            // types), so this calls the engine hit's own mapping of the answer: a raised hit is None
            // (active, HitMatched), an accepted one Accepted (a covert one HitModified).
            var map = typeof(PatrollerBusinessLogic).GetNestedType("PatrollerBusinessLogicHit", BindingFlags.NonPublic)
                .GetMethod("GetLocalHitUserAction", BindingFlags.NonPublic | BindingFlags.Static);

            Assert.Equal(HitUserAction.None, map.Invoke(null, new object[] { UserActionType.None }));
            Assert.Equal(HitUserAction.Accepted, map.Invoke(null, new object[] { UserActionType.Accepted }));
        }
    }
}
