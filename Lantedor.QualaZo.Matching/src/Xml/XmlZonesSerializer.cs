using System;
using System.Collections.Generic;
using System.Xml;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Matching.Entities;
using System.Diagnostics.CodeAnalysis;

namespace Lantedor.QualaZo.Matching.Xml
{
	/// <summary>
	/// Specialized serializer for zone definition.
	/// </summary>
	[ExcludeFromCodeCoverage]
	internal static class XmlZonesSerializer
	{
		#region Private Variables

		private const string AttributeGuid = "guid";
		private const string AttributeName = "name";
		private const string AttributeZoneType = "isOvertime";
		private const string NodeEntryName = "zone";
		private const string NodeMainName = "zones";
		private const string NodePolygonsName = "polygons";

		#endregion
		#region Internal Methods

		/// <summary>
		/// Loads the zones from the file.
		/// </summary>
		/// <param name="pDocumentNode">The root document node.</param>
		internal static void Load(XmlNode pDocumentNode)
		{
			// The store is cleared before parsing, so a failure leaves it with no zones.
			ZoneManager.This.Zones.Clear();

			XmlNode mainNode = pDocumentNode.SelectSingleNode("//zones");
			if (mainNode == null)
			{
				return;
			}
			var zones = new List<Zone>();
			// The relative path selects only the zone children of mainNode.
			XmlNodeList nodeZoneList = mainNode.SelectNodes(NodeEntryName);
			foreach (XmlNode zoneXnode in nodeZoneList)
			{
				var zone = new Zone(zoneXnode.Attributes[AttributeName].Value);
				zone.UniqueId = new Guid(zoneXnode.Attributes[AttributeGuid].Value);
				// isOvertime is required. Convert.ToBoolean accepts only "true" or "false",
				// ignoring case; anything else throws.
				zone.IsZoneOvertime = Convert.ToBoolean(zoneXnode.Attributes[AttributeZoneType].Value);
				// Order matters: each section may overwrite ColorArgb, so long-term overtime beats
				// ordered overtime, and permit restrictions only fill the default when the colour
				// is still zero.
				XmlOrderedOvertimesSerializer.Load(zoneXnode, zone);
				XmlLongTermOvertimeSerializer.Load(zoneXnode, zone);
				XmlPermitRestrictionsSerializer.Load(zoneXnode, zone);
				LoadPolygonsNames(zoneXnode, zone);
				zones.Add(zone);
			}
			// Zones are added in one batch only after every zone has parsed.
			ZoneManager.This.Zones.Add(zones);
		}

        /// <summary>
		/// Assigns the zone to the polygons listed under the zone node
		/// </summary>
		/// <param name="pChildren">The children of the zone.</param>
		/// <param name="pZone">The zone associated to the polygon.</param>
		internal static void LoadPolygonsNames(XmlNode pChildren, Zone pZone)
		{
			XmlNode polygonNode = pChildren.SelectSingleNode(NodePolygonsName);
			if (polygonNode == null)
			{
				return;
			}

			// When several zones list the same polygon, the zone loaded last owns it.
			foreach (string guidStr in XmlPolygonsSerializer.DecodePolygonsNames(polygonNode.InnerText))
			{
				if (ZoneManager.This.Polygons.GetById(new Guid(guidStr)) != null)
				{
					ZoneManager.This.Polygons.GetById(new Guid(guidStr)).Zone = pZone;
				}
			}
		}

		/// <summary>
		/// Serializes the names of the zone's polygons
		/// </summary>
		/// <param name="pParent">The parent node.</param>
		/// <param name="pDocument">The document to serialize</param>
		/// <param name="pZone">the zone containing the polygons.</param>
		internal static void SavePolygonsNames(XmlNode pParent, XmlDocument pDocument, Zone pZone)
		{
			// Zones with no polygons write no polygons element.
			var polygons = ZoneManager.This.Polygons.GetPolygons(pZone);
			if (polygons.Count != 0)
			{
				XmlElement polygonNode = pDocument.CreateElement(NodePolygonsName);
				polygonNode.AppendChild(pDocument.CreateTextNode(XmlPolygonsSerializer.EncodePolygonsNames(polygons)));
				pParent.AppendChild(polygonNode);
			}
		}

		#endregion
	}
}
