using Lantedor.QualaZo.Matching.Entities;
using Lantedor.QualaZo.Matching.IO;
using Lantedor.Matcher;
using Lantedor.Matcher.Strategies.Simple;

namespace Lantedor.QualaZo.Matching.Services
{
    /// <summary>
    /// Internal hotlist matcher builder.
    /// Builds the appropriate hotlist matcher to be used given options.
    /// </summary>
    internal static class HotlistMatcherBuilder
    {
        /// <summary>
        /// Internally computed fuzzy matcher threshold (when to fallback on simple matcher)
        /// </summary>
        public const int InternalFuzzyMatcherThreshold = 2000000;

        /// <summary>
        /// Fuzzy matcher threshold.
        /// This threshold defines when to fallback on simple matcher.
        /// </summary>
        public static int FuzzyMatcherThreshold { get; set; }

        /// <summary>
        /// Use simple matcher instead of fuzzy matcher
        /// </summary>
        public static bool UseSimpleMatcher { get; set; }

        /// <summary>
        /// Static constructor
        /// </summary>
        static HotlistMatcherBuilder()
        {
            // Starts at 2,000,000 unless a caller sets it; the property is not read by the code
            // here.
            FuzzyMatcherThreshold = InternalFuzzyMatcherThreshold;
        }

        /// <summary>
        /// Builds the correct hotlist matcher given options
        /// </summary>
        /// <returns>Hotlist matcher</returns>
        public static IMatcher Build(PlateListVersion version, PlateListSchema schema, bool useSimpleMatcher)
        {
            // The matcher reads the version's local text file, whose path comes from the version.
            string plateListTextFile = LocalFilePathBuilder.BuildPlateListTextFilePath(version);
            return InstanciateMatcher(new MatcherCreationContext(plateListTextFile, schema, version.Id, useSimpleMatcher));
        }

        private static IMatcher InstanciateDefaultMatcher()
        {
            return MatcherFactory.New();
        }

        private static IMatcher InstanciateMatcher(MatcherCreationContext matcherCreationContext)
        {
            // The simple matcher is chosen only when requested and the list is not the new wanted
            // list; every other case gets the factory default matcher.
            if (MustUseSimpleMatcher(matcherCreationContext))
                return InstanciateSimpleMatcher(matcherCreationContext);
            
            return InstanciateDefaultMatcher();
        }

        private static IMatcher InstanciateSimpleMatcher(MatcherCreationContext matcherCreationContext)
        {
            // The plate list file, parser, list id and encryption flag all come from the creation
            // context built in Build.
            return new SimpleMatcher(matcherCreationContext.PlateListFile,
                                     matcherCreationContext.Parser,
                                     matcherCreationContext.PlateListId,
                                     matcherCreationContext.IsEncrypted);
        }

        private static bool MustUseSimpleMatcher(MatcherCreationContext matcherCreationContext)
        {
            // The new wanted list never uses the simple matcher
            return matcherCreationContext.UseSimpleMatcher && matcherCreationContext.PlateListId != Constants.NewWantedPlateListGuid;
        }
    }
}
