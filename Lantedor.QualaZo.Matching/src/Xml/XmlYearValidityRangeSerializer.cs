/*
 * Reads and writes a YearValidityRange as the optional validityRange attribute, in the fixed form
 * DD.MM-DD.MM. YearValidityRange.Empty means the attribute is absent.
 */
using System.Globalization;
using System.Xml;
using Lantedor.LicensePlateManagement.Common.Enumerations;
using Lantedor.QualaZo.Common.Entities;

namespace Lantedor.QualaZo.Matching.Xml
{
	/// <summary>
	/// Specialized serializer for year validity range definition.
	/// </summary>
	internal static class XmlYearValidityRangeSerializer
	{
		private const string AttributeName = "validityRange";

		internal static YearValidityRange Load(XmlNode pNode)
		{
			if (pNode.Attributes[AttributeName] == null)
			{
				return YearValidityRange.Empty;
			}

			return Decode(pNode.Attributes[AttributeName].Value);
		}

		internal static void Save(XmlElement pElement, YearValidityRange pRange)
		{
			// Empty is not written, so Load restores it from the missing attribute.
			if (YearValidityRange.Empty != pRange)
			{
				pElement.SetAttribute(AttributeName, Encode(pRange));
			}
		}

		/// <summary>
		/// 05.02-12.05
		/// </summary>
		private static YearValidityRange Decode(string pRawData)
		{
			// The day comes before the month in the text: "05.02-12.05" gives start day 5, month 2
			// and stop day 12, month 5.
			int startDay = int.Parse(pRawData.Substring(0, 2), CultureInfo.InvariantCulture);
			int startMonth = int.Parse(pRawData.Substring(3, 2), CultureInfo.InvariantCulture);
			int stopDay = int.Parse(pRawData.Substring(6, 2), CultureInfo.InvariantCulture);
			int stopMonth = int.Parse(pRawData.Substring(9, 2), CultureInfo.InvariantCulture);

			// The constructor takes the month before the day, hence the swapped argument order.
			return new YearValidityRange(startMonth, startDay, stopMonth, stopDay);
		}

		private static string Encode(YearValidityRange pRange)
		{
			// Written in the same day.month order that Decode reads.
			return string.Format(CultureInfo.InvariantCulture, "{0:00}.{1:00}-{2:00}.{3:00}",
			                     pRange.FirstDay, pRange.FirstMonth,
			                     pRange.LastDay, pRange.LastMonth);
		}
	}
}
