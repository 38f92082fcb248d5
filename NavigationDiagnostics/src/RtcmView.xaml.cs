/*
 * Code-behind for the correction-data view: its constructor builds the XAML content and then binds
 * it to a new RtcmViewModel from the container.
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
    public partial class RtcmView : UserControl
    {
        private static readonly ILog LOGGER = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        
        public RtcmView(IUnityContainer container)
        {
            InitializeComponent();

            // Each view instance gets its own view model, since RtcmViewModel is registered
            // without a lifetime manager.
            DataContext = container.Resolve<RtcmViewModel>();
        }        
    }
}
