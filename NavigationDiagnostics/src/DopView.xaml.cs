/*
 * Code-behind for the precision (DOP) view, which builds its XAML content and binds it to a
 * DopViewModel resolved from the container.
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
    public partial class DopView : UserControl
    {
        private static readonly ILog LOGGER = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public DopView(IUnityContainer container)
        {
            InitializeComponent();

            // Resolve builds a new DopViewModel on each call, as it is registered without a
            // lifetime manager.
            DataContext = container.Resolve<DopViewModel>();
        }

        private void RadioButton_Click(object sender, RoutedEventArgs e)
        {

        }
    }
}
