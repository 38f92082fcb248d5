using System;
using System.IO;
using System.Linq;
using System.Windows.Threading;
using MultiCameraReadFuserViewer;
using QualaZo.LPR.StringsComparator;
using Xunit;

namespace MultiCameraReadFuserViewer.Tests
{
    public class ReadFusingReportTests : IDisposable
    {
        readonly string m_directory = Path.Combine(Path.GetTempPath(), "MultiCameraReadFuserViewer.Tests." + Guid.NewGuid().ToString("N"));

        public ReadFusingReportTests()
        {
            Directory.CreateDirectory(m_directory);
        }

        public void Dispose()
        {
            Directory.Delete(m_directory, true);
        }

        // A log line as the Patroller writes it for category ReadFusingDebug: group id, tab,
        // then the fuser's message.
        static string Line(string group, string message) => "2026-12-01 10:01:00,000 DEBUG ReadFusingDebug\t" + group + "\t" + message;

        static string AddRead(string group, string read, string vehicleId, string orientation, int cameraIndex, string time) =>
            Line(group, $"AddRead       \t{read,-13}\t{vehicleId}\t{orientation,-12}\t{cameraIndex}\t2026-12-01T{time}.0000000\t0.9");

        static string Output(string group, string read, string vehicleId, string orientation, params string[] others) =>
            Line(group, $"Output        \t{read,-13}\t{vehicleId}\t{orientation,-12}\t{others.Length / 3}" + string.Concat(others.Select(other => "\t" + other)));

        // Left: ABC123/ABC128 fused into ABC123; XYZ789 eliminated; DEF456 seen by both cameras
        // but output twice. Right: GHI111 fused into B's read.
        static readonly string[] Log =
        {
            "2026-12-01 10:00:00,000 INFO  Startup\tPatroller started",
            AddRead("Left", "ABC123", "a1", "LeftZero", 0, "10:00:00"),
            AddRead("Left", "ABC128", "b1", "LeftOne", 1, "10:00:01"),
            Line("Left", "LatencyReached\tABC123       \ta1\tLeftZero"),
            Output("Left", "ABC123", "a1", "LeftZero", "ABC128", "b1", "LeftOne"),
            AddRead("Right", "GHI111", "a2", "RightFront", 0, "10:00:10"),
            AddRead("Right", "GHI111", "b2", "RightRear", 1, "10:00:11"),
            Output("Right", "GHI111", "b2", "RightRear", "GHI111", "a2", "RightFront"),
            AddRead("Left", "XYZ789", "a3", "LeftZero", 0, "10:00:20"),
            AddRead("Left", "DEF456", "a4", "LeftZero", 0, "10:00:40"),
            Output("Left", "DEF456", "a4", "LeftZero"),
            AddRead("Left", "DEF456", "b4", "LeftOne", 1, "10:00:42"),
            Output("Left", "DEF456", "b4", "LeftOne"),
        };

        string WriteLog(params string[] lines)
        {
            string path = Path.Combine(m_directory, "patroller.log");
            File.WriteAllLines(path, lines);
            return path;
        }

        static ReadFusingReport Open(string path, string side, DateTime? min = null, DateTime? max = null)
        {
            ReadFusingReport report = new ReadFusingReport(new DispatcherWrapper(Dispatcher.CurrentDispatcher));
            report.OpenReport(path, side, min, max, new DummyProgressWindow());
            return report;
        }

        static string Describe(LicensePlateData plate) =>
            plate.ReadA?.PlateRead + "|" + plate.ReadB?.PlateRead + "|" + string.Join(",", plate.FusedReads.Select(read => read.PlateRead));

        [Fact]
        public void OpeningALogForOneSideOrBothGivesThePlatesAndTheirReads()
        {
            string path = WriteLog(Log);

            ReadFusingReport left = Open(path, "Left");
            Assert.Equal(new[] { "ABC123|ABC128|ABC123", "XYZ789||", "DEF456|DEF456|DEF456,DEF456" }, left.Data.Select(Describe));
            Assert.Equal(3, left.ViewModel.Count);
            Assert.True(left.ShouldAskForNewPath);

            ReadFusingReport any = Open(path, "Any");
            Assert.Equal(new[] { "ABC123|ABC128|ABC123", "GHI111|GHI111|GHI111", "XYZ789||", "DEF456|DEF456|DEF456,DEF456" }, any.Data.Select(Describe));
            Assert.Same(any.Data[1].ReadB, any.Data[1].FusedReads[0]);
        }

        [Fact]
        public void ATimeRangeLeavesOutTheReadsOutsideIt()
        {
            ReadFusingReport report = Open(WriteLog(Log), "Any", new DateTime(2026, 12, 1, 10, 0, 15), new DateTime(2026, 12, 1, 10, 0, 41));

            Assert.Equal(new[] { "XYZ789||", "DEF456||DEF456" }, report.Data.Select(Describe));
        }

        [Fact]
        public void AnAnnotatedReportIsSavedAndReopenedWithItsAnnotations()
        {
            ReadFusingReport report = Open(WriteLog(Log), "Left");
            report.Action(ReadFusingReport.ActionType.CopyReadB, 0);
            report.ViewModel[1].IsLegitimate = false;
            Assert.True(report.IsModified);

            string annotatedPath = Path.Combine(m_directory, "patroller.ReadFusionAnnotatedLog");
            report.SaveFusingReport(annotatedPath, new DummyProgressWindow());
            Assert.False(report.IsModified);
            Assert.False(report.ShouldAskForNewPath);

            ReadFusingReport reopened = Open(annotatedPath, "Any");
            Assert.Equal(report.Data.Select(Describe), reopened.Data.Select(Describe));
            Assert.Equal(new[] { "ABC128", "?", "?" }, reopened.Data.Select(plate => plate.GroundTruth));
            Assert.Equal(new[] { true, false, true }, reopened.Data.Select(plate => plate.IsLegitimate));
            Assert.Same(reopened.Data[0].ReadA, reopened.Data[0].FusedReads[0]);
            Assert.Equal(new DateTime(2026, 12, 1, 10, 0, 1), reopened.Data[0].ReadB.TimeStamp);

            Assert.Throws<ReadFusingReportSerializer.CannotFilterAlreadyAssociatedDataException>(() => Open(annotatedPath, "Left"));
        }

        [Fact]
        public void SplitAndMergeMoveReadsAndFusedReadsBetweenPlates()
        {
            ReadFusingReport report = Open(WriteLog(Log), "Left");
            Assert.False(report.CanExecute(ReadFusingReport.ActionType.MergeWithNext, 0));
            Assert.False(report.CanExecute(ReadFusingReport.ActionType.Split, 1));

            report.Action(ReadFusingReport.ActionType.Split, 2);
            Assert.Equal(new[] { "DEF456||DEF456", "|DEF456|DEF456" }, report.Data.Skip(2).Select(Describe));
            Assert.Equal(new[] { 0, 1, 2, 3 }, report.ViewModel.Select(viewModel => viewModel.Index));

            Assert.True(report.CanExecute(ReadFusingReport.ActionType.MergeWithNext, 2));
            report.Action(ReadFusingReport.ActionType.MergeWithNext, 2);
            Assert.Equal("DEF456|DEF456|DEF456,DEF456", Describe(report.Data[2]));
            Assert.Equal(3, report.ViewModel.Count);
        }

        [Fact]
        public void TheWrongChoiceFilterListsAFusedReadWorseThanTheBestCameraRead()
        {
            ReadFusingReport report = Open(WriteLog(Log), "Left");
            LicensePlateData plate = report.Data[0];
            StringsComparison stringsComparison = new StringsComparison(report.Settings.OcrEquivalents);

            plate.GroundTruth = "ABC128";
            Assert.True(PerformancesCalculator.IsWrongChoice(plate, stringsComparison));
            plate.GroundTruth = "ABC123";
            Assert.False(PerformancesCalculator.IsWrongChoice(plate, stringsComparison));
        }

        [Fact]
        public void ThePerformancesOfASmallAnnotatedReport()
        {
            ReadFusingReport report = Open(WriteLog(Log), "Left");
            report.ViewModel[0].CorrectRead = "ABC123";
            report.ViewModel[1].CorrectRead = "XYZ789";
            report.ViewModel[2].CorrectRead = "DEF456";

            FusionPerformances fused = report.FusionPerformances;
            Assert.Equal(new[] { 3, 2, 2, 2 }, new[] { fused.NumberOfVehicles, fused.NumberOfReads, fused.NumberOfPerfects, fused.NumberOfFuzzyMatch });
            Assert.Equal(new[] { 1, 1, 0, 1 }, new[] { fused.NumberOfWrongEliminations, fused.NumberOfNonObviousChoices, fused.NumberOfWrongChoices, fused.NumberOfDuplicatesBecauseOfMissedFusing });

            Performances b = report.PerformancesB;
            Assert.Equal(new[] { 3, 2, 1, 2, 1, 0 }, new[] { b.NumberOfVehicles, b.NumberOfReads, b.NumberOfPerfects, b.NumberOfFuzzyMatch, b.NumberOfNMinusOne, b.NumberOfBad });
        }

        [Fact]
        public void AFileWithoutFusionLinesGivesNoPlates()
        {
            ReadFusingReport report = Open(WriteLog("2026-12-01 10:00:00,000 INFO  Startup\tPatroller started", "2026-12-01 10:00:01,000 DEBUG Gps\tAddRead       \tfix"), "Any");

            Assert.Empty(report.Data);
        }

        [Fact]
        public void AReadOfACameraOtherThanAOrBIsLeftOut()
        {
            ReadFusingReport report = Open(WriteLog(AddRead("Left", "JKL000", "c1", "LeftTwo", 2, "10:00:05"), Output("Left", "JKL000", "c1", "LeftTwo"), AddRead("Left", "XYZ789", "a3", "LeftZero", 0, "10:00:20")), "Any");

            Assert.Equal(new[] { "XYZ789||" }, report.Data.Select(Describe));
        }
    }
}
