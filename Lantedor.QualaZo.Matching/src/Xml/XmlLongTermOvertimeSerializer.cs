/*
 * Copies a zone's optional longTermOvertime child into the zone: the day count, an optional hex
 * colour and the car position. The car position defaults to Front when absent.
 */
using System.Xml;
using Lantedor.QualaZo.Common.Entities;
using System.Globalization;
using System;
using Lantedor.LicensePlateManagement.Common.Enumerations;

namespace Lantedor.QualaZo.Matching.Xml
{
	/// <summary>
	/// Specialized serializer for long-term overtime
	/// </summary>
	internal static class XmlLongTermOvertimeSerializer
	{
		private const string AttributeCarPosition = "carPosition";
		private const string AttributeColor = "color";
		private const string AttributenNmberOfdays = "numberOfdays";
		private const string NodeMainName = "longTermOvertime";

		internal static void Load(XmlNode pParent, Zone pZone)
		{
			XmlNode longTermOvertimeNode = pParent.SelectSingleNode(NodeMainName);

			if (longTermOvertimeNode == null)
				return;

			if (longTermOvertimeNode.Attributes != null)
			{
				// numberOfdays is read without a null check, so the node must carry it; color and
				// carPosition are optional.
				String value = longTermOvertimeNode.Attributes[AttributenNmberOfdays].Value;
				pZone.LongTermOvertimeInDays = int.Parse(value, CultureInfo.InvariantCulture);

				XmlAttribute colorAttribute = longTermOvertimeNode.Attributes[AttributeColor];
				if (colorAttribute != null && colorAttribute.Value != null)
				{
					// The colour is hex ARGB text such as "FF006400". It overwrites any colour an
					// earlier loader set for this zone, such as the ordered-overtime loader that
					// XmlZonesSerializer runs first.
					pZone.ColorArgb = int.Parse(colorAttribute.Value, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture);
                }

                XmlNode optCarPos = longTermOvertimeNode.Attributes[AttributeCarPosition];
                if (optCarPos == null)
                {
                    pZone.CarPosition = CarPosition.Front;
                }
                else
                {
                    String carPositionValue = longTermOvertimeNode.Attributes[AttributeCarPosition].Value;
                    // carPosition is parsed as the enum's integer value, not its name.
                    pZone.CarPosition = (CarPosition)int.Parse(carPositionValue);
                }
			}
        }
	}
}
