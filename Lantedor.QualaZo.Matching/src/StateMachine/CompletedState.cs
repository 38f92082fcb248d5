/*
 * Finishes an update cycle that reached the completed state. It logs completion, records a
 * Succeeded download status built from the local text file and the latest version, and then
 * deletes outdated files for that version. Each of the two steps catches and logs its own
 * exceptions as warnings, so neither failure reaches the caller. Log lines name the plate list by
 * its schema name when it has a matcher, and by the version's identity id otherwise.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Matching.Entities;
using Lantedor.QualaZo.Matching.IO;
using Lantedor.QualaZo.Matching.Services;
using Lantedor.Matcher;

namespace Lantedor.QualaZo.Matching.StateMachine
{
    internal sealed class CompletedState : PlateListState
    {
        #region Methods
        public override void UpdatePlateList(UpdateContext updateContext)
        {
            Logger.Matching.TraceEvent(TraceEventType.Information, 0, "[{0} {1}] - Update check completed.", updateContext.LatestVersion.PlateListType, TryGetPlateListName(updateContext.CurrentPlateList, updateContext.LatestVersion));

            // The status is recorded before cleanup. Because each step swallows its own
            // exceptions, a failed status update still lets the outdated files be deleted.
            UpdateDownloadInfoStatus(updateContext);
            DeleteOutdatedFiles(updateContext.CurrentPlateList, updateContext.LatestVersion);

        }
        private static void DeleteOutdatedFiles(PlateList plateList, PlateListVersion latestVersion)
        {
            try
            {
                LocalFilePathBuilder.DeleteOutdatedFiles(latestVersion);
            }
            catch (Exception e)
            {
                // Only the exception message is logged and nothing is rethrown, so leftover files
                // do not fail an update that has otherwise completed.
                Logger.Matching.TraceEvent(TraceEventType.Warning, 0, "[{0} {1}] - Unable to delete the outdated files: {2}.", latestVersion.PlateListType, TryGetPlateListName(plateList, latestVersion), e.Message);
            }
        }

        /// <summary>
        /// Try getting the platelist name
        /// </summary>
        /// <param name="plateList">The current platelist</param>
        /// <param name="latestVersion">the latest version of this platelist</param>
        /// <returns>platelist name if available</returns>
        private static string TryGetPlateListName(PlateList plateList, PlateListVersion latestVersion)
        {
            // Without a matcher, the latest version's identity id is used instead of a name.
            // Otherwise the schema name is returned, or null when there is no schema.
            if (!plateList.HasMatcher)
            {
                return latestVersion.Identity.Id.ToString();
            }
            return plateList?.Schema?.Name;
        }
        private static void UpdateDownloadInfoStatus(UpdateContext updateContext)
        {
            try
            {
                // text file from data provider is created NOW because all
                // Download Info fields depend on the file's properties.
                string textFilePath = LocalFilePathBuilder.BuildPlateListTextFilePath(updateContext.LatestVersion);
                // FileInfo does not throw for a missing path. It reports Exists as false, and in
                // .NET its LastWriteTime is then a fixed placeholder time rather than a real write
                // time.
                var textFile = new FileInfo(textFilePath);
                var lastWriteTime = textFile.LastWriteTime;
                // The copy is edited and handed to UpdateDownloadInfo, so any field not set below
                // keeps its previous value.
                var lastDownInfo = updateContext.CurrentPlateList?.DownloadInfo;

                // To properly update the last downloadinfo, we use clone to update values
                var downloadInfo = (DownloadInfo)lastDownInfo?.Clone();
                // The invariant culture always yields an English month abbreviation, a two-digit
                // day, a four-digit year and a 24-hour time, whatever the machine's locale.
                downloadInfo.SourceLastModified = string.Format(CultureInfo.InvariantCulture, "{0:MMM dd yyyy, HH:mm:ss}", updateContext.LatestVersion.FileInfo.SourceLastModified);
                if (textFile.Exists) // Setting last write only in that case to respect old behavior
                {
                    downloadInfo.LastWriteTime = string.Format(CultureInfo.InvariantCulture, "{0:MMM dd yyyy, HH:mm:ss}", lastWriteTime);
                }
                downloadInfo.Status = DownloadInfoStatus.Succeeded;
                downloadInfo.PlateListName = updateContext.CurrentPlateList?.Schema?.Name;
                downloadInfo.FilePath = textFilePath;
                // When there is no current plate list, the count falls back to 0.
                downloadInfo.Count = updateContext.CurrentPlateList?.Count ?? 0;
                downloadInfo.SchemaFilePath = LocalFilePathBuilder.BuildPlateListSchemaFilePath(updateContext.LatestVersion);
                // This is true only when the global simple-matcher setting is off but this list
                // still ended up with the simple matcher. For example, UseSimpleMatcher false and
                // IsSimpleMatcherUsed true gives true; UseSimpleMatcher true always gives false.
                downloadInfo.IsSimpleMatcherForced = !HotlistMatcherBuilder.UseSimpleMatcher && (updateContext.CurrentPlateList?.IsSimpleMatcherUsed ?? false);
                // A missing schema yields null, which never equals Covert, so the flag is false.
                downloadInfo.IsCovert = updateContext.CurrentPlateList?.Schema?.IsCovert == CovertType.Covert;
                updateContext.CurrentPlateList.UpdateDownloadInfo(updateContext, downloadInfo);
            }
            catch (Exception e)
            {
                Logger.Matching.TraceEvent(TraceEventType.Warning, 0, "[{0} {1}] - Unable to update the download info status of a completed platelist: {2}.", updateContext.LatestVersion?.PlateListType, TryGetPlateListName(updateContext.CurrentPlateList, updateContext.LatestVersion), e.Message);
            }
        }

        #endregion
    }
}
