/*
 * A waiting window that cancels every close request, so the user cannot dismiss it once the shell
 * shows it during exit while modules are told to shut down.
 */
using log4net;
using MahApps.Metro.Controls;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace NavigationDiagnostics.Views
{
    /// <summary>
    /// Interaction logic for ApplicationClosingWindow.xaml
    /// </summary>
    public partial class ApplicationClosingWindow : MetroWindow
    {
        public ApplicationClosingWindow()
        {
            InitializeComponent();
        }

        private void MetroWindow_Closing(object sender, System.ComponentModel.CancelEventArgs evt)
        {
            evt.Cancel = true;
        }
    }
}
