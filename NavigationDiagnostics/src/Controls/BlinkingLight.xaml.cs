/*
 * User control whose only state is the IsBlinking dependency property. The control's XAML can bind
 * to it, and the CLR property is just a typed wrapper over GetValue and SetValue.
 */
using System.Windows;
using System.Windows.Controls;

namespace NavigationDiagnostics.Views.Controls
{
    /// <summary>
    /// Interaction logic for BlinkingLight.xaml
    /// </summary>
    public partial class BlinkingLight : UserControl
    {
        /// <summary>
        /// Defaults to false because the registration supplies no default value. Bindings, styles
        /// and animations set the dependency property directly, bypassing this wrapper, so logic
        /// added here would not run for them.
        /// </summary>
        public bool IsBlinking
        {
            get { return (bool)this.GetValue(IsBlinkingProperty); }
            set { this.SetValue(IsBlinkingProperty, value); }
        }

        // Using a DependencyProperty as the backing store for IsBlinkingProperty.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty IsBlinkingProperty = DependencyProperty.Register("IsBlinking", typeof(bool), typeof(BlinkingLight), new UIPropertyMetadata());

        public BlinkingLight()
        {
            InitializeComponent();
        }
    }
}
