using System;
using System.Collections.Generic;
using System.Reflection;
using Lantedor.QualaZo.Common.Data;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.Facades;
using Lantedor.QualaZo.Common.Identity;
using Lantedor.QualaZo.Common.Interfaces.Identity;
using Lantedor.QualaZo.Configuration;
using Lantedor.QualaZo.Patroller.Core.Communication.Adapters;
using Lantedor.QualaZo.Patroller.Core.Net;
using Moq;
using Xunit;

namespace PatrollerCore.Tests
{
    // Part 015, the database login: the login type decides how a user is let in.
    public class LoginTests
    {
        // Runs the check with the settings' field set to the value, put back after.
        private static void WithSetting(string field, object value, Action check)
        {
            var setting = typeof(SettingsManager).GetField(field, BindingFlags.NonPublic | BindingFlags.Static);
            var previous = setting.GetValue(null);
            setting.SetValue(null, value);
            try
            {
                check();
            }
            finally
            {
                setting.SetValue(null, previous);
            }
        }

        // A CurbSense installation reports the CloudLogin type; its database login is the no-login
        // one, which lets the default user in (ImmAdapter drops plates while no user is logged on).
        [Fact]
        public void CurbSenseCloudLoginLogsTheDefaultUserOn()
        {
            WithSetting("s_settingsOptions", PatrollerInstallationType.CurbSense, () =>
            {
                var defaultUser = new Mock<IUser>().Object;
                var database = new Mock<IDatabaseInterop>();
                database.Setup(d => d.ReadDefaultUser()).Returns(defaultUser);

                using (var adapter = new DatabaseAdapter(database.Object, new ActiveDirectoryAdapter()))
                {
                    Assert.Equal(LoginType.CloudLogin, SettingsManager.SettingLogin);
                    Assert.Equal(LoginResult.Successful, adapter.Login("DEFAULT", string.Empty));
                    Assert.Same(defaultUser, adapter.User);
                }
            });
        }

        // The log-in with name and password: a known user who gives no password is asked for it.
        [Fact]
        public void An_empty_password_reaches_the_login_page_as_enter_password()
        {
            WithSetting("s_settingLogin", LoginType.SecureLoginNameAndPassword, () =>
            {
                var user = new Mock<IUser>();
                user.Setup(u => u.LoginName).Returns("officer");
                var database = new Mock<IDatabaseInterop>();
                database.Setup(d => d.IsDatabaseConnected).Returns(true);
                database.Setup(d => d.ReadUsersByLoginName("officer")).Returns(new List<IUser> { user.Object });

                using (var adapter = new DatabaseAdapter(database.Object, new ActiveDirectoryAdapter()))
                {
                    // PatrollerBusinessLogic.Login hands the result on to the login page by this cast.
                    Assert.Equal(PatrollerLoginResult.EnterPassword, (PatrollerLoginResult)adapter.Login("officer", string.Empty));
                }
            });
        }
    }
}
