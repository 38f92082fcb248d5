using Lantedor.Mapping.Engine.GreatMaps.Providers.Wmts;
using Xunit;

namespace GreatMaps.Tests
{
    public class WmtsUrlBuilderTests
    {
        [Fact]
        public void GetUrl_AppendsKeysInOrder_SkipsEmptyOptionalValues()
        {
            var url = new WmtsUrlBuilder("http://127.0.0.1/wmts", "1.0.0")
                .AddParam(WmtsKey.Service, "WMTS")
                .AddParam(WmtsKey.Request, "GetTile")
                .AddNonEmptyParam(WmtsKey.Style, "")
                .AddNonEmptyParam(WmtsKey.TileMatrixSet, "GoogleMapsCompatible")
                .AddParam(WmtsKey.TileMatrix, "3")
                .AddParam(WmtsKey.TileRow, "2")
                .AddParam(WmtsKey.TileCol, "5")
                .GetUrl();

            Assert.Equal("http://127.0.0.1/wmts?SERVICE=WMTS&REQUEST=GetTile&TILEMATRIXSET=GoogleMapsCompatible&TILEMATRIX=3&TILEROW=2&TILECOL=5", url);

            // A base address that already has a query gets "&" before the first key.
            Assert.Equal("http://127.0.0.1/wmts?token=x&LAYER=roads",
                new WmtsUrlBuilder("http://127.0.0.1/wmts?token=x", "1.0.0").AddParam(WmtsKey.Layer, "roads").GetUrl());
        }
    }
}
