using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using System.Xml;

using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Matching.Entities;

namespace Lantedor.QualaZo.Matching.Xml
{
	/// <summary>
	/// Specialized serializer for permit definition.
	/// </summary>
	[ExcludeFromCodeCoverage]
	internal static class XmlPermitsSerializer
	{
		private const string AttributeGuid = "guid";
		private const string AttributeName = "name";
		private const string NodeEntryName = "permit";
		private const string NodeName = "permits";
		private const string NodePolygonsName = "polygons";

		internal static void DecodePermits(string pRawData, ICollection<string> pTarget)
		{
			// Only leading and trailing spaces and line breaks are trimmed, and empty items are
			// skipped: "A,,B" gives A and B. Spaces inside an item are kept.
			string trimmed = pRawData.Trim(' ', '\n', '\r');
			string[] pairs = trimmed.Split(',');
			foreach (string item in pairs)
			{
				if (!string.IsNullOrEmpty(item))
				{
					pTarget.Add(item);
				}
			}
		}

		/// <summary>
		/// Encodes the permit names
		/// </summary>
		/// <param name="pSource">The permit to encode</param>
		/// <returns>comma separated list of permits names.</returns>
		internal static string EncodePermits(IList<string> pSource)
		{
			var builder = new StringBuilder();
			for (int i = 0; i < pSource.Count; i++)
			{
				if (i != 0)
				{
					builder.Append(',');
				}

				builder.Append(pSource[i]);
			}

			return builder.ToString();
		}

		/// <summary>
		/// Loads the permits from the document.
		/// </summary>
		/// <param name="pNodeDocument">The root document node.</param>
		internal static void Load(XmlNode pNodeDocument)
		{
			// The store is cleared first, so a document without permits leaves none.
			ZoneManager.This.Permits.Clear();

			XmlNode nodePermits = pNodeDocument.SelectSingleNode("//permits");
			if (nodePermits == null)
			{
				return;
			}
			// "//permit" matches every permit element in the document, including those nested in
			// zones. The parent check below keeps only direct children of permits.
			XmlNodeList nodePermitList = nodePermits.SelectNodes("//permit");
			foreach (XmlNode permitXnode in nodePermitList)
			{
				// Check if the permit are in the good nodes.
				if (permitXnode.ParentNode == nodePermits)
				{
                    var permit = new Permit
                    {
                        UniqueId = new Guid(permitXnode.Attributes[AttributeGuid].Value), 
                        Name = permitXnode.Attributes[AttributeName].Value
                    };

                    ZoneManager.This.Permits.Add(permit);

					// Polygons must already be loaded. Unknown or unmatched guids are skipped
					// silently, and an unparsable guid throws.
					LoadPolygonsNames(permitXnode, permit);
				}
			}
		}

		/// <summary>
		/// Assigns the permit to the polygons listed under the permit node
		/// </summary>
		/// <param name="pChildren">The children of the current node</param>
		/// <param name="permit">The permit associated to the polygons.</param>
		internal static void LoadPolygonsNames(XmlNode pChildren, Permit permit)
		{
			XmlNode polygonNode = pChildren.SelectSingleNode(NodePolygonsName);
			if (polygonNode == null)
			{
				return;
			}

			foreach (string guidStr in XmlPolygonsSerializer.DecodePolygonsNames(polygonNode.InnerText))
			{
				if (ZoneManager.This.Polygons.GetById(new Guid(guidStr)) != null)
				{
					ZoneManager.This.Polygons.GetById(new Guid(guidStr)).Permit = permit;
				}
			}
		}
	}
}
