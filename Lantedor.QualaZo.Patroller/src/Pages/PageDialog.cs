using System.Windows;
using System.Windows.Controls;
using Lantedor.QualaZo.Resource.Strings;

namespace Lantedor.QualaZo.Patroller.Pages
{
    /// <summary>
    /// The modal window of the dialog pages: a title, the page's fields and OK/Cancel buttons.
    /// </summary>
    internal static class PageDialog
    {
        public static bool? Show(string title, params FrameworkElement[] fields)
        {
            var panel = new StackPanel { Margin = new Thickness(10) };
            foreach (var field in fields)
            {
                panel.Children.Add(field);
            }
            var window = new Window
            {
                Title = title,
                Content = panel,
                SizeToContent = SizeToContent.WidthAndHeight,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Application.Current?.MainWindow,
            };
            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            var ok = new Button { Content = Language.STE_BUTTON_OK, IsDefault = true, MinWidth = 80 };
            ok.Click += (s, e) => window.DialogResult = true;
            var cancel = new Button { Content = Language.STE_BUTTON_CANCEL, IsCancel = true, MinWidth = 80 };
            buttons.Children.Add(ok);
            buttons.Children.Add(cancel);
            panel.Children.Add(buttons);
            return window.ShowDialog();
        }

        public static TextBox LabeledTextBox(Panel owner, string label, string text)
        {
            owner.Children.Add(new TextBlock { Text = label });
            var box = new TextBox { Text = text ?? string.Empty, MinWidth = 200 };
            owner.Children.Add(box);
            return box;
        }
    }
}
