/*
 * Code-behind for the GPS fix view; it builds its XAML content and binds it to a GpsViewModel, a
 * different instance from the one the shell uses.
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
    /// Interaction logic for GpsView.xaml
    /// </summary>
    public partial class GpsView : UserControl
    {
        public GpsView(IUnityContainer container)
        {
            InitializeComponent();

            DataContext = container.Resolve<GpsViewModel>();
        }
    }
}
