#region Using Directives

using System;
using System.Diagnostics.CodeAnalysis;
using System.Xml;

using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Matching.Entities;

#endregion

namespace Lantedor.QualaZo.Matching.Xml
{
	/// <summary>
	/// Specialized serializer for mlpi.
	/// </summary>
	[ExcludeFromCodeCoverage]
	internal static class XmlMlpiSerializer
	{
		#region Private Variables

		private const string AttributeGuid = "guid";
		private const string AttributeName = "name";
		private const string NodeEntryName = "mlpi";
		private const string NodeMainName = "mlpis";

		#endregion
		#region Internal Methods

		/// <summary>
		/// Loads the mlpi from the Document.
		/// </summary>
		/// <param name="documentNode">The root document node.</param>
		internal static void Load(XmlNode documentNode)
		{
			// The store is cleared first, so a document without mlpis leaves none.
			ZoneManager.This.Mlpis.Clear();

			XmlNode mainNode = documentNode.SelectSingleNode("//mlpis");
			if (mainNode == null)
				return;

			// The relative path selects only the mlpi children of mainNode.
			XmlNodeList mlpiNodes = mainNode.SelectNodes(NodeEntryName);
			if (mlpiNodes == null)
				return;

			foreach (XmlNode mlpiNode in mlpiNodes)
			{
				Mlpi mlpi = new Mlpi();

				mlpi.Name = mlpiNode.Attributes[AttributeName].Value;
                mlpi.UniqueId = new Guid(mlpiNode.Attributes[AttributeGuid].Value);

				// The locations are read from this mlpi's own location children.
				XmlMlpiLocationSerializer.Load(mlpiNode, mlpi);

				ZoneManager.This.Mlpis.Add(mlpi);
			}
		}

		#endregion
	}
}
