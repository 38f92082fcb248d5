using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RecordingAnalyzer;
using RecordingAnalyzer.Core;
using RecordingAnalyzer.Ubx.Data;
using RecordingAnalyzer.Ubx.UbxMsgParser;
using Spring.Context.Support;
using Xunit;

namespace RecordingAnalyzer.Tests
{
    /// <summary>
    /// Runs MainApp as the program's config wires it (Spring objects of App.config), on recordings
    /// made here. One class, so the runs (which share the context's singletons and change the
    /// current directory while the HTML summary is merged) never overlap.
    /// </summary>
    public class RecordingAnalyzerTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "ra-tests-" + Guid.NewGuid().ToString("N"));

        public RecordingAnalyzerTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        private static MainApp MainApp()
        {
            return (MainApp)ContextRegistry.GetContext().GetObject("MAIN_APP");
        }

        private string Out => Path.Combine(_dir, "out");

        private string WriteTestCase(string id, params string[] lines)
        {
            string path = Path.Combine(_dir, id + ".properties");
            File.WriteAllLines(path, lines);
            return path;
        }

        private Properties Analyzed(string id)
        {
            var props = new Properties();
            props.Load(Path.Combine(Out, id, id + ".properties"));
            return props;
        }

        /// <summary>
        /// 027's HTTP transaction log: navigation once a second, GPS stats twice, one failed request.
        /// </summary>
        private void WriteNavDiagLog(string name)
        {
            var rows = new List<string> { "timestamp,method,URL,status_code,response" };
            for (int i = 0; i < 10; i++)
            {
                string ts = "2024-05-14 09:30:0" + i + ".000";
                rows.Add(ts + ",GET,http://localhost/v1/navigation,OK,\"09:30:0" + i + ".00;"
                    + (-73.45 + 0.0001 * i).ToString("0.0000000", System.Globalization.CultureInfo.InvariantCulture)
                    + ";45.5000000;95.0;36.0;90.0;" + (10 * i) + ";0;2;2;3;9;6\"");
                if (i % 5 == 0)
                {
                    rows.Add(ts + ",GET,http://localhost/v1/diagnostic/gps/stats,OK,\"3;1;" + (8 + i) + ";80;5000;12;1;0;2;1;1;3;0;0;F4240;C68E140;0;0;0;0;0;0;0\"");
                }
            }
            rows.Insert(3, "2024-05-14 09:30:01.500,GET,http://localhost/v1/diagnostic/monitor,NotFound,\"\"");
            File.WriteAllLines(Path.Combine(_dir, name), rows);
        }

        private static byte[] UbxFrame(byte cls, byte id, byte[] payload)
        {
            var body = new List<byte> { cls, id, (byte)payload.Length, (byte)(payload.Length >> 8) };
            body.AddRange(payload);
            byte a = 0, b = 0;
            foreach (byte x in body)
            {
                a += x;
                b += a;
            }
            return new byte[] { 0xB5, 0x62 }.Concat(body).Concat(new[] { a, b }).ToArray();
        }

        private static byte[] NavPvt(int second)
        {
            var p = new byte[92];
            BitConverter.GetBytes((uint)(208200000 + second * 1000)).CopyTo(p, 0);
            BitConverter.GetBytes((ushort)2024).CopyTo(p, 4);
            p[6] = 5; p[7] = 14; p[8] = 9; p[9] = 30; p[10] = (byte)second;
            p[11] = 0x03; // valid date and time
            p[20] = 3;    // 3D fix
            p[21] = 0x01; // gnssFixOK
            p[23] = 9;    // satellites
            BitConverter.GetBytes(-734500000 + second * 1000).CopyTo(p, 24);
            BitConverter.GetBytes(455000000).CopyTo(p, 28);
            return UbxFrame(0x01, 0x07, p);
        }

        private void WriteUbx(string name)
        {
            var bytes = new List<byte>();
            for (int s = 0; s < 5; s++)
            {
                bytes.AddRange(NavPvt(s));
            }
            byte[] corrupt = NavPvt(5);
            corrupt[corrupt.Length - 2] ^= 0xFF;
            bytes.AddRange(corrupt);
            bytes.AddRange(NavPvt(6));
            File.WriteAllBytes(Path.Combine(_dir, name), bytes.ToArray());
        }

        [Fact]
        public void NavDiagLogIsAnalysedIntoMetadataAndKml()
        {
            WriteNavDiagLog("nav_http_log.txt");
            string tc = WriteTestCase("nav1", "recording.nav_diag.files=nav_http_log.txt");

            MainApp().Run(new[] { "-o", Out, tc });

            Properties meta = Analyzed("nav1");
            Assert.Equal("1", meta.GetProperty("recording.nav_diag.files.count"));
            Assert.Equal("true", meta.GetProperty("nav_diag_pvt_data_present"));
            Assert.Equal("9", meta.GetProperty("duration_sec"));
            Assert.Equal("2024-05-14 09:30:00.000", meta.GetProperty("start_time"));
            Assert.Equal("90m", meta.GetProperty("distance_nav_travelled"));
            Assert.Equal("13", meta.GetProperty("gps_numsv.max"));
            string kml = File.ReadAllText(Path.Combine(Out, "nav1", "nav_pvt.kml"));
            Assert.Contains("-73.45", kml);
            Assert.True(File.Exists(Path.Combine(Out, "nav1", "nav-diag_navigation.tsv")));
        }

        [Fact]
        public void UbxRecordingIsParsedAndCountedSkippingACorruptFrame()
        {
            WriteUbx("rec_ubx-streaming.ubx");
            string tc = WriteTestCase("ubx1", "recording.ubx.files=rec_ubx-streaming.ubx");

            MainApp().Run(new[] { "-o", Out, tc });

            Properties meta = Analyzed("ubx1");
            Assert.Equal("6", meta.GetProperty("recording.ubx.TotalRawMessageCount"));
            Assert.Equal("6", meta.GetProperty("recording.ubx.TotalParsedCount"));
            Assert.Equal("1", meta.GetProperty("recording.ubx.ChecksumErrorCount"));
            Assert.Equal("7", meta.GetProperty("recording.ubx.MsgCount.0x0107"));
            // Six NAV-PVT rows after the header: the corrupt frame never reaches the processors.
            Assert.Equal(7, File.ReadAllLines(Path.Combine(Out, "ubx1", "ubx_nav-pvt.tsv")).Length);
            Assert.True(File.Exists(Path.Combine(Out, "ubx1", "ubx_nav_pvt.kml")));
        }

        [Fact]
        public void CsvAndHtmlSummariesListTheTestCasesOfAnIndex()
        {
            WriteNavDiagLog("nav_http_log.txt");
            Directory.CreateDirectory(Path.Combine(_dir, "RUNS_a"));
            File.WriteAllLines(Path.Combine(_dir, "RUNS_a", "a1.properties"), new[] { "recording.nav_diag.files=../nav_http_log.txt" });
            File.WriteAllLines(Path.Combine(_dir, "RUNS.txt"), new[] { "RUNS_a/a1.properties", "" });

            MainApp().Run(new[] { "-o", Out, "-i", Path.Combine(_dir, "RUNS.txt") });

            string[] csv = File.ReadAllLines(Path.Combine(Out, "recording_analysis_summary.csv"));
            Assert.StartsWith("test_case_id,input_metadata_file,", csv[0]);
            Assert.StartsWith("a1,a1.properties,", csv[1]);
            string html = File.ReadAllText(Path.Combine(Out, "recording_analysis_summary.html"));
            Assert.Contains("<td>a1</td>", html);
            Assert.Contains("href=\"a1/nav_pvt.kml\"", html);
            Assert.DoesNotContain("$", html);
        }

        [Fact]
        public void DoneTestCaseIsSkippedUnlessForced()
        {
            WriteNavDiagLog("nav_http_log.txt");
            string tc = WriteTestCase("nav2", "recording.nav_diag.files=nav_http_log.txt");
            MainApp().Run(new[] { "-o", Out, tc });
            string saved = Path.Combine(Out, "nav2", "nav2.properties");
            File.AppendAllText(saved, "marker=kept\n");

            MainApp().Run(new[] { "-o", Out, tc });
            Assert.Equal("kept", Analyzed("nav2").GetProperty("marker"));

            MainApp().Run(new[] { "-o", Out, "-f", tc });
            Assert.Null(Analyzed("nav2").GetProperty("marker"));
            Assert.Equal("true", Analyzed("nav2").GetProperty("nav_diag_pvt_data_present"));
        }

        // 4 magnets (the default) and 3 periods: no keeper gets two samples, so the record counts
        // as one with no periods and the run goes on to its summary.
        [Fact]
        public void WheelTickRecordTooShortForEveryMagnetIsFlaggedNotConstant()
        {
            File.WriteAllLines(Path.Combine(_dir, "wt_http_log.txt"), new[] { "timestamp,method,URL,status_code,response",
                "2024-05-14 09:30:00.000,GET,http://localhost/v1/wt-periods,OK,\"1b0c1b451b50\"" });
            string tc = WriteTestCase("wt1", "recording.nav_diag.files=wt_http_log.txt");

            MainApp().Run(new[] { "-o", Out, tc });

            string[] rows = File.ReadAllLines(Path.Combine(Out, "wt1", "nav-diag_wt-periods.tsv"));
            Assert.Equal(new[] { "3", "0" }, rows[1].Split('\t').Skip(1).Take(2));
            Assert.True(File.Exists(Path.Combine(Out, "recording_analysis_summary.csv")));
        }

        [Fact]
        public void MissingRecordingFileStopsTheRunNamingIt()
        {
            string tc = WriteTestCase("gone", "recording.nav_diag.files=missing_http_log.txt");

            var e = Assert.Throws<FileNotFoundException>(() => MainApp().Run(new[] { "-o", Out, tc }));

            Assert.Contains("missing_http_log.txt", e.Message);
            Assert.False(File.Exists(Path.Combine(Out, "gone", "gone.properties")));
        }

        [Fact]
        public void RowWhoseUrlHasNoSchemeIsSkipped()
        {
            WriteNavDiagLog("nav_http_log.txt");
            File.AppendAllLines(Path.Combine(_dir, "nav_http_log.txt"), new[] { "2024-05-14 09:30:09.500,GET,localhost/v1/navigation,OK,\"\"" });
            string tc = WriteTestCase("nav3", "recording.nav_diag.files=nav_http_log.txt");

            MainApp().Run(new[] { "-o", Out, tc });

            Assert.Equal("true", Analyzed("nav3").GetProperty("nav_diag_pvt_data_present"));
        }

        [Fact]
        public void LoneSettingAndCounterRecordsReportTheirOwnValues()
        {
            File.WriteAllLines(Path.Combine(_dir, "one_http_log.txt"), new[] { "timestamp,method,URL,status_code,response",
                "2024-05-14 09:30:00.000,GET,http://localhost/v1/setup/gps/imu-mount-misalignment,OK,\"150;-250;300\"",
                "2024-05-14 09:30:00.000,GET,http://localhost/v1/diagnostic/can-obd2/stats,OK,\"a:500;b:1000;c:10;d:12;e:50;f:50;g:0;h:0;i:5;j:20\"" });
            string tc = WriteTestCase("one", "recording.nav_diag.files=one_http_log.txt");

            MainApp().Run(new[] { "-o", Out, tc });

            Properties meta = Analyzed("one");
            Assert.Equal("X:1.5,Y:-2.5,Z:3", meta.GetProperty("settings.imuMisalignment.end"));
            Assert.Equal("False", meta.GetProperty("can_obd2_stats.tx_rx_count_overflow"));
            Assert.Equal("0", meta.GetProperty("can_obd2_stats.nbr_responses_per_query"));
        }

        [Fact]
        public void LoneSettingRecordGivesBothBeginAndEnd()
        {
            File.WriteAllLines(Path.Combine(_dir, "dr_http_log.txt"), new[] { "timestamp,method,URL,status_code,response",
                "2024-05-14 09:30:00.000,GET,http://localhost/v1/setup/dead-reckoning-type,OK,\"1\"",
                "2024-05-14 09:30:00.000,GET,http://localhost/v1/setup/odometer/gain,OK,\"250\"" });
            string tc = WriteTestCase("dr", "recording.nav_diag.files=dr_http_log.txt");

            MainApp().Run(new[] { "-o", Out, tc });

            Properties meta = Analyzed("dr");
            Assert.Equal("Enabled", meta.GetProperty("settings.deadReckoningType.begin"));
            Assert.Equal("Enabled", meta.GetProperty("settings.deadReckoningType.end"));
            Assert.Equal("250", meta.GetProperty("settings.odoGain.end"));
        }

        [Fact]
        public void NavigationTrackGoesOnPastMidnight()
        {
            var rows = new List<string> { "timestamp,method,URL,status_code,response" };
            foreach (string t in new[] { "2024-05-14 23:59:58", "2024-05-14 23:59:59", "2024-05-15 00:00:00", "2024-05-15 00:00:01" })
            {
                rows.Add(t + ".000,GET,http://localhost/v1/navigation,OK,\"" + t.Substring(11) + ".00;-73.4500000;45.5000000;95.0;36.0;90.0;0;0;2;2;3;9;6\"");
            }
            File.WriteAllLines(Path.Combine(_dir, "mid_http_log.txt"), rows);
            string tc = WriteTestCase("mid", "recording.nav_diag.files=mid_http_log.txt");

            MainApp().Run(new[] { "-o", Out, tc });

            string kml = File.ReadAllText(Path.Combine(Out, "mid", "nav_pvt_v2.kml"));
            Assert.Equal(4, kml.Split(new[] { "<Point>" }, StringSplitOptions.None).Length - 1);
        }

        [Fact]
        public void KmlCoordinatesKeepDecimalPointsInACommaCulture()
        {
            WriteUbx("rec_ubx-streaming.ubx");
            string tc = WriteTestCase("ubx2", "recording.ubx.files=rec_ubx-streaming.ubx");
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("fr-FR");
            try
            {
                MainApp().Run(new[] { "-o", Out, tc });
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }

            string kml = File.ReadAllText(Path.Combine(Out, "ubx2", "ubx_nav_pvt.kml"));
            Assert.Contains("<coordinates>-73.45,45.5,0</coordinates>", kml);
            Assert.Contains("-73.4499,45.5,0 ", kml);
            Assert.Contains("<longitude>-73.45</longitude>", kml);
        }

        [Fact]
        public void PulseOutUpdateRecordOfNineteenFieldsIsRead()
        {
            var record = new byte[6 + 63];
            record[3] = 65;                                  // payload: 63 field bytes and the source line
            record[4] = 0x02; record[5] = 0x10;              // source line 528
            BitConverter.GetBytes(777u).CopyTo(record, 65);  // control_us, the last field

            var data = (RecordingAnalyzer.NavDiag.Data.InstrDataPulseOutUpdate)new RecordingAnalyzer.NavDiag.ResponseParser.InstrDataParserPulseOutUpdate().ParseInstrData(record, 0, record.Length);

            Assert.Equal(777u, data.control_us);
        }

        [Fact]
        public void MonTxbufPendingComesFromItsOwnBytes()
        {
            var payload = new byte[28];
            BitConverter.GetBytes((ushort)0x1234).CopyTo(payload, 2); // pending, target 1 (UART1)
            payload[13] = 7;                                          // usage, target 1
            payload[19] = 9;                                          // peak usage, target 1

            var data = (MonTxbufData)new MonTxbufParser().ParseMessage(payload, 0, payload.Length);

            Assert.Equal(0x1234, data.Pending[(int)MonTxbufData.PortIndex.UART1]);
            Assert.Equal(7, data.Usage[(int)MonTxbufData.PortIndex.UART1]);
            Assert.Equal(9, data.PeakUsage[(int)MonTxbufData.PortIndex.UART1]);
        }
    }
}
