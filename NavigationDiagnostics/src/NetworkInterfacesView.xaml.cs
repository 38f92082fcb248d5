/*
 * Code-behind for the network interface view; the constructor builds the XAML content and binds it
 * to a new NetworkInterfacesViewModel resolved from the container.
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
    /// Interaction logic for NetworkInterfacesView.xaml
    /// </summary>
    public partial class NetworkInterfacesView : UserControl
    {
        public NetworkInterfacesView(IUnityContainer container)
        {
            InitializeComponent();

            DataContext = container.Resolve<NetworkInterfacesViewModel>();
        }
    }
}
