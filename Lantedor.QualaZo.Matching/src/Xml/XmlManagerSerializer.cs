using System;
using System.Globalization;
using System.Xml;

namespace Lantedor.QualaZo.Matching.Xml
{
	/// <summary>
	/// Zone & permit manager serializer.
	/// </summary>
	internal static class XmlManagerSerializer
	{
		private const string NodeRootName = "zonesConfiguration";

		/// <summary>
		/// Load the Document
		/// </summary>
		/// <param name="fileName"> File name </param>
		internal static void LoadFile(string fileName)
		{
			XmlDocument document = new XmlDocument();
			document.Load(fileName);
			// The root element must be zonesConfiguration; any other document is rejected before
			// anything in the store is cleared.
			if (NodeRootName != document.DocumentElement.Name)
			{
				throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, "{0} is not a valid zones configuration file.", fileName));
			}
			// Files are accepted only with version exactly "4.4". A missing version attribute is
			// rejected too.
			if (document.DocumentElement.HasAttribute("version"))
			{
				if (document.DocumentElement.Attributes["version"].Value == "4.4")
				{
					DeserializeFile(document);
				}
				else
				{
					throw new ArgumentException("Cannot load zones.xml file because it's version is not supported by current application");
				}
			}
			else
			{
				throw new ArgumentException("Cannot load zones.xml file because it is an old version not supported by current application");
			}
		}

		/// <summary>
		/// Load Xml
		/// </summary>
		/// <param name="pXmlString"> The zones configuration xml </param>
		internal static void LoadXml(string pXmlString)
		{
			XmlDocument document = new XmlDocument();
			// Unlike LoadFile, the XML string path performs no version check.
			document.LoadXml(pXmlString);
			if (NodeRootName != document.DocumentElement.Name)
			{
				throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, "{0} is not a valid zones configuration file.", pXmlString));
			}
			DeserializeFile(document);
		}

		/// <summary>
		/// Loads the polygons, permits, zones and mlpis from the document.
		/// </summary>
		/// <param name="document">The zones configuration document.</param>
		private static void DeserializeFile(XmlDocument document)
		{
			// Order matters: polygons must exist before permits and zones, because both attach
			// themselves to polygons looked up by guid.
			XmlPolygonsSerializer.Load(document);
			XmlPermitsSerializer.Load(document);
			XmlZonesSerializer.Load(document);
			XmlMlpiSerializer.Load(document);
		}
	}
}
