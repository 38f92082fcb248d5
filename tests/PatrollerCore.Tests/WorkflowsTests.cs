using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.ServiceModel;
using System.Xml;
using System.Xml.Linq;
using Lantedor.QualaZo.Common.Communication;
using Lantedor.QualaZo.Common.Data;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.ServiceProvider;
using Lantedor.QualaZo.Configuration;
using Lantedor.QualaZo.Patroller.Core;
using Lantedor.QualaZo.Patroller.Core.Sdk;
using Xunit;

namespace PatrollerCore.Tests
{
    // Part 015: the SDK host that hands the patroller's data to outside programs.
    public class WorkflowsTests
    {
        // Stands in for what only a server gives (the SQL Server database, the hit manager):
        // answers each call of the interface through the given function.
        private sealed class Fake<T> : RealProxy where T : class
        {
            private readonly Func<string, object[], object> m_answer;

            public Fake(Func<string, object[], object> answer) : base(typeof(T))
            {
                m_answer = answer;
            }

            public T Instance => (T)GetTransparentProxy();

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                return new ReturnMessage(m_answer(call.MethodName, call.Args), null, 0, call.LogicalCallContext, call);
            }
        }

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static SimpleHostServiceInterop HostOnAFreePort(IDatabaseInterop database, IHitManager hitManager, out string address)
        {
            address = $"http://127.0.0.1:{FreePort()}/SimpleHost";
            var oldAddress = SettingsManager.SettingSHAddress;
            SettingsManager.SettingSHAddress = address;
            QualazoServices.Clear();
            QualazoServices.Register(new Fake<IConfigurationService>((name, args) => name == "get_ApplicationGuid" ? (object)Guid.NewGuid() : null).Instance);
            try
            {
                return new SimpleHostServiceInterop(database, null, hitManager, null, null);
            }
            finally
            {
                // The host takes its address and the unit's Guid when it is built.
                SettingsManager.SettingSHAddress = oldAddress;
                QualazoServices.Clear();
            }
        }

        [Fact]
        public void SimpleHostAnswersTheLatestHitsOnTheAddressOfItsSetting()
        {
            var hitId = Guid.NewGuid();
            var askedFor = 0;
            var database = new Fake<IDatabaseInterop>((name, args) =>
            {
                if (name != "ReadLastXHitsPlateAndGuid") return null;
                askedFor = (int)args[0];
                return new Dictionary<Guid, string> { { hitId, "ABC123" }, { Guid.NewGuid(), "" } };
            }).Instance;
            var hitManager = new Fake<IHitManager>((name, args) => null).Instance;

            var host = HostOnAFreePort(database, hitManager, out var address);
            Assert.True(host.StartHosting());
            try
            {
                var factory = new ChannelFactory<ISimpleHostContract>(new BasicHttpBinding(), address);
                var answer = XDocument.Parse(factory.CreateChannel().GetLatestXGuidAndPlateNumber(5));
                factory.Close();

                Assert.Equal(5, askedFor);
                var hit = Assert.Single(answer.Root.Elements("Hit"));
                Assert.Equal(hitId.ToString().ToUpper(), hit.Element("HitID").Value);
                Assert.Equal("ABC123", hit.Element("Vehicle").Element("PlateNumber").Value);
            }
            finally
            {
                Assert.True(host.StopHosting());
            }
        }

        [Fact]
        public void SimpleHostAnswersTheDetailsOfAHotlistHit()
        {
            // A hotlist hit has one read: no overtime vehicle to measure an elapsed time from.
            var read = new Vehicle(DateTime.Now, null, null, ReadSourceType.MobileCamera, "ABC123", null);
            var hit = new Hit(DateTime.Now, read, new HitRecord("ABC123", "ABC123", "QC", "Stolen", null, HitType.Hotlist), UserActionType.None);
            var database = new Fake<IDatabaseInterop>((name, args) => name == "ReadHit" && (Guid)args[0] == hit.HitId ? hit : null).Instance;

            var host = HostOnAFreePort(database, new Fake<IHitManager>((name, args) => null).Instance, out var address);
            Assert.True(host.StartHosting());
            try
            {
                var factory = new ChannelFactory<ISimpleHostContract>(new BasicHttpBinding(), address);
                var answer = factory.CreateChannel().GetHitData(hit.HitId);
                factory.Close();

                var element = XDocument.Parse(answer).Root.Element("Hit");
                Assert.Equal(hit.HitId.ToString().ToUpper(), element.Element("HitID").Value);
                Assert.Equal("ABC123", element.Element("Vehicle").Element("PlateNumber").Value);
                Assert.Null(element.Element("ElapsedTime"));
            }
            finally
            {
                Assert.True(host.StopHosting());
            }
        }

        [Fact]
        public void SimpleHostListsAPendingHitRaisedWithAnAttributeKeyThatIsNoXmlName()
        {
            var read = new Vehicle(DateTime.Now, null, null, ReadSourceType.MobileCamera, "ABC123", null);
            var database = new Fake<IDatabaseInterop>((name, args) => name == "ReadVehicle" ? read : null).Instance;
            // The hit manager hands the raised hit to the host's pending-hits listener.
            IHitListener pendingHits = null;
            var hitManager = new Fake<IHitManager>((name, args) =>
            {
                if (name == "Add") pendingHits = (IHitListener)args[0];
                if (name == "RegisterHit") pendingHits.HandleHitChanged(null, new HitChangedEventArgs((Hit)args[0]));
                return null;
            }).Instance;

            var host = HostOnAFreePort(database, hitManager, out var address);
            Assert.True(host.StartHosting());
            try
            {
                var factory = new ChannelFactory<ISimpleHostContract>(new BasicHttpBinding(), address);
                var channel = factory.CreateChannel();
                channel.RaiseHit(Guid.NewGuid(), "ABC123", "QC", "Stolen", HitColorEnum.Red, "{\"2nd Read\":\"Yes\",\"Make\":\"Ford\"}");
                var answer = channel.GetLastPendingHits(Guid.Empty);
                factory.Close();

                var attributes = XDocument.Parse(answer).Root.Element("Hits").Element("Hit").Element("Attributes");
                Assert.Equal("Ford", attributes.Attribute("Make").Value);
                Assert.Contains(attributes.Attributes(), a => XmlConvert.DecodeName(a.Name.LocalName) == "2ndRead" && a.Value == "Yes");
            }
            finally
            {
                Assert.True(host.StopHosting());
            }
        }
    }
}
