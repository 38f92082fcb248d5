// Stand-in for the maker's Lantedor.Windows.Controls options UI: the options dialog (030's
// DisplayOptions command) and the pages it lists, one per options extension of the workspace. A UI
// library: plain pages with a labelled control per option (a check box for a flag, a list for an
// enumeration, plain text for a value that text cannot give back, a text box otherwise; read-only
// options greyed out) and a Save button that writes every extension. The Config Tool's window
// (031) shows the same view.
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Lantedor.Workspace;
using Lantedor.Workspace.Options;

namespace Lantedor.Windows.Controls.Options
{
    /// <summary>The page of one options extension: a labelled control per option.</summary>
    public class OptionsPage : UserControl, IOptionsPage
    {
        private readonly StackPanel m_panel = new StackPanel { Margin = new Thickness(8) };

        public OptionsPage(IOptionsExtension extension)
        {
            Extension = extension;
            foreach (var key in extension.Keys)
            {
                m_panel.Children.Add(new Label { Content = key, Padding = new Thickness(0, 6, 0, 2) });
                m_panel.Children.Add(CreateEditor(key, extension[key]));
            }

            Content = new ScrollViewer { Content = m_panel };
        }

        public IOptionsExtension Extension { get; }

        /// <summary>Writes the controls' values back into the extension.</summary>
        public void Apply()
        {
            foreach (var editor in m_panel.Children.OfType<FrameworkElement>().Where(element => element.Tag is string))
            {
                var key = (string)editor.Tag;
                if (Extension.IsReadOnly(key))
                    continue;

                if (editor is CheckBox checkBox)
                    Extension[key] = checkBox.IsChecked == true;
                else if (editor is ComboBox comboBox)
                    Extension[key] = comboBox.SelectedItem;
                else if (editor is TextBox textBox && Extension[key] != null)
                {
                    // Text the option's type cannot take keeps the loaded value, and the box shows it again.
                    try
                    {
                        Extension[key] = TypeDescriptor.GetConverter(Extension[key].GetType()).ConvertFromInvariantString(textBox.Text);
                    }
                    catch (Exception)
                    {
                        textBox.Text = Convert.ToString(Extension[key], System.Globalization.CultureInfo.InvariantCulture);
                    }
                }
            }
        }

        private FrameworkElement CreateEditor(string key, object value)
        {
            FrameworkElement editor;
            if (value is bool flag)
                editor = new CheckBox { IsChecked = flag };
            else if (value is Enum)
                editor = new ComboBox { ItemsSource = Enum.GetValues(value.GetType()), SelectedItem = value };
            else if (value != null && !TypeDescriptor.GetConverter(value.GetType()).CanConvertFrom(typeof(string)))
                editor = new TextBlock { Text = Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture) };
            else
                editor = new TextBox { Text = Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture) };

            editor.Tag = key;
            editor.IsEnabled = !Extension.IsReadOnly(key);
            editor.HorizontalAlignment = HorizontalAlignment.Left;
            editor.MinWidth = 200;
            return editor;
        }
    }

    /// <summary>The pages of every options extension of a workspace, as tabs, with a Save button.</summary>
    public class OptionsView : DockPanel
    {
        private readonly TabControl m_tabs = new TabControl();

        public OptionsView(IOptionsCollection options, string selectedOptionExtensionName)
        {
            var save = new Button { Content = "Save", Padding = new Thickness(16, 4, 16, 4), Margin = new Thickness(8), HorizontalAlignment = HorizontalAlignment.Right };
            save.Click += (sender, e) => Save();
            SetDock(save, Dock.Bottom);
            Children.Add(save);
            Children.Add(m_tabs);

            foreach (var extension in options)
            {
                var tab = new TabItem { Header = extension.Name, Content = new OptionsPage(extension) };
                m_tabs.Items.Add(tab);
                if (extension.Name == selectedOptionExtensionName)
                    m_tabs.SelectedItem = tab;
            }
        }

        /// <summary>Raised once the options are written.</summary>
        public event EventHandler Saved;

        private void Save()
        {
            foreach (var page in m_tabs.Items.OfType<TabItem>().Select(tab => (OptionsPage)tab.Content))
            {
                page.Apply();
                page.Extension.Save();
            }

            Saved?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>The options dialog: the workspace's options pages; Save writes them and hides it.
    /// Closing only hides it too, since the caller keeps one dialog and shows it again; Dispose
    /// closes it.</summary>
    public class OptionsDlg : CustomWindow.CustomWindow, IDisposable
    {
        private bool m_disposed;

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            if (m_disposed)
                return;
            e.Cancel = true;
            Hide();
        }

        public void Dispose()
        {
            m_disposed = true;
            Close();
        }

        public void Initialize(IWorkspace workspace, string selectedOptionExtensionName)
        {
            Title = "Options";
            Width = 640;
            Height = 480;
            var view = new OptionsView(workspace.Options, selectedOptionExtensionName);
            view.Saved += (sender, e) => Hide();
            Content = view;
        }
    }
}
