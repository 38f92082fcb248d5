/*
 * Splits an InstrumentationStats record into its individual wheel tick period items, skipping
 * other item types. MasterHandler's processors run once per item, with the context's ParsedRecord
 * temporarily set to that item. The original record is put back afterwards, so processors that run
 * later still see the whole InstrumentationStats record.
 */
using System.Reflection;
using log4net;
using Spring.Objects.Factory.Attributes;
using RecordingAnalyzer.Core;
using RecordingAnalyzer.NavDiag.Data;

namespace RecordingAnalyzer.NavDiag.Processor
{
    internal class InstrOdoWheelTickPeriodsHandler : BaseNavDiagProcessor
    {
        /// <summary>
        /// Must be supplied through Spring injection. Its RecordProcessors are the children run for
        /// each item.
        /// </summary>
        [Required]
        public NavDiagRecordingHandlers MasterHandler { get; set; }

        public override void Initialize(Properties metadata, BaseProcessContext procCtxt)
        {
            base.Initialize(metadata, procCtxt);
        }

        public override void Process()
        {
            var data = _procCtxt.ParsedRecord as InstrumentationStats;
            if (data == null || data.ParsedInstrData.Count == 0)
            {
                return;
            }

            try
            {
                // process the array in the same order as the original data, to preserve the sequence
                // (many sub-processors are assuming data order)
                foreach (var instrData in data.ParsedInstrData)
                {
                    var instrDataOdoWheelTickPeriods = instrData as InstrDataOdoWheelTickPeriods;
                    if (instrDataOdoWheelTickPeriods != null)
                    {
                        ProcessInstrData(instrDataOdoWheelTickPeriods);
                    }
                }
            }
            finally
            {
                // Placed in finally so the original record is restored even if a child throws.
                _procCtxt.ParsedRecord = data;
            }
        }

        private void ProcessInstrData(InstrDataOdoWheelTickPeriods data)
        {
            // Children read the item from the shared context, so it must be set before they run.
            _procCtxt.ParsedRecord = data;
            foreach (var child in MasterHandler.RecordProcessors)
            {
                child.Process();
            }
        }

        private static readonly ILog LOGGER = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
