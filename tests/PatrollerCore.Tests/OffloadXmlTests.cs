using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml;
using System.Xml.Linq;
using Lantedor.LicensePlateManagement.Common.Enumerations;
using Lantedor.QualaZo.Common.Data;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.Services.GeneratedProxy;
using Lantedor.QualaZo.Patroller.Core.Communication.Adapters;
using Lantedor.QualaZo.Patroller.Core.Communication.Adapters.Offload;
using Lantedor.QualaZo.Configuration;
using Lantedor.QualaZo.Patroller.Core.Xml.Serialization;
using Moq;
using Xunit;

namespace PatrollerCore.Tests
{
    // Part 015, the XML offload: its timestamps keep their fixed form whatever the culture, and a
    // hit's attributes are copied without their namespace declarations.
    [Collection(nameof(AdaptersTests))]
    public class OffloadXmlTests
    {
        // Server offload with no live client starts no sender thread, so a file left queued fails
        // the run instead of keeping it waiting until someone cancels it.
        [Fact]
        public void ServerOffloadWithoutALiveClientFailsInsteadOfWaitingForever()
        {
            var folder = Path.Combine(Path.GetTempPath(), "Offload" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "Left.offload"), "x");
            OffloadAdapter.OffloadFolder = folder;
            var offloadType = SettingsManager.SettingOffloadType;
            SettingsManager.SettingOffloadType = OffloadType.LiveTransfer;
            var statuses = new BlockingCollection<OffloadStatusType>();
            try
            {
                using (var offload = new OffloadAdapter(new Mock<IDatabaseInterop> { DefaultValue = DefaultValue.Empty }.Object, Mock.Of<IImmAdapter>(), null, null, null, Mock.Of<IMessageManager>()))
                {
                    offload.OffloadChanged += (provider, e) => statuses.Add(e.OffloadStatus);
                    offload.Offload(OffloadType.LiveTransfer, OffloadExitType.None, false);

                    OffloadStatusType status;
                    while (statuses.TryTake(out status, TimeSpan.FromSeconds(10)) && status == OffloadStatusType.Started) { }
                    Assert.Equal(OffloadStatusType.Failed, status);
                }
            }
            finally
            {
                SettingsManager.SettingOffloadType = offloadType;
                OffloadAdapter.OffloadFolder = null;
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void OffloadTimestampsKeepTheirSlashesAndColonsInACultureWithDots()
        {
            var dots = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            dots.DateTimeFormat.DateSeparator = ".";
            dots.DateTimeFormat.TimeSeparator = ".";
            var culture = Thread.CurrentThread.CurrentCulture;
            var folder = Path.Combine(Path.GetTempPath(), "Offload" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            OffloadAdapter.OffloadFolder = folder;
            Thread.CurrentThread.CurrentCulture = dots;
            try
            {
                using (var context = new FileWriterContext(FileWriterType.Xml, new PatrollerInfo { PatrollerName = "Unit 7" }))
                {
                    context.Open(OffloadDataType.PatrollerPosition);
                    context.Append(new PositionData { PositionId = Guid.NewGuid(), TimestampUtc = new DateTime(2026, 3, 4, 5, 6, 7), X = -73.5, Y = 45.5 });
                }

                var root = XDocument.Load(Directory.GetFiles(folder, "Offload.xml", SearchOption.AllDirectories).Single()).Root;
                Assert.Matches(new Regex(@"^\d{4}/\d\d/\d\d \d\d:\d\d:\d\d$"), (string)root.Attribute("Timestamp"));
                var position = root.Element(root.Name.Namespace + "Positions").Elements().Single();
                Assert.Equal("2026/03/04 05:06:07", (string)position.Attribute("Timestamp"));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
                OffloadAdapter.OffloadFolder = null;
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void OffloadedHitAttributesGetNoAttributeFromANamespaceDeclaration()
        {
            var text = new StringBuilder();
            using (var writer = XmlWriter.Create(text))
            {
                new HitXml { Attributes = "<Attributes xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"><Attribute name=\"MatchPlate\">ABC123</Attribute></Attributes>" }.Serialize(writer);
            }

            var attributes = XElement.Parse(text.ToString()).Elements().Single();
            Assert.DoesNotContain(attributes.Attributes(), a => !a.IsNamespaceDeclaration);
            Assert.Equal("ABC123", (string)attributes.Elements().Single());
        }
    }
}
