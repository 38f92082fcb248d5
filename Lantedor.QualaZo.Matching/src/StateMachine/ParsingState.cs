using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Matching.Entities;
using Lantedor.QualaZo.Matching.IO;
using Lantedor.QualaZo.Matching.Services;
using Lantedor.Matcher.Strategies.Simple;
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;

namespace Lantedor.QualaZo.Matching.StateMachine
{
    /// <summary>
    /// ParsingState is used to create, update, add plates to a list.
    /// </summary>
    internal sealed class ParsingState : PlateListState
    {
        /// <summary>
        /// The rate at which the loading count will be updated.
        /// </summary>
        private static readonly TimeSpan CountRefreshInterval = TimeSpan.FromSeconds(1);
        /// <summary>
        /// Set after the first failed write of a decrypted line so later lines skip the write
        /// instead of logging one warning per entry. It lives on this state instance, so it holds
        /// only for the current parse.
        /// </summary>
        private bool m_hasSaveFailedOnce;

        /// <summary>
        /// Gets or sets a value indicating whether all download changes and progress are advertized, or only the starting and the ending one.
        /// If true, all hits will be published, otherwise, only when it reaches 0% and 100%.
        /// </summary>
        /// <value><c>true</c> if all hits should be published, otherwise; <c>false</c>.</value>
        public static bool NotifyAllCountUpdates { get; set; }
        #region Public methods

        /// <summary>
        /// Updates the in progress plate list.
        /// </summary>
        /// <param name="updateContext">Contains the <see cref="PlateListVersion"/> and the <see cref="PlateList"/> to be updated.</param>
        public override void UpdatePlateList(UpdateContext updateContext)
        {
            // Fast loading from saved matcher data is tried first. Any failure there falls back to
            // parsing the text file, and any failure after that leaves the list unusable.
            Logger.Matching.TraceEvent(TraceEventType.Information, 0, "[{0} {1}] - Parsing and creating matcher for platelist '{2}'...", updateContext.LatestVersion.PlateListType, updateContext.LatestSchema.Name, updateContext.LatestVersion.Id);

            try
            {
                // Cancellation thrown during the fast load is caught by the inner catch and turns
                // into a full parse. Only cancellation raised while parsing reaches the
                // OperationCanceledException handler.
                if (CanUseFastLoadingData(updateContext))
                {
                    try
                    {
                        LoadExistingMatcherData(updateContext);
                    }
                    catch (Exception e)
                    {
                        Logger.Matching.TraceEvent(TraceEventType.Error, 0, "[{0} {1}] - An error occurred while loading the matcher's data: {2}. File will be parsed instead.", updateContext.LatestVersion.PlateListType, updateContext.LatestSchema.Name, e.Message);
                        AddPlateListEntriesToMatcher(updateContext);
                    }
                }
                else
                {
                    AddPlateListEntriesToMatcher(updateContext);
                }

                // This runs only when loading returned without throwing. A load that already moved
                // the list to the error or completed state through HandleError still reaches this
                // call.
                GoToCompletedState(updateContext);
            }
            catch (OperationCanceledException)
            {
                Logger.Matching.TraceEvent(TraceEventType.Information, 0, "[{0}] - Parsing has been canceled...", updateContext.LatestVersion.PlateListType);
                // Cancellation is logged as information, not as an error, but it still leaves the
                // list unusable.
                SetUnusablePlateList(updateContext);
            }
            catch (Exception e)
            {
                Logger.Matching.TraceEvent(TraceEventType.Error, 0, "[{0} {1}] - An error occurred while parsing the PlateList information: {2}", updateContext.LatestVersion.PlateListType, updateContext.LatestSchema.Name, e.Message);
                SetUnusablePlateList(updateContext);
            }
        }

        #endregion Public methods

        #region Private methods

        /// <summary>
        /// Determines whether new matcher data can be used to load the current plate list.
        /// </summary>
        /// <param name="updateContext">The update context.</param>
        private static bool CanUseFastLoadingData(UpdateContext updateContext)
        {
            // If fast loading is not available, don't go any further.
            if (!IsFastLoadingAvailable(updateContext))
            {
                return false;
            }
            // With the simple matcher forced everywhere, saved data is used whatever its entry
            // count.
            if (HotlistMatcherBuilder.UseSimpleMatcher)
            {
                return true;
            }

            // Saved data is usable only for lists too large for the fuzzy matcher. For a list at
            // or under the threshold it is cleared so that the next load parses the file.
            var platelistDataCount = PlateList.CountMatcherDataEntries(updateContext.LatestVersion, updateContext.LatestSchema);

            // Determine if new matcher data can be used to load the current plate list.
            bool canUse = !SupportedByFuzzyMatcher(platelistDataCount);

            // The matcher data is outdated, delete it since it won't be usable anyway.
            if (!canUse)
            {
                // Deleting here means later calls to IsFastLoadingAvailable return false for this
                // version.
                MatcherData.Clear(updateContext.LatestVersion);
            }
            return canUse;
        }

        /// <summary>
        /// Cleans the download information count.
        /// </summary>
        private static void ClearDownloadInfoCount(UpdateContext updateContext)
        {
            // A clone is changed instead of the live DownloadInfo, and the result is published
            // through UpdateDownloadInfo so listeners see one complete update.
            var emptyDownloadInfo = (DownloadInfo)updateContext.CurrentPlateList.DownloadInfo.Clone();
            emptyDownloadInfo.PlateListId = updateContext.CurrentPlateList.Version.Id;
            emptyDownloadInfo.Count = 0;
            emptyDownloadInfo.PlateListName = updateContext.CurrentPlateList.Schema.Name;
            // Any covert type other than NotCovert counts as covert.
            emptyDownloadInfo.IsCovert = !(updateContext.CurrentPlateList.Schema.IsCovert == Matcher.CovertType.VISIBLE);
            emptyDownloadInfo.Status = DownloadInfoStatus.Parsing;
            updateContext.CurrentPlateList.UpdateDownloadInfo(updateContext, emptyDownloadInfo);
        }

        /// <summary>
        /// Determines whether we can use the fast loading method by using binary serialized data.
        /// This is possible only if the list is a hotlist and all the file are present and up to date.
        /// </summary>
        private static bool IsFastLoadingAvailable(UpdateContext updateContext)
        {
            // Do we want to load using fast features?
            bool useFastLoading = (updateContext.LatestVersion.PlateListType == Enumerations.PlateListType.HotList);
            // Only hotlists can fast load. Permit lists are always parsed from text.
            if (!useFastLoading) return false;

            // Do we have matcher data file available?
            return IsMatcherDataFileAvailable(updateContext.LatestVersion);
        }

        /// <summary>
        /// Verifies if the matcher data file is available.
        /// </summary>
        private static bool IsMatcherDataFileAvailable(PlateListVersion latestPlateListVersion)
        {
            // We only need to verify for one type since we will use a specific extension type for saving.
            return MatcherDecorator.FindExistingMatchersData(latestPlateListVersion).Count > 0;
        }

        /// <summary>
        /// Logs the duration of a parsing operation.
        /// </summary>
        /// <param name="startTime">The start time.</param>
        /// <param name="plateList">The plate list.</param>
        /// <param name="count">The count.</param>
        private static void LogDuration(DateTime startTime, PlateList plateList, int count)
        {
            // This uses local wall-clock time, so a clock change during parsing skews the logged
            // duration.
            var duration = DateTime.Now.Subtract(startTime);
            var durationFormatted = duration.Format();
            Logger.Matching.TraceEvent(TraceEventType.Information, 0, "[{0}] - {1} entries have been parsed in {2} (PlainText={3}).", plateList.Signature, count, durationFormatted, plateList.MustSaveDecryptedPlateList);
        }

        /// <summary>
        /// Prepare the decrypted transcription.
        /// </summary>
        /// <param name="plateList">The plate list that we might want to save as Plain Text.</param>
        /// <param name="decryptedFile">The path to the file that should contain the decrypted content.</param>
        private static void PrepareDecryptedFile(PlateList plateList, string decryptedFile)
        {
            // An old decrypted file is removed before parsing because SaveDecryptedEntry appends;
            // without this, entries would pile up across reloads. A failure only logs a warning,
            // since the copy is optional.
            if (!plateList.MustSaveDecryptedPlateList) return;
            try
            {
                if (!File.Exists(decryptedFile)) return;

                File.Delete(decryptedFile);
            }
            catch (Exception exception)
            {
                Logger.Matching.TraceEvent(TraceEventType.Warning, 0, "Unable to check or delete the decrypted file of {0}. Parsing will continue. {1}.", plateList.Signature, exception.Message);
            }
        }

        private static bool RequireNewMatcher(PlateListSchema currentSchema, PlateListSchema latestSchema)
        {
            // Returns false when both schemas are the same reference, and also when either one is
            // null. A new matcher is needed only when two non-null schemas have text parsers that
            // differ.
            if (currentSchema == latestSchema)
            {
                return false;
            }

            if (currentSchema == null || latestSchema == null)
            {
                return false;
            }

            var comparer = new TextParserEqualityComparer();
            return !comparer.Equals(currentSchema.TextParser, latestSchema.TextParser);
        }

        /// <summary>
        /// A count equal to the threshold still counts as supported by the fuzzy matcher. For
        /// example, with a threshold of 100, 100 entries is supported and 101 forces the simple
        /// matcher.
        /// </summary>
        private static bool SupportedByFuzzyMatcher(int entriesCount)
        {
            // We don't count on the matcher being fixed, it is possible to change (for testing purpose for now)
            return (entriesCount <= HotlistMatcherBuilder.FuzzyMatcherThreshold);
        }

        /// <summary>
        /// Updates the in progress download information Count.
        /// </summary>
        /// <param name="updateContext">The <see cref="UpdateContext"/> informations that will get updated.</param>
        /// <param name="entriesCount">The number of entries that has been downloaded.</param>
        private static void UpdateInProgressCount(UpdateContext updateContext, int entriesCount)
        {
            var plateListFilePath = LocalFilePathBuilder.BuildPlateListTextFilePath(updateContext.CurrentPlateList.Version);
            var inProgressDownloadInfo = (DownloadInfo)updateContext.CurrentPlateList.DownloadInfo.Clone();
            inProgressDownloadInfo.Count = entriesCount;
            inProgressDownloadInfo.PlateListName = updateContext.LatestSchema.Name;
            inProgressDownloadInfo.IsCovert = !(updateContext.LatestSchema.IsCovert == Matcher.CovertType.VISIBLE);
            inProgressDownloadInfo.FilePath = plateListFilePath;
            inProgressDownloadInfo.SchemaFilePath = LocalFilePathBuilder.BuildPlateListSchemaFilePath(updateContext.CurrentPlateList.Version);
            inProgressDownloadInfo.Status = DownloadInfoStatus.Parsing;
            // This flag is set only when the simple matcher is not the global default but this
            // list uses it anyway, for example because of its size.
            inProgressDownloadInfo.IsSimpleMatcherForced = !HotlistMatcherBuilder.UseSimpleMatcher && updateContext.CurrentPlateList.IsSimpleMatcherUsed;
            updateContext.CurrentPlateList.UpdateDownloadInfo(updateContext, inProgressDownloadInfo);
        }

        /// <summary>
        /// Adds the plate list entries to the matcher.
        /// </summary>
        /// <param name="updateContext">The <see cref="PlateListVersion"/> information which will be used to open and parse the file.</param>
        private void AddPlateListEntriesToMatcher(UpdateContext updateContext)
        {
            var localFilePath = LocalFilePathBuilder.BuildPlateListTextFilePath(updateContext.LatestVersion);
            try
            {
                var decryptedFile = localFilePath + Constants.DecryptedPlateListFileExtension;
                PrepareDecryptedFile(updateContext.CurrentPlateList, decryptedFile);

                var parsingStart = DateTime.Now;
                Timer updateTimer = null;
                using (var plateListReader = PlateListReaderFactory.New(updateContext.CurrentPlateList.Identity, updateContext.LatestSchema, localFilePath))
                {
                    // The reader's total count, known before reading, decides the matcher type.
                    // Invalid records skipped later do not change that decision.
                    bool mustForceSimpleMatcher = !SupportedByFuzzyMatcher((int)plateListReader.Count);
                    if (!CheckForMatcher(updateContext, mustForceSimpleMatcher))
                    {
                        HandleError(updateContext);
                        return;
                    }

                    // Clearing the published count and calling BeginUpdate must happen before
                    // entries are added, so progress restarts at 0 and the list is reset to the
                    // new version.
                    ClearDownloadInfoCount(updateContext);
                    updateContext.CurrentPlateList.BeginUpdate(updateContext.LatestVersion, (int)plateListReader.Count);
                    var entriesCount = 0;
                    UpdateInProgressCount(updateContext, entriesCount);

                    if (!NotifyAllCountUpdates)
                    {
                        // The timer publishes the count about once per second, starting 1.4 s
                        // after creation, instead of on every entry. It reads the captured
                        // entriesCount without synchronization, so the value it reports can lag by
                        // a few entries.
                        updateTimer = new Timer(state =>
                        {
                            try
                            {
                                // The callback is skipped once the timer field is cleared in the
                                // finally block. A callback already running is waited for before
                                // that point.
                                if (updateTimer != null)
                                {
                                    UpdateInProgressCount(updateContext, entriesCount);
                                }
                            }
                            catch (ObjectDisposedException)
                            {
                                // The timer has already been disposed.
                            }
                        }, null, TimeSpan.FromMilliseconds(1400), CountRefreshInterval);
                    }

                    try
                    {
                        // Read the entire plate list information and add it to the matcher.
                        HotlistRecord plateRecord;
                        // A null record marks the end of the file.
                        while ((plateRecord = plateListReader.ReadPlateListEntry()) != null)
                        {
                            // Add the entry to the Plate List.
                            if (!updateContext.CurrentPlateList.AddPlateListRecord(plateRecord))
                            {
                                Logger.Matching.TraceEvent(TraceEventType.Warning, 0, "Invalid record \"" + plateListReader.Line + "\" will not be added in the plate list '" + updateContext.CurrentPlateList.Signature + "'.");
                                continue;
                            }

                            // Only records the plate list accepted are written to the decrypted
                            // copy.
                            SaveDecryptedEntry(updateContext.CurrentPlateList, decryptedFile, plateListReader.Line);

                            ++entriesCount;

                            if (NotifyAllCountUpdates)
                            {
                                UpdateInProgressCount(updateContext, entriesCount);
                            }
                            // Cancellation is checked only after an accepted record. Runs of
                            // invalid records are not interrupted.
                            updateContext.LatestVersion.CancellationToken.ThrowIfCancellationRequested();
                        }
                    }
                    finally
                    {
                        // The timer is stopped first, then the exact final count is published, so
                        // the last value reported is the true total whether parsing finished or
                        // threw.
                        if (!NotifyAllCountUpdates)
                        {
                            updateTimer.Change(Timeout.Infinite, Timeout.Infinite);
                            using (var timerDisposed = new ManualResetEvent(false))
                            {
                                if (updateTimer.Dispose(timerDisposed))
                                {
                                    timerDisposed.WaitOne();
                                }
                            }
                            UpdateInProgressCount(updateContext, entriesCount);
                            updateTimer = null;
                        }
                    }

                    LogDuration(parsingStart, updateContext.CurrentPlateList, entriesCount);
                }
                // EndUpdate is reached only on success. On any exception, the catch below resets
                // the list to zero entries and rethrows.
                updateContext.CurrentPlateList.EndUpdate();
            }
            catch (Exception)
            {
                // Removes the incomplete data we got.
                updateContext.CurrentPlateList.BeginUpdate(updateContext.LatestVersion, 0);
                throw;
            }
        }

        /// <summary>
        /// Checks for matcher.
        /// </summary>
        private bool CheckForMatcher(UpdateContext updateContext, bool forceSimpleMatcherUse)
        {
            // An existing matcher is reused only when the text parser has not changed and its
            // simple or fuzzy kind matches what is required. Otherwise a new matcher is built, and
            // that may put the list into the error state.
            return
                // There is a matcher and it fits.
                (updateContext.CurrentPlateList.HasMatcher && !RequireNewMatcher(updateContext.CurrentPlateList.Schema, updateContext.LatestSchema) && updateContext.CurrentPlateList.IsSimpleMatcherUsed == forceSimpleMatcherUse) ||

                // If not, we need to add one.
                AddMatcherToPlateList(updateContext, forceSimpleMatcherUse);
        }

        /// <summary>
        /// Fast loads the plate list by using binary matcher file.
        /// </summary>
        private void LoadExistingMatcherData(UpdateContext updateContext)
        {
            try
            {
                // Saved data is always loaded into a simple matcher.
                if (!CheckForMatcher(updateContext, true))
                {
                    HandleError(updateContext);
                    return;
                }

                var parsingStart = DateTime.Now;

                UpdateInProgressCount(updateContext, 0);

                if (updateContext.CurrentPlateList.MustSaveDecryptedPlateList)
                {
                    Logger.Matching.TraceEvent(TraceEventType.Warning, 0, "[{0}] - Since Fast loading is used, plate list will not be decrypted.", updateContext.CurrentPlateList.Signature);
                }

                // A count of -1 afterwards means the saved data was outdated and has been deleted.
                updateContext.CurrentPlateList.LoadMatcherData(updateContext.LatestVersion);

                if (updateContext.CurrentPlateList.Count == -1)
                {
                    // This means that the matcher data file was outdated and deleted. Let's do the regular loading.
                    Logger.Matching.TraceEvent(TraceEventType.Warning, 0, "[{0}] - Reloading the plate list since data file was outaded and deleted.", updateContext.CurrentPlateList.Signature);
                    // This nested parse calls EndUpdate itself, and the finally block below calls
                    // it a second time.
                    AddPlateListEntriesToMatcher(updateContext);
                }

                UpdateInProgressCount(updateContext, updateContext.CurrentPlateList.Count);

                // Fast loading is only chosen for lists above the fuzzy threshold when the simple
                // matcher is not the global default, so this warning states why the simple matcher
                // is in use.
                if (!HotlistMatcherBuilder.UseSimpleMatcher)
                {
                    Logger.Matching.TraceEvent(TraceEventType.Warning, 0, "[{0}] Using simple matcher on this plate list because the number of entries has reached or exceeded {1}.",
                       updateContext.CurrentPlateList.Signature,
                       HotlistMatcherBuilder.FuzzyMatcherThreshold.ToString("N0", CultureInfo.InvariantCulture));
                }

                LogDuration(parsingStart, updateContext.CurrentPlateList, updateContext.CurrentPlateList.Count);
            }
            finally
            {
                // EndUpdate runs even when loading throws, before the caller falls back to a full
                // parse.
                updateContext.CurrentPlateList.EndUpdate();
            }
        }

        /// <summary>
        /// Saves the decrypted entry.
        /// </summary>
        /// <param name="plateList">The plate list that we might want to save as Plain Text.</param>
        /// <param name="decryptedFile">The path to the file that should contain the decrypted content.</param>
        /// <param name="entry">The decrypted line of text.</param>
        private void SaveDecryptedEntry(PlateList plateList, string decryptedFile, string entry)
        {
            // Once a write has failed, writes stay off for the rest of this parse.
            if (m_hasSaveFailedOnce) return;
            if (!plateList.MustSaveDecryptedPlateList) return;
            try
            {
                File.AppendAllText(decryptedFile, entry + Environment.NewLine);
            }
            catch (Exception exception)
            {
                m_hasSaveFailedOnce = true;
                Logger.Matching.TraceEvent(TraceEventType.Warning, 0, "[{0}] - Unable to write the decrypted line. Message will be displayed only once. {1}.", plateList.Signature, exception.Message);
            }
        }
        #endregion Private methods
    }
}
