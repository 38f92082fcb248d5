/*
 * Code-behind that gives the connection view a freshly resolved ConnectedViewModel as its data
 * context; the constructor does nothing else.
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
    public partial class ConnectedView : UserControl
    {
        public ConnectedView(IUnityContainer container)
        {
            InitializeComponent();

            DataContext = container.Resolve<ConnectedViewModel>();
        }
    }
}
