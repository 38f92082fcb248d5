using System;
using System.Threading;
using Lantedor.QualaZo.Common.Communication;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.ServiceProvider;
using Lantedor.QualaZo.Configuration;
using Lantedor.QualaZo.Patroller.Core;
using Lantedor.QualaZo.Patroller.Core.Communication.Adapters;
using Lantedor.QualaZo.Patroller.Core.UI;
using Lantedor.QualaZo.Patroller.Core.Utilities;
using Lantedor.QualaZo.SecurityCenterProxy;
using Moq;
using Xunit;

namespace PatrollerCore.Tests
{
    // Part 015: the officer's answers to hits are relayed live to the server.
    public class LiveRelayTests
    {
        private static Hit NewHit(string plate)
        {
            var read = new Vehicle(DateTime.Now, null, null, ReadSourceType.MobileCamera, plate, null);
            return new Hit(DateTime.Now, read, new HitRecord(plate, plate, "QC", "Stolen", null, HitType.Hotlist), UserActionType.None);
        }

        [Fact]
        public void HitsAcceptedEnforcedAndRejectedByTheOfficerAreSentLive()
        {
            // Joined as PatrollerBusinessLogic joins them (AddToEventHubs: its hit hub), which does
            // not load under Mono: the hotlist hit form provides, the live adapter listens; the
            // server client is replaced.
            var live = SettingsManager.SettingLive;
            var hub = new EventHub<IHitProvider, IHitListener>();
            var engine = new Mock<IProviderProvider> { DefaultValue = DefaultValue.Mock };
            engine.Setup(p => p.AddToEventHubs(It.IsAny<object>())).Callback<object>(o => { hub.Add(o as IHitProvider); hub.Add(o as IHitListener); });
            var server = new Mock<IPatrollerSecurityCenterClient>();
            var sent = new CountdownEvent(3);
            server.Setup(s => s.SendHit(It.IsAny<Hit>())).Callback(() => sent.Signal());
            QualazoServices.Clear();
            QualazoServices.Register(engine.Object);
            QualazoServices.Register(Mock.Of<IConfigurationService>());
            SettingsManager.SettingLive = LiveType.EventsHits | LiveType.EventsHitsAlerts | LiveType.EventsHitsViolations;
            try
            {
                using (var liveAdapter = new LiveAdapter(engine.Object, server.Object, Mock.Of<IStopwatch>()))
                using (var form = new HotlistHitFormManager())
                {
                    engine.Object.AddToEventHubs(liveAdapter);

                    form.Accept(NewHit("ABC123"));
                    form.Enforce(NewHit("DEF456"), true);
                    form.Reject(NewHit("GHI789"));

                    Assert.True(sent.Wait(TimeSpan.FromSeconds(10)));
                    foreach (var answer in new[] { UserActionType.Accepted, UserActionType.Enforced, UserActionType.Reject })
                        server.Verify(s => s.SendHit(It.Is<Hit>(h => h.UserAction == answer)), Times.Once);
                }
            }
            finally
            {
                SettingsManager.SettingLive = live;
                QualazoServices.Clear();
            }
        }
    }
}
