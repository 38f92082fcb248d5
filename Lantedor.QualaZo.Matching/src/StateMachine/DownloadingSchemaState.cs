using System;
using System.Diagnostics;
using System.IO;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Matching.Entities;
using Lantedor.QualaZo.Matching.IO;
using Lantedor.QualaZo.Matching.Net;
using Lantedor.QualaZo.Matching.Services;
using Lantedor.QualaZo.SecurityCenterProxy;
using Lantedor.Matcher;

namespace Lantedor.QualaZo.Matching.StateMachine
{
    internal sealed class DownloadingSchemaState : PlateListState
    {
        #region Methods
        /// <summary>
        /// Uses the provider when connected; otherwise falls back to the schema stored on disk.
        /// </summary>
        public override void UpdatePlateList(UpdateContext updateContext)
        {
            if (CanDownloadFromProvider(updateContext))
            {
                HandleLivePlateList(updateContext);
            }
            else
            {
                HandleLocalPlateList(updateContext);
            }
        }

        private static bool CanDownloadFromProvider(UpdateContext updateContext)
        {
            // Local updates never contact the provider, even when one is connected.
            if (updateContext.IsLocalUpdate)
                return false;

            var plateListDataProvider = updateContext.DataProvider;
            return plateListDataProvider != null
                   && plateListDataProvider.IsConnected;
        }

        private static void DeletePlateListFiles(PlateListVersion latestPlateListVersion)
        {
            string textFilePath = LocalFilePathBuilder.BuildPlateListTextFilePath(latestPlateListVersion);
            if (File.Exists(textFilePath))
            {
                File.Delete(textFilePath);
            }

            MatcherData.Clear(textFilePath);
        }

        /// <summary>
        /// Method that verify if the potential new schema have the same parser than the old schema
        /// </summary>
        /// <param name="currentSchema">The current old schema</param>
        /// <param name="latestSchema">The new schema</param>
        /// <returns>True if the schema are different</returns>
        private static bool HasSchemaChanged(PlateListSchema currentSchema, PlateListSchema latestSchema)
        {
            // Same reference or both null counts as unchanged.
            if (currentSchema == latestSchema)
            {
                return false;
            }

            if (currentSchema == null || latestSchema == null)
            {
                // A missing schema on either side is not treated as a parser change.
                return false;
            }
            var textParserComparer = new TextParserEqualityComparer();
            var areParserEquals = textParserComparer.Equals(currentSchema.TextParser, latestSchema.TextParser);
            return !areParserEquals;
        }



        /// <summary>
        /// Checks if it is it necessary to download data.
        /// </summary>
        /// <param name="updateContext"></param>
        /// <returns></returns>
        static private bool MustDownloadData(UpdateContext updateContext)
        {            

            // No matcher yet means the data must be loaded regardless of the schema.
            return !updateContext.CurrentPlateList.HasMatcher || HasSchemaChanged(updateContext.LocalSchema, updateContext.LatestSchema);

        }

        /// <summary>
        /// Reset the download info to Download.
        /// </summary>
        /// <param name="updateContext">The update context.</param>
        private static void ResetDownloadInfo(UpdateContext updateContext)
        {
            if (updateContext.CurrentPlateList.DownloadInfo == null)
            {
                CreateDownloadInfo(updateContext);
            }

            // Saving the current state of the download info
            var downloadInfo = (DownloadInfo)updateContext.CurrentPlateList.DownloadInfo.Clone();
            // Update DownloadInfo Fields.
            downloadInfo.PlateListId = updateContext.CurrentPlateList.Version.Id;
            downloadInfo.Count = 0;
            downloadInfo.PlateListName = updateContext.LatestSchema.Name;
            downloadInfo.Status = DownloadInfoStatus.Downloading;
            // A new download starts without a forced simple matcher; completion recomputes it.
            downloadInfo.IsSimpleMatcherForced = false;
            downloadInfo.IsCovert = updateContext.LatestSchema.IsCovert == CovertType.Covert;
            updateContext.CurrentPlateList.UpdateDownloadInfo(updateContext, downloadInfo);
        }

        private void HandleLivePlateList(UpdateContext updateContext)
        {
            var schemaDownloader = new PlateListDownloader(updateContext);

            PlateListSchema localSchema;
            // Exceptions are ignored here because the download below can still recover; a failure
            // leaves both schemas null.
            TryLoadLocalSchema(updateContext, updateContext.CurrentPlateList.Version, ignoreExceptions: true, plateListSchema: out localSchema);
            updateContext.LocalSchema = updateContext.LatestSchema = localSchema;

            // Download failure goes to error before the local schema for the latest version is
            // read.
            if (!schemaDownloader.DownloadSchema()) //if we did not manage to download the plate list, go to error state else see if it is different from our local copy.
            {
                HandleError(updateContext);
                return;
            }

            //The local is successful, compare remote schema with local schema
            if (!TryLoadLocalSchema(updateContext, updateContext.LatestVersion, ignoreExceptions: false, plateListSchema: out localSchema))
            {
                // TryLoadLocalSchema already moved to completed or deleted when it failed.
                return;
            }

            updateContext.LatestSchema = localSchema;

            if (MustDownloadData(updateContext))
            {
                //Text parser has changed, reset download info status.
                ResetDownloadInfo(updateContext);
                if (updateContext.HasTextParserChanged)
                {
                    //Text parser has changed, Delete text file.
                    DeletePlateListFiles(updateContext.CurrentPlateList.Version);
                }
            }
            else
            {
                // With the same parser the existing data stays valid, so only the schema is
                // swapped in.
                updateContext.CurrentPlateList.UpdateSchema(updateContext.LatestSchema);
            }

            // Always continues to the data step, which decides whether new data is really needed.
            GoToDownloadingDataState(updateContext);
        }

        private void HandleLocalPlateList(UpdateContext updateContext)
        {
            PlateListSchema localSchema;
            bool canLoadLocalSchema = TryLoadLocalSchema(updateContext, updateContext.CurrentPlateList.Version, ignoreExceptions: false, plateListSchema: out localSchema);
            if (!canLoadLocalSchema)
            {
                return;
            }
            // A readable but empty schema means the list is gone locally.
            if (localSchema == null)
            {
                GoToDeletedState(updateContext);
                return;
            }
            // Loads the schema a second time rather than reusing localSchema.
            updateContext.LocalSchema = updateContext.LatestSchema = updateContext.LoadLocalSchema(updateContext.CurrentPlateList.Version);

            if (!updateContext.IsLocalUpdate)
            {
                // A list never parsed is treated like one that parsed successfully.
                if (!updateContext.CurrentPlateList.LastParsingSucceeded.HasValue || updateContext.CurrentPlateList.LastParsingSucceeded.Value)
                {
                    //Go to next state to load text file.
                    if (!updateContext.CurrentPlateList.HasMatcher || HasSchemaChanged(updateContext.CurrentPlateList.Schema, updateContext.LatestSchema))
                    {
                        //Schema changed : Reset download info.
                        ResetDownloadInfo(updateContext);
                        GoToParsingState(updateContext);
                        return;
                    }

                    // Nothing changed and no provider is reachable, so the cached data is kept.
                    GoToCompletedState(updateContext);

                }
                else
                {
                    HandleError(updateContext);
                }
            }
            else
            {
                if (!updateContext.CurrentPlateList.HasMatcher || HasSchemaChanged(updateContext.CurrentPlateList.Schema, updateContext.LatestSchema) )
                {
                    //Schema changed : Reset download info.
                    ResetDownloadInfo(updateContext);
                }
                // Local updates always go on to the data step, which reads new files from disk.
                GoToDownloadingDataState(updateContext);
            }
        }

        /// <summary>
        /// Trying to load the local plate list schema file
        /// </summary>
        /// <param name="updateContext">The current context for this step</param>
        /// <param name="plateListVersion">The plate list version to write the schema</param>
        /// <param name="ignoreExceptions">True if we must ignore exceptions (because we will handle them with download logic), False if we have to recover by ourselves</param>
        /// <param name="plateListSchema">The plate list schema parsed</param>
        /// <returns></returns>
        private bool TryLoadLocalSchema(UpdateContext updateContext, PlateListVersion plateListVersion, bool ignoreExceptions, out PlateListSchema plateListSchema)
        {
            try
            {
                plateListSchema = updateContext.LoadLocalSchema(plateListVersion);
                return true;
            }
            catch (Exception e)
            {
                Logger.Matching.TraceEvent(TraceEventType.Warning, 0, "Exception when loading the local schema for platelist {0} : {1}", updateContext.CurrentPlateList.Signature, e.Message);

                if (!ignoreExceptions)
                {
                    // Recovers by rewriting the schema file from the schema in memory and ending
                    // as completed.
                    if (updateContext.LatestSchema != null)
                    {
                        string schemaFilePath = LocalFilePathBuilder.BuildPlateListSchemaFilePath(updateContext.LatestVersion);
                        updateContext.LatestSchema.Save(schemaFilePath);

                        GoToCompletedState(updateContext);
                    }
                    else
                    {
                        Logger.Matching.TraceEvent(TraceEventType.Error, 0, "Error loading the local schema for platelist {0}, the platelist is ignored", updateContext.CurrentPlateList.Signature);
                        // No schema in memory to recover from, so the list's files are removed.
                        GoToDeletedState(updateContext);
                    }
                }

                // Both recovery paths have already changed state; callers must stop on false.
                plateListSchema = null;
                return false;
            }
        }

        #endregion
    }
}
