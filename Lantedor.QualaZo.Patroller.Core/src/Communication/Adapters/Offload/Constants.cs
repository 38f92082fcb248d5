/*
 * Holds shared names for offload output: XML element and attribute names, file and folder names,
 * image prefixes, date formats, and helpers for the namespace and image file names. Everything is
 * constant or built fresh on each call.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace Lantedor.QualaZo.Patroller.Core.Communication.Adapters.Offload
{
    internal static class Constants
    {
        #region Fields
        public const string ActivitiesTag = "Activities";
        public const string ActivityElementName = "Activity";
        /// <summary>
        /// Bound to the QualaZoPrefix201403 prefix by GetXmlNamespaceManager.
        /// </summary>
        public const string QualaZoNamespace = "http://www.lantedor.com/QualaZo/2014/03";
        public const string QualaZoPrefix201403 = "av1";
        public const string BlankImage = "blank.png";
        public const string ContextImagePrefix = "Context";
        public const string HitElementName = "Hit";
        public const string HitsTag = "Hits";
        public const string ImagesFolderName = "Images";
        public const string LoginActivity = "Login";
        public const string LogoutActivity = "Logout";
        public const string LprImagePrefix = "Lpr";
        public const string OffloadFileName = "Offload.xml";
        /// <summary>
        /// Uses hyphens in the time part because Windows folder names cannot contain colons.
        /// </summary>
        public const string OffloadFolderNameFormat = "dd MMM yyyy HH-mm-ss-fff";
        public const string OffloadTag = "Offload";
        public const string OffloadTimestampAttributeName = "Timestamp";
        public const string OffloadTransform = "Offload.xslt";
        public const string PatrollerNameAttributeName = "PatrollerName";
        public const string PositionElementName = "Position";
        public const string PositionsTag = "Positions";
        public const string ReadElementName = "Read";
        public const string AnalyticsElementName = "Analytics";
        public const string AttributesElementName = "Attributes";
        public const string ReadsTag = "Reads";
        public const string Stylesheet = "style.css";
        public const string TimestampFormat = "yyyy/MM/dd HH:mm:ss";
        public const string TimezoneAttributeName = "Timezone";
        public const string TireImagePrefix = "Tire";
        #endregion

        /// <summary>
        /// For a read ID and the type "Lpr", this gives "&lt;readId&gt;_Lpr.jpg", with the GUID in
        /// its default hyphenated form.
        /// </summary>
        public static string BuildImageFileName(Guid readId, string imageType)
        {
            return string.Format("{0}_{1}.jpg", readId, imageType);
        }

        /// <summary>
        /// Lets XPath queries use the av1 prefix to select elements in the QualaZo namespace.
        /// </summary>
        public static XmlNamespaceManager GetXmlNamespaceManager(XmlNameTable xmlNameTable)
        {
            var namespaceManager = new XmlNamespaceManager(xmlNameTable);
            namespaceManager.AddNamespace(QualaZoPrefix201403, QualaZoNamespace);
            return namespaceManager;
        }

        public static XmlSerializerNamespaces GetXmlSerializerNamespace()
        {
            var xmlSerializerNamespaces = new XmlSerializerNamespaces();
            // An empty prefix mapped to an empty namespace makes XmlSerializer leave out its
            // default xsi and xsd declarations.
            xmlSerializerNamespaces.Add(string.Empty, string.Empty);
            return xmlSerializerNamespaces;
        }
    }
}
