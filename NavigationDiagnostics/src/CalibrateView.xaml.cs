/*
 * Code-behind for the calibration view; its constructor builds the XAML content and sets a newly
 * resolved CalibrateViewModel as the data context.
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
    public partial class CalibrateView : UserControl
    {
        public CalibrateView(IUnityContainer container)
        {
            InitializeComponent();

            DataContext = container.Resolve<CalibrateViewModel>();
        }
    }
}
