using RecordingAnalyzer.Core;
using RecordingAnalyzer.Ubx;
using RecordingAnalyzer.Ubx.Data;
using RecordingAnalyzer.Ubx.Processor;
using RecordingAnalyzer.Ubx.UbxMsgParser;
using Xunit;

namespace RecordingAnalyzer.Tests
{
    /// <summary>
    /// UBX parsers and processors on their own, fed as UbxRecordingHandler feeds them.
    /// </summary>
    public class UbxRecordingTests
    {
        [Fact]
        public void CfgMsgWithOneRateByteIsParsed()
        {
            var msg = (CfgMsg)new CfgMsgParser().ParseMessage(new byte[] { 0x01, 0x07, 1 }, 0, 3);

            Assert.Equal(1, msg.msgIdCfgSz);
            Assert.Equal(1, msg.config[0]);
        }

        [Fact]
        public void NavSvinfoShorterThanItsChannelsIsRefused()
        {
            var payload = new byte[8];
            payload[4] = 2; // two channels, no block

            Assert.Null(new NavSvinfoParser().ParseMessage(payload, 0, payload.Length));
        }

        [Fact]
        public void ElapsedTimeIncludesTheRecordingOffset()
        {
            var helper = new ElapsedTimeHelper();
            helper.Reset(5.0, 0.0);

            helper.GetElapsedTimeSec(1000);
            Assert.Equal(6.0, helper.GetElapsedTimeSec(2000), 3);
        }

        [Fact]
        public void StartWithoutDurationKeepsLaterRecords()
        {
            var meta = new Properties();
            meta.PutProperty("recording.ubx.time_start_sec", "5");
            var ctxt = new UbxProcessContext();
            var calc = new UbxElapsedTimeCalculator();
            calc.Initialize(meta, ctxt);

            for (uint ms = 0; ms <= 8000; ms += 1000)
            {
                ctxt.ParsedRecord = new NavPvtData { iTOW = ms };
                calc.Process();
            }

            Assert.False(ctxt.IsRecordDiscarded);
        }

        [Fact]
        public void CfgEsfgawtTimestampIsInSeconds()
        {
            var meta = new Properties();
            var ctxt = new UbxProcessContext { ElapsedTimeInSec = 12.345, ParsedRecord = new CfgEsfgawtData() };
            var reporter = new UbxCfgEsfgawtReporter();
            reporter.Initialize(meta, ctxt);

            reporter.Process();
            reporter.Close();

            Assert.Equal("12.345", meta.GetProperty("ubx_cfg_esfgawt.last_msg.timestamp"));
        }
    }
}
