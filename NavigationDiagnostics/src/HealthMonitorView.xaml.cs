/*
 * Code-behind for the unit health view: it builds its XAML content and takes a
 * HealthMonitorViewModel from the container as its data context.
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
    /// Interaction logic for HealthMonitorView.xaml
    /// </summary>
    public partial class HealthMonitorView : UserControl
    {
        private static readonly ILog LOGGER = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        
        public HealthMonitorView(IUnityContainer container)
        {
            InitializeComponent();

            // The container builds a fresh view model on each call and supplies its constructor
            // dependencies.
            DataContext = container.Resolve<HealthMonitorViewModel>();
        }
        
    }
}
