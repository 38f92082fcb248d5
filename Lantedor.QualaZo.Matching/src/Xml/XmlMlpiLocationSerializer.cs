/*
 * Reads and writes the location children of an mlpi element. Each location carries a name, guid,
 * delimiter and space count, and is linked back to its parent mlpi.
 */
#region Using Directives

using System;
using System.Diagnostics.CodeAnalysis;
using System.Xml;

using Lantedor.QualaZo.Common.Entities;

#endregion

namespace Lantedor.QualaZo.Matching.Xml
{
	/// <summary>
	/// Specialized serializer for mlpi location.
	/// </summary>
	[ExcludeFromCodeCoverage]
	internal static class XmlMlpiLocationSerializer
	{
		#region Private Variables

		private const string AttributeDelimiter = "delimiter";
		private const string AttributeGuid = "guid";
		private const string AttributeName = "name";
		private const string AttributeSpaceCount = "spaceCount";
		private const string NodeEntryName = "location";

		#endregion
		#region Internal Methods

		/// <summary>
		/// Loads the mlpi locations from the node.
		/// </summary>
		/// <param name="node">The mlpi node.</param>
		/// <param name="mlpi">The parent mlpi.</param>
		internal static void Load(XmlNode node, Mlpi mlpi)
		{
			// A null node or an empty selection leaves the mlpi unchanged. Loaded locations are
			// appended to any already in mlpi.Locations, not replacing them.
			if (node == null)
				return;

			XmlNodeList locationsNode = node.SelectNodes(NodeEntryName);
			if (locationsNode == null)
				return;

			foreach (XmlNode locationNode in locationsNode)
			{
				// Nodes without an attribute collection are skipped. Otherwise all four attributes
				// are dereferenced, so each must exist.
				if (locationNode.Attributes == null)
					continue;

				// MlpiParent gives each location a reference back to the mlpi that owns it.
				var mlpiLocation = new MlpiLocation
				{
					Name = locationNode.Attributes[AttributeName].Value ?? string.Empty,
					UniqueId = new Guid(locationNode.Attributes[AttributeGuid].Value),
					Delimiter = locationNode.Attributes[AttributeDelimiter].Value ?? "/",
					SpaceCount = int.Parse(locationNode.Attributes[AttributeSpaceCount].Value),
					MlpiParent = mlpi,
				};

				mlpi.Locations.Add(mlpiLocation);
			}
		}

		/// <summary>
		/// Save the mlpiLocations into the document.
		/// </summary>
		/// <param name="parentElement">parent node</param>
		/// <param name="document">The xml document.</param>
		/// <param name="mlpi">mlpi containing the mlpiLocations.</param>
		internal static void Save(XmlElement parentElement, XmlDocument document, Mlpi mlpi)
		{
			if (mlpi.Locations.Count == 0)
				return;

			// Each location becomes one location element under parentElement, in list order, with
			// the same four attributes Load reads. The Guid's default ToString form is accepted
			// back by new Guid.
			foreach (MlpiLocation mlpiLocation in mlpi.Locations)
			{
				XmlElement locationNode = document.CreateElement(NodeEntryName);
				locationNode.SetAttribute(AttributeName, mlpiLocation.Name);
				locationNode.SetAttribute(AttributeGuid, mlpiLocation.UniqueId.ToString());
				locationNode.SetAttribute(AttributeDelimiter, mlpiLocation.Delimiter);
				locationNode.SetAttribute(AttributeSpaceCount, mlpiLocation.SpaceCount.ToString());
				parentElement.AppendChild(locationNode);
			}
		}
		#endregion
	}
}
