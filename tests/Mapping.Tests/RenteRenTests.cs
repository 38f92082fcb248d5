using RenteRen;
using RenteRen.Carto;
using RenteRen.Geocoding;
using Xunit;

namespace Mapping.Tests
{
    public class RenteRenTests
    {
        [Fact]
        public void GpsPositionsConvertToMapUnitsRoundingAwayFromZero()
        {
            Assert.Equal(23, GPSMeasure.DDtoWGS84(2.25, 10));
            Assert.Equal(-23, GPSMeasure.DDtoWGS84(-2.25, 10));
            // 42 degrees 30.5 minutes and 42 degrees 30 minutes 30 seconds.
            Assert.Equal(4250833, GPSMeasure.DMMtoWGS84(4230.5, 100000));
            Assert.Equal(-4250833, GPSMeasure.DMMtoWGS84(-4230.5, 100000));
            Assert.Equal(4250833, GPSMeasure.DMStoWGS84(423030, 100000));
        }

        [Fact]
        public void RoadClassesGiveTheirNetworkAndRoadType()
        {
            Assert.True(Constants.ClassID.IsRoadNetwork(Constants.ClassID.RoadElementMin));
            Assert.False(Constants.ClassID.IsRoadNetwork(Constants.ClassID.RoadElementMin - 1));
            // The low byte of the offset from the first road class: 0x20 is a slip road.
            Assert.Equal(0x20, Constants.ClassID.GetRoadType(Constants.ClassID.RoadElementMin + 0x120));
        }

        // A road's attributes are searched for its name as the map engine does: a key attribute
        // is no string attribute, and the null it casts to is tested with the operators.
        [Fact]
        public void AttributesCompareWithNull()
        {
            RenteRen.Attribute attribute = new KeyAttribute(1, 7);
            StringAttribute name = attribute as StringAttribute;
            KeyAttribute key = null;

            Assert.False(name != null);
            Assert.True(key == null);
            Assert.False(attribute as KeyAttribute == null);
        }

        [Fact]
        public unsafe void NativeAddressKeepsItsStringsUntilTheCallerFreesThem()
        {
            CBAddress natAddress = new CBAddress();
            new PostalAddress(null, "Lyon", "69001", null, Constants.AttCode.FrenchName).ToNative(&natAddress, true);

            Assert.Equal("Lyon", StrConv.ToManaged(natAddress.city, -1, true));
            Assert.Equal("69001", StrConv.ToManaged(natAddress.zip, -1, true));
            MemoryUtil.Dispose(natAddress.city);
            MemoryUtil.Dispose(natAddress.zip);
        }
    }
}
