/*
 * Dead-reckoning mode of the GPS receiver. The unit answers the setting's code as the first
 * field, in the order of the enum; Set sends the code of DeadReckoningTypeToSet with a POST.
 */
using NavigationDiagnostics.Infrastructure;

namespace NavigationDiagnostics.Models
{
    public class DeadReckoningTypeModel : IWritableNavigationField
    {
        public enum DeadReckoningType
        {
            Disable,
            EnableAdrUdr
        }

        public string Uri => "v1/setup/dead-reckoning-type";

        public bool Enabled { get; } = true;

        public string Method => "POST";

        public string DataToWrite => ((int)DeadReckoningTypeToSet).ToString();

        public DeadReckoningType CurrentDeadReckoningType { get; private set; }

        public DeadReckoningType DeadReckoningTypeToSet { get; set; }

        public void BeforeParse()
        {
        }

        public void Parse(string[] data)
        {
            int code;
            if (data.Length > 0 && int.TryParse(data[0], out code))
            {
                CurrentDeadReckoningType = (DeadReckoningType)code;
            }
        }

        public string GetAggregateData()
        {
            return CurrentDeadReckoningType.ToString();
        }
    }
}
