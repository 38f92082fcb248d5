namespace Lantedor.QualaZo.Matching.Net
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Text;

    using Lantedor.QualaZo.Common.Entities;
    using Lantedor.QualaZo.Common.Services.GeneratedProxy;
    using Lantedor.QualaZo.Matching.Entities;
    using Lantedor.QualaZo.Matching.IO;
    using Lantedor.IO;
    using Lantedor.LicensePlateManagement.Common.Xml;

    using PlateListTypeBase = Lantedor.QualaZo.Matching.Enumerations.PlateListType;

    /// <summary>
    /// Download a delta from Lantedor Server.
    /// </summary>
    internal sealed class PlateListDeltaDownloader
    {
        #region Fields

        private readonly UpdateContext m_updateContext;

        #endregion Fields

        #region Properties

        private PlateListSchema LatestSchema
        {
            get { return this.m_updateContext.LatestSchema; }
        }

        private PlateListVersion LatestVersion
        {
            get { return this.m_updateContext.LatestVersion; }
        }

        private PlateList PlateList
        {
            get { return this.m_updateContext.CurrentPlateList; }
        }

        /// <summary>
        /// The version of the list currently held, as opposed to LatestVersion, the target of the
        /// delta.
        /// </summary>
        private PlateListVersion PreviousVersion
        {
            get { return this.m_updateContext.CurrentPlateList.Version; }
        }

        #endregion Properties

        #region Ctors

        /// <summary>
        /// Initializes a new instance of the PlateListDeltaDownloader class
        /// </summary>
        /// <param name="updateContext">Plate list updating context</param>
        public PlateListDeltaDownloader(UpdateContext updateContext)
        {
            // updateContext must be non-null and carry a DataProvider. Every download below goes
            // through that provider.
            if (updateContext.DataProvider == null)
            {
                throw new ArgumentNullException("updateContext", "The DataProvider has not been set.");
            }

            this.m_updateContext = updateContext;
        }

        #endregion Ctors

        #region Methods

        /// <summary>
        /// Download delta from Security Center
        /// </summary>
        /// <param name="latestSchema">Latest schema</param>
        /// <param name="outdatedHash">Outdated hash</param>
        /// <returns>The result of the delta download.</returns>
        public DownloadDeltaResult DownloadDelta(PlateListSchema latestSchema, string outdatedHash)
        {
            // Default result: Succeeded stays false. This value is returned both when no delta is
            // available and on any error.
            var result = default(DownloadDeltaResult);
            try
            {
                // First get the informations about the first delta file we'll need.
                var firstDeltaFileInfo = this.GetLatestDeltaInfo(outdatedHash);

                // Null covers both "no newer delta" and delta info that cannot be read. Either way
                // the caller gets Succeeded false.
                if (firstDeltaFileInfo == null)
                {
                    // an error happened, might be because no update are needed. We stop the loop.
                    return result;
                }

                // Track the packet from which we start downloading
                var startCatchupAtPacket = this.FindFirstPacketToDownload(firstDeltaFileInfo);

                // Download delta plate list from the available packet
                this.DownloadDeltaPlateList(firstDeltaFileInfo, startCatchupAtPacket);

                // Merge these packets
                this.MergePackets(firstDeltaFileInfo);

                // Merge these new packets in the existing plate list file
                result.DeltaCounters = this.MergePlateListFiles(latestSchema, this.LatestVersion.FileInfo.Hash);

                result.Succeeded = true;
            }
            catch (Exception ex)
            {
                Common.Diagnostics.Logger.Matching.TraceEvent(TraceEventType.Error, 0, "[{0} {1}] - Error while getting delta information: {2}", this.LatestVersion.PlateListType, latestSchema.Name, ex.Message);
            }

            return result;
        }

        /// <summary>
        /// Download the delta plate list.
        /// </summary>
        private void DownloadDeltaPlateList(LprFileInfoXml fileInfo, int startAtPacket)
        {
            Common.Diagnostics.Logger.Matching.TraceEvent(TraceEventType.Verbose, 0, string.Format("[{0} {1}] - Downloading delta from packet #{2} (out of {3}).", this.LatestVersion.PlateListType, this.LatestSchema.Name, startAtPacket, fileInfo.TotalNumberOfPacket));

            // Packet ids are 1-based and the upper bound is inclusive. For example, with 5 packets
            // and 2 already on disk, packets 3, 4 and 5 are fetched.
            for (var packetId = startAtPacket; packetId <= fileInfo.TotalNumberOfPacket; packetId++)
            {
                var packet = this.m_updateContext.DataProvider.GetSpecificDeltaPacket(this.LatestVersion.PlateListType == PlateListTypeBase.HotList, this.LatestVersion.Id, packetId, fileInfo.Hash, fileInfo.TotalNumberOfPacket);

                // Throwing stops the loop. Packets already written stay on disk and are picked up
                // by FindFirstPacketToDownload on the next attempt.
                if (packet == null)
                {
                    throw new ApplicationException(string.Format("[{0} {1}] - Unable to get delta packet #{2} from Security Center.", this.LatestVersion.PlateListType, this.LatestVersion.Id, packetId));
                }

                var fileName = LocalFilePathBuilder.BuildDeltaFilePacketInTransferPath(this.LatestVersion, packetId);
                using (var fileStream = new FileStream(fileName, FileMode.OpenOrCreate, FileAccess.Write))
                {
                    fileStream.Write(packet, 0, packet.Length);
                }
            }
        }

        /// <summary>
        /// Enumerate local delta files to see which packets are already available locally.
        /// If no local packet matches the delta, we remove all temps files and download the full delta again.
        /// </summary>
        /// <param name="fileInfo">Delta info.</param>
        /// <returns></returns>
        private int FindFirstPacketToDownload(LprFileInfoXml fileInfo)
        {
            // Enumerate
            var filesPacket = LocalFilePathBuilder.FindDeltaFilePacketsByPlateListId(this.LatestVersion);
            // Only packet files whose name starts with the version id in "N" format (32 hex
            // digits, no hyphens), then "_", then this delta's hash belong to this delta. Other
            // files come from a different delta.
            var validPackets = filesPacket.Where(file => Path.GetFileName(file).StartsWith(this.LatestVersion.Id.ToString("N") + "_" + fileInfo.Hash)).OrderBy(file => file).ToArray();

            // No matching packet means every file for this version is stale. All of them are
            // removed and the download restarts at packet 1.
            if (validPackets.Length == 0)
            {
                // Cleanup temporary packets
                foreach (var file in filesPacket)
                {
                    File.Delete(file);
                }

                // unable to find any valid packet
                return 1;
            }
            else
            {
                // Resumes at the lowest packet missing on disk, so a gap left by a failed merge is
                // downloaded again.
                var firstMissingPacket = 1;
                while (firstMissingPacket <= fileInfo.TotalNumberOfPacket && File.Exists(LocalFilePathBuilder.BuildDeltaFilePacketInTransferPath(this.LatestVersion, firstMissingPacket)))
                {
                    firstMissingPacket++;
                }
                return firstMissingPacket;
            }
        }

        /// <summary>
        /// Get the latest delta info (to know which packets we'll need).
        /// </summary>
        /// <param name="outdatedHash">Hash of the plate list.</param>
        /// <returns></returns>
        private LprFileInfoXml GetLatestDeltaInfo(string outdatedHash)
        {
            var buffer = m_updateContext.DataProvider.GetNbDeltaPacket(this.LatestVersion.Id, outdatedHash, this.LatestSchema.TextParser, this.PlateList.UnitId);

            if (buffer == null || !buffer.Any())
            {
                Common.Diagnostics.Logger.Matching.TraceEvent(TraceEventType.Warning, 0, "[{0} {1}] - Cannot download plate list delta file with hash '{2}' (maybe there is no newer update available or this hash has been groomed?).", this.LatestVersion.PlateListType, this.LatestSchema.Name, outdatedHash);
                return null;
            }

            var xmlString = Encoding.UTF8.GetString(buffer);
            var infos = LprFileInfoCollectionXml.Deserialize(xmlString);

            // Exactly one entry is expected. An empty or multi-entry collection is treated as
            // unusable.
            if (infos == null || infos.Count != 1)
            {
                Common.Diagnostics.Logger.Matching.TraceEvent(TraceEventType.Error, 0, "[{0} {1}] - Cannot deserialize plate list delta file with hash '{2}'.", this.LatestVersion.PlateListType, this.LatestSchema.Name, outdatedHash);
                return null;
            }

            return infos[0];
        }

        /// <summary>
        /// Merge the packets into a single file.
        /// </summary>
        /// <param name="deltaFileInfo">Delta info.</param>
        private void MergePackets(LprFileInfoXml deltaFileInfo)
        {
            Common.Diagnostics.Logger.Matching.TraceEvent(TraceEventType.Verbose, 0, "[{0} {1}] - Packets of delta file have been downloaded.", this.LatestVersion.PlateListType, this.LatestSchema.Name);
            var atLeastOnePacketNotFound = false;

            var filePath = LocalFilePathBuilder.BuildDeltaPlateListFilePath(this.LatestVersion);

            using (var deltaStream = new FileStream(filePath, FileMode.Create, FileAccess.Write))
            {
                // Packets are appended in id order 1..N, so the delta file is the packets' bytes
                // joined in sequence.
                for (var packetId = 1; packetId <= deltaFileInfo.TotalNumberOfPacket; packetId++)
                {
                    var deltaPacket = LocalFilePathBuilder.BuildDeltaFilePacketInTransferPath(this.LatestVersion, packetId);

                    if (System.IO.File.Exists(deltaPacket))
                    {
                        // Read the content of local delta file.
                        using (var stream = File.OpenRead(deltaPacket))
                        {
                            var fileContent = new byte[stream.Length];
                            stream.Read(fileContent, 0, fileContent.Length);
                            deltaStream.Write(fileContent, 0, fileContent.Length);
                        }

                        // Each packet is deleted once it is copied. A later gap leaves behind only
                        // packets that were not yet read.
                        System.IO.File.Delete(deltaPacket);
                    }
                    else
                    {
                        // On a gap, every packet file for this version is deleted and the loop
                        // stops. The partial delta file is removed once the stream is closed.
                        atLeastOnePacketNotFound = true;

                        // Cleanup temporary packets
                        var filesPacket = LocalFilePathBuilder.FindDeltaFilePacketsByPlateListId(this.LatestVersion);
                        for (int i = 0; i < filesPacket.Count(); i++)
                        {
                            System.IO.File.Delete(filesPacket[i]);
                        }

                        Common.Diagnostics.Logger.Matching.TraceEvent(TraceEventType.Error, 0, string.Format("The following file {0} is missing. It wasn't downloaded properly from Data Provider.", deltaPacket));
                        break;
                    }
                }
            }

            // Deletion has to come after the using block, because the file is still open inside
            // it.
            if (atLeastOnePacketNotFound)
            {
                File.Delete(filePath);
            }
            else
            {
                Common.Diagnostics.Logger.Matching.TraceEvent(TraceEventType.Verbose, 0, "[{0} {1}] - Delta File '{2}' have been made available.", this.LatestVersion.PlateListType, this.LatestSchema.Name, Path.GetFileName(filePath));
            }
        }

        /// <summary>
        /// Merge existing plate list file with the information from delta file into a new file.
        /// </summary>
        private DeltaCounters MergePlateListFiles(PlateListSchema latestSchema, string newHash)
        {
            Common.Diagnostics.Logger.Matching.TraceEvent(TraceEventType.Verbose, 0, "[{0}] - Merging delta information for hash {1}", this.PlateList.Signature, newHash);

            // Get existing file path.
            var existingFilePath = LocalFilePathBuilder.BuildPlateListTextFilePath(this.PreviousVersion);

            // Get corresponding schema path.
            var existingFileSchemaPath = LocalFilePathBuilder.BuildPlateListSchemaFilePath(this.PreviousVersion);

            // Get delta file path
            var deltaFilePath = LocalFilePathBuilder.BuildDeltaPlateListFilePath(this.LatestVersion);

            Common.Diagnostics.Logger.Matching.TraceEvent(TraceEventType.Verbose, 0, "[{0}] - Merging {1} and {2}.", this.PlateList.Signature, existingFilePath, deltaFilePath);

            DeltaCounters deltaCounters;

            // Here we need the current schema to encode the delta file.
            var generatedFilePath = PlateListDeltaMerger.Merge(PlateList.Identity, latestSchema, existingFilePath, deltaFilePath, out deltaCounters);

            var newFilePath = LocalFilePathBuilder.BuildPlateListTextFilePath(LatestVersion, newHash);

            // Copy the generated file to the path of the new version.
            FileManager.Copy(generatedFilePath, newFilePath, true);

            Common.Diagnostics.Logger.Matching.TraceEvent(TraceEventType.Verbose, 0, "[{0}] - Deleting temporary delta files.", this.PlateList.Signature);

            // Delete generated file.
            File.Delete(generatedFilePath);

            // Delete delta file.
            File.Delete(deltaFilePath);

            // We might have multiple schema (encoding/decoding) or schema that evolved,
            // therefore the old file cannot be used anymore.
            Common.Diagnostics.Logger.Matching.TraceEvent(TraceEventType.Verbose, 0, "[{0}] - Cleaning up old revision files.", this.PlateList.Signature);
            // The old revision files are removed only after the new version's file is in place. An
            // exception before this point leaves the previous version's files on disk.
            File.Delete(existingFilePath);
            File.Delete(existingFilePath + ".dec");
            File.Delete(existingFileSchemaPath);

            // Cleanup cache data & reload it with the new file.
            MatcherData.Clear(existingFilePath);

            return deltaCounters;
        }

        #endregion Methods
    }
}
