/*
 * Sorts the time gaps between consecutive NAV-PVT fixes into five ranges and saves the counts as
 * recording metadata. BaseUbxProcessor holds the metadata and the UBX process context from
 * Initialize until Close, which clears them, so Initialize must come first and subclasses must
 * write metadata before calling base.Close. GpsTimeGapDetector reads each fix's iTOW, skips gaps
 * that end inside a blanking period after the first fix, and logs every gap of one second or more.
 */
using System;
using System.Reflection;
using log4net;
using RecordingAnalyzer.Core;
using RecordingAnalyzer.Ubx.Data;

namespace RecordingAnalyzer.Ubx.Processor
{
    public abstract class BaseUbxProcessor : IRecordProcessor
    {

        protected Core.Properties _metadata;
        protected UbxProcessContext _procCtxt;

        public abstract void Process();

        protected BaseUbxProcessor()
        {
        }

        public virtual void Initialize(Core.Properties metadata, BaseProcessContext procCtxt)
        {
            // Rejects any other context type up front so subclasses can use the typed _procCtxt
            // without casting.
            if (!(procCtxt is UbxProcessContext))
            {
                throw new Exception("procCtxt must be a " + typeof(UbxProcessContext).Name);
            }
            _metadata = metadata;
            _procCtxt = (UbxProcessContext)procCtxt;
        }

        public virtual void Close()
        {
            // Subclasses that write metadata in Close must do so before calling this, since
            // _metadata is null afterwards.
            _metadata = null;
            _procCtxt = null;
        }
    }

    public class GpsTimeGapDetector : BaseUbxProcessor
    {
        private static readonly ILog LOGGER = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private const int TIME_GAP_BIN_SIZE = 5;
        private const string PROP_KEY_0_TO_HALF_SEC = "ubx_gps_itow_gap.0_to_half_sec";
        private const string PROP_KEY_HALF_TO_1_SEC = "ubx_gps_itow_gap.half_sec_to_1sec";
        private const string PROP_KEY_1_TO_2_SEC = "ubx_gps_itow_gap.1_to_2sec";
        private const string PROP_KEY_2_TO_3_SEC = "ubx_gps_itow_gap.2_to_3sec";
        private const string PROP_KEY_3_SEC_TO_INFINITY = "ubx_gps_itow_gap.3sec_to_infinity";

        public uint BlankingPeriodMillis { get; set; } = 10 * 1000;

        /// <summary>
        /// Set true by Initialize; the next NAV-PVT record only sets the reference times and the
        /// bins and is never itself binned.
        /// </summary>
        private bool _firstRecord;
        private uint _firstITOW;
        private uint _lastITOW;
        private uint[] _timegapBins;

        public GpsTimeGapDetector()
        {
        }

        public override void Initialize(Core.Properties metadata, BaseProcessContext procCtxt)
        {
            base.Initialize(metadata, procCtxt);
            _firstRecord = true;
        }

        public override void Process()
        {
            NavPvtData navPvtData = _procCtxt.ParsedRecord as NavPvtData;
            if (navPvtData == null)
                return;

            uint nowITOW = navPvtData.iTOW;

            if (_firstRecord)
            {
                _firstRecord = false;
                _firstITOW = nowITOW;
                // The bins exist only once a fix has arrived; Close uses a null array to skip
                // writing metadata.
                _timegapBins = new uint[TIME_GAP_BIN_SIZE];
            }
            else if (nowITOW >= _lastITOW)
            {
                // gaps inside the blanking period are ignored
                if (BlankingPeriodMillis == 0 || nowITOW >= _firstITOW + BlankingPeriodMillis)
                {
                    uint nowGap = nowITOW - _lastITOW;

                    // Bins are half-open millisecond ranges: [0,500), [500,1000), [1000,2000),
                    // [2000,3000) and 3000 up; e.g. a 1200 ms gap goes to bin 2 and is logged.
                    if (nowGap < 500)
                    {
                        _timegapBins[0]++;
                    }
                    else if (nowGap < 1000)
                    {
                        _timegapBins[1]++;
                    }
                    else if (nowGap < 2000)
                    {
                        _timegapBins[2]++;
                        LOGGER.Info($"timeGapMsec={nowGap} at elapsed time {nowITOW - _firstITOW}");
                    }
                    else if (nowGap < 3000)
                    {
                        _timegapBins[3]++;
                        LOGGER.Info($"timeGapMsec={nowGap} at elapsed time {nowITOW - _firstITOW}");
                    }
                    else
                    {
                        _timegapBins[4]++;
                        LOGGER.Info($"timeGapMsec={nowGap} at elapsed time {nowITOW - _firstITOW}");

                    }
                }
            }
            // Updated on every fix, including blanked and backward ones, so each counted gap is
            // measured from the fix just before it.
            _lastITOW = nowITOW;
        }

        public override void Close()
        {
            if (_timegapBins != null)
            {
                _metadata.PutProperty(PROP_KEY_0_TO_HALF_SEC, _timegapBins[0].ToString());
                _metadata.PutProperty(PROP_KEY_HALF_TO_1_SEC, _timegapBins[1].ToString());
                _metadata.PutProperty(PROP_KEY_1_TO_2_SEC, _timegapBins[2].ToString());
                _metadata.PutProperty(PROP_KEY_2_TO_3_SEC, _timegapBins[3].ToString());
                _metadata.PutProperty(PROP_KEY_3_SEC_TO_INFINITY, _timegapBins[4].ToString());
            }
            base.Close();
        }
    }
}
