using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Matching.Entities;
using Lantedor.QualaZo.Matching.Enumerations;
using Lantedor.QualaZo.Matching.IO;
using Lantedor.Matcher;
using Lantedor.Matcher.Entities;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace Lantedor.QualaZo.Matching.Services
{
    /// <summary>
    /// This class builds and initializes the <see cref="PlateListMatcher"/> for <see cref="PlateList"/>.
    /// </summary>
    internal static class PlateListMatcherBuilder
    {
        #region Fields

        #region settings by plate list type

        private static PlateListMatcherSettings s_hotListMatcherSettings;
        private static PlateListMatcherSettings s_permitListMatcherSettings;
        private static PlateListMatcherSettings s_searchListMatcherSettings;
        private static PlateListMatcherSettings s_sharedPermitsearchListMatcherSettings;

        #endregion settings by plate list type

        #region wild card related settings
        private static IFuzzyMatchingSettings[] s_wildcardOnePerLengthSettings;
        private static IFuzzyMatchingSettings[] s_wildCardTwoPerLengthSettings;
        #endregion wild card related settings

        #endregion Fields

        #region Methods
        /// <summary>
        /// Builds the matchers available for this plate list.
        /// </summary>
        /// <param name="version">The plate list version.</param>
        /// <param name="schema">The schema information.</param>
        /// <param name="matcherCharacterSet">The matcher character set.</param>
        /// <param name="useSimpleMatcher">Used to force the matcher to use the simple matcher.</param>
        /// <param name="wildCardsCount">The amount of wild cards supported.</param>
        /// <returns>The matchers available for this type of plate list.</returns>
        public static MatcherDecorator BuildHotlistMatchers(
            PlateListVersion version,
            PlateListSchema schema,
            MatcherCharacterSet matcherCharacterSet,
            bool useSimpleMatcher,
            uint wildCardsCount)
        {
            // The simple matcher flag is passed only to the hotlist builder; permit, search and
            // shared permit search matchers always come from MatcherFactory.New().
            var matcher = HotlistMatcherBuilder.Build(version, schema, useSimpleMatcher);

            // Requires InitMatchersSettings to have run for Hotlist first, otherwise
            // s_hotListMatcherSettings is null and this line throws.
            matcher.SetOcrEquivalents(s_hotListMatcherSettings.OcrEquivalences);

            // Any wildcard count above 2 matches no case, so the matcher keeps whatever fuzzy
            // settings it was built with.
            switch (wildCardsCount)
            {
                case 0:
                    matcher.SetFuzzyMatchingSettings(s_hotListMatcherSettings.PerLengthSimplifiedSettings);
                    break;
                case 1:
                    // These arrays stay null unless the hotlist settings given to
                    // InitMatchersSettings carried per-length simplified settings.
                    matcher.SetFuzzyMatchingSettings(s_wildcardOnePerLengthSettings);
                    break;
                case 2:
                    matcher.SetFuzzyMatchingSettings(s_wildCardTwoPerLengthSettings);
                    break;
            }

            // Runs after the OCR equivalents and fuzzy settings are applied, because forcing the
            // character set closes and reinitializes the plate database.
            ForceMatcherCharacterSet(matcher, matcherCharacterSet);

            // The wildcard count is kept on the decorator only for hotlists; the other builders
            // use the overload without it.
            return new MatcherDecorator(matcher, schema, matcherCharacterSet, wildCardsCount);
        }

        /// <summary>
        /// Builds the matchers available for this plate list.
        /// </summary>
        /// <param name="version">The plate list version.</param>
        /// <param name="schema">The schema information.</param>
        /// <param name="matcherCharacterSet">The matcher character set.</param>
        /// <returns>The matchers available for this type of plate list.</returns>
        public static MatcherDecorator BuildPermitListMatchers(
            PlateListVersion version,
            PlateListSchema schema,
            MatcherCharacterSet matcherCharacterSet)
        {
            // The version argument is not used here; the matcher comes straight from the factory.
            var matcher = MatcherFactory.New();

            // Requires InitMatchersSettings to have run for PermitList first.
            matcher.SetOcrEquivalents(s_permitListMatcherSettings.OcrEquivalences);
            matcher.SetFuzzyMatchingSettings(s_permitListMatcherSettings.PerLengthSimplifiedSettings);

            ForceMatcherCharacterSet(matcher, matcherCharacterSet);

            return new MatcherDecorator(matcher, schema, matcherCharacterSet);
        }

        /// <summary>
        /// Builds the matchers available for this plate list.
        /// </summary>
        /// <param name="version">The plate list version.</param>
        /// <param name="schema">The schema information.</param>
        /// <param name="matcherCharacterSet">The matcher character set.</param>
        /// <returns>The matchers available for this type of plate list.</returns>
        public static MatcherDecorator BuildSearchListMatchers(
            PlateListVersion version,
            PlateListSchema schema,
            MatcherCharacterSet matcherCharacterSet)
        {
            var matcher = MatcherFactory.New();

            // Requires InitMatchersSettings to have run for SearchList first.
            matcher.SetOcrEquivalents(s_searchListMatcherSettings.OcrEquivalences);
            matcher.SetFuzzyMatchingSettings(s_searchListMatcherSettings.PerLengthSimplifiedSettings);

            ForceMatcherCharacterSet(matcher, matcherCharacterSet);

            return new MatcherDecorator(matcher, schema, matcherCharacterSet);
        }

        /// <summary>
        /// Builds the matchers available for this plate list.
        /// </summary>
        /// <param name="version">The plate list version.</param>
        /// <param name="schema">The schema information.</param>
        /// <param name="matcherCharacterSet">The matcher character set.</param>
        /// <returns>The matchers available for this type of plate list.</returns>
        public static MatcherDecorator BuildSharedPermitSearchListMatchers(
            PlateListVersion version,
            PlateListSchema schema,
            MatcherCharacterSet matcherCharacterSet)
        {
            var matcher = MatcherFactory.New();

            // Requires InitMatchersSettings to have run for SharedPermitSearchList first.
            matcher.SetOcrEquivalents(s_sharedPermitsearchListMatcherSettings.OcrEquivalences);
            matcher.SetFuzzyMatchingSettings(s_sharedPermitsearchListMatcherSettings.PerLengthSimplifiedSettings);

            ForceMatcherCharacterSet(matcher, matcherCharacterSet);

            return new MatcherDecorator(matcher, schema, matcherCharacterSet);
        }

        /// <summary>
        /// Initializes the settings that can be applied to the all the matchers.
        /// </summary>
        /// <param name="plateListMatcherSettings">The matchers settings.</param>
        public static void InitMatchersSettings(PlateListMatcherSettings plateListMatcherSettings)
        {
            // Each plate list type keeps its own static slot, so a second call for the same type
            // replaces the earlier settings for every matcher built after it.
            if (plateListMatcherSettings.PlateListType == PlateListType.HotList)
            {
                InitHotlistSettings(plateListMatcherSettings);
            }
            else if (plateListMatcherSettings.PlateListType == PlateListType.PermitList)
            {
                InitPermitListSettings(plateListMatcherSettings);
            }
            else if (plateListMatcherSettings.PlateListType == PlateListType.SearchList)
            {
                InitSearchListSettings(plateListMatcherSettings);
            }
            else if (plateListMatcherSettings.PlateListType == PlateListType.SharedPermitSearchList)
            {
                InitSharedPermitSearchListSettings(plateListMatcherSettings);
            }
            else
            {
                // Any plate list type without a branch here throws, so a new type needs both a
                // branch and a settings field.
                throw new NotSupportedException(string.Format("Unable to initialize the Matchers settings: {0}", plateListMatcherSettings.PlateListType));
            }
        }

        /// <summary>
        /// Creates a new matcher.
        /// </summary>
        /// <param name="plateListVersion">The plate list version information.</param>
        /// <param name="forceSimpleMatcherUse">Indicates whether or not to use only the 
        /// SimpleMatcher. Even if we are on a 64bits architecture this parameter should
        /// be set to true when used with CountOnly.dll.</param>
        public static PlateListMatcher New(PlateListVersion plateListVersion, bool forceSimpleMatcherUse)
        {
            // Stays empty for the three built-in lists, so the warning below logs an empty path
            // for them.
            var schemaFilePath = string.Empty;
            PlateListMatcher newMatcher = null;

            try
            {
                string schemaFile;
                // By-passing file reading for static content
                if (plateListVersion.Id == Constants.NewWantedPlateListGuid)
                {
                    // These three list ids have no schema file on disk, so their schema XML is
                    // generated in memory.
                    schemaFile = BuildSchemaForNewWanted();
                }
                else if (plateListVersion.Id == Constants.SearchPlateListGuid)
                {
                    schemaFile = BuildSchemaForSearchList();
                }
                else if (plateListVersion.Id == Constants.SharedPermitSearchListGuid)
                {
                    schemaFile = BuildSchemaForSharedPermitSearchList();
                }
                else
                {
                    // Check that file exists
                    schemaFilePath = LocalFilePathBuilder.BuildPlateListSchemaFilePath(plateListVersion);

                    // A missing schema file returns null without deleting anything, unlike a parse
                    // failure below.
                    if (!File.Exists(schemaFilePath))
                    {
                        Logger.Matching.TraceEvent(
                            TraceEventType.Error,
                            0,
                            "Unable to build a new PlateListMatcher for {0} {1} because the following file is not available: {2}",
                            plateListVersion.PlateListType,
                            plateListVersion.Id,
                            schemaFilePath);
                        return null;
                    }

                    schemaFile = File.ReadAllText(schemaFilePath);
                }

                // Exceptions from schema parsing or matcher construction fall through to the
                // catch, which deletes the list files and returns null.
                newMatcher = HandlePlateListCreation(plateListVersion, schemaFile, forceSimpleMatcherUse);
            }
            catch (Exception e)
            {
                // This can happen when the PlateList schema or data is corrupted
                Logger.Matching.TraceEvent(
                    TraceEventType.Warning,
                    0,
                    "Unable to build a new PlateListMatcher for {0} {1} out of the schema file {2}: {3}",
                    plateListVersion.PlateListType,
                    plateListVersion.Id,
                    schemaFilePath,
                    e.Message);

                // A delete failure is only logged, so this method never throws; the caller
                // receives null either way.
                try
                {
                    // We delete in case the file are corrupted so they get re-downloaded on the next download cycle
                    LocalFilePathBuilder.DeleteFiles(plateListVersion);
                }
                catch (Exception deleteException)
                {
                    Logger.Matching.TraceEvent(
                        TraceEventType.Error,
                        0,
                        "Unable to delete the PlateList files of {0} {1}: {2}. PlateList should be updated at the next file transfer.",
                        plateListVersion.PlateListType,
                        plateListVersion.Id,
                        deleteException.Message);
                }
            }

            return newMatcher;
        }

        /// <summary>
        /// Builds new wanted list schema
        /// </summary>
        /// <returns></returns>
        private static string BuildSchemaForNewWanted()
        {
            // Wildcards are off and no text parser is set; only the name, colour and id differ
            // from the other generated schemas.
            var wantedHotlistSchema = new Common.Services.Xml.Hotlist
            {
                Color = System.Drawing.Color.Red,
                Name = "New Wanted",
                EntityGuid = Constants.NewWantedPlateListGuid,
                IsCovert = false,
                HitPriority = 0,
                UseWildcards = false,
                TextParser = null
            };

            return wantedHotlistSchema.Serialize();
        }

        /// <summary>
        /// Builds search list schema.
        /// </summary>
        /// <returns></returns>
        private static string BuildSchemaForSearchList()
        {
            var searchReadHotlistSchema = new Common.Services.Xml.Hotlist
            {
                Color = System.Drawing.Color.White,
                Name = "Reads",
                EntityGuid = Constants.SearchPlateListGuid,
                IsCovert = false,
                HitPriority = 0,
                UseWildcards = false,
                TextParser = null
            };

            return searchReadHotlistSchema.Serialize();
        }

        /// <summary>
        /// Builds share permit search list schema.
        /// </summary>
        /// <returns></returns>
        private static string BuildSchemaForSharedPermitSearchList()
        {
            var sharedPermitSearchReadHotlistSchema = new Common.Services.Xml.Hotlist
            {
                Color = System.Drawing.Color.White,
                Name = "Shared permit search reads",
                EntityGuid = Constants.SharedPermitSearchListGuid,
                IsCovert = false,
                HitPriority = 0,
                UseWildcards = false,
                TextParser = null
            };

            return sharedPermitSearchReadHotlistSchema.Serialize();
        }

        /// <summary>
        /// Clones a <see cref="IFuzzyMatchingSettings"/>[] instance
        /// </summary>
        /// <param name="source">the given instance</param>
        /// <returns>cloned instance</returns>
        private static IFuzzyMatchingSettings[] ClonePerLengthSettigs(IEnumerable<IFuzzyMatchingSettings> source)
        {
            // Each entry is copied into a new FuzzyMatchingSettings, so the wildcard arrays can be
            // changed without touching the hotlist settings they came from.
            return source
                .Select(instance => new FuzzyMatchingSettings(instance))
                .Cast<IFuzzyMatchingSettings>()
                .ToArray();
        }

        /// <summary>
        /// Forces the matcher back to using only one character set.
        /// </summary>
        /// <remarks>
        /// For some reason, the SetValidCharacters() method messes with the OCR equivalents. So we have to set the matcher character set manually.
        /// </remarks>
        private static void ForceMatcherCharacterSet(IMatcher matcher, MatcherCharacterSet matcherCharacterSet)
        {
            // Only Cyrillic and Thai set a value; for every other character set the matcher is
            // left as it is.
            var charSet = string.Empty;

            switch (matcherCharacterSet)
            {
                case MatcherCharacterSet.Cyrillic:
                    charSet = "ЯЯЯЯЯ"; // Кириллица (Cyrillic characters)
                    break;

                case MatcherCharacterSet.Thai:
                    charSet = "กกกกก"; // Thai characters
                    break;
            }

            if (charSet != string.Empty)
            {
                // Refresh database with the selected character set. Only for thai and cryllic.

                /* Set the new character set. The call to force it afterwards causes a side-effect
               where it can revert the OCR equivalent strings to an erroneous state. 
               This causes matcher to use the previous matcher character set,
               and Ocr equivalents temporarily on the next InitializeDatabase call.

               Recalling the InitializeDatabase which resets to the proper state fixes the issues.
               (You must call ClosePlateDatabase() to keep matcher in a valid and consistent state).*/

                matcher.ClosePlateDatabase();
                // The sample string only selects the character set; the call runs exact matching
                // on it and the result is ignored.
                matcher.ExactMatching(charSet, false); // To force back the CharacterSet.
                // Runs after ExactMatching, which according to the note above leaves the OCR
                // equivalents in a bad state until the records are reset.
                matcher.ResetRecords();
            }
        }

        /// <summary>
        /// Creates PlateListMatcher and performs initial checks before assigning.
        /// </summary>
        /// <param name="plateListVersion">The version of the plate list.</param>
        /// <param name="schemaFile">The path to the schema file.</param>
        /// <param name="forceSimpleMatcherUse">Indicates whether or not the PlateListMatcher to create should force the use of SimpleMatcher.</param>
        /// <returns>PlateListMatcher to create</returns>
        private static PlateListMatcher HandlePlateListCreation(
            PlateListVersion plateListVersion, string schemaFile, bool forceSimpleMatcherUse)
        {
            var schema = PlateListSchema.Build(plateListVersion, schemaFile);

            // The schema is built before the matcher, so a corrupt schema throws before any
            // matcher exists.
            return new PlateListMatcher(plateListVersion.Identity, schema, forceSimpleMatcherUse);
        }

        /// <summary>
        /// Sets the specified settings for Hotlist type
        /// </summary>
        /// <param name="plateListMatcherSettings">The settings.</param>
        private static void InitHotlistSettings(PlateListMatcherSettings plateListMatcherSettings)
        {
            // This reference is the same object the caller passed in, not a copy; only the
            // wildcard arrays are cloned.
            s_hotListMatcherSettings = plateListMatcherSettings;

            // Without per-length settings the wildcard arrays keep their earlier values, so a
            // later reinit can leave arrays from a previous call in place.
            if (plateListMatcherSettings.PerLengthSimplifiedSettings != null)
            {
                s_wildcardOnePerLengthSettings = ClonePerLengthSettigs(plateListMatcherSettings.PerLengthSimplifiedSettings);
                s_wildCardTwoPerLengthSettings = ClonePerLengthSettigs(plateListMatcherSettings.PerLengthSimplifiedSettings);
            }

            // Both arrays are always assigned together, so checking one of them is enough to guard
            // the loop.
            if (s_wildCardTwoPerLengthSettings == null) return;

            for (var i = 0; i < s_wildcardOnePerLengthSettings.Length; i++)
            {
                // For example, with three lengths each array has three entries; the one-wildcard
                // array allows 1 difference per length and the two-wildcard array allows 2.
                s_wildcardOnePerLengthSettings[i].NumberOfDifferencesAllowed = 1;
                s_wildCardTwoPerLengthSettings[i].NumberOfDifferencesAllowed = 2;
            }
        }

        /// <summary>
        /// Sets the specified settings for PermitList type
        /// </summary>
        /// <param name="plateListMatcherSettings">The settings.</param>
        private static void InitPermitListSettings(PlateListMatcherSettings plateListMatcherSettings)
        {
            s_permitListMatcherSettings = plateListMatcherSettings;
        }

        /// <summary>
        /// Sets the specified settings for SearchList type
        /// </summary>
        /// <param name="plateListMatcherSettings">The settings.</param>
        private static void InitSearchListSettings(PlateListMatcherSettings plateListMatcherSettings)
        {
            s_searchListMatcherSettings = plateListMatcherSettings;
        }

        /// <summary>
        /// Sets the specified settings for Shared permit SearchList type
        /// </summary>
        /// <param name="plateListMatcherSettings">The settings.</param>
        private static void InitSharedPermitSearchListSettings(PlateListMatcherSettings plateListMatcherSettings)
        {
            s_sharedPermitsearchListMatcherSettings = plateListMatcherSettings;
        }

        #endregion Methods
    }
}
