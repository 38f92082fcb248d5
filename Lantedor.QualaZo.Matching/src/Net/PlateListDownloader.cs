/*
 * Downloads a plate list version from a data provider in numbered packets, then stitches them into
 * one local data file; the schema goes through the same two steps as a single packet. Each public
 * method runs its two steps with a short-circuiting &&, so merging happens only after every
 * download succeeded. Packet files are written under paths from LocalFilePathBuilder, and each is
 * deleted once it has been merged. Errors are caught, logged with the list type and name, and
 * returned as false rather than thrown.
 */
namespace Lantedor.QualaZo.Matching.Net
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;

    using Lantedor.QualaZo.Common.Diagnostics;
    using Lantedor.QualaZo.Matching.Entities;
    using Lantedor.QualaZo.Matching.Enumerations;
    using Lantedor.QualaZo.Matching.IO;
    using Lantedor.LicensePlateManagement.Common.Xml;

    /// <summary>
    /// This class is responsible for downloading the plate list.
    /// </summary>
    internal sealed class PlateListDownloader
    {
        //------------------------------------------------------------
        #region Fields

        private readonly UpdateContext m_updateContext;
        #endregion

        //------------------------------------------------------------
        #region Private properties

        private PlateListVersion LatestVersion => m_updateContext.LatestVersion;

        /// <summary>
        /// Read through the shared context on every access, like LatestVersion, so later changes to
        /// the context are seen; it is used only to name the list in log messages.
        /// </summary>
        private PlateList PlateList => m_updateContext.CurrentPlateList;
        #endregion

        //------------------------------------------------------------
        # region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="PlateListDownloader"/> class.
        /// </summary>
        /// <param name="updateContext">
        /// The update Context.
        /// </param>
        public PlateListDownloader(UpdateContext updateContext)
        {
            // Only the DataProvider is checked here, because every download step calls it.
            if (updateContext.DataProvider == null)
            {
                throw new ArgumentNullException("updateContext", "The DataProvider has not been set.");
            }
            m_updateContext = updateContext;
        }
        #endregion

        //------------------------------------------------------------
        #region Public methods
        /// <summary>
        /// Downloads the platelist data.
        /// </summary>
        /// <returns>A value indicating whether or not the platelist has been successfully downloaded.</returns>
        public bool DownloadPlateListData()
        {
            // If any packet fails, GatherPlateListData is skipped and the packets already on disk
            // stay for the next attempt.
            return DownloadCompletePlateList() && GatherPlateListData();
        }

        /// <summary>
        /// Downloads the schema of the platelist.
        /// </summary>
        /// <returns>A value indicating whether or not the schema has been successfully downloaded.</returns>
        public bool DownloadSchema()
        {
            // A failed schema download skips the merge, so no schema file is rebuilt.
            return DownloadCompletePlateListSchema() && GatherPlateListSchema();
        }

        #endregion

        //------------------------------------------------------------
        # region Private methods
        /// <summary>
        /// Creates the folder where the file will be put.
        /// </summary>
        /// <param name="filename">The filename.</param>
        private static void CreateFolder(string filename)
        {
            var folder = Path.GetDirectoryName(filename);
            // Packet and target files can sit in folders that don't exist yet; CreateDirectory
            // also creates any missing parent folders.
            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }
        }

        /// <summary>
        /// Writes the chunk into a new file stream.
        /// </summary>
        /// <param name="destFileStream">The new file stream.</param>
        /// <param name="chunkFilePath">The chunk file path.</param>
        private static void WriteChunk(Stream destFileStream, string chunkFilePath)
        {
            using (var sourceFileStream = File.OpenRead(chunkFilePath))
            {
                // The buffer is sized to the whole chunk file, so each packet is copied in one
                // read and one write.
                var buffer = new byte[sourceFileStream.Length];
                sourceFileStream.Read(buffer, 0, buffer.Length);
                destFileStream.Write(buffer, 0, buffer.Length);
            }
            // The chunk is removed only after its bytes were written, which means merged packets
            // are gone from disk once gathering succeeds.
            File.Delete(chunkFilePath);
        }

        /// <summary>
        /// Transfers the complete plate list file from SecurityCenter to Patroller.
        /// </summary>
        /// <returns>True if the transfer was successful or false otherwise.</returns>
        private bool DownloadCompletePlateList()
        {
            var filePath = string.Empty;

            try
            {
                // Packets already on disk for this version and hash are not fetched again; for
                // example, with 5 packets and files 1 and 2 present, the loop runs for 3, 4 and 5.
                var firstPacketToDownload = FindFirstPacketToDownload(m_updateContext.LatestVersion.FileInfo);
                // Packet numbers start at 1 and include TotalNumberOfPacket.
                for (var packetNumber = firstPacketToDownload; packetNumber <= LatestVersion.FileInfo.TotalNumberOfPacket; packetNumber++)
                {
                    // filePath is kept outside the loop so the catch block can log the packet
                    // being written when the error occurred.
                    filePath = LocalFilePathBuilder.BuildTextFileTransferPath(LatestVersion, packetNumber);
                    var parentFolder = Path.GetDirectoryName(filePath);
                    if (!Directory.Exists(parentFolder))
                    {
                        Directory.CreateDirectory(parentFolder);
                    }

                    Logger.Matching.TraceEvent(TraceEventType.Verbose, 0,
                        "[{0} {1}] - Downloading the packet #{2} of {3} information in file '{4}'.", LatestVersion.PlateListType,
                        TryGetPlateListName(), packetNumber,
                        LatestVersion.FileInfo.TotalNumberOfPacket, filePath);

                    // The first argument tells the provider whether this is a hotlist; the last
                    // argument is false here and true in the schema request.
                    var packetData = m_updateContext.DataProvider.GetSpecificPacket(LatestVersion.PlateListType == PlateListType.HotList, LatestVersion.Id, packetNumber, false);
                    // A null or empty packet ends the download at once, and the packets written
                    // before it stay on disk.
                    if (!IsDataValid(packetData, packetNumber))
                    {
                        return false;
                    }
                    // Each packet is written to the same path that FindFirstPacketToDownload and
                    // GatherPlateListData later test with File.Exists.
                    Lantedor.IO.FileManager.WriteAllBytesAtomically(filePath, packetData, ".new.tmp");
                }
            }
            catch (Exception e)
            {
                Logger.Matching.TraceEvent(TraceEventType.Error, 0,
                    "[{0} {1}] - Failed to download the platelist file '{2}': {3}.",
                    LatestVersion.PlateListType, TryGetPlateListName(), filePath, e);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Downloads the schema of the plate list.
        /// </summary>
        /// <returns>True if the transfer succeeds or false otherwise.</returns>
        private bool DownloadCompletePlateListSchema()
        {
            var filePath = LocalFilePathBuilder.BuildSchemaFileTransferPath(LatestVersion);
            try
            {
                // A schema transfer file already on disk counts as downloaded, so the provider is
                // not asked again until the merge step has deleted that file.
                if (File.Exists(filePath))
                {
                    return true;
                }

                CreateFolder(filePath);
                Logger.Matching.TraceEvent(TraceEventType.Verbose, 0,
                    "[{0} {1}] - Downloading the schema of file '{2}'.", LatestVersion.PlateListType,
                    TryGetPlateListName(), filePath);

                // The schema is always requested as packet 1, with the last argument set to true.
                var schemaData = m_updateContext.DataProvider.GetSpecificPacket(LatestVersion.PlateListType == PlateListType.HotList, LatestVersion.Id, 1, true);
                if (!IsDataValid(schemaData, 1))
                {
                    return false;
                }
                Lantedor.IO.FileManager.WriteAllBytesAtomically(filePath, schemaData, ".new.tmp");
                return true;
            }
            catch (Exception e)
            {
                Logger.Matching.TraceEvent(TraceEventType.Error, 0,
                    "[{0} {1}] - Failed to download the schema of file '{2}': {3}.",
                    LatestVersion.PlateListType, TryGetPlateListName(), filePath, e);
                return false;
            }
        }

        /// <summary>
        /// Finds the first packet to download based on the files already downloaded.
        /// </summary>
        /// <param name="fileInfo">The new file info.</param>
        /// <returns>
        /// The number of the packet to download first.
        /// </returns>
        private int FindFirstPacketToDownload(LprFileInfoXml fileInfo)
        {
            var chunckOfPlateListFile = LocalFilePathBuilder.FindFilePacketsByPlateListId(LatestVersion);
            // A chunk counts as current only if its file name starts with the version id in "N"
            // format (32 hex digits, no hyphens), an underscore and the hash from fileInfo;
            // sorting by name gives them a stable order.
            var existingChunckOfPlateListFile = chunckOfPlateListFile.Where(file => Path.GetFileName(file).StartsWith(LatestVersion.Id.ToString("N") + "_" + fileInfo.Hash)).OrderBy(file => file).ToArray();

            // If no file on disk matches this id and hash, every chunk found for the list is
            // deleted, so stale packets of another hash can't be merged, and the download starts
            // from packet 1.
            if (existingChunckOfPlateListFile.Length == 0)
            {
                foreach (var existingFile in chunckOfPlateListFile)
                {
                    File.Delete(existingFile);
                }
                return 1;
            }
            // Resumes at the lowest packet missing on disk, so a gap left by a failed merge is
            // downloaded again.
            var firstMissingPacket = 1;
            // The count stops at the first gap. With 4 packets and files 1, 2 and 4 present, this
            // returns 3, and packet 4 is then downloaded again.
            while (firstMissingPacket <= LatestVersion.FileInfo.TotalNumberOfPacket && File.Exists(LocalFilePathBuilder.BuildTextFileTransferPath(LatestVersion, firstMissingPacket)))
            {
                firstMissingPacket++;
            }
            // Returns TotalNumberOfPacket + 1 when all packets exist, and then the download loop
            // does not run.
            return firstMissingPacket;
        }

        /// <summary>
        /// Assembles the complete plate list from the downloaded packets.
        /// </summary>
        /// <returns>
        /// True if the process succeeded or false otherwise.
        /// </returns>
        private bool GatherPlateListData()
        {
            var filePath = LocalFilePathBuilder.BuildPlateListTextFilePath(LatestVersion);
            try
            {
                CreateFolder(filePath);
                if (File.Exists(filePath))
                {
                    // The old file is deleted first because FileMode.OpenOrCreate does not
                    // truncate, so a longer old file would leave its stale bytes after the new
                    // data.
                    File.Delete(filePath);
                }
                using (var destinationFileStream = new FileStream(filePath, FileMode.OpenOrCreate, FileAccess.Write))
                {
                    // Packets are appended in ascending order, so the merged file keeps their
                    // sequence.
                    for (var packetNumber = 1; packetNumber <= LatestVersion.FileInfo.TotalNumberOfPacket; packetNumber++)
                    {
                        Logger.Matching.TraceEvent(TraceEventType.Verbose, 0,
                            "[{0} {1}] - Merging packet #{2} of {3} information in file '{4}'.",
                            LatestVersion.PlateListType, TryGetPlateListName(), packetNumber,
                            LatestVersion.FileInfo.TotalNumberOfPacket, filePath);

                        var packetFilePath = LocalFilePathBuilder.BuildTextFileTransferPath(LatestVersion, packetNumber);
                        // A missing packet stops the merge, since the data file would otherwise
                        // have a hole.
                        if (File.Exists(packetFilePath))
                        {
                            WriteChunk(destinationFileStream, packetFilePath);
                        }
                        else
                        {
                            Logger.Matching.TraceEvent(TraceEventType.Warning, 0,
                                "[{0} {1}] - Unable to merge packet #{2} of {3} information in file '{4}': File '{5}' is missing.",
                                LatestVersion.PlateListType, TryGetPlateListName(), packetNumber,
                                LatestVersion.FileInfo.TotalNumberOfPacket, filePath, packetFilePath);
                            // By this point the destination holds only part of the list, and the
                            // packets merged before the gap have already been deleted by
                            // WriteChunk.
                            return false;
                        }
                    }
                    // Flush(true) also flushes the operating system buffers to disk before success
                    // is reported.
                    destinationFileStream.Flush(true);
                }
                return true;
            }
            catch (Exception e)
            {
                Logger.Matching.TraceEvent(TraceEventType.Error, 0,
                    "[{0} {1}] - Unable to assemble the data file: {2}.", LatestVersion.PlateListType,
                    TryGetPlateListName(), e.Message);
                return false;
            }
        }

        /// <summary>
        /// Assembles the complete platelist schema from the downloaded packets.
        /// </summary>
        /// <returns>True the schema is assembled or false otherwise.</returns>
        private bool GatherPlateListSchema()
        {
            var filePath = LocalFilePathBuilder.BuildPlateListSchemaFilePath(LatestVersion);

            // CreateFolder runs before the try block, so an error here propagates to the caller
            // instead of being logged and turned into false.
            CreateFolder(filePath);
            try
            {
                if (File.Exists(filePath))
                {
                    // Deleted for the same reason as in GatherPlateListData: OpenOrCreate does not
                    // truncate an existing file.
                    File.Delete(filePath);
                }
                using (var destinationFileStream = new FileStream(filePath, FileMode.OpenOrCreate, FileAccess.Write))
                {
                    Logger.Matching.TraceEvent(TraceEventType.Verbose, 0,
                        "[{0} {1}] - Copying schema to file '{2}'.", LatestVersion.PlateListType,
                        TryGetPlateListName(), filePath);

                    var schemaPacketFilePath = LocalFilePathBuilder.BuildSchemaFileTransferPath(LatestVersion);
                    if (File.Exists(schemaPacketFilePath))
                    {
                        WriteChunk(destinationFileStream, schemaPacketFilePath);
                    }
                    else
                    {
                        // This case is only logged, and the method still returns true.
                        Logger.Matching.TraceEvent(TraceEventType.Verbose, 0,
                            "[{0} {1}] - Unable to merge schema in file '{2}': File '{3}' is missing.",
                            LatestVersion.PlateListType, TryGetPlateListName(), filePath, schemaPacketFilePath);
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                Logger.Matching.TraceEvent(TraceEventType.Error, 0,
                                           "[{0} {1}] - Unable to update the schema of {0} {1}: {2}.",
                                           LatestVersion.PlateListType, TryGetPlateListName(), e.Message);
                return false;
            }
        }

        private bool IsDataValid(ICollection<byte> data, int packetNumber)
        {
            // Null and zero-length packets are both rejected; ICollection<byte> accepts a byte
            // array directly.
            if (data != null && data.Count > 0)
            {
                return true;
            }

            Logger.Matching.TraceEvent(TraceEventType.Warning, 0,
                "[{0} {1}] - Unable to get the packet {2}.", LatestVersion.PlateListType,
                TryGetPlateListName(), packetNumber);
            return false;
        }

        private string TryGetPlateListName()
        {
            // When HasMatcher is false, log messages name the list by its version id instead of
            // its schema name.
            return PlateList.HasMatcher == false ? LatestVersion.Id.ToString() : PlateList.Schema.Name;
        }
        #endregion
    }
}
