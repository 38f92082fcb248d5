/*
 * Holds read counts for one set of plates, derives percentage rates from them and formats both as
 * an aligned text report. Each rate divides a count by its base through Rate, which returns -1 for
 * an empty base. ReportLine then leaves the rate column blank.
 */
using System.Text;
namespace MultiCameraReadFuserViewer
{
	public class Performances
	{
		public const string BadPlatesKey = "# Bad plates";
		public const string BadRateKey = "% Bad plates";
		public const string CapturedPlatesKey = "# Captured plates";
		public const string CaptureRateKey = "Capture rate";
		public const string FalsePositivePlatesKey = "# False positive";
		public const string FalsePositiveRateKey = "% False positive";
		public const string FuzzyPlatesKey = "# Fuzzy match plates";
		public const string FuzzyRateKey = "Fuzzy match rate";
		public const string ReadPlatesKey = "# Read plates";
		public const string ReadRateKey = "Read rate";

		public float BadRate => Rate(NumberOfBad, NumberOfReads);

		public float CaptureRate => Rate(NumberOfReads, NumberOfVehicles);

		/// <summary>
		/// Duplicates and false positives are measured against reads plus themselves, because the
		/// calculator counts those reads apart from NumberOfReads.
		/// </summary>
		public float DuplicateRate => Rate(NumberOfDuplicates, NumberOfReads + NumberOfDuplicates);

		public float FalsePositiveRate => Rate(NumberOfFalsePositive, NumberOfReads + NumberOfFalsePositive);

		public float FuzzyRate => Rate(NumberOfFuzzyMatch, NumberOfReads);

		public float NMinusOneRate => Rate(NumberOfNMinusOne, NumberOfReads);

		public float NMinusTwoRate => Rate(NumberOfNMinusTwo, NumberOfReads);

		public int NumberOfBad { get; set; }

		public int NumberOfDuplicates { get; set; }

		public int NumberOfFalsePositive { get; set; }

		public int NumberOfFuzzyMatch { get; set; }

		public int NumberOfNMinusOne { get; set; }

		public int NumberOfNMinusTwo { get; set; }

		public int NumberOfPerfects { get; set; }

		public int NumberOfReads { get; set; }

		public int NumberOfVehicles { get; set; }

		public float ReadRate => Rate(NumberOfPerfects, NumberOfReads);

		public override string ToString()
		{
			StringBuilder stringBuilder = new StringBuilder();
			// A rate of -1 leaves the vehicles line without a percentage column.
			stringBuilder.AppendLine(ReportLine("Vehicles", NumberOfVehicles, -1f));
			stringBuilder.AppendLine(ReportLine("Reads", NumberOfReads, CaptureRate));
			stringBuilder.AppendLine(ReportLine("Perfects", NumberOfPerfects, ReadRate));
			stringBuilder.AppendLine(ReportLine("Fuzzy matcheable", NumberOfFuzzyMatch, FuzzyRate));
			stringBuilder.AppendLine(ReportLine("NMinus1", NumberOfNMinusOne, NMinusOneRate));
			stringBuilder.AppendLine(ReportLine("NMinus2", NumberOfNMinusTwo, NMinusTwoRate));
			stringBuilder.AppendLine(ReportLine("False positives", NumberOfFalsePositive, FalsePositiveRate));
			stringBuilder.AppendLine(ReportLine("Duplicates", NumberOfDuplicates, DuplicateRate));
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Returns a percentage, or -1 when the denominator is zero or negative; for example,
		/// Rate(3, 4) gives 75 and Rate(3, 0) gives -1.
		/// </summary>
		protected static float Rate(int numerator, int denominator) => denominator <= 0 ? -1f : 100f * ((float)numerator / denominator);

		/// <summary>
		/// Left-aligns the title in 50 characters and right-aligns the count in 8, then appends the
		/// rate with one decimal in a 6-wide field; for example, 75 becomes "  75.0 %".
		/// </summary>
		protected static string ReportLine(string title, int count, float rate) => string.Format("{0,-50}\t{1,8}\t", title, count) + (rate >= 0f ? string.Format("{0,6:F1} %", rate) : "");
	}
}
