/*
 * Code-behind for the CAN/OBD2 diagnostics view; it only builds its XAML content and takes its
 * data context from the container.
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
    /// Interaction logic for CanObd2DiagnosticsView.xaml
    /// </summary>
    public partial class CanObd2DiagnosticsView : UserControl
    {
        public CanObd2DiagnosticsView(IUnityContainer container)
        {
            InitializeComponent();

            DataContext = container.Resolve<CanObd2DiagnosticsViewModel>();
        }
    }
}
