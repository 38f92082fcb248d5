// Stand-in for the maker's Lantedor.Matcher plate matcher: the matcher interface, its factory and
// a working in-memory matcher. Plates are compared after removing case, spaces, dashes and
// zero-width joiners. Exact matching can treat OCR look-alikes ("0"/"O", "8"/"B") as equal; fuzzy
// matching allows, per plate length, a number of differences (a character added, removed or
// replaced) and a number of OCR look-alike swaps, and returns the closest records first.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Lantedor.Matcher.Entities;

namespace Lantedor.Matcher
{
    public interface IMatcher
    {
        void AddPlateRecord(MatcherRecord record);

        void RemovePlateRecord(MatcherRecord record);

        IEnumerable<MatcherRecord> ExactMatching(string plateNumber, bool useOcrEquivalents);

        IEnumerable<MatcherRecord> PartialMatching(string partialPlateNumber, bool useOcrEquivalents);

        IEnumerable<MatcherRecord> FuzzyMatching(string plateNumber);

        IEnumerable<MatcherRecord> GetPlateRecords();

        void ResetRecords();

        void ClosePlateDatabase();

        void SetFuzzyMatchingSettings(IFuzzyMatchingSettings[] perLengthSettings);

        IFuzzyMatchingSettings[] GetFuzzyMatchingSettings();

        void SetOcrEquivalents(string[] ocrEquivalents);
    }

    /// <summary>A matcher whose records can be saved to and loaded back from a file.</summary>
    public interface IFastLoadable
    {
        int CountEntries(string filePath);

        int LoadData(string filePath);

        void SaveData(string filePath);
    }

    public static class MatcherFactory
    {
        public static IMatcher New()
        {
            return new PlateMatcher();
        }
    }

    public class PlateMatcher : IMatcher, IFastLoadable, IDisposable
    {
        /// <summary>Look-alike groups used until SetOcrEquivalents gives others.</summary>
        public static readonly string[] DefaultOcrEquivalents = { "0OQD", "1I", "2Z", "5S", "8B", "6G" };

        private readonly List<MatcherRecord> m_records = new List<MatcherRecord>();
        private readonly object m_syncRoot = new object();
        private IFuzzyMatchingSettings[] m_perLengthSettings;
        private string[] m_ocrEquivalents = DefaultOcrEquivalents;

        public void AddPlateRecord(MatcherRecord record)
        {
            lock (m_syncRoot)
            {
                m_records.Add(record);
            }
        }

        public void RemovePlateRecord(MatcherRecord record)
        {
            lock (m_syncRoot)
            {
                var key = Normalize(record.PlateString);
                m_records.RemoveAll(r => Normalize(r.PlateString) == key && r.State == record.State);
            }
        }

        public virtual IEnumerable<MatcherRecord> ExactMatching(string plateNumber, bool useOcrEquivalents)
        {
            var plate = Normalize(plateNumber);
            var identical = new List<MatcherRecord>();
            var lookAlikes = new List<MatcherRecord>();
            foreach (var record in Snapshot())
            {
                var candidate = Normalize(record.PlateString);
                if (candidate == plate)
                {
                    identical.Add(record);
                }
                else if (useOcrEquivalents && candidate.Length == plate.Length
                         && candidate.Zip(plate, (a, b) => a == b || AreOcrEquivalent(a, b)).All(same => same))
                {
                    lookAlikes.Add(record);
                }
            }

            identical.AddRange(lookAlikes);
            return identical;
        }

        public virtual IEnumerable<MatcherRecord> PartialMatching(string partialPlateNumber, bool useOcrEquivalents)
        {
            var part = Normalize(partialPlateNumber);
            return Snapshot().Where(r => Contains(Normalize(r.PlateString), part, useOcrEquivalents)).ToList();
        }

        public virtual IEnumerable<MatcherRecord> FuzzyMatching(string plateNumber)
        {
            var plate = Normalize(plateNumber);
            var allowed = GetSettingsForLength(plate.Length);
            var scored = new List<Tuple<int, int, MatcherRecord>>();
            foreach (var record in Snapshot())
            {
                int differences, ocrSwaps;
                Compare(plate, Normalize(record.PlateString), out differences, out ocrSwaps);
                if (differences <= allowed.NumberOfDifferencesAllowed && ocrSwaps <= allowed.NumberOfOcrEquivalentsAllowed)
                {
                    scored.Add(Tuple.Create(differences, ocrSwaps, record));
                }
            }

            return scored.OrderBy(t => t.Item1).ThenBy(t => t.Item2).Select(t => t.Item3).ToList();
        }

        public IEnumerable<MatcherRecord> GetPlateRecords()
        {
            return Snapshot();
        }

        public void ResetRecords()
        {
            lock (m_syncRoot)
            {
                m_records.Clear();
            }
        }

        public void ClosePlateDatabase()
        {
        }

        public void SetFuzzyMatchingSettings(IFuzzyMatchingSettings[] perLengthSettings)
        {
            m_perLengthSettings = perLengthSettings;
        }

        public IFuzzyMatchingSettings[] GetFuzzyMatchingSettings()
        {
            return m_perLengthSettings;
        }

        public void SetOcrEquivalents(string[] ocrEquivalents)
        {
            m_ocrEquivalents = ocrEquivalents ?? new string[0];
        }

        public int CountEntries(string filePath)
        {
            return File.ReadAllLines(filePath, Encoding.UTF8).Length;
        }

        /// <summary>Adds the records of a file written by SaveData; returns how many.</summary>
        public int LoadData(string filePath)
        {
            var count = 0;
            foreach (var line in File.ReadAllLines(filePath, Encoding.UTF8))
            {
                var fields = line.Split('\t');
                if (fields.Length != 3)
                {
                    continue;
                }

                AddPlateRecord(new MatcherRecord(fields[0], fields[1], fields[2].Length == 0 ? null : fields[2]));
                count++;
            }

            return count;
        }

        /// <summary>One record a line: plate, state and extra information, tab separated.</summary>
        public void SaveData(string filePath)
        {
            File.WriteAllLines(filePath, Snapshot().Select(r => r.PlateString + "\t" + r.State + "\t" + r.ExtraInformation), Encoding.UTF8);
        }

        public void Dispose()
        {
            ResetRecords();
        }

        /// <summary>
        /// The per-length setting for a plate of this length; without one, only identical plates
        /// (up to case and separators) match.
        /// </summary>
        protected IFuzzyMatchingSettings GetSettingsForLength(int length)
        {
            var settings = m_perLengthSettings;
            if (settings == null || length < 1 || length > settings.Length || settings[length - 1] == null)
            {
                return new FuzzyMatchingSettings(0, 0);
            }

            return settings[length - 1];
        }

        protected static string Normalize(string plate)
        {
            if (plate == null)
            {
                return string.Empty;
            }

            var builder = new StringBuilder(plate.Length);
            foreach (var c in plate)
            {
                if (c != ' ' && c != '-' && c != '\u200C' && c != '\u200D')
                {
                    builder.Append(char.ToUpperInvariant(c));
                }
            }

            return builder.ToString();
        }

        protected bool AreOcrEquivalent(char a, char b)
        {
            return m_ocrEquivalents.Any(group => group != null && group.IndexOf(a) >= 0 && group.IndexOf(b) >= 0);
        }

        /// <summary>
        /// Edit distance where replacing a character by one of its OCR look-alikes is not a
        /// difference but an OCR swap; the pair (differences, swaps) is kept as small as possible,
        /// differences first.
        /// </summary>
        protected void Compare(string read, string candidate, out int differences, out int ocrSwaps)
        {
            var n = read.Length;
            var m = candidate.Length;
            var diff = new int[n + 1, m + 1];
            var swaps = new int[n + 1, m + 1];
            for (var i = 0; i <= n; i++)
            {
                diff[i, 0] = i;
            }

            for (var j = 0; j <= m; j++)
            {
                diff[0, j] = j;
            }

            for (var i = 1; i <= n; i++)
            {
                for (var j = 1; j <= m; j++)
                {
                    int bestDiff, bestSwaps;
                    var a = read[i - 1];
                    var b = candidate[j - 1];
                    if (a == b)
                    {
                        bestDiff = diff[i - 1, j - 1];
                        bestSwaps = swaps[i - 1, j - 1];
                    }
                    else if (AreOcrEquivalent(a, b))
                    {
                        bestDiff = diff[i - 1, j - 1];
                        bestSwaps = swaps[i - 1, j - 1] + 1;
                    }
                    else
                    {
                        bestDiff = diff[i - 1, j - 1] + 1;
                        bestSwaps = swaps[i - 1, j - 1];
                    }

                    Keep(ref bestDiff, ref bestSwaps, diff[i - 1, j] + 1, swaps[i - 1, j]);
                    Keep(ref bestDiff, ref bestSwaps, diff[i, j - 1] + 1, swaps[i, j - 1]);
                    diff[i, j] = bestDiff;
                    swaps[i, j] = bestSwaps;
                }
            }

            differences = diff[n, m];
            ocrSwaps = swaps[n, m];
        }

        protected List<MatcherRecord> Snapshot()
        {
            lock (m_syncRoot)
            {
                return new List<MatcherRecord>(m_records);
            }
        }

        private static void Keep(ref int bestDiff, ref int bestSwaps, int diff, int swaps)
        {
            if (diff < bestDiff || (diff == bestDiff && swaps < bestSwaps))
            {
                bestDiff = diff;
                bestSwaps = swaps;
            }
        }

        private bool Contains(string plate, string part, bool useOcrEquivalents)
        {
            if (part.Length == 0)
            {
                return true;
            }

            for (var start = 0; start + part.Length <= plate.Length; start++)
            {
                var found = true;
                for (var k = 0; k < part.Length && found; k++)
                {
                    var a = plate[start + k];
                    var b = part[k];
                    found = a == b || (useOcrEquivalents && AreOcrEquivalent(a, b));
                }

                if (found)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
