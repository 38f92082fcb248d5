/*
 * Reads and writes an Hours range as the optional "hours" attribute, in the fixed text form
 * HH:MM-HH:MM. In both directions Hours.Empty stands for an absent attribute.
 */
using Lantedor.QualaZo.Common.Entities;
using System;
using System.Globalization;
using System.Xml;
namespace Lantedor.QualaZo.Matching.Xml
{
	internal static class XmlHoursSerializer
	{
		private const string AttributeName = "hours";

		internal static Hours Load(XmlNode pNode)
		{
			if (pNode.Attributes[AttributeName] == null)
			{
				return Hours.Empty;
			}

			return Decode(pNode.Attributes[AttributeName].Value);
		}

		internal static void Save(XmlElement pElement, Hours pHours)
		{
			// An empty range writes nothing, so Load maps the missing attribute back to
			// Hours.Empty.
			if (Hours.Empty != pHours)
			{
				pElement.SetAttribute(AttributeName, Encode(pHours));
			}
		}

		/// <summary>
		/// 08:00-12:00
		/// </summary>
		private static Hours Decode(string pRawData)
		{
			// Fixed offsets: "08:00-12:00" gives start 8:00 and stop 12:00. The separators at
			// positions 2, 5 and 8 are not checked.
			int startHours = int.Parse(pRawData.Substring(0, 2), CultureInfo.InvariantCulture);
			int startMinutes = int.Parse(pRawData.Substring(3, 2), CultureInfo.InvariantCulture);
			int stopHours = int.Parse(pRawData.Substring(6, 2), CultureInfo.InvariantCulture);
			int stopMinutes = int.Parse(pRawData.Substring(9, 2), CultureInfo.InvariantCulture);
			return new Hours(new TimeSpan(startHours, startMinutes, 0), new TimeSpan(stopHours, stopMinutes, 0));
		}

		private static string Encode(Hours pHours)
		{
			// The 00 format pads each part to two digits, matching the offsets Decode reads.
			return string.Format(CultureInfo.InvariantCulture, "{0:00}:{1:00}-{2:00}:{3:00}",
			                     pHours.Start.Hours, pHours.Start.Minutes,
			                     pHours.Stop.Hours, pHours.Stop.Minutes);
		}
	}
}
