/*
 * Builds plate list version descriptors from list files already on disk, one for each .txt file in
 * a per-type folder under the working folder. FindLocalPlateListsVersions chooses the hotlist
 * and/or permit list folders from the matching options. FindLocalPlateListVersions then scans each
 * folder, taking the list id and hash from file names and the modification time from the paired
 * .xml file.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Lantedor.QualaZo.Matching.Entities;
using Lantedor.QualaZo.Matching.Enumerations;
using Lantedor.QualaZo.Matching.IO;
using Lantedor.LicensePlateManagement.Common.Xml;

namespace Lantedor.QualaZo.Matching.Services
{
    public sealed class LocalPlateListFinder
    {
        private readonly string m_workingFolder;

        public LocalPlateListFinder(string workingFolder)
        {
            m_workingFolder = workingFolder;
        }

        public IEnumerable<PlateListVersion> FindLocalPlateListsVersions(MatchingOptions matchingOptions)
        {
            List<PlateListVersion> localPlateListsVersions = new List<PlateListVersion>();

            if (matchingOptions.UseHotlist)
                localPlateListsVersions.AddRange(FindLocalPlateListVersions(PlateListType.HotList));
            // The permit list folder is scanned once, even when both permit options are set.
            if (matchingOptions.UsePermits || matchingOptions.UsePermitRestrictions)
                localPlateListsVersions.AddRange(FindLocalPlateListVersions(PlateListType.PermitList));
            return localPlateListsVersions;
        }

        private IEnumerable<PlateListVersion> FindLocalPlateListVersions(PlateListType plateListType)
        {
            List<PlateListVersion> localPlateListsVersions = new List<PlateListVersion>();

            string folder = Path.Combine(m_workingFolder, LocalFilePathBuilder.GetPlateListTypeFolder(plateListType));
            // A missing folder gives an empty result instead of an exception.
            if (!Directory.Exists(folder))
                return localPlateListsVersions;

            string[] plateListFiles = Directory.GetFiles(folder, "*.txt");
            foreach (var plateListFile in plateListFiles)
            {
                string metadataFile = Path.Combine(folder, Path.GetFileNameWithoutExtension(plateListFile) + ".xml");
                // new Guid throws if the id taken from the file name is not a GUID, which ends the
                // whole search.
                string plateListId = LocalFilePathBuilder.ExtractPlateListIdFromFilePath(Path.GetFileNameWithoutExtension(metadataFile));
                string hash = LocalFilePathBuilder.ExtractFileHashFromFilePath(metadataFile);
                // The descriptor describes a file that is already present, so it is marked as
                // fully downloaded and updatable, with zero packets.
                PlateListVersion plateListVersion = new PlateListVersion(plateListType, new Guid(plateListId))
                {
                    FileInfo = new LprFileInfoXml
                    {
                        DownloadComplete = true,
                        ExpediteDownload = false,
                        Hash = hash,
                        IsUpdateAllowed = true,
                        RuleGuid = new Guid(plateListId),
                        SourceLastModified = new FileInfo(metadataFile).LastWriteTimeUtc.ToString(CultureInfo.InvariantCulture),
                        TotalNumberOfPacket = 0
                    }
                };
                localPlateListsVersions.Add(plateListVersion);
            }

            return localPlateListsVersions;
        }
    }
}
