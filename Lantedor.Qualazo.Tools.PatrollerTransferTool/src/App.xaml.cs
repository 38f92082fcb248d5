/*
 * On startup, merges the tool's style dictionary into the application resources before creating
 * the main window, so the window's resource lookups can find those styles.
 */
using System;
using System.Windows;
using Lantedor.Themes;

namespace Lantedor.Qualazo.Tools.PatrollerTransferTool
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        private void OnStartup(object sender, StartupEventArgs e)
        {
            LoadTheme();
            var window = new MainWindow();
            window.Show();
        }

        private static void LoadTheme()
        {
            AppearanceManager.Initialize(null);
            var res = LoadComponent(new Uri("Resources\\Style\\Patroller.Transfer.Tool.xaml", UriKind.Relative)) as ResourceDictionary;

            // A component that is not a ResourceDictionary casts to null and is skipped without
            // error.
            if(res != null)
            {
                Current.Resources.MergedDictionaries.Add(res);
            }
        }
    }
}
