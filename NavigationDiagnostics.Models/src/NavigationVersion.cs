/*
 * Version and identity of the navigation board, read as ';'-separated fields in the order of the
 * properties below; the last field is 1 on a Z3 board.
 */
using NavigationDiagnostics.Infrastructure;

namespace NavigationDiagnostics.Models
{
    public class NavigationVersion : INavigationField
    {
        public string Uri => "v1/version";

        public bool Enabled { get; } = true;

        public string ApiVersion { get; private set; }
        public string FirmwareVersion { get; private set; }
        public string BuildDate { get; private set; }
        public string BoardId { get; private set; }
        public string AssemblyId { get; private set; }
        public string PcbNumber { get; private set; }
        public string SerialNumber { get; private set; }
        public string SharpName { get; private set; }
        public string MacAddr { get; private set; }
        public bool ModelIsZ3 { get; private set; }

        public void BeforeParse()
        {
            ApiVersion = FirmwareVersion = BuildDate = BoardId = AssemblyId = "";
            PcbNumber = SerialNumber = SharpName = MacAddr = "";
            ModelIsZ3 = false;
        }

        public void Parse(string[] data)
        {
            ApiVersion = Field(data, 0);
            FirmwareVersion = Field(data, 1);
            BuildDate = Field(data, 2);
            BoardId = Field(data, 3);
            AssemblyId = Field(data, 4);
            PcbNumber = Field(data, 5);
            SerialNumber = Field(data, 6);
            SharpName = Field(data, 7);
            MacAddr = Field(data, 8);
            ModelIsZ3 = Field(data, 9) == "1";
        }

        public string GetAggregateData()
        {
            return ApiVersion + ", " + FirmwareVersion + ", " + BuildDate + ", " + BoardId + ", " + AssemblyId;
        }

        private static string Field(string[] data, int index)
        {
            return index < data.Length ? data[index] : "";
        }
    }
}
