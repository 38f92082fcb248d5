/*
 * Hosts the odometer diagnostics screen: the constructor builds the XAML content, then resolves an
 * OdometerDiagnosticsViewModel from the Unity container it is given and makes it the data context
 * that the view's bindings read from.
 */
using System.Reflection;
using System.Windows.Controls;
using log4net;
using Microsoft.Practices.Unity;
using NavigationDiagnostics.ViewModels;

namespace NavigationDiagnostics.Views
{
    /// <summary>
    /// Interaction logic for OdometerDiagnosticsView.xaml
    /// </summary>
    public partial class OdometerDiagnosticsView : UserControl
    {
        private static readonly ILog LOGGER = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public OdometerDiagnosticsView(IUnityContainer container)
        {
            InitializeComponent();
            this.DataContext = container.Resolve<OdometerDiagnosticsViewModel>();

        }
    }
}
