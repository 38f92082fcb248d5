/*
 * Hosts the odometry settings window around a supplied view model, and lets the view model's close
 * command close it only while the view model reports that closing is enabled.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Lantedor.Windows.Controls.CustomWindow;

namespace Lantedor.QualaZo.Patroller.Core.Devices
{
    /// <summary>
    /// Interaction logic for OdometrySettingsWindow.xaml
    /// </summary>
    public partial class OdometrySettingsWindow : CustomWindow
    {
        public OdometrySettingsWindowViewModel ViewModel { get; }

        public OdometrySettingsWindow(OdometrySettingsWindowViewModel viewModel)
        {
            ViewModel = viewModel;
            InitializeComponent();
            // The binding sits on the window itself, so the routed CloseCommand raised from any
            // element inside it is handled here; each CanExecute query reads IsCloseEnable afresh.
            var commandBinding = new CommandBinding(OdometrySettingsWindowViewModel.CloseCommand, Executed, CanExecute);
            CommandBindings.Add(commandBinding);
        }

        private void CanExecute(object sender, CanExecuteRoutedEventArgs canExecuteRoutedEventArgs)
        {
            canExecuteRoutedEventArgs.CanExecute = ViewModel.IsCloseEnable;
        }

        private void Executed(object sender, ExecutedRoutedEventArgs executedRoutedEventArgs)
        {
            Close();
        }
    }
}
