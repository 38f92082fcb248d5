/*
 * The dialog of the CurbSense log-on: a Log on and a Cancel button and the reason of a failed
 * log-on. It closes with true once its page has signed the user in, with false on Cancel.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Strings = Lantedor.QualaZo.Resource.Strings.Language;
using Lantedor.Workspace;

namespace Lantedor.QualaZo.Patroller.Module.Pages
{
    public sealed class CurbSenseLogOnPageView : Window, IDisposable
    {
        private readonly TextBlock m_message = new TextBlock { TextWrapping = TextWrapping.Wrap };
        private CurbSenseLogOnPage m_page;

        public CurbSenseLogOnPageView()
        {
            WindowStyle = WindowStyle.ToolWindow;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            SizeToContent = SizeToContent.WidthAndHeight;
        }

        public void Initialize(CurbSenseLogOnPage page, IWorkspace workspace)
        {
            m_page = page;
            Title = Strings.STE_MENU_LOGON;
            Owner = Application.Current?.MainWindow;

            var logOn = new Button { Content = Strings.STE_MENU_LOGON, IsDefault = true };
            logOn.Click += OnLogOnClicked;
            var cancel = new Button { Content = Strings.STE_LABEL_CANCEL, IsCancel = true };

            var panel = new StackPanel { Width = 320, Margin = new Thickness(12) };
            panel.Children.Add(logOn);
            panel.Children.Add(cancel);
            panel.Children.Add(m_message);
            Content = panel;
        }

        private async void OnLogOnClicked(object sender, RoutedEventArgs e)
        {
            var button = (Button)sender;
            button.IsEnabled = false;
            var loggedOn = await m_page.LogOnAsync();
            button.IsEnabled = true;

            if (loggedOn)
            {
                DialogResult = true;
            }
            else
            {
                m_message.Text = m_page.ErrorMessage;
            }
        }

        public void Dispose()
        {
            if (IsVisible)
            {
                Close();
            }
        }
    }
}
