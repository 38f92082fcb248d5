using Lantedor.QualaZo.Patroller;
using Xunit;

namespace Patroller.Tests
{
    public class PatrollerCommandLineTests
    {
        [Fact]
        public void Parse_FillsLanguageCredentialsAndModules_AndAUserNameTurnsAutoConnectOn()
        {
            var arguments = new PatrollerDefaultCommandLineArguments();

            arguments.Parse(new[] { "-Language", "fr-CA", "-u", "patrol1", "-Password:secret", "-Modules", "Extra.dll" });

            Assert.Equal("fr-CA", arguments.Language);
            Assert.Equal("patrol1", arguments.Username);
            Assert.Equal("secret", arguments.Password);
            Assert.Equal("Extra.dll", ((Lantedor.QualaZo.Common.Facades.IDefaultCommandLineArguments)arguments).Modules);
            Assert.True(arguments.AutoConnect);
        }

        [Fact]
        public void AutoConnect_GivenExplicitly_WinsOverTheUserName_AndIsOffWithoutOne()
        {
            var explicitOff = new PatrollerDefaultCommandLineArguments();
            explicitOff.Parse(new[] { "-c", "false", "-Username", "patrol1" });
            var noUser = new PatrollerDefaultCommandLineArguments();
            noUser.Parse(new string[0]);

            Assert.False(explicitOff.AutoConnect);
            Assert.False(noUser.AutoConnect);
        }
    }
}
