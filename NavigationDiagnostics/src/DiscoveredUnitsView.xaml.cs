/*
 * Code-behind for the list of units found on the network; it only builds its XAML content and
 * takes a new DiscoveredUnitsViewModel from the container as its data context.
 */
using NavigationDiagnostics.ViewModels;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Unity;
using Prism.Events;
using Prism.Mvvm;
using Prism.Commands;

namespace NavigationDiagnostics.Views
{
    /// <summary>
    /// Interaction logic for DiscoveredUnitsView.xaml
    /// </summary>
    public partial class DiscoveredUnitsView : UserControl
    {
        public DiscoveredUnitsView(IUnityContainer container)
        {
            InitializeComponent();

            DataContext = container.Resolve<DiscoveredUnitsViewModel>();
        }
    }
}
