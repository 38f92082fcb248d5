using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Lantedor.Serialization;

namespace Lantedor.LicensePlateManagement.Common.Xml
{
    /// <summary>
    /// What the server tells of one plate list file: its rule, the hash of its content, how many
    /// packets it is sent in and whether it may be downloaded now.
    /// </summary>
    [Serializable]
    public class LprFileInfoXml
    {
        public Guid RuleGuid { get; set; }

        public string Hash { get; set; }

        public int TotalNumberOfPacket { get; set; }

        /// <summary>
        /// When the source of the list was last modified, as the server writes it.
        /// </summary>
        public string SourceLastModified { get; set; }

        public bool DownloadComplete { get; set; }

        public bool ExpediteDownload { get; set; }

        public bool IsUpdateAllowed { get; set; }
    }

    /// <summary>
    /// The file infos of every plate list of one kind, as the server sends them.
    /// </summary>
    [Serializable]
    public class LprFileInfoCollectionXml : List<LprFileInfoXml>
    {
        public static LprFileInfoCollectionXml Deserialize(string xml)
        {
            return SerializationHelper.Deserialize<LprFileInfoCollectionXml>(xml);
        }
    }
}
