/*
 * Code-behind for the status bar; the constructor builds its content and binds it to a
 * StatusBarViewModel that the container creates anew for each view.
 */
using System.Windows;
using System.Windows.Controls;
using NavigationDiagnostics.ViewModels;
using Microsoft.Practices.Unity;
using Prism.Events;
using Prism.Mvvm;
using Prism.Commands;

namespace NavigationDiagnostics.Views
{
    /// <summary>
    /// Interaction logic for StatusBarView.xaml
    /// </summary>
    public partial class StatusBarView : UserControl
    {
        public StatusBarView(IUnityContainer container)
        {
            InitializeComponent();

            DataContext = container.Resolve<StatusBarViewModel>();
        }
    }
}
