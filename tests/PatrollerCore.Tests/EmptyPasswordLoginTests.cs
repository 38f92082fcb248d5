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
    // Part 015, the log-in with name and password: a known user who gives no password is asked for it.
    public class EmptyPasswordLoginTests
    {
        [Fact]
        public void An_empty_password_reaches_the_login_page_as_enter_password()
        {
            var login = typeof(SettingsManager).GetField("s_settingLogin", BindingFlags.NonPublic | BindingFlags.Static);
            var previous = login.GetValue(null);
            login.SetValue(null, LoginType.SecureLoginNameAndPassword);
            try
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
            }
            finally
            {
                login.SetValue(null, previous);
            }
        }
    }
}
