using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Matching.Entities;
using Lantedor.QualaZo.Matching.IO;
using Lantedor.QualaZo.Matching.Services;
using System;
using System.Diagnostics;
using System.IO;

namespace Lantedor.QualaZo.Matching.StateMachine
{
    /// <summary>
    /// A class that represents the physical state of an instance of PlateList.
    /// </summary>
    public abstract class PlateListState
    {
        #region Public methods

        /// <summary>
        /// Updates the specified plate list.
        /// </summary>
        /// <param name="updateContext">Contains the <see cref="PlateListVersion"/> and the <see cref="PlateList"/> to be updated.</param>
        public abstract void UpdatePlateList(UpdateContext updateContext);

        #endregion Public methods

        #region Protected Methods

        /// <summary>
        /// Creates an empty download information for the latest version of the plate list.
        /// </summary>
        protected static void CreateDownloadInfo(UpdateContext updateContext)
        {
            // Create a default download information
            var emptyDownloadInfo = new DownloadInfo
            {
                Status = DownloadInfoStatus.Initializing,
                PlateListId = updateContext.LatestVersion.Id,
                Count = 0,
                HitType = updateContext.LatestVersion.PlateListType == Enumerations.PlateListType.HotList ? HitType.Hotlist : HitType.Permit,
                PlateListName = updateContext.LatestSchema.Name,
                LastWriteTime = string.Empty,
                SourceLastModified = updateContext.LatestVersion.LastModification,
                IsCovert = !(updateContext.LatestSchema.IsCovert == Matcher.CovertType.VISIBLE)
            };
            // The new info is published straight away, so listeners see the list as initializing
            // with a count of 0 before any download.
            updateContext.CurrentPlateList.UpdateDownloadInfo(updateContext, emptyDownloadInfo);
        }

        /// <summary>
        /// Loads the local schema associated with the specified <paramref name="plateListVersion"/> if the schema file exists.
        /// </summary>
        protected static PlateListSchema LoadLocalSchema(PlateListVersion plateListVersion)
        {
            var schemaFilePath = LocalFilePathBuilder.BuildPlateListSchemaFilePath(plateListVersion);
            // A missing schema file returns null instead of throwing.
            if (!File.Exists(schemaFilePath))
            {
                return null;
            }
            var schemaContent = File.ReadAllText(schemaFilePath);
            return PlateListSchema.Build(plateListVersion, schemaContent);
        }

        /// <summary>
        /// Add a new plate list matcher that matches the configuration of the list.
        /// </summary>
        /// <param name="updateContext"><see cref="UpdateContext"/> information that contains current and latest Plate List information.</param>
        /// <param name="forceSimpleMatcherUse">if set to <c>true</c> the simple matcher will be created instead of the preferred matcher.</param>
        /// <returns><c>true</c> if we were able to create and add a matcher to the plate list.</returns>
        protected bool AddMatcherToPlateList(UpdateContext updateContext, bool forceSimpleMatcherUse)
        {
            // A null matcher moves the list to the error state here. Callers must not change state
            // again when this returns false.
            var platelistMatcher = PlateListMatcherBuilder.New(updateContext.LatestVersion, forceSimpleMatcherUse);
            if (platelistMatcher == null)
            {
                SetUnusablePlateList(updateContext);
                return false;
            }

            // A second matcher from the same builder call is kept next to a non-simple matcher.
            // When the primary one is already simple, no second matcher is created.
            var simpleMatcher = platelistMatcher.IsSimpleMatcherUsed ? null : PlateListMatcherBuilder.New(updateContext.LatestVersion, forceSimpleMatcherUse);
            updateContext.CurrentPlateList.SetPlateListMatcher(platelistMatcher, simpleMatcher);
            Logger.Matching.TraceEvent(TraceEventType.Information, 0, "[{0}] Created a new Matcher", updateContext.CurrentPlateList.Signature);
            return true;
        }

        /// <summary>
        /// Changes the state to completed.
        /// </summary>
        /// <param name="updateContext">The <paramref name="updateContext"/> information.</param>
        protected void GoToCompletedState(UpdateContext updateContext)
        {
            // Entering the completed state also runs that state's update right away, through
            // UpdatePlateList.
            if (this is CompletedState) return;
            PlateListState newState = new CompletedState();
            updateContext.CurrentPlateList.SetCurrentState(newState);
            updateContext.CurrentPlateList.UpdatePlateList(updateContext);
        }

        /// <summary>
        /// Changes the state to deleted.
        /// </summary>
        /// <param name="updateContext">The <paramref name="updateContext"/> information.</param>
        protected void GoToDeletedState(UpdateContext updateContext)
        {
            // The transitions that re-enter their own state throw, but the one into the completed
            // state returns quietly.
            if (this is DeletedState) throw new InvalidOperationException("Cannot change state to DeletedState because it is already in that state.");

            Logger.Matching.TraceEvent(TraceEventType.Warning, 0, "Setting deleted state for {0}", updateContext.CurrentPlateList.Signature);
            updateContext.CurrentPlateList.SetCurrentState(new DeletedState());
            updateContext.CurrentPlateList.UpdatePlateList(updateContext);
        }

        /// <summary>
        /// Changes the state to downloading data.
        /// </summary>
        /// <param name="updateContext">The <paramref name="updateContext"/> information.</param>
        protected void GoToDownloadingDataState(UpdateContext updateContext)
        {
            // Unlike the completed, deleted and error transitions, this one does not run the new
            // state's update.
            if (this is DownloadingDataState) throw new InvalidOperationException("Cannot change state to DownloadingDataState because it is already in that state.");
            updateContext.CurrentPlateList.SetCurrentState(new DownloadingDataState());
        }

        /// <summary>
        /// Changes the state to parsing.
        /// </summary>
        /// <param name="updateContext">The <paramref name="updateContext"/> information.</param>
        protected void GoToParsingState(UpdateContext updateContext)
        {
            if (this is ParsingState) throw new InvalidOperationException("Cannot change state to Parsing because it is already in that state.");
            updateContext.CurrentPlateList.SetCurrentState(new ParsingState());
        }

        /// <summary>
        /// Handles the current error scenario. It takes the appropriate actions dependently on the current context including state and last parsing result.
        /// We have to check if the last parsing which led to an error was properly parsed (last parsing was successful). If not, LastParsingSucceeded will
        /// return false making us fallback to loading the old file version since it was loaded completely. On the other side, if LastParsingSucceeded returns
        /// true, that means that the file that we downloaded is corrupted and must definetely not be used.
        /// </summary>
        /// <param name="updateContext">The <paramref name="updateContext"/> information.</param>
        protected void HandleError(UpdateContext updateContext)
        {
            // If last file used successfully, we will go back to complete state. Otherwise we will error out.
            if (updateContext.CurrentPlateList.LastParsingSucceeded == true)
            {
                GoToCompletedState(updateContext);
                return;
            }
            SetUnusablePlateList(updateContext);
        }

        /// <summary>
        /// Changes the state to error.
        /// </summary>
        /// <param name="updateContext">The <paramref name="updateContext"/> information.</param>
        protected void SetUnusablePlateList(UpdateContext updateContext)
        {
            // This also runs the error state's update right away, so callers must not change state
            // again after calling it.
            if (this is ErrorState) throw new InvalidOperationException("Cannot change state to Error because it is already in that state.");

            Logger.Matching.TraceEvent(TraceEventType.Warning, 0, "Setting error state for {0}", updateContext.CurrentPlateList.Signature);
            updateContext.CurrentPlateList.SetCurrentState(new ErrorState());
            updateContext.CurrentPlateList.UpdatePlateList(updateContext);
        }

        #endregion Protected Methods
    }
}
