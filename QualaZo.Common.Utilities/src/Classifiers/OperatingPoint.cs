/*
 * Pairs a classification score with a true-positive rate and a false-positive rate, and
 * round-trips the triple through one text line. ToString writes false-positive rate, true-positive
 * rate, then score, and Parse reads them back in that same order.
 */
using System;

namespace QualaZo.Common.Utilities.Classifiers
{
    public class OperatingPoint
    {
        public readonly double ClassificationScore;
        public readonly double TruePositiveRate;
        public readonly double FalsePositiveRate;

        /// <summary>
        /// Rates are computed in double arithmetic, so 45 of 50 positives gives 0.9. A zero
        /// positiveCount or negativeCount gives NaN when its numerator is also zero, and infinity
        /// otherwise, rather than throwing.
        /// </summary>
        public OperatingPoint(double classificationScore, int truePositiveCount, int positiveCount, int falsePositiveCount, int negativeCount)
            : this(classificationScore, (double)truePositiveCount / positiveCount, (double)falsePositiveCount / negativeCount)
        {
        }

        public OperatingPoint(double classificationScore, double truePositiveRate, double falsePositiveRate)
        {
            TruePositiveRate = truePositiveRate;
            FalsePositiveRate = falsePositiveRate;
            ClassificationScore = classificationScore;
        }

        public string ToString(IFormatProvider formatProvider)
        {
            return String.Format(formatProvider, "{0:0.00000}\t{1:0.00000}\t{2,-8}", FalsePositiveRate, TruePositiveRate, ClassificationScore);
        }

        public static OperatingPoint Parse(string s, IFormatProvider formatProvider)
        {
            // Removing empty entries lets this read ToString's tab-separated, space-padded output;
            // a line with fewer than three fields throws IndexOutOfRangeException.
            var split = s.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            var fpr = double.Parse(split[0], formatProvider);
            var tpr = double.Parse(split[1], formatProvider);
            var cls = double.Parse(split[2], formatProvider);
            return new OperatingPoint(cls, tpr, fpr);
        }
    }
}
