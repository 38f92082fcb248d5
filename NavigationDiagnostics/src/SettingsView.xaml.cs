/*
 * Hosts the settings screen: after building the XAML content, it resolves a SettingsViewModel from
 * the supplied Unity container and sets it as the data context for bindings.
 */
using System.Windows.Controls;
using Microsoft.Practices.Unity;
using NavigationDiagnostics.ViewModels;

namespace NavigationDiagnostics.Views
{
    /// <summary>
    /// Interaction logic for SettingsView.xaml
    /// </summary>
    public partial class SettingsView : UserControl
    {
        public SettingsView(IUnityContainer container)
        {
            InitializeComponent();
            this.DataContext = container.Resolve<SettingsViewModel>();
        }
    }
}
