/*
 * Code-behind for the satellite view: it builds its XAML content and takes a SatellitesViewModel
 * from the container as its data context.
 */
using log4net;
using NavigationDiagnostics.ViewModels;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Unity;
using Prism.Events;
using Prism.Mvvm;
using Prism.Commands;

namespace NavigationDiagnostics.Views
{
    /// <summary>
    /// Interaction logic for SatellitesView.xaml
    /// </summary>
    public partial class SatellitesView : UserControl
    {
        private static readonly ILog LOGGER = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public SatellitesView(IUnityContainer container)
        {
            InitializeComponent();

            // Resolve returns a new view model on each call because the type is registered without
            // a lifetime manager.
            DataContext = container.Resolve<SatellitesViewModel>();
        }

        private void RadioButton_Click(object sender, RoutedEventArgs e)
        {

        }
    }
}
