using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using QualaZo.LPR.StringsComparator;

namespace MultiCameraReadFuserViewer
{
    /// <summary>
    /// Reads the "ReadFusingDebug" lines of a Patroller log into plates, and writes and reads back
    /// the annotated report.
    /// </summary>
    /// <remarks>
    /// The Patroller's read fuser logs, per fusion group ("Left" or "Right"), the group id, a tab
    /// and one of these messages (fields separated by tabs):
    /// AddRead, read, vehicle id, camera orientation, camera index, time stamp, confidence, image as base64;
    /// LatencyReached, read, vehicle id, camera orientation;
    /// Output, chosen read, vehicle id, camera orientation, count, then read, vehicle id and
    /// orientation of each other read fused with it.
    /// The annotated report starts with AnnotatedLogHeader, then for each plate a "Plate" line
    /// (legitimacy, ground truth) followed by the original AddRead lines of its reads, each
    /// behind "A", "B" or "Fused".
    /// </remarks>
    public static class ReadFusingReportSerializer
    {
        public const string AnnotatedLogHeader = "#ReadFusionAnnotatedLog";
        public const string AnySide = "Any";
        const string Category = "ReadFusingDebug";

        /// <summary>
        /// Reads of the two cameras of a side that the fuser did not fuse are still paired into
        /// one plate when they match and are at most this far apart in time.
        /// </summary>
        static readonly TimeSpan MaximumPairingDelay = TimeSpan.FromSeconds(10);

        static readonly Regex MessageRegex = new Regex(@"(?:^|\s)(?<keyword>AddRead|LatencyReached|Output) *\t(?<fields>.*)$", RegexOptions.Compiled);

        /// <summary>
        /// Thrown when a side or a time range is asked of an annotated report, whose plates were
        /// already associated.
        /// </summary>
        public class CannotFilterAlreadyAssociatedDataException : Exception
        {
            public CannotFilterAlreadyAssociatedDataException()
                : base("An annotated report cannot be filtered by side or time.")
            {
            }
        }

        /// <summary>
        /// Reads a Patroller log or an annotated report. Only a log is filtered: side is "Any",
        /// "Left" or "Right", and reads outside [minDateTime, maxDateTime] are left out.
        /// </summary>
        public static List<LicensePlateData> Read(string path, string side, DateTime? minDateTime, DateTime? maxDateTime, Settings settings, IProgressWindow progress, out bool isAnnotated)
        {
            progress.SetCurrentRange("Reading " + System.IO.Path.GetFileName(path), 0.0, 0.5);
            progress.SetIndeterminate(true);
            string[] lines = File.ReadAllLines(path);
            progress.SetCurrentRange("Associating reads", 0.5, 1.0);

            isAnnotated = lines.Length > 0 && lines[0].StartsWith(AnnotatedLogHeader, StringComparison.Ordinal);
            if (!isAnnotated)
                return ReadLog(lines, side, minDateTime, maxDateTime, settings, progress);

            if (!IsAnySide(side) || minDateTime.HasValue || maxDateTime.HasValue)
                throw new CannotFilterAlreadyAssociatedDataException();
            return ReadAnnotated(lines, progress);
        }

        public static void Write(string path, IList<LicensePlateData> licensePlates, IProgressWindow progress)
        {
            progress.SetCurrentRange("Saving " + System.IO.Path.GetFileName(path), 0.0, 1.0);
            using (StreamWriter writer = new StreamWriter(path))
            {
                writer.WriteLine(AnnotatedLogHeader);
                for (int index = 0; index < licensePlates.Count; ++index)
                {
                    LicensePlateData licensePlate = licensePlates[index];
                    writer.WriteLine("Plate\t" + licensePlate.IsLegitimate + "\t" + (licensePlate.GroundTruth ?? "?"));
                    if (licensePlate.ReadA != null)
                        writer.WriteLine("A\t" + licensePlate.ReadA.OriginalLogText);
                    if (licensePlate.ReadB != null)
                        writer.WriteLine("B\t" + licensePlate.ReadB.OriginalLogText);
                    foreach (ReadData fusedRead in licensePlate.FusedReads)
                        writer.WriteLine("Fused\t" + fusedRead.OriginalLogText);
                    progress.Update(index + 1, licensePlates.Count);
                }
            }
        }

        static List<LicensePlateData> ReadAnnotated(string[] lines, IProgressWindow progress)
        {
            List<LicensePlateData> licensePlates = new List<LicensePlateData>();
            LicensePlateData licensePlate = null;
            for (int index = 1; index < lines.Length; ++index)
            {
                string line = lines[index];
                int tab = line.IndexOf('\t');
                if (tab < 0)
                    continue;
                string kind = line.Substring(0, tab);
                string text = line.Substring(tab + 1);
                if (kind == "Plate")
                {
                    string[] fields = text.Split(new[] { '\t' }, 2);
                    licensePlate = new LicensePlateData { IsLegitimate = bool.Parse(fields[0]), GroundTruth = fields.Length > 1 ? fields[1] : "" };
                    licensePlates.Add(licensePlate);
                }
                else if (licensePlate != null && TryParseAddRead(text, out _, out _, out ReadData read))
                {
                    if (kind == "A")
                        licensePlate.ReadA = read;
                    else if (kind == "B")
                        licensePlate.ReadB = read;
                    else if (kind == "Fused")
                        licensePlate.FusedReads.Add(licensePlate.ReadA?.OriginalLogText == text ? licensePlate.ReadA : licensePlate.ReadB?.OriginalLogText == text ? licensePlate.ReadB : read);
                }
                if (index % 1000 == 0)
                    progress.Update(index, lines.Length - 1);
            }
            return licensePlates;
        }

        static List<LicensePlateData> ReadLog(string[] lines, string side, DateTime? minDateTime, DateTime? maxDateTime, Settings settings, IProgressWindow progress)
        {
            // Reads by group and vehicle id, in log order, with the camera that took them.
            Dictionary<string, LoggedRead> reads = new Dictionary<string, LoggedRead>();
            List<LoggedRead> orderedReads = new List<LoggedRead>();
            List<LicensePlateData> licensePlates = new List<LicensePlateData>();
            Dictionary<LicensePlateData, string> groups = new Dictionary<LicensePlateData, string>();

            for (int index = 0; index < lines.Length; ++index)
            {
                if (index % 1000 == 0)
                    progress.Update(index, lines.Length);
                if (!TryParseMessage(lines[index], out string group, out string keyword, out string[] fields))
                    continue;
                if (!IsAnySide(side) && !string.Equals(group, side, StringComparison.OrdinalIgnoreCase))
                    continue;

                if (keyword == "AddRead")
                {
                    if (!TryParseAddRead(lines[index], out _, out int cameraIndex, out ReadData read) || cameraIndex < 0 || cameraIndex > 1)
                        continue;
                    if ((minDateTime.HasValue && read.TimeStamp < minDateTime.Value) || (maxDateTime.HasValue && read.TimeStamp > maxDateTime.Value))
                        continue;
                    LoggedRead loggedRead = new LoggedRead { Group = group, CameraIndex = cameraIndex, Read = read };
                    reads[group + "\t" + read.Guid] = loggedRead;
                    orderedReads.Add(loggedRead);
                }
                else if (keyword == "Output" && fields.Length >= 2)
                {
                    // The chosen read comes first, then every third field from the fifth on is
                    // the vehicle id of another read fused with it.
                    if (!reads.TryGetValue(group + "\t" + fields[1], out LoggedRead chosen) || chosen.Plate != null)
                        continue;
                    List<LoggedRead> members = new List<LoggedRead> { chosen };
                    for (int field = 5; field < fields.Length; field += 3)
                    {
                        if (reads.TryGetValue(group + "\t" + fields[field], out LoggedRead other) && other.Plate == null)
                            members.Add(other);
                    }

                    LicensePlateData licensePlate = new LicensePlateData();
                    foreach (LoggedRead member in members)
                        Place(licensePlate, member);
                    licensePlate.FusedReads.Add(chosen.Read);
                    licensePlates.Add(licensePlate);
                    groups[licensePlate] = group;
                }
            }

            // Reads the fuser eliminated, or a second read of the same camera, make plates of
            // their own with no fused read.
            foreach (LoggedRead loggedRead in orderedReads.Where(r => r.Plate == null))
            {
                LicensePlateData licensePlate = new LicensePlateData();
                Place(licensePlate, loggedRead);
                licensePlates.Add(licensePlate);
                groups[licensePlate] = loggedRead.Group;
            }

            List<LicensePlateData> sorted = licensePlates.OrderBy(TimeStamp).ToList();
            PairMissedFusings(sorted, groups, settings);
            return sorted;
        }

        /// <summary>
        /// Joins a plate read by camera A only with a later plate of the same group read by
        /// camera B only (or the reverse) when their reads match: the fuser should have fused
        /// them, so the plate keeps both fused reads.
        /// </summary>
        static void PairMissedFusings(List<LicensePlateData> licensePlates, Dictionary<LicensePlateData, string> groups, Settings settings)
        {
            StringsComparison stringsComparison = new StringsComparison(settings?.OcrEquivalents);
            for (int index = 0; index < licensePlates.Count; ++index)
            {
                LicensePlateData first = licensePlates[index];
                if ((first.ReadA == null) == (first.ReadB == null))
                    continue;
                for (int next = index + 1; next < licensePlates.Count && TimeStamp(licensePlates[next]) - TimeStamp(first) <= MaximumPairingDelay; ++next)
                {
                    LicensePlateData second = licensePlates[next];
                    bool complements = first.ReadA != null ? second.ReadA == null && second.ReadB != null : second.ReadA != null && second.ReadB == null;
                    if (!complements || groups[first] != groups[second])
                        continue;
                    stringsComparison.Compare((first.ReadA ?? first.ReadB).PlateRead, (second.ReadA ?? second.ReadB).PlateRead, out int differences, out int ocrDifferences);
                    if (settings == null || differences > settings.NumberOfDifferences || ocrDifferences > settings.NumberOfOcrEquivalents)
                        continue;

                    if (first.ReadA == null)
                        first.ReadA = second.ReadA;
                    else
                        first.ReadB = second.ReadB;
                    foreach (ReadData fusedRead in second.FusedReads)
                        first.FusedReads.Add(fusedRead);
                    licensePlates.RemoveAt(next);
                    break;
                }
            }
        }

        static bool IsAnySide(string side) => string.Equals(side, AnySide, StringComparison.OrdinalIgnoreCase);

        static void Place(LicensePlateData licensePlate, LoggedRead loggedRead)
        {
            if (loggedRead.CameraIndex == 0 && licensePlate.ReadA == null)
                licensePlate.ReadA = loggedRead.Read;
            else if (loggedRead.CameraIndex == 1 && licensePlate.ReadB == null)
                licensePlate.ReadB = loggedRead.Read;
            else
                return;
            loggedRead.Plate = licensePlate;
        }

        static DateTime TimeStamp(LicensePlateData licensePlate)
        {
            if (licensePlate.ReadA == null)
                return licensePlate.ReadB.TimeStamp;
            if (licensePlate.ReadB == null || licensePlate.ReadA.TimeStamp < licensePlate.ReadB.TimeStamp)
                return licensePlate.ReadA.TimeStamp;
            return licensePlate.ReadB.TimeStamp;
        }

        /// <summary>
        /// Finds a fuser message in a log line of the ReadFusingDebug category. The group is the
        /// word just before the message.
        /// </summary>
        static bool TryParseMessage(string line, out string group, out string keyword, out string[] fields)
        {
            group = null;
            keyword = null;
            fields = null;
            if (line.IndexOf(Category, StringComparison.OrdinalIgnoreCase) < 0)
                return false;
            Match match = MessageRegex.Match(line);
            if (!match.Success)
                return false;

            string[] words = line.Substring(0, match.Index).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            group = words.Length > 0 ? words[words.Length - 1] : "";
            keyword = match.Groups["keyword"].Value;
            fields = match.Groups["fields"].Value.Split('\t').Select(field => field.Trim()).ToArray();
            return true;
        }

        static bool TryParseAddRead(string line, out string group, out int cameraIndex, out ReadData read)
        {
            cameraIndex = -1;
            read = null;
            if (!TryParseMessage(line, out group, out string keyword, out string[] fields) || keyword != "AddRead" || fields.Length < 6)
                return false;

            cameraIndex = int.Parse(fields[3], CultureInfo.InvariantCulture);
            DateTime timeStamp = DateTime.Parse(fields[4], CultureInfo.InvariantCulture);
            float confidenceScore = float.Parse(fields[5], CultureInfo.InvariantCulture);
            string imageBase64 = fields.Length > 6 ? fields[6] : "";
            object image = string.IsNullOrEmpty(imageBase64) ? null : DecodeImage(imageBase64);
            read = new ReadData(fields[0], fields[1], timeStamp, confidenceScore, imageBase64, image, line);
            return true;
        }

        /// <summary>
        /// Kept apart and never inlined, so that reading works where WPF is absent as long as no
        /// read carries an image.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static object DecodeImage(string imageBase64)
        {
            BitmapSource image = new ImageStreamToImageSourceConverter().Convert(Convert.FromBase64String(imageBase64), typeof(ImageSource), null, CultureInfo.InvariantCulture) as BitmapSource;
            // Decoded on the loading thread and shown on the UI thread.
            image?.Freeze();
            return image;
        }

        class LoggedRead
        {
            public string Group;
            public int CameraIndex;
            public ReadData Read;
            public LicensePlateData Plate;
        }
    }
}
