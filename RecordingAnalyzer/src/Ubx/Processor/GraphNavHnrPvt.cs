/*
 * Builds one combined ground-speed table from two message kinds, HNR-PVT and NAV-PVT, so the two
 * speed sources can be compared over time. Initialize clears all state. Process runs once per
 * parsed record and only buffers speeds in a sorted dictionary keyed by time-of-week. Close does
 * all the writing: it stores the two invalid-timestamp counts in the metadata, then emits rows in
 * ascending time order before the base class closes the output. Nothing is written while records
 * arrive, so rows appear only once Close runs.
 */
using log4net;
using RecordingAnalyzer.Core;
using RecordingAnalyzer.Ubx.Data;
using System.Collections.Generic;
using System.Reflection;

namespace RecordingAnalyzer.Ubx.Processor
{
    internal class GraphNavHnrPvt : BaseGraphProcessor
    {
        #region ログ出力のための宣言
        private static readonly ILog LOGGER = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        #endregion

        #region 定数
        private const string DATA_FILE_NAME = "ubx_nav_and_hnr-pvt.tsv";
        private const string PROP_KEY_INVALID_ITOW_HNR_PVT_COUNTER = "recording.ubx.invalidItow.hnrpvt";
        private const string PROP_KEY_INVALID_ITOW_NAV_PVT_COUNTER = "recording.ubx.invalidItow.navpvt";
        #endregion

        #region プロパティ

        public ElapsedTimeHelper Helper { get; set; } = new ElapsedTimeHelper();

        #endregion

        #region フィールド

        private int invalidItowNavPvt = 0;
        private int invalidItowHnrPvt = 0;
        /// <summary>
        /// Keyed by iTOW in milliseconds; the sorted order lets Close write rows chronologically
        /// and treat the smallest key as time zero.
        /// </summary>
        private SortedDictionary<uint, HnrPvtSpeedData> _dataDic = new SortedDictionary<uint, HnrPvtSpeedData>();

        /// <summary>
        /// One buffered sample: which message it came from and its ground speed in mm/s, taken
        /// unchanged from the record.
        /// </summary>
        private class HnrPvtSpeedData
        {
            public enum SpeedSource
            {
                NONE,
                HNR,
                NAV
            };

            public SpeedSource speedSource;
            public int speed = 0;

            public HnrPvtSpeedData(SpeedSource _speedSource, int _groundSpeed)
            {
                this.speedSource = _speedSource;
                this.speed = _groundSpeed;
            }
        }
        #endregion

        #region メソッド

        public GraphNavHnrPvt() : base(DATA_FILE_NAME)
        {
        }

        public override void Initialize(RecordingAnalyzer.Core.Properties metadata, BaseProcessContext procCtxt)
        {
            base.Initialize(metadata, procCtxt);

            Helper.Reset(procCtxt.ElapsedTimeOffsetSec, 0);
            // A fresh dictionary and zeroed counters keep samples and counts from a previous run
            // out of this one.
            _dataDic = new SortedDictionary<uint, HnrPvtSpeedData>();
            invalidItowNavPvt = 0;
            invalidItowHnrPvt = 0;
        }

        public override void Process()
        {
            HnrPvtData hnrpvt = _procCtxt.ParsedRecord as HnrPvtData;
            NavPvtData navpvt = _procCtxt.ParsedRecord as NavPvtData;

            // Records of any other type are ignored and do not mark the processor as having data.
            if (hnrpvt == null && navpvt == null)
            {
                return;
            }

            _hasData = true;

            if(hnrpvt != null)
            {
                // An iTOW of zero is counted as invalid, and the record is dropped before it can
                // claim a key.
                if(hnrpvt.iTOW == 0)
                {
                    invalidItowHnrPvt += 1;
                    return;
                }
                // When two records share an iTOW, the second is stored at iTOW + 1 so both
                // survive, and a third with the same iTOW finds both keys taken and is silently
                // dropped. For example, an HNR record at 1000 takes key 1000, and a NAV record at
                // 1000 then takes 1001.
                if (!_dataDic.ContainsKey(hnrpvt.iTOW))
                {
                    _dataDic.Add(hnrpvt.iTOW, new HnrPvtSpeedData(HnrPvtSpeedData.SpeedSource.HNR, hnrpvt.GroundSpeed));
                }
                else if (!_dataDic.ContainsKey(hnrpvt.iTOW + 1))
                {
                    _dataDic.Add(hnrpvt.iTOW + 1, new HnrPvtSpeedData(HnrPvtSpeedData.SpeedSource.HNR, hnrpvt.GroundSpeed));
                }
            }

            if(navpvt != null)
            {
                // Same invalid-timestamp rule as for HNR, counted separately.
                if (navpvt.iTOW == 0)
                {
                    invalidItowNavPvt += 1;
                    return;
                }

                if (!_dataDic.ContainsKey(navpvt.iTOW))
                {
                    _dataDic.Add(navpvt.iTOW, new HnrPvtSpeedData(HnrPvtSpeedData.SpeedSource.NAV, navpvt.GroundSpeed));
                }
                else
                {
                    if (!_dataDic.ContainsKey(navpvt.iTOW + 1))
                    {
                        _dataDic.Add(navpvt.iTOW + 1, new HnrPvtSpeedData(HnrPvtSpeedData.SpeedSource.NAV, navpvt.GroundSpeed));
                    }
                }
            }
        }

        protected override void WriteHeaders()
        {
            WriteField("iTOW");
            WriteField("GroundSpeed HNR kph");
            WriteField("GroundSpeed PVT kph");
            WriteField("SOURCE");
            WriteField("GroundSpeed HNR mmps");
            WriteField("GroundSpeed PVT mmps");
            WriteLine();
        }

        public override void Close()
        {
            int hnrSpeed = 0;
            int navSpped = 0;
            uint firstItow = 0;
            bool first = true;

            _metadata.PutProperty(PROP_KEY_INVALID_ITOW_HNR_PVT_COUNTER, this.invalidItowHnrPvt.ToString());
            _metadata.PutProperty(PROP_KEY_INVALID_ITOW_NAV_PVT_COUNTER, this.invalidItowNavPvt.ToString());


            // Each row carries the speed of its own source plus the most recent speed seen from
            // the other source, carried forward from earlier rows; until the other source has
            // appeared, that column is 0. Only HNR and NAV entries are ever stored, so every row
            // gets exactly one of the two branches below.
            foreach(KeyValuePair<uint, HnrPvtSpeedData> entry in _dataDic)
            {
                if (first)
                {
                    first = false;
                    firstItow = entry.Key;
                }

                // Elapsed seconds from the first stored key: with a first key of 100000 and this
                // key at 100250, (100250 - 100000) / 1000 = 0.25.
                double sec = (double)(entry.Key - firstItow) / 1000.0;
                WriteField(sec);

                if(entry.Value.speedSource == HnrPvtSpeedData.SpeedSource.HNR)
                {
                    // Multiplying mm/s by 0.0036 gives km/h, so 10000 mm/s becomes 36 km/h; the
                    // raw mm/s values follow after the source label.
                    WriteField(entry.Value.speed * 0.0036);        // mm/s -> km/h
                    WriteField(navSpped * 0.0036);      // mm/s -> km/h

                    WriteField("HNR");
                    WriteField(entry.Value.speed);
                    WriteField(navSpped);

                    

                    // Remembered so that later NAV rows can fill the HNR columns.
                    hnrSpeed = entry.Value.speed;

                }

                if (entry.Value.speedSource == HnrPvtSpeedData.SpeedSource.NAV)
                {
                    WriteField(hnrSpeed * 0.0036);      // mm/s -> km/h
                    WriteField(entry.Value.speed * 0.0036);    // mm/s -> km/h

                    WriteField("NAV");
                    WriteField(hnrSpeed);
                    WriteField(entry.Value.speed);

                    navSpped = entry.Value.speed;
                    
                }


                WriteLine();
            }

            base.Close();
        }

        #endregion
    }
}
