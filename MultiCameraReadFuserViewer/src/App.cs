using System;
using System.Windows;

namespace MultiCameraReadFuserViewer
{
    /// <summary>
    /// Start: MultiCameraReadFuserViewer [file [Any|Left|Right]] opens the file at once on the
    /// given side (Any when left out).
    /// </summary>
    public class App : Application
    {
        [STAThread]
        public static void Main(string[] args)
        {
            App app = new App();
            if (args.Length > 0)
                app.Properties["StartupFile"] = args[0];
            if (args.Length > 1)
                app.Properties["StartupSide"] = args[1];
            app.Run(new MainWindow());
        }
    }
}
