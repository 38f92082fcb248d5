using System.Text;

namespace MultiCameraReadFuserViewer
{
    /// <summary>
    /// Performances of the fused reads, with the counters that only fusion has.
    /// </summary>
    public class FusionPerformances : Performances
    {
        public int NumberOfDuplicatesBecauseOfMissedFusing { get; set; }

        public int NumberOfNonObviousChoices { get; set; }

        public int NumberOfWrongChoices { get; set; }

        public int NumberOfWrongEliminations { get; set; }

        public override string ToString()
        {
            StringBuilder stringBuilder = new StringBuilder(base.ToString());
            stringBuilder.AppendLine(ReportLine("Wrong eliminations", NumberOfWrongEliminations, Rate(NumberOfWrongEliminations, NumberOfVehicles)));
            stringBuilder.AppendLine(ReportLine("Non obvious choices", NumberOfNonObviousChoices, -1f));
            stringBuilder.AppendLine(ReportLine("Wrong choices", NumberOfWrongChoices, Rate(NumberOfWrongChoices, NumberOfNonObviousChoices)));
            stringBuilder.AppendLine(ReportLine("Duplicates because of missed fusing", NumberOfDuplicatesBecauseOfMissedFusing, Rate(NumberOfDuplicatesBecauseOfMissedFusing, NumberOfReads + NumberOfDuplicatesBecauseOfMissedFusing)));
            return stringBuilder.ToString();
        }
    }
}
