using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using GMap.NET;
using GMap.NET.Projections;
using Lantedor.Mapping.Engine.GreatMaps.Providers.Wms;
using Xunit;

namespace GreatMaps.Tests
{
    public class WmsProviderConfigurationTests
    {
        private const string Capabilities130 =
            "<WMS_Capabilities version=\"1.3.0\" xmlns=\"http://www.opengis.net/wms\"><Capability>" +
            "<Request><GetMap><Format>image/jpeg</Format><Format>image/png</Format></GetMap></Request>" +
            "<Layer><CRS>EPSG:4326</CRS>" +
            "<EX_GeographicBoundingBox><westBoundLongitude>-10</westBoundLongitude><eastBoundLongitude>20</eastBoundLongitude>" +
            "<southBoundLatitude>40</southBoundLatitude><northBoundLatitude>60</northBoundLatitude></EX_GeographicBoundingBox>" +
            "<BoundingBox CRS=\"EPSG:4326\" minx=\"40\" miny=\"-10\" maxx=\"60\" maxy=\"20\"/>" +
            "<Layer queryable=\"1\"><Name>roads</Name><CRS>EPSG:4326</CRS><CRS>EPSG:3857</CRS></Layer>" +
            "<Layer><Name>parcels</Name><CRS>EPSG:3857</CRS><CRS>EPSG:4326</CRS><Layer><Name>parcels-a</Name></Layer></Layer>" +
            "</Layer></Capability></WMS_Capabilities>";

        private const string Capabilities111 =
            "<WMT_MS_Capabilities version=\"1.1.1\"><Capability>" +
            "<Request><GetMap><Format>image/png</Format></GetMap></Request>" +
            "<Layer><SRS>EPSG:4326</SRS><Layer><Name>roads</Name><SRS>EPSG:4326</SRS></Layer></Layer>" +
            "</Capability></WMT_MS_Capabilities>";

        [Fact]
        public async Task LoadCapabilities_130_ParsesLayersAndBuildsTileUrlWithCrsAndLatLngBox()
        {
            using (var server = new CapabilitiesServer(Capabilities130))
            {
                var config = new WmsProviderConfiguration(server.Url);

                Assert.True(await config.LoadCapabilities());

                Assert.Equal("1.3.0", config.Version);
                Assert.True(config.AxisInverted);
                Assert.Equal("EPSG:4326", config.Crs);
                Assert.Equal(new[] { "roads", "parcels" }, config.Layers.Select(l => l.Name));
                Assert.True(config.Layers[0].Queryable);
                Assert.Equal("parcels-a", config.Layers[1].ChildrenLayers.Single().Name);

                var url = config.GetTileImageUrl(new GPoint(0, 0), 1, MercatorProjection.Instance);

                Assert.StartsWith(server.Url + "?SERVICE=WMS&REQUEST=GetMap&VERSION=1.3.0&STYLES=&FORMAT=image/jpeg&BBOX=", url);
                Assert.EndsWith("&CRS=EPSG:4326&WIDTH=256&HEIGHT=256&TILED=true&LAYERS=roads,parcels-a", url);
                // Tile (0, 0) at zoom 1 is the north-west quarter: latitude 0..85.05, longitude -180..0,
                // sent latitude first because the server's box is.
                AssertBox(url, 0, -180, 85.0511, 0);
                Assert.Contains("SERVICE=WMS", server.Queries.Single());
            }
        }

        [Fact]
        public void Load_111_AsksVersion110AndBuildsTileUrlWithSrsAndLngLatBox()
        {
            using (var server = new CapabilitiesServer(Capabilities111))
            {
                var config = new WmsProviderConfiguration(server.Url + "?map=demo");

                Assert.True(config.Load());

                Assert.Contains("map=demo&REQUEST=GetCapabilities&SERVICE=WMS&VERSION=1.1.0", server.Queries.Single());
                Assert.False(config.AxisInverted);
                var url = config.GetTileImageUrl(new GPoint(0, 0), 1, MercatorProjection.Instance);

                Assert.StartsWith(server.Url + "?map=demo&SERVICE=WMS&REQUEST=GetMap&VERSION=1.1.1&STYLES=&FORMAT=image/png&BBOX=", url);
                Assert.Contains("&SRS=", url);
                Assert.DoesNotContain("CRS=", url);
                Assert.EndsWith("&LAYERS=roads", url);
                AssertBox(url, -180, 0, 0, 85.0511);
            }
        }

        [Fact]
        public void Load_111_TakesTheCrsFromTheSrsElements()
        {
            using (var server = new CapabilitiesServer(Capabilities111))
            {
                var config = new WmsProviderConfiguration(server.Url);

                Assert.True(config.Load());
                Assert.Equal("EPSG:4326", config.Crs);
                Assert.Contains("&SRS=EPSG:4326&", TileUrl(config));
            }
        }

        [Fact]
        public void ShowLayers_BeforeLoad_IsAppliedOnLoad_AndVisibilityRulesShapeLayersValue()
        {
            using (var server = new CapabilitiesServer(Capabilities130))
            {
                var config = new WmsProviderConfiguration(server.Url);
                config.ShowLayers(new List<string> { "roads" });

                Assert.True(config.Load());
                Assert.EndsWith("&LAYERS=roads", TileUrl(config));

                // A hidden parent still lets a visible child through.
                config.SetLayersVisibility(new List<string> { "parcels-a" }, true);
                Assert.EndsWith("&LAYERS=roads,parcels-a", TileUrl(config));

                // A visible parent whose children are all hidden sends nothing for itself.
                config.ShowLayers(new List<string> { "parcels" });
                Assert.DoesNotContain("LAYERS=", TileUrl(config));
            }
        }

        [Fact]
        public void Load_ServerError_ReturnsFalseAndKeepsDefaults()
        {
            using (var server = new CapabilitiesServer(null))
            {
                var config = new WmsProviderConfiguration(server.Url);

                Assert.False(config.Load());
                Assert.True(config.IsConfigurationLoaded);
                Assert.Empty(config.Layers);
            }
        }

        private static string TileUrl(WmsProviderConfiguration config)
        {
            return config.GetTileImageUrl(new GPoint(0, 0), 1, MercatorProjection.Instance);
        }

        private static void AssertBox(string url, params double[] expected)
        {
            var bbox = url.Split('&').Single(p => p.StartsWith("BBOX=")).Substring(5)
                .Split(',').Select(v => double.Parse(v, CultureInfo.InvariantCulture)).ToArray();
            Assert.Equal(expected.Length, bbox.Length);
            for (var i = 0; i < expected.Length; i++)
            {
                Assert.Equal(expected[i], bbox[i], 3);
            }
        }

        /// <summary>
        /// Answers every GET on 127.0.0.1 with the given capabilities document, or with 500 when it
        /// is null, and records the query strings it was asked.
        /// </summary>
        private sealed class CapabilitiesServer : IDisposable
        {
            private readonly HttpListener m_listener = new HttpListener();
            private readonly string m_body;

            public CapabilitiesServer(string body)
            {
                m_body = body;
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                var port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                Url = "http://127.0.0.1:" + port + "/wms";
                m_listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
                m_listener.Start();
                Task.Run(Serve);
            }

            public string Url { get; private set; }

            public List<string> Queries { get; } = new List<string>();

            public void Dispose()
            {
                m_listener.Close();
            }

            private async Task Serve()
            {
                try
                {
                    while (m_listener.IsListening)
                    {
                        var context = await m_listener.GetContextAsync();
                        lock (Queries)
                        {
                            Queries.Add(context.Request.Url.Query);
                        }
                        if (m_body == null)
                        {
                            context.Response.StatusCode = 500;
                        }
                        else
                        {
                            var bytes = Encoding.UTF8.GetBytes(m_body);
                            context.Response.ContentType = "text/xml";
                            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                        }
                        context.Response.Close();
                    }
                }
                catch (Exception)
                {
                    // The listener was closed.
                }
            }
        }
    }
}
