/*
 * Fetches a WMS GetCapabilities document, turns its layer tree into WmsLayerInfo objects and
 * builds GetMap URLs for single map tiles. Load or LoadCapabilities must run first, because they
 * set Version, Crs, the image formats and the axis order that GetTileImageUrl relies on.
 * Visibility requests made through ShowLayers before loading ends are stored and replayed once it
 * ends, whether it worked or not. GetTileImageUrl turns a tile position into a lat/lng box, lists
 * the visible layer names and hands everything to WmsUrlBuilder, whose key names follow the loaded
 * Version.
 */
using GMap.NET;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;

namespace Lantedor.Mapping.Engine.GreatMaps.Providers.Wms
{
	public sealed class WmsProviderConfiguration
	{
		private readonly string m_url;
		/// <summary>
		/// Image formats listed under GetMap in the capabilities; the first one is sent, and
		/// "image/png" is used when this is null or empty.
		/// </summary>
		private List<string> m_formats;
		/// <summary>
		/// Chooses the coordinate order of BBOX in tile URLs; set from the root layer while loading
		/// or directly by ForceInvertAxis, whichever runs last.
		/// </summary>
		private bool m_axisInverted;
		/// <summary>
		/// Layer names handed to ShowLayers before they could be applied; the finally block of
		/// either load method replays them and clears the field.
		/// </summary>
		private List<string> m_deferredLayers;
		private bool m_all;

		public bool AxisInverted => m_axisInverted;

		public string Crs { get; set; }
		/// <summary>
		/// Becomes true when a load attempt finishes, even a failed one, so it marks that loading
		/// was tried, not that layers exist.
		/// </summary>
		public bool IsConfigurationLoaded { get; private set; }
		public List<WmsLayerInfo> Layers { get; set; }
		public string Version { get; set; }

		public WmsProviderConfiguration(string url)
		{
			m_url = url;
			Layers = new List<WmsLayerInfo>();
		}

		public void ForceInvertAxis(bool invert) => m_axisInverted = invert;

		/// <summary>
		/// The tile's top-left pixel moved down one tile height gives the bottom-left corner, and
		/// moved right one tile width gives the top-right corner; both become lat/lng at this zoom.
		/// Both BBOX orders are built and m_axisInverted picks one: set gives
		/// minLat,minLng,maxLat,maxLng, unset gives minLng,minLat,maxLng,maxLat.
		/// </summary>
		public string GetTileImageUrl(GPoint pos, int zoom, PureProjection projection)
		{
			var topLeftPoint = projection.FromTileXYToPixel(pos);
			var topRightPoint = topLeftPoint;
			topLeftPoint.Offset(0, projection.TileSize.Height);
			var bottomLeftPointCorner = projection.FromPixelToLatLng(topLeftPoint, zoom);
			topRightPoint.Offset(projection.TileSize.Width, 0);
			var topRightPointCorner = projection.FromPixelToLatLng(topRightPoint, zoom);

			var format = m_formats != null && m_formats.Any()
				? m_formats.FirstOrDefault()
				: "image/png";
			var layers = GetLayersValue();

			var urlBuilder = new WmsUrlBuilder(m_url, Version);

			var boundingBox = string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}",
				bottomLeftPointCorner.Lat,
				bottomLeftPointCorner.Lng,
				topRightPointCorner.Lat,
				topRightPointCorner.Lng);

			var boundingBoxInverted = string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}",
				bottomLeftPointCorner.Lng,
				bottomLeftPointCorner.Lat,
				topRightPointCorner.Lng,
				topRightPointCorner.Lat);

			var bbox = string.Format(CultureInfo.InvariantCulture,
				m_axisInverted
					? boundingBox
					: boundingBoxInverted);

			// Keys with no name for the loaded version are dropped by the builder, and LAYERS is
			// left out when GetLayersValue yields an empty string.
			return urlBuilder
				.AddParam(WmsKey.Service, "WMS")
				.AddParam(WmsKey.Request, "GetMap")
				.AddParam(WmsKey.Version, Version)
				.AddParam(WmsKey.Styles, "")
				.AddParam(WmsKey.Format, format)
				.AddParam(WmsKey.BoundingBox, bbox)
				.AddParam(WmsKey.SpatialReference, Crs)
				.AddParam(WmsKey.Width, projection.TileSize.Width.ToString())
				.AddParam(WmsKey.Height, projection.TileSize.Height.ToString())
				.AddParam(WmsKey.Tiled, "true")
				.AddNonEmptyParam(WmsKey.Layers, layers)
				.GetUrl();
		}

		/// <summary>
		/// Synchronous load that pins the request to VERSION=1.1.0, while Version is still taken
		/// from the version attribute on the reply's root element. Returns false on an empty URL or
		/// any download, parse or read exception, and true once a reply parsed, even one without a
		/// Capability element.
		/// </summary>
		public bool Load()
		{
			if (string.IsNullOrEmpty(m_url))
			{
				return false;
			}

			try
			{
				// Uses & when the URL already has a query string, so its existing parameters stay
				// in place.
				var paramSeparator = "?";
				if (m_url.Contains("?"))
				{
					paramSeparator = "&";
				}

				var serverString = m_url + paramSeparator + "REQUEST=GetCapabilities&SERVICE=WMS&VERSION=1.1.0";
				string responseStr;
				using (var client = new WebClient())
				{
					responseStr = client.DownloadString(serverString);
				}
				var xmlNodes = XDocument.Parse(responseStr);

				Version = xmlNodes.Root?.Attribute("version")?.Value;

				var capabilityNode = GetElement(xmlNodes.Root?.Nodes(), "Capability");
				if (capabilityNode != null)
				{
					var rootLayerNode = GetElement(capabilityNode?.Nodes(), "Layer");
					// The axis order is judged only from the root Layer's own boxes, while the
					// parsed layers are its direct Layer children.
					m_axisInverted = InverseCoordinates(rootLayerNode);
					var layersXmlNodes = GetElements(rootLayerNode, "Layer");
					if (layersXmlNodes != null)
					{
						Layers = GetLayersInfo(layersXmlNodes);
						// Crs must be computed after Layers is replaced, because GetLayersCrs
						// reads the new list.
						Crs = GetLayersCrs();
					}

					var requestNode = GetElement(capabilityNode?.Nodes(), "Request");
					var getimageNode = GetElement(requestNode?.Nodes(), "GetMap");
					var formatNodes = GetElements(getimageNode, "Format");
					m_formats = formatNodes != null
						? formatNodes.Select(i => i.Value).ToList()
						: null;
				}

				return true;
			}
			catch (Exception e)
			{
				Console.WriteLine(e);
				return false;
			}
			finally
			{
				// Runs after success and failure alike, so a stored layer request is applied once
				// here and the stored list is then cleared.
				IsConfigurationLoaded = true;
				if (m_deferredLayers != null && m_deferredLayers.Any())
				{
					ShowLayers(m_deferredLayers);
					m_deferredLayers = null;
				}
			}
		}

		/// <summary>
		/// Asynchronous counterpart of Load that sends no VERSION parameter, so the server picks
		/// the version it answers with. It likewise returns false on an empty URL or any exception,
		/// and marks loading done and replays stored layer names in finally.
		/// </summary>
		public async Task<bool> LoadCapabilities()
		{
			if (string.IsNullOrEmpty(m_url))
			{
				return false;
			}

			try
			{
				var paramSeparator = "?";
				if (m_url.Contains("?"))
				{
					paramSeparator = "&";
				}

				var serverString = m_url + paramSeparator + "REQUEST=GetCapabilities&SERVICE=WMS";
				string responseStr;
				using (var client = new WebClient())
				{
					responseStr = await client.DownloadStringTaskAsync(serverString);
				}
				var xmlNodes = XDocument.Parse(responseStr);

				Version = xmlNodes.Root?.Attribute("version")?.Value;

				var capabilityNode = GetElement(xmlNodes.Root?.Nodes(), "Capability");
				var rootLayerNode = GetElement(capabilityNode?.Nodes(), "Layer");
				m_axisInverted = InverseCoordinates(rootLayerNode);
				var layersXmlNodes = GetElements(rootLayerNode, "Layer");
				if (layersXmlNodes != null)
				{
					Layers = GetLayersInfo(layersXmlNodes);
					Crs = GetLayersCrs();
				}

				var requestNode = GetElement(capabilityNode?.Nodes(), "Request");
				var getimageNode = GetElement(requestNode?.Nodes(), "GetMap");
				var formatNodes = GetElements(getimageNode, "Format");
				m_formats = formatNodes != null
					? formatNodes.Select(i => i.Value).ToList()
					: null;

				return true;
			}
			catch (Exception e)
			{
				Console.WriteLine(e);
				return false;
			}
			finally
			{
				IsConfigurationLoaded = true;
				if (m_deferredLayers != null && m_deferredLayers.Any())
				{
					ShowLayers(m_deferredLayers);
					m_deferredLayers = null;
				}
			}
		}

		/// <summary>
		/// Shows exactly the named layers: every top-level layer and direct child is hidden first,
		/// then each name turns on the first layer carrying it; null names are skipped. Before
		/// loading, with no parsed layers or with an empty name list, the request is stored in
		/// m_deferredLayers instead.
		/// </summary>
		public void ShowLayers(List<string> layers)
		{
			if (!IsConfigurationLoaded ||
				Layers == null ||
				!Layers.Any() ||
				!layers.Any())
			{
				m_deferredLayers = layers;
				return;
			}

			var layerList = GetAllLayers();
			if (!layerList.Any())
			{
				return;
			}

			layerList.ForEach(i => i.IsVisible = false);

			foreach (var layer in layers)
			{
				if (layer == null)
				{
					continue;
				}

				var wmsLayer = layerList.FirstOrDefault(i => i.Name == layer);
				if (wmsLayer != null)
				{
					wmsLayer.IsVisible = true;
				}
			}
		}

		/// <summary>
		/// Unlike ShowLayers, changes only the named layers, leaves all others as they are and
		/// never stores a request for later.
		/// </summary>
		public void SetLayersVisibility(List<string> layers, bool visibility)
		{
			if (layers == null || !layers.Any())
			{
				return;
			}

			var layerList = GetAllLayers();
			if (!layerList.Any())
			{
				return;
			}

			foreach (var layer in layers)
			{
				var wmsLayer = layerList.FirstOrDefault(i => i.Name == layer);
				if (wmsLayer != null)
				{
					wmsLayer.IsVisible = visibility;
				}
			}
		}

		/// <summary>
		/// Same exact-equality test as WmsLayerInfo.Inversed, run on the root layer's first
		/// BoundingBox and its EX_GeographicBoundingBox. Example: minx=-90, miny=-180, maxx=90,
		/// maxy=180 against west=-180, east=180, south=-90, north=90 gives true; a missing box or
		/// any mismatch gives false.
		/// </summary>
		private bool InverseCoordinates(XElement layerXml)
		{
			if (layerXml == null)
			{
				return false;
			}

			var boundingBox = GetBoundingBox(layerXml);
			var geoBoundingBox = GetGeoBoundingBox(layerXml);

			if (boundingBox == null || geoBoundingBox == null)
			{
				return false;
			}

			return Math.Abs(boundingBox.MinX - geoBoundingBox.SouthBoundLatitude) < double.Epsilon &&
				Math.Abs(boundingBox.MaxX - geoBoundingBox.NorthBoundLatitude) < double.Epsilon &&
				Math.Abs(boundingBox.MinY - geoBoundingBox.WestBoundLongitude) < double.Epsilon &&
				Math.Abs(boundingBox.MaxY - geoBoundingBox.EastBoundLongitude) < double.Epsilon;
		}

		/// <summary>
		/// Intersects the references of all top-level layers, each including the children fallback,
		/// and returns the first shared one in the order of the first layer's list; e.g. [A,B] and
		/// [B,C] give B. With nothing shared it falls back to the most frequent reference, and with
		/// no layers it returns an empty string.
		/// </summary>
		private string GetLayersCrs()
		{
			if (Layers == null || !Layers.Any())
			{
				return string.Empty;
			}

			var spatialReferences = Layers.Select(i => i.GetSpatialReferences()).ToList();
			var layersRef = spatialReferences[0];
			for (var i = 1; i < spatialReferences.Count; i++)
			{
				layersRef = layersRef.Intersect(spatialReferences[i]).ToList();
			}

			return !layersRef.Any()
				? GetLayersCrsByCount()
				: layersRef.FirstOrDefault();
		}

		/// <summary>
		/// Counts every reference across top-level layers and returns the most frequent; ties keep
		/// first-seen order because OrderByDescending is stable. Example: [A,B], [B,C], [C] count
		/// B=2, C=2, A=1 and give B. Returns null when no layer has any reference.
		/// </summary>
		private string GetLayersCrsByCount()
		{
			if (Layers == null || !Layers.Any())
			{
				return string.Empty;
			}

			var results = Layers.Select(i => i.GetSpatialReferences())
				.SelectMany(i => i)
				.ToList()
				.GroupBy(i => i)
				.OrderByDescending(i => i.Count());
			return results.Select(i => i.Key).FirstOrDefault();
		}

		/// <summary>
		/// Builds the comma-separated LAYERS value from top-level layers and their direct children.
		/// A layer without children adds its own name when visible or when m_all is set; a layer
		/// with children never adds its own name, only its visible children, whatever its own
		/// visibility. Example: visible leaf A and hidden B with visible b1 and hidden b2 give
		/// "A,b1".
		/// </summary>
		private string GetLayersValue()
		{
			if (Layers == null || !Layers.Any())
			{
				return string.Empty;
			}

			var values = new List<string>();
			foreach (var layer in Layers)
			{
				if (layer.IsVisible || m_all)
				{
					if (layer.ChildrenLayers != null && layer.ChildrenLayers.Any())
					{
						if (layer.ChildrenLayers.Any(i => i.IsVisible))
						{
							values.AddRange(layer.ChildrenLayers.Where(i => i.IsVisible).Select(i => i.Name));
						}
					}
					else
					{
						values.Add(layer.Name);
					}
				}
				else
				{
					if (layer.ChildrenLayers != null && layer.ChildrenLayers.Any())
					{
						values.AddRange(layer.ChildrenLayers.Where(i => i.IsVisible).Select(i => i.Name));
					}
				}
			}

			return string.Join(",", values);
		}

		/// <summary>
		/// Recursively parses sibling Layer elements; CRS and SRS texts are both read and split on
		/// spaces, so one element may list several references. Every layer starts visible, and
		/// ChildrenLayers stays null without nested Layer elements. An exception stops the loop and
		/// returns the layers parsed so far; each nested call has its own catch, so a failure there
		/// truncates only that child list.
		/// </summary>
		private List<WmsLayerInfo> GetLayersInfo(List<XElement> layersXml)
		{
			var layerInfos = new List<WmsLayerInfo>();

			try
			{
				foreach (var layerXml in layersXml)
				{
					var crsNodes = GetElements(layerXml, "CRS").Concat(GetElements(layerXml, "SRS"));
					var crs = crsNodes.SelectMany(i => i.Value.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)).ToList();

					var childrenLayersXml = GetElements(layerXml, "Layer");
					var layerInfo = new WmsLayerInfo
					{
						Name = GetElement(layerXml.Nodes(), "Name")?.Value,
						Title = GetElement(layerXml.Nodes(), "Title")?.Value,
						SpatialReferences = crs,
						BoundingBox = GetBoundingBox(layerXml),
						GeoBoundingBox = GetGeoBoundingBox(layerXml),
						Queryable = GetBoolValue(layerXml, "queryable"),
						Cascaded = GetBoolValue(layerXml, "cascaded"),
						Opaque = GetBoolValue(layerXml, "opaque"),
						IsVisible = true,
						ChildrenLayers = childrenLayersXml != null && childrenLayersXml.Any() ? GetLayersInfo(childrenLayersXml) : null
					};

					layerInfos.Add(layerInfo);
				}
			}
			catch (Exception e)
			{
				Console.WriteLine(e);
			}

			return layerInfos;
		}

		/// <summary>
		/// A missing attribute gives false; otherwise only the exact text "0" gives false, so "1"
		/// gives true.
		/// </summary>
		private bool GetBoolValue(XElement element, string name)
		{
			var attribute = element.Attribute(name);
			if (attribute == null)
			{
				return false;
			}

			return !attribute.Value.Equals("0");
		}

		/// <summary>
		/// Reads only the first BoundingBox child and needs all four corner attributes, else
		/// returns null. A missing CRS attribute defaults to EPSG:4326; values that fail to parse
		/// throw to the caller.
		/// </summary>
		private WmsBoundingBox GetBoundingBox(XElement element)
		{
			if (element == null)
			{
				return null;
			}

			var boundingBoxNode = GetElement(element.Nodes(), "BoundingBox");
			if (boundingBoxNode == null)
			{
				return null;
			}

			var minX = boundingBoxNode.Attribute("minx");
			var maxX = boundingBoxNode.Attribute("maxx");
			var minY = boundingBoxNode.Attribute("miny");
			var maxY = boundingBoxNode.Attribute("maxy");
			var crs = boundingBoxNode.Attribute("CRS");

			if (minX == null || maxX == null || minY == null || maxY == null)
			{
				return null;
			}

			var crsValue = "EPSG:4326";
			if (crs != null)
			{
				crsValue = crs.Value;
			}

			return new WmsBoundingBox(
				double.Parse(minX.Value, CultureInfo.InvariantCulture),
				double.Parse(minY.Value, CultureInfo.InvariantCulture),
				double.Parse(maxX.Value, CultureInfo.InvariantCulture),
				double.Parse(maxY.Value, CultureInfo.InvariantCulture),
				crsValue);
		}

		/// <summary>
		/// Unlike GetBoundingBox, the four limits are child element texts rather than attributes;
		/// any missing one gives null, and text that fails to parse throws to the caller.
		/// </summary>
		private WmsGeoBoundingBox GetGeoBoundingBox(XElement element)
		{
			if (element == null)
			{
				return null;
			}

			var geographicBoundingBoxNode = GetElement(element.Nodes(), "EX_GeographicBoundingBox");
			if (geographicBoundingBoxNode == null)
			{
				return null;
			}

			var westBoundLong = GetElement(geographicBoundingBoxNode.Nodes(), "westBoundLongitude");
			var eastBoundLong = GetElement(geographicBoundingBoxNode.Nodes(), "eastBoundLongitude");
			var southBoundLat = GetElement(geographicBoundingBoxNode.Nodes(), "southBoundLatitude");
			var northBoundLat = GetElement(geographicBoundingBoxNode.Nodes(), "northBoundLatitude");

			if (westBoundLong == null || eastBoundLong == null || southBoundLat == null || northBoundLat == null)
			{
				return null;
			}

			return new WmsGeoBoundingBox(
				double.Parse(westBoundLong.Value, CultureInfo.InvariantCulture),
				double.Parse(eastBoundLong.Value, CultureInfo.InvariantCulture),
				double.Parse(southBoundLat.Value, CultureInfo.InvariantCulture),
				double.Parse(northBoundLat.Value, CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// Matches on local name only, so elements in any XML namespace match; returns the first
		/// direct match or null.
		/// </summary>
		private XElement GetElement(IEnumerable<XNode> nodes, string name) => nodes
			.Where(i => i.NodeType == XmlNodeType.Element)
			.Cast<XElement>()
			.FirstOrDefault(i => i.Name.LocalName == name);

		/// <summary>
		/// Looks at direct children only and returns an empty list, not null, when nothing matches.
		/// </summary>
		private List<XElement> GetElements(XElement element, string name) => element
			.Nodes()
			.Where(i => i.NodeType == XmlNodeType.Element)
			.Cast<XElement>()
			.Where(i => i.Name.LocalName == name)
			.ToList();

		/// <summary>
		/// Flattens top-level layers and their direct children only, so deeper layers cannot be
		/// found by name from ShowLayers or SetLayersVisibility.
		/// </summary>
		private List<WmsLayerInfo> GetAllLayers()
		{
			var layerList = new List<WmsLayerInfo>();
			layerList.AddRange(Layers);

			foreach (var layer in Layers)
			{
				if (layer.ChildrenLayers != null && layer.ChildrenLayers.Any())
				{
					layerList.AddRange(layer.ChildrenLayers);
				}
			}

			return layerList;
		}
	}
}
