/*
 * Decides how a plate list's data reaches parsing. It looks on disk for text files of the latest
 * version's id and compares the hash embedded in each file name with the latest hash. A missing
 * file leads to a full download. An outdated file leads to a delta download, with a full download
 * as fallback. An available file either triggers a reload from disk or ends in the completed or
 * error state, depending on hashes and the last parse outcome. Each download path first sets the
 * download info to Downloading. Local updates skip the network entirely.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Matching.Entities;
using Lantedor.QualaZo.Matching.IO;
using Lantedor.QualaZo.Matching.Net;
using Lantedor.QualaZo.Matching.Services;
using Lantedor.Matcher;

namespace Lantedor.QualaZo.Matching.StateMachine
{
    internal sealed class DownloadingDataState : PlateListState
    {
        private enum Availability
        {
            PlateListMissing,
            PlateListOutdated,
            PlateListAvailable
        }

        #region Methods

        public override void UpdatePlateList(UpdateContext updateContext)
        {
            var plateListAvailability = FindPlateListAvailability(updateContext);

            switch (plateListAvailability)
            {
                case Availability.PlateListMissing:
                    HandleMissingPlateList(updateContext);
                    break;
                case Availability.PlateListOutdated:
                    HandleOutdatedPlateList(updateContext);
                    break;
                case Availability.PlateListAvailable:
                    HandleAvailablePlateList(updateContext);
                    break;

                default:
                    // This is reached only if FindPlateListAvailability returns a value outside
                    // the three handled cases.
                    throw new NotImplementedException("We don't support that kind of update");
            }
        }

        /// <summary>
        /// Method that checks whether the platelist is on the disk or not, it handles the case if user did some modification to the file
        /// </summary>
        /// <param name="updateContext">the current update context</param>
        /// <returns>an <see cref="Availability"/> enum value that contains if the platelist is on the disk, otherwise is there a newer version</returns>
        private static Availability FindPlateListAvailability(UpdateContext updateContext)
        {
            // Without LPR file info there is no hash to compare against, so the list is reported
            // as available and HandleAvailablePlateList makes the decision.
            if (!updateContext.LatestVersion.HasLprFileInfo)
            {
                return Availability.PlateListAvailable;
            }

            PlateListVersion latestVersion = updateContext.LatestVersion;
            // The search pattern is split into a directory and a file-name mask, which is the form
            // Directory.GetFiles expects.
            var txtPattern = LocalFilePathBuilder.BuildSearchForTextFileByPlateListId(latestVersion, "txt");
            var plateListsDirectory = Path.GetDirectoryName(txtPattern);
            var filePattern = Path.GetFileName(txtPattern);

            if (!Directory.Exists(plateListsDirectory))
            {
                return Availability.PlateListMissing;
            }

            var availablePlateListFilePaths = Directory.GetFiles(plateListsDirectory, filePattern);
            if (availablePlateListFilePaths.Length == 0)
            {
                return Availability.PlateListMissing;
            }

            // Returns the first file whose name carries the latest hash. FirstOrDefault yields
            // null when none matches, so a directory holding only files with other hashes gives
            // Outdated.
            string matchingPlateListFileName = availablePlateListFilePaths.FirstOrDefault(ff =>
                LocalFilePathBuilder.ExtractFileHashFromFilePath(Path.GetFileName(ff)) == latestVersion.FileInfo.Hash);

            return string.IsNullOrEmpty(matchingPlateListFileName) ? Availability.PlateListOutdated : Availability.PlateListAvailable;
        }

        /// <summary>
        /// Creates the download info if it is absent, then stores an edited copy with count 0, the
        /// latest schema's name and covert flag, and Downloading status. LatestSchema must be
        /// non-null here.
        /// </summary>
        private static void UpdateDownloadInfo(UpdateContext updateContext)
        {
            if (updateContext.CurrentPlateList.DownloadInfo == null)
            {
                CreateDownloadInfo(updateContext);
            }

            // Saving the current state of the download info
            var downloadInfo = (DownloadInfo) updateContext.CurrentPlateList.DownloadInfo.Clone();
            // Update DownloadInfo Fields.
            downloadInfo.PlateListId = updateContext.CurrentPlateList.Version.Id;
            downloadInfo.Count = 0;
            downloadInfo.PlateListName = updateContext.LatestSchema.Name;
            downloadInfo.IsCovert = updateContext.LatestSchema.IsCovert == CovertType.Covert;
            downloadInfo.Status = DownloadInfoStatus.Downloading;
            updateContext.CurrentPlateList.UpdateDownloadInfo(updateContext, downloadInfo);
        }

        /// <summary>
        /// Method that download the full platelist if needed
        /// </summary>
        private void DownloadFullPlateListData(UpdateContext updateContext)
        {
            // A local update downloads nothing and parses the file already on disk.
            if (!updateContext.IsLocalUpdate)
            {
                var plateListDownloader = new PlateListDownloader(updateContext);
                if (!plateListDownloader.DownloadPlateListData())
                {
                    HandleError(updateContext);
                    return;
                }
                // The update type is set to Full only after a successful download. A failure moves
                // to the error state and returns, so parsing is not entered.
                updateContext.CurrentPlateList.DownloadInfo.PlateListUpdateType = PlateListUpdateType.Full;
            }

            GoToParsingState(updateContext);
        }

        /// <summary>
        /// Method that downloads the latest plate list changes if needed
        /// </summary>
        private void DownloadLatestDeltaPlateListData(UpdateContext updateContext)
        {
            if (!updateContext.IsLocalUpdate)
            {
                var plateListDeltaDownloader = new PlateListDeltaDownloader(updateContext);
                // The delta is requested relative to the current version's hash, meaning the
                // changes since the data held locally.
                DownloadDeltaResult downloadDeltaResult = plateListDeltaDownloader.DownloadDelta(updateContext.LatestSchema, updateContext.CurrentPlateList.Version.FileInfo.Hash);
                if (!downloadDeltaResult.Succeeded)
                {
                    Logger.Matching.TraceEvent(TraceEventType.Warning, 0, "[{0} {1}] - Delta file could not be downloaded. Downloading full file instead.", updateContext.LatestVersion.PlateListType, updateContext.CurrentPlateList.Signature);
                    // The full-download path moves to parsing by itself, so the return prevents a
                    // second parsing transition.
                    DownloadFullPlateListData(updateContext);
                    return;
                }
                // Delta counters and the Delta update type are recorded only when download info
                // exists.
                if (updateContext.CurrentPlateList.DownloadInfo != null)
                {
                    Logger.Matching.TraceEvent(TraceEventType.Verbose, 0, $"[{updateContext.CurrentPlateList.Signature}] - Delta counters update.  : Add count : {downloadDeltaResult.DeltaCounters.AddCount}, Remove Count {downloadDeltaResult.DeltaCounters.RemoveCount} ");
                    updateContext.CurrentPlateList.DownloadInfo.DeltaCounters = downloadDeltaResult.DeltaCounters;
                    updateContext.CurrentPlateList.DownloadInfo.PlateListUpdateType = PlateListUpdateType.Delta;
                }


            }

            GoToParsingState(updateContext);
        }

        private void HandleAvailablePlateList(UpdateContext updateContext)
        {
            PlateListVersion currentVersion = updateContext.CurrentPlateList.Version;
            PlateListVersion latestVersion = updateContext.LatestVersion;

            // When the current version has no file info, nothing can show it is current, so a
            // reload is the default.
            var mustReloadPlateListFromDisk = true;
            if (currentVersion.HasLprFileInfo)
            {
                // A reload happens when the hashes differ or when the list has never been parsed
                // (LastParsingSucceeded null). With equal hashes, a true result leads to
                // completion and a false one leads to the error state.
                mustReloadPlateListFromDisk = !string.Equals(currentVersion.FileInfo.Hash, latestVersion.FileInfo.Hash) || !updateContext.CurrentPlateList.LastParsingSucceeded.HasValue;
            }

            if (mustReloadPlateListFromDisk)
            {
                Logger.Matching.TraceEvent(TraceEventType.Verbose, 0, "[{0}] - Plate list will be updated from the disk: Latest hash = {1}. Current hash = {2}", updateContext.CurrentPlateList.Signature, latestVersion.FileInfo?.Hash, currentVersion.FileInfo?.Hash);

                UpdateDownloadInfo(updateContext);

                // Only a local update with a changed hash is marked Full here. The remote paths
                // set the update type in the download methods.
                if (updateContext.IsLocalUpdate && !string.Equals(currentVersion.FileInfo?.Hash, latestVersion.FileInfo?.Hash))
                {
                    // This is a local update and can only be a full file update
                    updateContext.CurrentPlateList.DownloadInfo.PlateListUpdateType = PlateListUpdateType.Full;
                    Logger.Matching.TraceEvent(TraceEventType.Verbose, 0, "[{0}] - This is a Standalone full update.", updateContext.CurrentPlateList.Signature);
                }

                GoToParsingState(updateContext);
            }
            else
            {
                // Value is safe to read here. Reaching this branch requires HasLprFileInfo to be
                // true and LastParsingSucceeded to have a value.
                if (!updateContext.CurrentPlateList.LastParsingSucceeded.Value)
                {
                    HandleError(updateContext);
                }
                else
                {
                    Logger.Matching.TraceEvent(TraceEventType.Verbose, 0, "[{0}] - Plate list is up-to-date: Latest hash = {1}.", updateContext.CurrentPlateList.Signature, latestVersion.FileInfo.Hash);
                    GoToCompletedState(updateContext);
                }
            }
        }

        private void HandleMissingPlateList(UpdateContext updateContext)
        {
            Logger.Matching.TraceEvent(TraceEventType.Information, 0, "[{0} {1}] - No plate list with Id {2} has been found locally. It will be downloaded from the provider. Latest hash = {3}.", updateContext.LatestVersion.PlateListType, updateContext.LatestSchema.Name, updateContext.LatestVersion.Id, updateContext.LatestVersion.FileInfo.Hash);
            // The status is set to Downloading before the network call, so a failure later is
            // recorded against a list already marked as downloading.
            UpdateDownloadInfo(updateContext);
            DownloadFullPlateListData(updateContext);
        }

        private void HandleOutdatedPlateList(UpdateContext updateContext)
        {
            Logger.Matching.TraceEvent(TraceEventType.Information, 0, "[{0} {1}] - Plate list with Id {2} has been found locally. but it is outdated. Its hash value is {3} whereas the latest hash is {4}.", updateContext.LatestVersion.PlateListType, updateContext.LatestSchema.Name, updateContext.LatestVersion.Id, updateContext.CurrentPlateList.Version.FileInfo.Hash, updateContext.LatestVersion.FileInfo.Hash);
            UpdateDownloadInfo(updateContext);
            // An outdated list tries a delta first, which falls back to a full download on
            // failure.
            DownloadLatestDeltaPlateListData(updateContext);
        }

        #endregion
    }
}
