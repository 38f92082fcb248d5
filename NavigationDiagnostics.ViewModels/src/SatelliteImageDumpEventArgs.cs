/*
 * Event data carrying a file name, stored by the constructor and settable afterwards.
 */
namespace NavigationDiagnostics.ViewModels
{
    public class SatelliteImageDumpEventArgs : System.EventArgs
    {
        public string FileName { get; set; }
        public SatelliteImageDumpEventArgs(string fileName) { this.FileName = fileName; }
    }
}
