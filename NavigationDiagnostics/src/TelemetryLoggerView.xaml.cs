/*
 * Hosts the telemetry logger screen, bound to a TelemetryLoggerViewModel resolved from Unity, and
 * lets text box events push edited text into that view model immediately.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Unity;
using NavigationDiagnostics.ViewModels;

namespace NavigationDiagnostics.Views
{
    /// <summary>
    /// Interaction logic for TelemetryLoggerView.xaml
    /// </summary>
    public partial class TelemetryLoggerView : UserControl
    {

        public TelemetryLoggerView(IUnityContainer container)
        {
            InitializeComponent();
            this.DataContext = container.Resolve<TelemetryLoggerViewModel>();

        }

        /// <summary>
        /// Forces the sender's Text binding to write its current value to the source. Sender must
        /// be a TextBox with a bound Text, or the cast or call fails.
        /// </summary>
        public void TextBoxSelectionChanged(object sender, RoutedEventArgs e)
        {
            ((TextBox)sender).GetBindingExpression(TextBox.TextProperty).UpdateSource();
        }

    }
}
