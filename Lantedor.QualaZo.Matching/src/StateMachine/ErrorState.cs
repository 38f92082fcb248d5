/*
 * Records a failed update. It marks the download info Failed, sets the last write time to the
 * current local time, and sets file paths from the latest version. Nothing is recorded when the
 * latest schema is null.
 */
using System;
using System.Globalization;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Matching.Entities;
using Lantedor.QualaZo.Matching.IO;
using Lantedor.QualaZo.Matching.Services;

namespace Lantedor.QualaZo.Matching.StateMachine
{
    internal sealed class ErrorState : PlateListState
    {
        #region Methods
        private static void UpdateDownloadInfoStatus(UpdateContext updateContext)
        {
            // Without a latest schema the update stops here and the existing download info is left
            // unchanged.
            if (updateContext.LatestSchema == null)
            {
                return;
            }
            string plateListTextFilePath = LocalFilePathBuilder.BuildPlateListTextFilePath(updateContext.LatestVersion);

            // Update DownloadInfo Fields.
            if (updateContext.CurrentPlateList.DownloadInfo == null)
            {
                CreateDownloadInfo(updateContext);
            }

            var downloadInfo = (DownloadInfo)updateContext.CurrentPlateList.DownloadInfo.Clone();
            // Unlike the completed state, this uses the time of the failure rather than the text
            // file's write time.
            downloadInfo.LastWriteTime = string.Format(CultureInfo.InvariantCulture, "{0:MMM dd yyyy, HH:mm:ss}", DateTime.Now);
            downloadInfo.Status = DownloadInfoStatus.Failed;
            downloadInfo.FilePath = plateListTextFilePath;
            downloadInfo.SchemaFilePath = LocalFilePathBuilder.BuildPlateListSchemaFilePath(updateContext.LatestVersion);
            // The same rule as on success: true only when the global simple matcher is off but
            // this list uses it anyway.
            downloadInfo.IsSimpleMatcherForced = !HotlistMatcherBuilder.UseSimpleMatcher && updateContext.CurrentPlateList.IsSimpleMatcherUsed;
            updateContext.CurrentPlateList.UpdateDownloadInfo(updateContext, downloadInfo);
        }

        #endregion

        #region Base Class Member Overrides

        public override void UpdatePlateList(UpdateContext updateContext)
        {
            UpdateDownloadInfoStatus(updateContext);

        }

        #endregion
    }
}
