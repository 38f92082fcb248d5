/*
 * The log-in page of the Patroller: a user name, a password and a Log in button. Login asks the
 * Patroller to log the user on; success raises LoginSucceeded (the workspace then signs in to the
 * cloud, and closes the page once the Patroller reports LoggedOn), any other result shows why and
 * raises LoginFailed. The workspace calls Login itself for a Windows-account log-in. The pages of
 * the Module.Pages namespace live in the program: the options module (Patroller.Modules.xml) holds
 * no window, so that the Config Tool loads it too.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Lantedor.QualaZo.Common.Facades;
using Lantedor.QualaZo.Patroller.Common.Tasks;
using Strings = Lantedor.QualaZo.Resource.Strings.Language;
using Lantedor.Workspace;
using Lantedor.Workspace.Pages;

namespace Lantedor.QualaZo.Patroller.Module.Pages
{
    [Task(TaskGuids.Patroller.LoginString, "STE_MENU_LOGON", NoCategory)]
    public sealed class LoginPage : UserControl, IPage
    {
        /// <summary>The task category of the pages that no task button lists.</summary>
        internal const string NoCategory = "{00000000-0000-0000-0000-000000000000}";

        private readonly IPatrollerWorkspace m_workspace;
        private readonly TextBox m_username = new TextBox();
        private readonly PasswordBox m_password = new PasswordBox();
        private readonly TextBlock m_message = new TextBlock { TextWrapping = TextWrapping.Wrap };

        public LoginPage(IWorkspace workspace)
        {
            m_workspace = workspace as IPatrollerWorkspace;

            var button = new Button { Content = Strings.STE_MENU_LOGON, IsDefault = true };
            button.Click += (sender, e) => Login(m_username.Text, m_password.Password);

            var panel = new StackPanel { Width = 320, HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center };
            panel.Children.Add(new Label { Content = Strings.STE_LABEL_USERNAME });
            panel.Children.Add(m_username);
            panel.Children.Add(new Label { Content = Strings.STE_LABEL_PASSWORD });
            panel.Children.Add(m_password);
            panel.Children.Add(button);
            panel.Children.Add(m_message);
            Content = panel;
        }

        public event EventHandler LoginSucceeded;

        public event EventHandler LoginFailed;

        /// <summary>
        /// Logs the user on to the Patroller.
        /// </summary>
        public void Login(string username, string password)
        {
            m_username.Text = username;
            var result = m_workspace.Patroller.Login(username, password);
            if (result == PatrollerLoginResult.Successful)
            {
                m_message.Text = Strings.STE_MESSAGE_LOGINSUCCESSFUL;
                LoginSucceeded?.Invoke(this, EventArgs.Empty);
                return;
            }

            m_message.Text = GetFailureMessage(result);
            LoginFailed?.Invoke(this, EventArgs.Empty);
        }

        private static string GetFailureMessage(PatrollerLoginResult result)
        {
            switch (result)
            {
                case PatrollerLoginResult.AccountInactif:
                    return Strings.STE_MESSAGE_LOGINFAIL_ACCOUNTDEACTIVATED;
                case PatrollerLoginResult.AccountLocked:
                    return Strings.STE_MESSAGE_LOGINFAIL_ACCOUNTLOCKED;
                case PatrollerLoginResult.PasswordExpired:
                    return Strings.STE_MESSAGE_LOGINFAIL_PASSWORDEXPIRED;
                case PatrollerLoginResult.EnterPassword:
                    return Strings.STE_MESSAGE_LOGINFAIL_WRONGPASSWORD;
                default:
                    return Strings.STE_MESSAGE_LOGINFAIL_INVALIDCREDENTIALS;
            }
        }
    }
}
