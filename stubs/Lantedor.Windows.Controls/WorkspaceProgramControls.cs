// Stand-in for the maker's Lantedor.Windows.Controls members that the WPF programs 030 and 031 use
// at start-up: the message-box culture and three-argument box, the keyboard culture and the
// keyboard-type property that styles set, the editing controls the keyboard styles target, the
// control themes and the value-property behaviour. A UI library: plain WPF controls and
// properties that keep their values; no keyboard or theme is drawn.
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace Lantedor.Windows.Controls
{
    public static partial class EmoMessageBox
    {
        /// <summary>The culture of the buttons' texts.</summary>
        public static CultureInfo CurrentCulture { get; private set; } = CultureInfo.CurrentUICulture;

        public static void SetCurrentCulture(CultureInfo culture)
        {
            CurrentCulture = culture;
        }

        public static EmoMessageBoxResult Show(string caption, string message, string buttonText)
        {
            return Show(caption, message, buttonText, EmoMessageBoxImage.None);
        }
    }

    public static partial class VirtualKeyboard
    {
        /// <summary>The keyboard type (a layout identifier) that a control asks for.</summary>
        public static readonly DependencyProperty KeyboardTypeProperty =
            DependencyProperty.RegisterAttached("KeyboardType", typeof(string), typeof(VirtualKeyboard), new PropertyMetadata(null));

        public static CultureInfo CurrentCulture { get; set; } = CultureInfo.CurrentUICulture;

        public static string GetKeyboardType(DependencyObject element) => (string)element.GetValue(KeyboardTypeProperty);

        public static void SetKeyboardType(DependencyObject element, string value) => element.SetValue(KeyboardTypeProperty, value);
    }

    /// <summary>A text that turns into a text box when edited.</summary>
    public class EditableTextBlock : Control
    {
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register(nameof(Text), typeof(string), typeof(EditableTextBlock),
                new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }
    }

    /// <summary>A numeric text box beside a slider.</summary>
    public class SliderTextbox : TextBox
    {
    }

    /// <summary>A text box that shows a hint while empty.</summary>
    public class InfoTextBox : TextBox
    {
    }
}

namespace Lantedor.Windows.Controls.Themes
{
    public static class LantedorWindowsControlThemes
    {
        /// <summary>Loads the control themes (none in the stand-in).</summary>
        public static void Initialize()
        {
        }
    }
}

namespace Lantedor.Themes
{
    /// <summary>Names the property of a control that the on-screen keyboard writes to.</summary>
    public static class ControlBehavior
    {
        public static readonly DependencyProperty ValuePropertyProperty =
            DependencyProperty.RegisterAttached("ValueProperty", typeof(string), typeof(ControlBehavior), new PropertyMetadata(null));

        public static string GetValueProperty(DependencyObject element) => (string)element.GetValue(ValuePropertyProperty);

        public static void SetValueProperty(DependencyObject element, string value) => element.SetValue(ValuePropertyProperty, value);
    }
}
