using System;
using System.IO;
using System.Linq;
using Lantedor.Geolocation;
using Lantedor.Geometry;
using Lantedor.LicensePlateManagement.Common.Enumerations;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.Helpers;
using Lantedor.QualaZo.Common.Identity;
using Lantedor.QualaZo.Common.Security.Permissions;
using Lantedor.QualaZo.Common.Services;
using Lantedor.QualaZo.Common.Services.Generated.LpmServicesHelpers;
using Lantedor.QualaZo.Common.Services.GeneratedProxy;
using Lantedor.QualaZo.Common.Services.GeneratedProxy.PlateReaderWCF;
using Lantedor.Serialization;
using Xunit;
using CameraOrientationType = Lantedor.QualaZo.Common.Services.GeneratedProxy.CameraOrientationType;
using HitType = Lantedor.QualaZo.Common.Entities.HitType;

namespace Lantedor.QualaZo.Common.Services.Tests
{
    public class ServiceContractTests
    {
        private static readonly Guid HotlistGuid = new Guid("6f1c3b52-9a0e-4f7d-8e21-3c4d5e6f7a8b");

        /// <summary>
        /// A hotlist hit on a read made by a signed-in user at a known position, as the patroller
        /// builds it before sending it to the LPM service or writing it to an offload file.
        /// </summary>
        private static Hit MakeHotlistHit(out Vehicle vehicle, out UnitState unitState, out SecurityCenterUser user)
        {
            user = new SecurityCenterUser(Guid.NewGuid(), "Jane Doe", "jdoe", "secret", AccessLevelType.Admin, null);
            var position = new Position(new Point2D(-73.5673, 45.5017), new Heading(30.0));
            var timeStamp = new DateTime(2026, 3, 4, 10, 11, 12, DateTimeKind.Utc);
            unitState = new UnitState(Guid.NewGuid(), timeStamp, new Unit("Unit 7", Guid.NewGuid()), user, position, 42.5, null, 0.0, 12.0, null);
            vehicle = new Vehicle(Guid.NewGuid(), timeStamp, unitState.Unit, user, ReadSourceType.None, "ABC123", unitState)
            {
                State = "QC",
                Location = new Point2D(-73.5674, 45.5018),
                ZoneGuid = Guid.NewGuid(),
                PermitGuid = Guid.NewGuid(),
                CameraOrientation = Enumerations.CameraOrientationType.Left,
            };
            var record = new HitRecord("ABC123", "ABC 123", "QC", "Stolen",
                new[] { new RecordAttribute("hide_hotlistGuid", HotlistGuid.ToString()), new RecordAttribute("Model", "Civic") },
                HitType.Hotlist);
            return new Hit(timeStamp.AddSeconds(2), vehicle, record, UserActionType.Accepted);
        }

        [Fact]
        public void HitReadPositionAndUser_BecomeTheLpmServiceContracts()
        {
            var hit = MakeHotlistHit(out var vehicle, out var unitState, out var user);

            var hitData = HitDataAdapter.Build(hit);

            Assert.Equal(hit.HitId, hitData.HitId);
            Assert.Equal(GeneratedProxy.HitType.Hotlist, hitData.HitType);
            Assert.Equal(GeneratedProxy.HitUserAction.Accepted, hitData.HitUserAction);
            Assert.Equal(HotlistGuid, hitData.RuleId);
            Assert.Equal("ABC 123", hitData.DisplayPlateNumber);
            Assert.Equal("Stolen", HitDataHelper.GetAttributeValueByName(hitData.AttributesXml, "Category"));
            Assert.Equal("Civic", HitDataHelper.GetAttributeValueByName(hitData.AttributesXml, "Model"));
            Assert.Equal(string.Empty, HitDataHelper.GetAttributeValueByName(hitData.AttributesXml, "hide_hotlistGuid"));

            // A hotlist hit carries its read as Read1 only.
            var read = hitData.Read1;
            Assert.Null(hitData.Read2);
            Assert.Equal(vehicle.VehicleId, read.ReadId);
            Assert.Equal("ABC123", read.PlateNumber);
            Assert.Equal("QC", read.State);
            Assert.Equal(user.UserId, read.UserId);
            Assert.Equal(vehicle.ZoneGuid, read.RuleId);
            Assert.Equal(vehicle.PermitGuid, read.PermitId);
            Assert.Equal(CameraOrientationType.Left, read.CameraOrientation);
            Assert.Equal(vehicle.TimeStamp, read.TimestampUtc);
            Assert.Equal(-73.5674, read.X);
            Assert.Equal(45.5018, read.Y);

            var position = read.PositionData;
            Assert.Equal(unitState.UnitStateId, position.PositionId);
            Assert.Equal(unitState.TimeStamp, position.TimestampUtc);
            Assert.Equal(-73.5673, position.X);
            Assert.Equal(45.5017, position.Y);
            Assert.Equal(unitState.Position.Heading.MapDegree, position.Heading);
            Assert.Equal(42.5, position.Speed);
        }

        [Fact]
        public void OffloadPacketOfAHotlistHit_RoundTripsThroughTheBinaryHelpers()
        {
            var hitData = HitDataAdapter.Build(MakeHotlistHit(out _, out _, out _));
            hitData.Read1.LprImage = new byte[] { 1, 2, 3 };
            hitData.Read1.OverviewOrTireImage = new byte[] { 4, 5 };
            var header = new OffloadHeader
            {
                Hash = "hash",
                DataType = OffloadDataType.Hit,
                NumberOfEvents = 1,
                PatrollerInfo = new PatrollerInfo
                {
                    PatrollerId = Guid.NewGuid(),
                    PatrollerName = "Unit 7",
                    PatrollerType = PatrollerSubtype.LawEnforcement,
                    SoftwareVersion = "6.1",
                    TimeZoneId = "Eastern Standard Time",
                    PrivacySettings = new PrivacyDataSettings { LicensePlateImage = true },
                    LprUnits = new[]
                    {
                        new PatrollerLprUnitInfo
                        {
                            SoftwareVersion = "4.2",
                            FirmawareVersion = "1.0",
                            LprCamerasOrientations = new System.Collections.Generic.Dictionary<string, CameraOrientationType> { { "Cam1", CameraOrientationType.RearLeft } }
                        }
                    }
                }
            };

            // Laid out as the offload file writer lays it: version, header, then the hit.
            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            writer.SerializeString("1.4");
            header.Serialize(writer);
            hitData.Serialize(writer);
            stream.Position = 0;
            var reader = new BinaryReader(stream);
            var version = new Version(reader.DeserializeString());
            var readHeader = new OffloadHeader();
            readHeader.Deserialize(reader, version);
            var readHit = new HitData();
            readHit.Deserialize(reader);

            Assert.Equal(stream.Length, stream.Position);
            var info = readHeader.PatrollerInfo;
            Assert.Equal(header.PatrollerInfo.PatrollerId, info.PatrollerId);
            Assert.Equal(PatrollerSubtype.LawEnforcement, info.PatrollerType);
            Assert.Equal("Eastern Standard Time", info.TimeZoneId);
            Assert.True(info.PrivacySettings.LicensePlateImage);
            Assert.False(info.PrivacySettings.ContextImage);
            Assert.Equal(CameraOrientationType.RearLeft, info.LprUnits.Single().LprCamerasOrientations["Cam1"]);
            Assert.Equal("1.0", info.LprUnits.Single().FirmawareVersion);

            Assert.Equal(hitData.HitId, readHit.HitId);
            Assert.Equal(hitData.RuleId, readHit.RuleId);
            Assert.Equal(hitData.AttributesXml, readHit.AttributesXml);
            Assert.Equal(hitData.TimestampUtc, readHit.TimestampUtc);
            Assert.Null(readHit.Read2);
            Assert.Equal(hitData.Read1.PlateNumber, readHit.Read1.PlateNumber);
            Assert.Equal(hitData.Read1.UserId, readHit.Read1.UserId);
            Assert.Equal(new byte[] { 1, 2, 3 }, readHit.Read1.LprImage);
            Assert.Equal(new byte[] { 4, 5 }, readHit.Read1.OverviewOrTireImage);
            Assert.Equal(hitData.Read1.PositionData.Heading, readHit.Read1.PositionData.Heading);
            Assert.Equal(hitData.Read1.PositionData.Speed, readHit.Read1.PositionData.Speed);
        }

        [Fact]
        public void PlateReaderImageAndRate_MapBetweenServiceAndOwnTypes()
        {
            var serviceImage = new PlateReaderServiceRawImage
            {
                Width = 4,
                Height = 2,
                ColourFormat = PlateReaderServiceRawImage.ColourFormatType.GreyScale,
                Data = new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 },
                Timestamp = new DateTime(2026, 3, 4, 10, 11, 12),
                ExposureIndex = 3
            };

            var raw = DataMapper.ConvertPlateReaderServiceRawImageToRawImage(serviceImage);
            var tire = DataMapper.ConvertRawImageToTireRawImage(raw);

            Assert.Equal(4, tire.Width);
            Assert.Equal(2, tire.Height);
            Assert.Equal(serviceImage.Data, tire.Data);
            Assert.Equal(serviceImage.Timestamp, tire.Timestamp);
            Assert.False(tire.IsColour);
            Assert.Equal(3, raw.ExposureIndex);
            Assert.Null(DataMapper.ConvertPlateReaderServiceRawImageToRawImage(null));
            Assert.Equal(RateType.Frame, DataMapper.ConvertPlateReaderServiceRateToRate(DataMapper.ConvertRateToPlateReaderServiceRate(RateType.Frame)));
        }

        // A colour camera image (YUYV) is saved as RGB lines: a white line over a black one stays so.
        [Fact]
        public void YuyvImageIsSavedWithItsLines()
        {
            var image = new PlateReaderServiceRawImage();
            image.UpdateAndAllocateIfNecessary(4, 2, PlateReaderServiceRawImage.ColourFormatType.YUYV, DateTime.UtcNow);
            image.Data = new byte[] { 128, 235, 128, 235, 128, 235, 128, 235, 128, 16, 128, 16, 128, 16, 128, 16 };
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".png");
            try
            {
                image.SaveImage(path);

                using (var saved = new System.Drawing.Bitmap(path))
                {
                    Assert.Equal(255, saved.GetPixel(0, 0).G);
                    Assert.Equal(0, saved.GetPixel(0, 1).G);
                }
            }
            finally
            {
                File.Delete(path);
            }
        }

        // A hit attribute is stored as text, so "&" and "<" read back as they were set.
        [Fact]
        public void HitAttributeKeepsMarkupCharacters()
        {
            var hitData = new HitData();

            hitData.SetAttribute("Owner", "Smith & Sons <QC>");

            Assert.Equal("Smith & Sons <QC>", hitData.AttributesXml.GetAttributeValueByName("Owner"));
        }
    }
}
