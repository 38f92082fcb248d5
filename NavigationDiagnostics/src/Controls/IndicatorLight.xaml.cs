/*
 * User control for a status indicator whose value lives in the State dependency property. That
 * property is registered as IndicatorState, but its CLR wrapper exposes it as an int.
 */
using System.Windows;
using System.Windows.Controls;
using NavigationDiagnostics.Infrastructure;

namespace NavigationDiagnostics.Views.Controls
{
    /// <summary>
    /// Interaction logic for IndicatorLight.xaml
    /// </summary>
    public partial class IndicatorLight : UserControl
    {

        public static readonly DependencyProperty StateProperty = DependencyProperty.Register("State", typeof(IndicatorState), typeof(IndicatorLight), new UIPropertyMetadata());

        public IndicatorLight()
        {

            InitializeComponent();
        }

        /// <summary>
        /// With no default in the metadata, State starts at IndicatorState's default value, zero.
        /// Bindings write the dependency property directly and skip this wrapper's casts.
        /// </summary>
        public int State
        {
            get { return (int)this.GetValue(StateProperty); }
            // The cast is needed because the property only accepts IndicatorState values. The
            // getter's unboxing to int succeeds only if IndicatorState's underlying type is int.
            set { this.SetValue(StateProperty, (IndicatorState)value); }
        }
    }
}
