/*
 * Loads a zone's permit restrictions: an optional colour from the permitRestriction child, then
 * one PermitRestriction per permit child. Last, it sets a default colour if the zone still has
 * none.
 */
using System;
using System.Globalization;
using System.Xml;

using Lantedor.QualaZo.Common.Entities;

namespace Lantedor.QualaZo.Matching.Xml
{
	/// <summary>
	/// Specialized serializer for permit restrictions definition.
	/// </summary>
	internal static class XmlPermitRestrictionsSerializer
	{
		private const string AttributeColor = "color";
		private const string AttributeNames = "names";
		private const string DefaultColor = "FF006400";
		private const string NodeMainName = "permit";
		private const string NodePertmitRestrictionProperties = "permitRestriction";

		/// <summary>
		/// Loads the permit restrictions from the document.
		/// </summary>
		internal static void Load(XmlNode pParent, Zone pZone)
		{
			XmlNode permitRestrictionNode = pParent.SelectSingleNode(NodePertmitRestrictionProperties);
			if (permitRestrictionNode != null && permitRestrictionNode.Attributes != null)
			{
				XmlAttribute colorAttribute = permitRestrictionNode.Attributes[AttributeColor];
				if (colorAttribute != null && colorAttribute.Value != null)
				{
					pZone.ColorArgb = int.Parse(colorAttribute.Value, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture);
				}
			}

			// Any failure while parsing an entry is rethrown with the node's XML and the zone
			// name, keeping the original as the inner exception.
			foreach (XmlNode permitRestrictionXnode in pParent.SelectNodes(NodeMainName))
			{
				try
				{
					var permitRestriction = new PermitRestriction();
					// names is a comma-separated list. Only its ends are trimmed and blank entries
					// are dropped, so " a,,b " yields a and b.
					XmlPermitsSerializer.DecodePermits(permitRestrictionXnode.Attributes[AttributeNames].Value, permitRestriction.Names);
					permitRestriction.Hours = XmlHoursSerializer.Load(permitRestrictionXnode);
					permitRestriction.Days = XmlDaysSerializer.Load(permitRestrictionXnode);
					permitRestriction.YearValidityRange = XmlYearValidityRangeSerializer.Load(permitRestrictionXnode);
					pZone.PermitRestrictions.Add(permitRestriction);
				}
				catch (Exception inner)
				{
					string message = "Error parsing node '" + permitRestrictionXnode.OuterXml + "' for permit restriction zone '" + pZone.Name + "': \"" + inner.Message + "\"";
					throw new Exception(message, inner);
				}
			}

			// Zero means no loader set a colour. XmlZonesSerializer runs the ordered and long-term
			// overtime loaders first, so any colour they set survives here. The default FF006400
			// parses to the int -16751616.
			if (pZone.ColorArgb == 0)
			{
				pZone.ColorArgb = int.Parse(DefaultColor, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture);
			}
		}
	}
}
