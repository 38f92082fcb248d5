/*
 * Source of the speed-pulse distance: the selected input or the GPS. The unit answers the setting's code as the first
 * field, in the order of the enum; Set sends the code of SourceTypeToSet with a POST.
 */
using NavigationDiagnostics.Infrastructure;

namespace NavigationDiagnostics.Models
{
    public class SelectedSpeedDistSourceModel : IWritableNavigationField
    {
        public enum SourceType
        {
            Input,
            Gps
        }

        public string Uri => "v1/setup/speedpulse/source-type";

        public bool Enabled { get; } = true;

        public string Method => "POST";

        public string DataToWrite => ((int)SourceTypeToSet).ToString();

        public SourceType CurrentSourceType { get; private set; }

        public SourceType SourceTypeToSet { get; set; }

        public void BeforeParse()
        {
        }

        public void Parse(string[] data)
        {
            int code;
            if (data.Length > 0 && int.TryParse(data[0], out code))
            {
                CurrentSourceType = (SourceType)code;
            }
        }

        public string GetAggregateData()
        {
            return CurrentSourceType.ToString();
        }
    }
}
