using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Text;
using System.Xml;

using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Geometry;
using Lantedor.QualaZo.Matching.Entities;
using Lantedor.Geometry;

namespace Lantedor.QualaZo.Matching.Xml
{
	/// <summary>
	/// Specialized serializer for polygon definition.
	/// </summary>
	[ExcludeFromCodeCoverage]
	internal static class XmlPolygonsSerializer
	{
		#region Private Variables

		private const string AttributeCapacity = "capacity";
		private const string AttributeGuid = "guid";
		private const string AttributeName = "name";
		private const string EntryNodeName = "polygon";
		private const string MainNodeName = "polygons";
		private const string NodeCoordinates = "coordinates";

		#endregion

		#region Internal Methods

		/// <summary>
		/// Decodes the sequence of coordinates "X1:Y1,X2:Y2,..."
		/// and populates the collection.
		/// </summary>
		/// <param name="pRawData">The coordinate sequence.</param>
		/// <param name="pCollection">The collection to populate.</param>
		internal static void DecodeCoordinates(string pRawData, ICollection<Point2D> pCollection)
		{
			// Parses "X:Y" pairs with the invariant culture: "1.5:2,3:4" gives (1.5, 2) and (3,
			// 4). Empty items such as a trailing comma are skipped.
			string[] pairs = pRawData.Split(',');
			foreach (string item in pairs)
			{
				if (!string.IsNullOrEmpty(item))
				{
					string[] coordinates = item.Split(':');
					var point = new Point2D(double.Parse(coordinates[0], CultureInfo.InvariantCulture), 
												double.Parse(coordinates[1], CultureInfo.InvariantCulture));
					pCollection.Add(point);
				}
			}
		}

		/// <summary>
		/// Decodes the polygon name
		/// </summary>
		/// <param name="pRawData">The comma separated list of polygon names.</param>
		/// <returns>A collection of polygon names</returns>
		internal static Collection<string> DecodePolygonsNames(string pRawData)
		{
			// Splitting and trimming follow the same rules as DecodePermits; the items are polygon
			// guid strings when used by permits and zones.
			var polygonNames = new Collection<string>();
			string trimmed = pRawData.Trim(' ', '\n', '\r');
			string[] items = trimmed.Split(',');

			foreach (string item in items)
			{
				if (!string.IsNullOrEmpty(item))
				{
					polygonNames.Add(item);
				}
			}

			return polygonNames;
		}
		/// <summary>
		/// Encodes the collection into the sequence "X1,Y1,0 X2,Y2,0 ..."
		/// </summary>
		/// <param name="pCollection">The collection to encode.</param>
		/// <returns>The ordinates</returns>
		internal static string EncodeCoordinates(IEnumerable<Point2D> pCollection)
		{
			// The output is "X,Y,0" triples separated by spaces: points (1.5, 2) and (3, 4) give
			// "1.5,2,0 3,4,0".
			var builder = new StringBuilder();
			foreach (Point2D point in pCollection)
			{
				if (builder.Length != 0)
				{
					builder.Append(" ");
				}

				builder.AppendFormat(CultureInfo.InvariantCulture, "{0},{1},0", point.X, point.Y);
			}
			return builder.ToString();
		}

		/// <summary>
		/// Encodes the polygon name
		/// </summary>
		/// <param name="pPolygons">The polygon to encode</param>
		/// <returns>The comma separated list of polygon names.</returns>
		internal static string EncodePolygonsNames(IEnumerable<NamedPolygon2D> pPolygons)
		{
			var builder = new StringBuilder();
			foreach (NamedPolygon2D polygon in pPolygons)
			{
				if (builder.Length != 0)
				{
					builder.Append(',');
				}
				builder.Append(polygon.UniqueId.ToString());
			}
			return builder.ToString();
		}

		/// <summary>
		/// Loads the polygons from the document
		/// </summary>
		/// <param name="pDocumentNode">The root document node.</param>
		internal static void Load(XmlNode pDocumentNode)
		{
			// Polygons are collected separately and swapped in at the end, so a parse error
			// mid-way leaves the previous polygons in place. A document with no polygons element
			// also keeps the previous ones.
			var polygons = new NamedPolygon2DCollection();

			XmlNode nodePolygons = pDocumentNode.SelectSingleNode("//polygons");
			if (nodePolygons == null)
			{
				return;
			}

			// "//polygon" selects every polygon element in the document, not only the children of
			// polygons.
			XmlNodeList nodePolygonList = nodePolygons.SelectNodes("//polygon");
			foreach (XmlNode polygonXnode in nodePolygonList)
			{
				// The coordinates child is required, and a polygon without it throws.
				XmlNode coordinatesNodes = polygonXnode.SelectSingleNode(NodeCoordinates);
				var coordinates = new List<Point2D>();
				DecodeCoordinates(coordinatesNodes.InnerText, coordinates);

				var polygon = new NamedPolygon2D(
					                polygonXnode.Attributes[AttributeName].Value,
					                coordinates);
				polygon.UniqueId = new Guid(polygonXnode.Attributes[AttributeGuid].Value);

				// capacity is optional; when it is absent, the polygon keeps its default capacity.
				if (polygonXnode.Attributes[AttributeCapacity] != null)
				{
					polygon.Capacity = int.Parse(polygonXnode.Attributes[AttributeCapacity].Value, CultureInfo.InvariantCulture);
				}

				// The extent is computed only once all points are present.
				polygon.CompueExtent();
				polygons.Add(polygon);
			}
            ZoneManager.This.ReplacePolygons(polygons);
		}
        #endregion
    }
}
