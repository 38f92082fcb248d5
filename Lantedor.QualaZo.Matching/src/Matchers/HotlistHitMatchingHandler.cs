namespace Lantedor.QualaZo.Matching.Matchers
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Linq;

    using Lantedor.QualaZo.Common.Communication;
    using Lantedor.QualaZo.Common.Diagnostics;
    using Lantedor.QualaZo.Matching.Entities;
    using Lantedor.QualaZo.Matching.Filters;
    using Lantedor.QualaZo.Matching.Enumerations;
    using Lantedor.QualaZo.Common.Entities;
    using Lantedor.QualaZo.Common.Enumerations;
    using Lantedor.Drawing;

    using Lantedor.Matcher;
    using Lantedor.Matcher.Strategies.Simple;
    using Hit = Lantedor.QualaZo.Matching.Entities.Hit;

    /// <summary>
    /// This class is responsible for finding a hit in an plate list.
    /// </summary>
    internal sealed class HotlistHitMatchingHandler : MatchingHandler, IHitListener
    {
        //------------------------------------------------------------
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="HotlistHitMatchingHandler"/> class.
        /// </summary>
        /// <param name="filters">
        /// The filters to be used.
        /// </param>
        public HotlistHitMatchingHandler(IEnumerable<IHitFilter> filters) : base(filters)
        {
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Finds the hits of a read in a plate list.
        /// </summary>
        /// <param name="plateList">
        /// The platelist in which we search.
        /// </param>
        /// <param name="read">
        /// The vehicle read to search.
        /// </param>
        /// <returns>
        /// The hits found in the plate list.
        /// </returns>
        public IList<PlateListHit> FindHits(PlateList plateList, Vehicle read)
        {
            // Lists of any other type give an empty result, so callers can pass mixed lists.
            if (plateList.Identity.Type != PlateListType.HotList)
            {
                return new List<PlateListHit>();
            }

            // DateTime.Now is used only for the elapsed time in the log; it is coarse and follows
            // clock changes.
            var start = System.DateTime.Now;
            Logger.Matching.TraceEvent(TraceEventType.Verbose, 0,
                                       "[{0}] - Looking for a match for read {1} ({2}) ({3} entries).",
                                       plateList.Signature, read.PlateNumber, read.State, plateList.Count);

            try
            {
                var matchedPlates = plateList.FindPlate(read);
                List<PlateListHit> hotlistHitCollection = new List<PlateListHit>();
                hotlistHitCollection.AddRange(ProcessMatchedPlates(plateList, read, matchedPlates));

                Logger.Matching.TraceEvent(TraceEventType.Verbose, 0, "[{0}] Read {1} ({2}) processed in {3} ms.",
                                           plateList.Signature,
                                           read.PlateNumber, read.State, System.DateTime.Now.Subtract(start).TotalMilliseconds);

                return hotlistHitCollection;
            }
            catch (FileNotFoundException e)
            {
                Logger.Matching.TraceEvent(TraceEventType.Warning, 0, "[{0}] - Read {1} ({2}) can't be processed. The plate list is no more associated with this Patroller and has been deleted : {3}",
                                            plateList.Signature, read.PlateNumber, read.State, e.Message);
            }
            return new List<PlateListHit>();
        }
        #endregion


        /// <summary>
        /// This method appends the hotlist attributes to the 
        /// <see cref="Lantedor.QualaZo.Matching.Entities.MatchedPlate"/>
        /// </summary>
        /// <param name="plateList">
        /// The <see cref="Lantedor.QualaZo.Matching.Entities.PlateList"/> 
        /// whose schema provides the attributes.
        /// </param>
        /// <param name="matchedPlate">
        /// The <see cref="Lantedor.QualaZo.Matching.Entities.MatchedPlate"/> receiving the attributes.
        /// </param>
        private static void AppendHotlistAttributes(PlateList plateList, MatchedPlate matchedPlate)
        {
            matchedPlate.AddAttribute(new HotlistRecordAttribute("hitpriority",
                plateList.Schema.Priority.ToString(CultureInfo.InvariantCulture)));

            matchedPlate.AddAttribute(new HotlistRecordAttribute("hitcolor",
                plateList.Schema.Color.ConvertARGBtoXString()));

            matchedPlate.AddAttribute(new HotlistRecordAttribute("hotlistname",
                    plateList.Schema.Name));

            // The "d" format writes the covert type as its number, not its name.
            matchedPlate.AddAttribute(new HotlistRecordAttribute("hide_coverttype",
                Enum.Format(typeof(CovertType), plateList.Schema.IsCovert, "d")));

            matchedPlate.AddAttribute(new HotlistRecordAttribute("hitaudiopath",
                plateList.Schema.AudioPath));

            matchedPlate.AddAttribute(new HotlistRecordAttribute("hide_OverridePrivacy",
                plateList.Schema.OverridePrivacy.ToString()));

        }

        private static bool IsManualCapture(ReadSourceType readSourceType)
        {
            // Only reads entered by hand (manual captures) get the state check in
            // ProcessMatchedPlates.
            return readSourceType == ReadSourceType.Manual;
        }
        /// <summary>
        /// Handle the changes on the list of hits by applying the filters.
        /// </summary>
        /// <param name="source">
        /// The hit provider source of the event.
        /// </param>
        /// <param name="e">
        /// The event arguments.
        /// </param>
        public void HandleHitChanged(IHitProvider source, HitChangedEventArgs e)
        {
            // Passes the change on only to filters that listen for hit changes; other filters are
            // skipped.
            HitFilters.Where(f => f is IHitListener).Select(f => f as IHitListener).ForEach(f => f.HandleHitChanged(source, e));
        }

        /// <summary>
        /// Processes matched plates. Basically, it creates a list of hit for every matched plates.
        /// </summary>
        /// <param name="plateList">The platelist.</param>
        /// <param name="read">The read.</param>
        /// <param name="matchedPlates">The matched plates.</param>
        /// <returns>List of hits for the matched plates.</returns>
        private static IEnumerable<PlateListHit> ProcessMatchedPlates(PlateList plateList, Vehicle read, IEnumerable<MatchedPlate> matchedPlates)
        {
            List<PlateListHit> plateListHitCollection = new List<PlateListHit>();
            foreach (var plate in matchedPlates)
            {
                if (plate is NullMatchedPlate)
                {
                    Logger.Matching.TraceEvent(TraceEventType.Verbose, 0,
                        "[{0}] - No match found for read {1} ({2}).",
                        plateList.Signature, read.PlateNumber, read.State);
                }
                else if (!plate.IsEffective)
                {
                    Logger.Matching.TraceEvent(TraceEventType.Verbose, 0,
                       "[{0}] - Match for read {1} ({2}) is ignored because it is NOT EFFECTIVE yet.",
                       plateList.Signature, read.PlateNumber, read.State);
                }
                else if (IsManualCapture(read.ReadSource) && !string.IsNullOrEmpty(read.State) && !string.IsNullOrEmpty(plate.PlateState) && !string.Equals(read.State, plate.PlateState, StringComparison.OrdinalIgnoreCase))
                {
                    // A manually captured read whose state differs from the matched plate's state is excluded.
                    Logger.Matching.TraceEvent(TraceEventType.Verbose, 0,
                        "[{0}] - Match partially found for read {1} ({2}) however plate state is different: {3} {4}",
                        plateList.Signature, read.PlateNumber, read.State, plate.PlateNumber, plate.PlateState);
                }
                else
                {
                    Logger.Matching.TraceEvent(TraceEventType.Verbose, 0,
                        "[{0}] - Match found for read {1} ({2}): {3} ({4})",
                        plateList.Signature, read.PlateNumber, read.State, plate.PlateNumber, plate.PlateState);

                    // Attributes are added before the hit is created, so every hit created here
                    // carries its list's details.
                    AppendHotlistAttributes(plateList, plate);
                    plateListHitCollection.Add(new HotlistHit(plateList, read, plate));
                }
            }
            return plateListHitCollection;
        }

        /// <summary>
        /// Applies hotlist strategy into the collection of plates provided.
        /// </summary>
        /// <param name="plateLists">
        /// The plate lists used for hit matching.
        /// </param>
        /// <param name="read">The vehicle read to be processed.</param>
        /// <returns>
        /// The collection of hits.
        /// </returns>
        public override IEnumerable<Hit> Process(HitMatchingPlateLists plateLists, Vehicle read)
        {
            var hits = new List<Hit>();
            foreach (var plateList in plateLists.ActivePlateLists)
            {
                hits.AddRange(FindHits(plateList, read));
            }

            // Inactive hotlists are matched only so that rejected hits are logged; their hits are
            // never added to the result.
            foreach (var plateList in plateLists.InactivePlateLists.Where(p => p.HasMatcher && p.Schema.PlateListType == PlateListType.HotList))
            {
                foreach (var plateListHit in FindHits(plateList, read))
                {
                   Logger.Matching.TraceEvent(TraceEventType.Information, 0, "The hit [{0} - {1} - {2}] has been rejected because the platelist was not selected by the user.", 
                                               plateListHit.MatchedPlate.PlateNumber,
                                               plateListHit.MatchedPlate.PlateState, 
                                               plateListHit.MatchedPlate.PlateListSchema.Name);
                }
            }

            // Filters change the list in place, so they must run before it is returned.
            ApplyFilters(hits);
            return hits;
        }
    }
}
