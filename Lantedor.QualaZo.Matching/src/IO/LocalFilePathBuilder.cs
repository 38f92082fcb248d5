using System;
using System.IO;
using System.Linq;
using Lantedor.QualaZo.Common.Reflection;
using Lantedor.QualaZo.Matching.Entities;
using Lantedor.QualaZo.Matching.Enumerations;

namespace Lantedor.QualaZo.Matching.IO
{
    /// <summary>
    /// Where the plate-list files live. Each list version is stored in its type folder as
    /// "&lt;id&gt;_&lt;hash&gt;.txt" (data) and "&lt;id&gt;_&lt;hash&gt;.xml" (schema), the id written as 32 hex
    /// digits; downloads are assembled from packets in the Transfer folder.
    /// </summary>
    public static class LocalFilePathBuilder
    {
        private const string HotlistFolder = "Hotlists";
        private const string PermitFolder = "Permits";
        private const string TransferFolder = "Transfer";
        private const string TextExtension = ".txt";
        private const string SchemaExtension = ".xml";
        private const string MatcherDataExtension = ".dat";
        private const string DeltaExtension = ".delta";
        private const string PacketExtension = ".part";

        private static string s_localDirectory;

        /// <summary>
        /// The root folder of the plate lists, by default "PlateLists" beside the executable.
        /// </summary>
        public static string LocalDirectory
        {
            get { return s_localDirectory ?? (s_localDirectory = Path.Combine(AssemblyUtil.ExecutableDirectoryPath, "PlateLists")); }
            set { s_localDirectory = value; }
        }

        public static string HotlistFilesPath
        {
            get { return Path.Combine(LocalDirectory, HotlistFolder); }
        }

        public static string PermitFilesPath
        {
            get { return Path.Combine(LocalDirectory, PermitFolder); }
        }

        private static string TransferPath
        {
            get { return Path.Combine(LocalDirectory, TransferFolder); }
        }

        public static string GetPlateListTypeFolder(PlateListType plateListType)
        {
            switch (plateListType)
            {
                case PlateListType.HotList:
                    return HotlistFolder;
                case PlateListType.PermitList:
                    return PermitFolder;
                default:
                    return plateListType.ToString();
            }
        }

        public static string BuildPlateListTextFilePath(PlateListVersion version)
        {
            return BuildPlateListTextFilePath(version, Hash(version));
        }

        public static string BuildPlateListTextFilePath(PlateListVersion version, string hash)
        {
            return Path.Combine(TypeFolder(version), BaseName(version, hash) + TextExtension);
        }

        public static string BuildPlateListSchemaFilePath(PlateListVersion version)
        {
            return Path.Combine(TypeFolder(version), BaseName(version, Hash(version)) + SchemaExtension);
        }

        public static string BuildMatcherDataFilePath(PlateListVersion version)
        {
            return Path.Combine(TypeFolder(version), BaseName(version, Hash(version)) + MatcherDataExtension);
        }

        public static string BuildDeltaPlateListFilePath(PlateListVersion version)
        {
            return Path.Combine(TransferPath, BaseName(version, Hash(version)) + DeltaExtension);
        }

        /// <summary>Packet files are numbered on five digits so that sorting their names keeps their order.</summary>
        public static string BuildTextFileTransferPath(PlateListVersion version, int packetNumber)
        {
            return Path.Combine(TransferPath, string.Format("{0}_{1:D5}{2}", BaseName(version, Hash(version)), packetNumber, PacketExtension));
        }

        public static string BuildSchemaFileTransferPath(PlateListVersion version)
        {
            return Path.Combine(TransferPath, BaseName(version, Hash(version)) + SchemaExtension);
        }

        public static string BuildDeltaFilePacketInTransferPath(PlateListVersion version, int packetId)
        {
            return Path.Combine(TransferPath, string.Format("{0}_{1:D5}{2}{3}", BaseName(version, Hash(version)), packetId, DeltaExtension, PacketExtension));
        }

        /// <summary>A search pattern for every file of this list with the given extension, whatever its hash.</summary>
        public static string BuildSearchForTextFileByPlateListId(PlateListVersion version, string extension)
        {
            return Path.Combine(TypeFolder(version), version.Id.ToString("N") + "_*." + extension.TrimStart('.'));
        }

        public static string[] FindFilePacketsByPlateListId(PlateListVersion version)
        {
            return FindInTransfer(version, "*" + PacketExtension).Where(f => !f.EndsWith(DeltaExtension + PacketExtension, StringComparison.OrdinalIgnoreCase)).ToArray();
        }

        public static string[] FindDeltaFilePacketsByPlateListId(PlateListVersion version)
        {
            return FindInTransfer(version, "*" + DeltaExtension + PacketExtension);
        }

        /// <summary>The hash part of "&lt;id&gt;_&lt;hash&gt;[...]" (a path or a file name), or an empty string.</summary>
        public static string ExtractFileHashFromFilePath(string filePath)
        {
            var parts = Path.GetFileName(filePath).Split('.')[0].Split('_');
            return parts.Length > 1 ? parts[1] : string.Empty;
        }

        /// <summary>The id part of "&lt;id&gt;_&lt;hash&gt;".</summary>
        public static string ExtractPlateListIdFromFilePath(string filePath)
        {
            return Path.GetFileName(filePath).Split('.')[0].Split('_')[0];
        }

        /// <summary>Deletes every file of this list: data, schema, matcher data and transfers.</summary>
        public static void DeleteFiles(PlateListVersion version)
        {
            DeleteMatching(TypeFolder(version), version.Id.ToString("N") + "_*", null);
            DeleteMatching(TransferPath, version.Id.ToString("N") + "_*", null);
        }

        /// <summary>Deletes the files of this list whose hash is not the version's own.</summary>
        public static void DeleteOutdatedFiles(PlateListVersion version)
        {
            DeleteMatching(TypeFolder(version), version.Id.ToString("N") + "_*", Hash(version));
        }

        private static void DeleteMatching(string folder, string pattern, string keptHash)
        {
            if (!Directory.Exists(folder))
            {
                return;
            }

            foreach (var file in Directory.GetFiles(folder, pattern))
            {
                if (keptHash == null || ExtractFileHashFromFilePath(file) != keptHash)
                {
                    File.Delete(file);
                }
            }
        }

        private static string[] FindInTransfer(PlateListVersion version, string suffixPattern)
        {
            if (!Directory.Exists(TransferPath))
            {
                return new string[0];
            }

            return Directory.GetFiles(TransferPath, version.Id.ToString("N") + "_" + suffixPattern).OrderBy(f => f).ToArray();
        }

        private static string TypeFolder(PlateListVersion version)
        {
            return Path.Combine(LocalDirectory, GetPlateListTypeFolder(version.PlateListType));
        }

        private static string BaseName(PlateListVersion version, string hash)
        {
            return version.Id.ToString("N") + "_" + hash;
        }

        private static string Hash(PlateListVersion version)
        {
            return version.HasLprFileInfo && !string.IsNullOrEmpty(version.FileInfo.Hash) ? version.FileInfo.Hash : "0";
        }
    }
}
