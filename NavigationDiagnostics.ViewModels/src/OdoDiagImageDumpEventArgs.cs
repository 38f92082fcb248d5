/*
 * Names the PNG file that the odometer diagnostics view model has just written.
 */
namespace NavigationDiagnostics.ViewModels
{
    public class OdoDiagImageDumpEventArgs : System.EventArgs
    {
        public string FileName { get; set; }
        public OdoDiagImageDumpEventArgs(string fileName) { this.FileName = fileName; }
    }
}
