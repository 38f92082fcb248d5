/*
 * Loads a zone's orderedOvertime child: first an optional hex colour on the container, then one
 * Overtime per overtime entry. The entries are appended to the zone's OrderedOvertimes in document
 * order.
 */
using System;
using System.Globalization;
using System.Xml;

using Lantedor.QualaZo.Common.Entities;
using Lantedor.LicensePlateManagement.Common.Enumerations;

namespace Lantedor.QualaZo.Matching.Xml
{
	/// <summary>
	/// Specialized serializer for overtime definition.
	/// </summary>
	internal static class XmlOrderedOvertimesSerializer
	{
		private const string AttributeCarPosition = "carPosition";
		private const string AttributeColor = "color";
		private const string AttributeEnforcementZone = "enforcementZone";
		private const string AttributeGracePeriod = "gracePeriod";
		private const string AttributeTimeLimit = "timeLimit";
		private const string AttributeTimeLimitFormat = "timeLimitFormat";
		private const string EntryNodeName = "overtime";
		private const string MainNodeName = "orderedOvertime";

		internal static void Load(XmlNode pParent, Zone pZone)
		{
			XmlNode orderedOvertimeNode = pParent.SelectSingleNode(MainNodeName);

			if (orderedOvertimeNode == null)
				return;

			if (orderedOvertimeNode.Attributes != null)
			{
				XmlAttribute colorAttribute = orderedOvertimeNode.Attributes[AttributeColor];
				if (colorAttribute != null && colorAttribute.Value != null)
				{
					pZone.ColorArgb = int.Parse(colorAttribute.Value, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture);
				}
			}

			// Selecting by the bare name matches only the direct overtime children of the
			// container.
			foreach (XmlNode overtimeNode in orderedOvertimeNode.SelectNodes(EntryNodeName))
			{
				var overtime = new Overtime();

				// When timeLimitFormat is present, timeLimit is parsed with that custom TimeSpan
				// format; the null provider means the current culture. Otherwise timeLimit is a
				// whole number of minutes, so "90" becomes 1 hour 30 minutes.
				if (overtimeNode.Attributes[AttributeTimeLimitFormat] != null)
				{
					overtime.TimeLimit = TimeSpan.ParseExact(overtimeNode.Attributes[AttributeTimeLimit].Value,
															overtimeNode.Attributes[AttributeTimeLimitFormat].Value,
															null);
				}
				else
				{
					//Default old format
					overtime.TimeLimit = TimeSpan.FromMinutes(int.Parse(overtimeNode.Attributes[AttributeTimeLimit].Value, CultureInfo.InvariantCulture));
				}

                // enforcementZone is required. Enum.Parse accepts either a member name or its
                // numeric value, and is case-sensitive. The same applies to the optional
                // carPosition below.
                overtime.EnforcementZone = (EnforcementType)Enum.Parse(typeof(EnforcementType), overtimeNode.Attributes[AttributeEnforcementZone].Value);

			    if (overtimeNode.Attributes[AttributeCarPosition] != null)
			    {                         
                    overtime.CarPosition = (CarPosition)Enum.Parse(typeof(CarPosition), overtimeNode.Attributes[AttributeCarPosition].Value);
			    }

			    // gracePeriod is optional whole minutes; when it is absent, it is left unset here.
			    if (overtimeNode.Attributes[AttributeGracePeriod] != null)
				{
                    overtime.GracePeriod = TimeSpan.FromMinutes(int.Parse(overtimeNode.Attributes[AttributeGracePeriod].Value, CultureInfo.InvariantCulture));
				}

				// Hours is Hours.Empty when the overtime element has no hours attribute.
				overtime.Hours = XmlHoursSerializer.Load(overtimeNode);
				overtime.Days = XmlDaysSerializer.Load(overtimeNode);

				pZone.OrderedOvertimes.Add(overtime);
			}
        }
	}
}
