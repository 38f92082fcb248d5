using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using Lantedor.Mapping.Engine.CalveRix;
using RenteRen.Geocoding;
using Xunit;

namespace Mapping.Tests
{
    public unsafe class MatchedPointTests
    {
        /// <summary>A map-matched point as the engine hands it over, matched on the given side.</summary>
        private static GeoMapMatchedPoint NewPoint(int side)
        {
            var point = (GeoMapMatchedPoint)FormatterServices.GetUninitializedObject(typeof(GeoMapMatchedPoint));
            var roadLoc = (CBGeoRoadLocation*)Marshal.AllocHGlobal(sizeof(CBGeoRoadLocation));
            roadLoc->side = side;
            point.mRoadLoc = roadLoc;
            return point;
        }

        [Fact]
        public void AddressPartsPreferTheMatchedSideThenTheOtherOne()
        {
            GeoMapMatchedPoint left = NewPoint(-1);
            left.mRPCode = "H2X 1Y4";
            left.mLPCode = "";
            left.mLStreetNum = 0;
            left.mRStreetNum = 120;
            left.mRPath = new GeoAdminPath(new[] { new GeoAdminArea(1112, 1, "Quebec"), new GeoAdminArea(1119, 2, "Montreal"), new GeoAdminArea(1119, 3, "Outremont") });

            // Left side has nothing: the right side's postal code, number and city are used.
            Assert.Equal("H2X 1Y4", left.GetPostalCode());
            Assert.Equal(120u, left.GetCivicNumber());
            Assert.Equal(GeoRoadLocation.RoadSide.Right, left.GetAddressRoadSide());
            Assert.Equal("Montreal", left.GetCity());

            GeoMapMatchedPoint right = NewPoint(1);
            right.mRPCode = "H2X 1Y4/H2X 1Y5";
            right.mLPCode = "H3A 0G4";
            right.mLStreetNum = 35;
            right.mRStreetNum = 36;

            // Several codes: the last one; the matched side wins over the other one.
            Assert.Equal("H2X 1Y5", right.GetPostalCode());
            Assert.Equal(36u, right.GetCivicNumber());
            Assert.Equal(GeoRoadLocation.RoadSide.Right, right.GetAddressRoadSide());
            Assert.Equal(string.Empty, right.GetCity());
        }
    }
}
