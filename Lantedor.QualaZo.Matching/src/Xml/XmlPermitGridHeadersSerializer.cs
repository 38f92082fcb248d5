using System.Xml;
using Lantedor.QualaZo.Matching.Entities;

namespace Lantedor.QualaZo.Matching.Xml
{
	/// <summary>
	/// Specialized serializer for permit grid headers definition.
	/// </summary>
	internal static class XmlPermitGridHeadersSerializer
	{
		private const string AttributeTitle = "title";
		private const string NodeEntryName = "header";
		private const string NodeMainName = "permitGridHeaders";

		/// <summary>
		/// Loads the permit grid header from the file.
		/// </summary>
		/// <param name="pDocumentNode">The root document node.</param>
		internal static void Load(XmlNode pDocumentNode)
		{
			// The store is cleared first, so a document without headers leaves none.
			ZoneManager.This.PermitGridHeaders.Clear();

			XmlNode mainNode = pDocumentNode.SelectSingleNode("//permitGridHeaders");
			if (mainNode == null)
			{
				return;
			}
			// "//header" selects every header element in the document, not only the children of
			// permitGridHeaders.
			XmlNodeList nodeHeaders = mainNode.SelectNodes("//header");
			foreach (XmlNode headerNode in nodeHeaders)
			{
				// title is required. hours, days and validityRange are optional and fall back to
				// their Empty values.
				var header = new PermitGridHeader(headerNode.Attributes[AttributeTitle].Value);

				header.Hours = XmlHoursSerializer.Load(headerNode);
				header.Days = XmlDaysSerializer.Load(headerNode);
				header.YearValidityRange = XmlYearValidityRangeSerializer.Load(headerNode);

				ZoneManager.This.PermitGridHeaders.Add(header);
			}
		}

		/// <summary>
		/// Saves the permit grid header into the file.
		/// </summary>
		/// <param name="pDocument">A document.</param>
		internal static void Save(XmlDocument pDocument)
		{
			// When there are no headers, no permitGridHeaders element is written.
			if (ZoneManager.This.PermitGridHeaders.Count == 0)
			{
				return;
			}
			XmlElement mainNode = pDocument.CreateElement(NodeMainName);
			// The element is appended under the document's first child, which must be the root
			// element for the output to be reloadable.
			pDocument.FirstChild.AppendChild(mainNode);
			foreach (PermitGridHeader pgh in ZoneManager.This.PermitGridHeaders)
			{
				XmlElement headerNode = pDocument.CreateElement(NodeEntryName);

				headerNode.SetAttribute(AttributeTitle, pgh.Title);

				XmlHoursSerializer.Save(headerNode, pgh.Hours);
				XmlDaysSerializer.Save(headerNode, pgh.Days);
				XmlYearValidityRangeSerializer.Save(headerNode, pgh.YearValidityRange);

				mainNode.AppendChild(headerNode);
			}
		}
	}
}
