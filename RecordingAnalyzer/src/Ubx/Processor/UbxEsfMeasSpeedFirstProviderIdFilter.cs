/*
 * Keeps sensor speed messages only from the provider of the first such message and drops the rest
 * by clearing the shared record. The provider is fixed by the first speed message after Initialize
 * and never changes. A warning is logged once for each other provider. The chosen id and the kept
 * and dropped counts are stored at close.
 */
using System.Collections.Generic;
using System.Reflection;
using log4net;
using RecordingAnalyzer.Ubx.Data;

namespace RecordingAnalyzer.Ubx.Processor
{
    public class UbxEsfMeasSpeedFirstProviderIdFilter : BaseUbxProcessor
    {
        private static readonly ILog LOGGER = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private const string PROP_KEY_PROV_ID = "ubx_esf_meas_speed_first_provider_id_filter.selected_provider_id";
        private const string PROP_KEY_DROPPED_MSG_COUNT = "ubx_esf_meas_speed_first_provider_id_filter.dropped_msg_count";
        private const string PROP_KEY_KEPT_MSG_COUNT = "ubx_esf_meas_speed_first_provider_id_filter.kept_msg_count";


        /// <summary>
        /// True until the first speed message picks the provider; a separate flag is needed because
        /// provider id 0 must still be selectable.
        /// </summary>
        private bool _firstTime;

        /// <summary>
        /// Providers already warned about; the selected provider is never added to this set.
        /// </summary>
        private readonly HashSet<uint> _knownProviderIds = new HashSet<uint>();

        private uint _droppedMsgCount;
        private uint _keptMsgCount;

        private uint _selectedProviderId;

        public UbxEsfMeasSpeedFirstProviderIdFilter()
        {
        }

        public override void Initialize(Core.Properties metadata, Core.BaseProcessContext procCtxt)
        {
            base.Initialize(metadata, procCtxt);

            _firstTime = true;
            _knownProviderIds.Clear();
            _droppedMsgCount = 0;
            _keptMsgCount = 0;
            // If no speed message arrives, Close writes this zero as the provider id.
            _selectedProviderId = 0;
        }

        public override void Process()
        {
            EsfMeasData data = _procCtxt.ParsedRecord as EsfMeasData;
            if ((data == null) || (!data.Data.ContainsKey(SensorDataType.SPEED)))
            {   // Only check speed messages
                return;
            }
            uint currentProviderId = data.ProviderId;
            if (_firstTime)
            {
                _firstTime = false;
                _selectedProviderId = currentProviderId;
            }
            // Providers 3, 3, 5, 3, 5 give three kept, two dropped and one warning, for provider
            // 5.
            if (_selectedProviderId == currentProviderId)
            {
                _keptMsgCount++;
                // Do not drop this message
                return;
            }

            // Only speed messages reach this point; non-speed records returned earlier and are
            // never dropped here.
            _procCtxt.ParsedRecord = null;
            _droppedMsgCount++;

            // Log only once for each provider
            if (!_knownProviderIds.Contains(currentProviderId))
            {
                LOGGER.Warn("Dropping ESF-MEAS speed message from provider ID '" + currentProviderId + "'");
                _knownProviderIds.Add(currentProviderId);
            }
        }

        public override void Close()
        {
            _metadata.PutProperty(PROP_KEY_PROV_ID, _selectedProviderId.ToString());
            _metadata.PutProperty(PROP_KEY_DROPPED_MSG_COUNT, _droppedMsgCount.ToString());
            _metadata.PutProperty(PROP_KEY_KEPT_MSG_COUNT, _keptMsgCount.ToString());

            base.Close();
        }
    }
}
