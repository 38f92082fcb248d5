/*
 * Thins wheel-speed measurements to one per burst from a single configured provider. Rejected
 * messages are hidden from later processors by nulling the shared parsed record. Messages from
 * other providers are always dropped, with one warning per provider id. The chosen provider's
 * messages are grouped by time tag: a group starts at a message and spans the next
 * GuardPeriodMillis, and only the message at index PickMsgIndex in each group is kept. Close
 * writes the kept and dropped counts to metadata.
 */
using log4net;
using RecordingAnalyzer.Core;
using RecordingAnalyzer.Ubx.Data;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace RecordingAnalyzer.Ubx.Processor
{
    public class UbxEsfMeasSpeedFixedProviderIdFilter : BaseUbxProcessor
    {
        private static readonly ILog LOGGER = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private static string PROP_KEY_PROVIDER_ID = MethodBase.GetCurrentMethod().DeclaringType + ".provider_id";
        private static readonly UInt32 DEFAULT_PROVIDER_ID = 0;

        private const string PROP_KEY_DROPPED_MSG_COUNT = "ubx_esf_meas_speed_fixed_provider_id_filter.dropped_msg_count";
        private const string PROP_KEY_KEPT_MSG_COUNT = "ubx_esf_meas_speed_fixed_provider_id_filter.kept_msg_count";

        private bool _firstTime;
        private UInt32 _timetagLastMsg;
        private UInt32 _droppedMsgCount;
        private UInt32 _keptMsgCount;
        private UInt32 _msgIndex;
        private readonly HashSet<UInt32> _knownProviderIds = new HashSet<UInt32>();

        public UInt32 EsfMeasProviderId { get; set; } = DEFAULT_PROVIDER_ID;

        public UInt32 GuardPeriodMillis { get; set; } = 25;

        public UInt32 PickMsgIndex { get; set; } = 0;

        public UbxEsfMeasSpeedFixedProviderIdFilter() { }

        public override void Initialize(Properties metadata, BaseProcessContext procCtxt)
        {
            base.Initialize(metadata, procCtxt);
            // This is read on every Initialize, so the metadata value replaces anything assigned
            // to the property earlier.
            EsfMeasProviderId = metadata.GetProperty(PROP_KEY_PROVIDER_ID, DEFAULT_PROVIDER_ID);
            _firstTime = true;
            _knownProviderIds.Clear();
            _droppedMsgCount = 0;
            _keptMsgCount = 0;
            _msgIndex = 0;
        }

        public override void Process()
        {
            EsfMeasData esfMeas = _procCtxt.ParsedRecord as EsfMeasData;
            // Records without a speed sample are neither counted nor altered.
            if (esfMeas == null || !esfMeas.Data.ContainsKey(SensorDataType.SPEED)) // ESF-MEAS SPEED
                return;

            UInt32 providerId = esfMeas.ProviderId;
            if (providerId != EsfMeasProviderId)
            {
                // Later processors that read the shared record see null and skip it.
                _procCtxt.ParsedRecord = null; // discard msg, continue processing
                _droppedMsgCount++;
                // The set makes the warning fire once per provider id per run, while every dropped
                // message is still counted.
                if (!_knownProviderIds.Contains(providerId))
                {
                    LOGGER.Warn("Dropping ESF-MEAS speed message from provider ID '" + providerId + "'");
                    _knownProviderIds.Add(providerId);
                }
                return; // done
            }
            UInt32 timetag = esfMeas.TimeTag;
            if (_firstTime)
            {
                _firstTime = false;
                _timetagLastMsg = timetag;
            }
            else if (timetag < _timetagLastMsg + GuardPeriodMillis)
            {
                // The anchor stays at the group's first time tag, so the window does not slide.
                // Example with guard 25 and pick 0: tags 1000, 1010 and 1030 get indices 0, 1 and
                // 0, so 1000 and 1030 are kept and 1010 is dropped.
                _msgIndex++;
            }
            else
            {
                // A message at or past the end of the window starts a new group at index 0.
                _timetagLastMsg = timetag;
                _msgIndex = 0;
            }
            // If PickMsgIndex exceeds a group's size, nothing from that group is kept.
            if (_msgIndex == PickMsgIndex)
            {
                _keptMsgCount++;
                return; // keep msg, continue processing
            }

            _procCtxt.ParsedRecord = null; // discard msg, continue processing
            _droppedMsgCount++;
        }

        public override void Close()
        {
            // The flag clears only after a message from the chosen provider. A run whose speed
            // messages all came from other providers therefore writes no counts.
            if (!_firstTime)
            {
                _metadata.PutProperty(PROP_KEY_DROPPED_MSG_COUNT, _droppedMsgCount.ToString());
                _metadata.PutProperty(PROP_KEY_KEPT_MSG_COUNT, _keptMsgCount.ToString());
            }

            base.Close();
        }
    }
}
