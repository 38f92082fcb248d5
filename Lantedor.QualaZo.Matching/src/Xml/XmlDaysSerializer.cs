/*
 * Reads and writes a DaysType value as its enum name in a node's days attribute, treating a
 * missing attribute as DaysType.Always.
 */
using System;
using System.Xml;
using Lantedor.LicensePlateManagement.Common.Enumerations;

namespace Lantedor.QualaZo.Matching.Xml
{
    internal static class XmlDaysSerializer
    {
        private const string AttributeName = "days";

        internal static DaysType Load(XmlNode pNode)
        {
            if (pNode.Attributes[AttributeName] == null)
                return DaysType.Always;

            return Decode(pNode.Attributes[AttributeName].Value);
        }

        internal static void Save(XmlElement pElement, DaysType pDays)
        {
            // Always is written as no attribute, which Load maps back to Always, so the value
            // round-trips.
            if (DaysType.Always != pDays)
                pElement.SetAttribute(AttributeName, Encode(pDays));
        }

        private static DaysType Decode(string pRawData)
        {
            // Enum.Parse is case-sensitive here and throws ArgumentException for a name that is
            // not a DaysType member.
            return (DaysType)Enum.Parse(typeof(DaysType), pRawData);
        }

        private static string Encode(DaysType pDays)
        {
            return pDays.ToString();
        }
    }
}
