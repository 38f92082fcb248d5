using System.Reflection;
using Lantedor.QualaZo.Common.Data;
using Lantedor.QualaZo.Common.Enumerations;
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
        // A CurbSense installation reports the CloudLogin type; its database login is the no-login
        // one, which lets the default user in (ImmAdapter drops plates while no user is logged on).
        [Fact]
        public void CurbSenseCloudLoginLogsTheDefaultUserOn()
        {
            var options = typeof(SettingsManager).GetField("s_settingsOptions", BindingFlags.NonPublic | BindingFlags.Static);
            var previous = options.GetValue(null);
            options.SetValue(null, PatrollerInstallationType.CurbSense);
            try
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
            }
            finally
            {
                options.SetValue(null, previous);
            }
        }
    }
}
