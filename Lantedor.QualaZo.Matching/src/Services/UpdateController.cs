/*
 * Runs one update pass over a batch of plate lists in three phases. First, every list is forced
 * into the schema-download state and advanced once. Next, the lists left in the data-download
 * state are advanced in order. Last, the lists that reached the parsing state are advanced in
 * parallel. Each phase checks the State left by the phase before it, so the call order in Update
 * matters.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Matching.Entities;
using Lantedor.QualaZo.Matching.StateMachine;

namespace Lantedor.QualaZo.Matching.Services
{
    internal sealed class UpdateController
    {
        public void Update(IList<UpdateContext> updateContexts)
        {
            // A null or empty batch returns early and logs nothing.
            if (updateContexts == null || updateContexts.Count == 0)
                return;

            Logger.Matching.TraceEvent(TraceEventType.Verbose, 0, $"PlateListsUpdate: Start updating {updateContexts.Count} platelists.");

            var downloadStart = DateTime.UtcNow;
            DownloadSchema(updateContexts);
            DownloadData(updateContexts);
            var downloadTime = DateTime.UtcNow.Subtract(downloadStart);
            Logger.Matching.TraceEvent(TraceEventType.Verbose, 0, $"PlateListsUpdate: Spent {downloadTime.Format()} downloading {updateContexts.Count} platelists.");

            var parsingStart = DateTime.UtcNow;

            ParseData(updateContexts);
            var parsingTime = DateTime.UtcNow.Subtract(parsingStart);
            Logger.Matching.TraceEvent(TraceEventType.Verbose, 0, $"PlateListsUpdate: Spent {parsingTime.Format()} parsing {updateContexts.Count} platelists.");
        }

        private static void DownloadData(IEnumerable<UpdateContext> updateContexts)
        {
            foreach (var updateContext in updateContexts)
            {
                var plateList = updateContext.CurrentPlateList;

                // Only lists that the schema phase left in DownloadingDataState are advanced here.
                if (plateList.State != typeof(DownloadingDataState))
                    continue;

                plateList.UpdatePlateList(updateContext);
            }
        }

        private static void DownloadSchema(IEnumerable<UpdateContext> updateContexts)
        {
            foreach (var updateContext in updateContexts)
            {
                var plateList = updateContext.CurrentPlateList;

                // The state is set no matter what state the list had before, so each pass starts
                // again from the schema.
                plateList.SetCurrentState(new DownloadingSchemaState());

                plateList.UpdatePlateList(updateContext);
            }
        }

        private static void ParseData(IEnumerable<UpdateContext> updateContexts)
        {
            // UpdatePlateList may run on several threads at once for different contexts;
            // Parallel.ForEach returns only after every iteration ends.
            Parallel.ForEach(updateContexts, updateContext =>
            {
                var plateList = updateContext.CurrentPlateList;

                if (plateList.State != typeof(ParsingState))
                    return;

                plateList.UpdatePlateList(updateContext);
            });
        }
    }
}
