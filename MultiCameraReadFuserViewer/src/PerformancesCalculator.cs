/*
 * Scores plate reads against each plate's ground truth and totals the results into Performances
 * objects. The general pass asks a caller-supplied selector for one read per plate. The fusion
 * pass picks the best of each plate's fused reads, runs the same scoring, then adds counts about
 * how fusing behaved. Only legitimate plates are scored: an empty ground truth makes any read a
 * false positive, "!" marks a duplicate, and only other plates count as vehicles. Reads are ranked
 * by fewest differences, then by fewest OCR-equivalent differences.
 */
using System;
using System.Collections.Generic;
using QualaZo.LPR.StringsComparator;
namespace MultiCameraReadFuserViewer
{
    internal static class PerformancesCalculator
    {
        public static Performances CalculatePerformances(
          IList<LicensePlateData> licensePlates,
          Func<LicensePlateData, ReadData> readDataSelector,
          Settings settings)
        {
            Performances p = new Performances();
            // Null settings give a null comparator, which makes the private pass return at once
            // and leaves every count at zero.
            CalculatePerformances(licensePlates, readDataSelector, settings, CreateStringsComparator(settings), p);
            return p;
        }

        public static FusionPerformances CalculateFusionPerformances(IList<LicensePlateData> licensePlates, Settings settings)
        {
            FusionPerformances p = new FusionPerformances();
            CalculateFusionPerformances(licensePlates, settings, CreateStringsComparator(settings), p);
            return p;
        }

        private static void CalculateFusionPerformances(
          IList<LicensePlateData> licensePlates,
          Settings settings,
          StringsComparison stringsComparison,
          FusionPerformances p)
        {
            if (licensePlates == null || settings == null)
                return;
            StringsComparison stringsComparator = new StringsComparison(settings.OcrEquivalents);
            // The best fused read stands for the plate in the shared scoring; the loop below only
            // adds what that single read cannot show.
            CalculatePerformances(licensePlates, lp => PerformancesCalculator.SelectBestFusedRead(stringsComparison, lp), settings, stringsComparison, p);
            foreach (LicensePlateData licensePlate in licensePlates)
            {
                if (licensePlate.IsLegitimate)
                {
                    IList<ReadData> fusedReads = licensePlate.FusedReads;
                    if (string.IsNullOrEmpty(licensePlate.GroundTruth))
                    {
                        // One fused read was already scored above, so only the extra ones are
                        // added; for example, three fused reads on a plate with no ground truth
                        // add two false positives.
                        if (fusedReads.Count > 1)
                            p.NumberOfFalsePositive += fusedReads.Count - 1;
                    }
                    else if (licensePlate.GroundTruth == "!")
                    {
                        if (fusedReads.Count > 1)
                            p.NumberOfDuplicates += fusedReads.Count - 1;
                    }
                    else
                    {
                        string plateReadA = licensePlate.ReadA?.PlateRead;
                        string plateReadB = licensePlate.ReadB?.PlateRead;
                        if (!string.IsNullOrEmpty(plateReadA) || !string.IsNullOrEmpty(plateReadB))
                        {
                            // At least one camera read but no fused read counts as a wrong
                            // elimination.
                            if (fusedReads.Count == 0)
                                ++p.NumberOfWrongEliminations;
                            if (!string.IsNullOrEmpty(plateReadA))
                            {
                                // Only plates where both cameras read and disagree give the fusion
                                // a real choice; matching reads or a single read are not counted.
                                if (!string.IsNullOrEmpty(plateReadB) && plateReadA != plateReadB)
                                {
                                    ++p.NumberOfNonObviousChoices;
                                    if (IsWrongChoice(licensePlate, stringsComparator))
                                        ++p.NumberOfWrongChoices;
                                }
                            }
                            // Every fused read past the first is a duplicate that fusing failed to
                            // merge.
                            if (fusedReads.Count > 1)
                                p.NumberOfDuplicatesBecauseOfMissedFusing += fusedReads.Count - 1;
                        }
                        else if (fusedReads.Count > 0)
                            throw new Exception("Unexpected: how can we have a fused read if no read.");
                    }
                }
            }
        }

        /// <summary>
        /// Checks if the read's fusion value was wrong.
        /// (If there is only a single good fusion value.)
        /// </summary>
        /// <remarks>
        /// Requires license plates and fused reads to have their values.
        /// </remarks>
        /// <returns>True if the single fused read is worse than the best of the two camera reads.</returns>
        public static bool IsWrongChoice(LicensePlateData licensePlate, StringsComparison stringsComparator)
        {
            var fusedReads = licensePlate.FusedReads;
            bool result = false;
            // Only a single fused read with both camera reads present can be judged; any other
            // case returns false.
            if (fusedReads.Count == 1)
            {
                var fusedRead = fusedReads[0].PlateRead;
                if(licensePlate.ReadA != null && licensePlate.ReadB != null)
                {
                    // Keeps ReadA unless ReadB is strictly closer to the ground truth.
                    var bestRead = SelectBestRead(stringsComparator, licensePlate, new[] { licensePlate.ReadA, licensePlate.ReadB });
                    if (IsFirstReadBetterThanSecond(stringsComparator, bestRead.PlateRead, fusedRead, licensePlate.GroundTruth))
                        result = true;
                }
            }

            return result;
        }

        private static void CalculatePerformances(
          IList<LicensePlateData> licensePlates,
          Func<LicensePlateData, ReadData> readDataSelector,
          Settings settings,
          StringsComparison stringsComparator,
         Performances p)
        {
            if (licensePlates == null || stringsComparator == null || settings == null)
                return;
            foreach (LicensePlateData licensePlate in licensePlates)
            {
                // A null read from the selector and an empty plate string both count as no read.
                string plateRead = readDataSelector(licensePlate)?.PlateRead;
                if (licensePlate.IsLegitimate)
                {
                    if (string.IsNullOrEmpty(licensePlate.GroundTruth))
                    {
                        if (!string.IsNullOrEmpty(plateRead))
                            ++p.NumberOfFalsePositive;
                    }
                    else if (licensePlate.GroundTruth == "!")
                    {
                        if (!string.IsNullOrEmpty(plateRead))
                            ++p.NumberOfDuplicates;
                    }
                    else
                    {
                        ++p.NumberOfVehicles;
                        if (!string.IsNullOrEmpty(plateRead))
                        {
                            ++p.NumberOfReads;
                            stringsComparator.Compare(plateRead, licensePlate.GroundTruth, out int differences, out int ocrDifferences);
                            // Zero of both difference kinds counts as perfect and also as fuzzy,
                            // so perfects are a subset of fuzzy matches.
                            if (differences == 0 && ocrDifferences == 0)
                            {
                                ++p.NumberOfFuzzyMatch;
                                ++p.NumberOfPerfects;
                            }
                            else if (differences <= settings.NumberOfDifferences && ocrDifferences <= settings.NumberOfOcrEquivalents)
                                ++p.NumberOfFuzzyMatch;
                            else
                                ++p.NumberOfBad;
                            // Distance is the sum of both difference kinds, counted apart from the
                            // fuzzy thresholds; for example, 1 difference plus 1 OCR difference
                            // adds an N-minus-two.
                            if (differences + ocrDifferences == 1)
                                ++p.NumberOfNMinusOne;
                            else if (differences + ocrDifferences == 2)
                                ++p.NumberOfNMinusTwo;
                        }
                    }
                }
            }
        }

        private static StringsComparison CreateStringsComparator(Settings settings) => settings != null ? new StringsComparison(settings.OcrEquivalents) : null;

        private static bool IsFirstReadBetterThanSecond(
          StringsComparison stringsComparator,
          string firstRead,
          string secondRead,
          string groundTruth)
        {
            // Identical strings are never better, which also keeps SelectBestRead from swapping
            // equal reads.
            if (firstRead == secondRead)
                return false;
            stringsComparator.Compare(firstRead, groundTruth, out int differences1, out int ocrDifferences1);
            stringsComparator.Compare(secondRead, groundTruth, out int differences2, out int ocrDifferences2);
            // Plain differences decide first, and OCR-equivalent differences only break ties; for
            // example, (1, 0) beats (1, 2), and (0, 3) beats (1, 0).
            if (differences1 < differences2)
                return true;
            if (differences1 > differences2)
                return false;
            return ocrDifferences1 < ocrDifferences2;
        }

        private static ReadData SelectBestFusedRead(StringsComparison stringsComparator, LicensePlateData licensePlate) => SelectBestRead(stringsComparator, licensePlate, licensePlate.FusedReads);

        private static ReadData SelectBestRead(
          StringsComparison stringsComparator,
          LicensePlateData licensePlate,
          IReadOnlyList<ReadData> reads)
        {
            // An empty list yields null, which the scoring treats as no read.
            if (reads.Count == 0)
                return null;
            ReadData read = reads[0];
            for (int index = 1; index < reads.Count; ++index)
            {
                // Replaces the current pick only when strictly better, so ties keep the earliest
                // read.
                if (IsFirstReadBetterThanSecond(stringsComparator, reads[index].PlateRead, read.PlateRead, licensePlate.GroundTruth))
                    read = reads[index];
            }
            return read;
        }
    }
}
