using Lantedor.QualaZo.Patroller.Common.Tasks;
using Lantedor.QualaZo.Resource.Strings;
using Xunit;

namespace PatrollerCommon.Tests
{
    public class TaskAttributeTests
    {
        // The attribute of 030's log-in page, as it is written there.
        [Task(TaskGuids.Patroller.LoginString, "STE_MENU_LOGON", "{00000000-0000-0000-0000-000000000000}")]
        private sealed class LoginPageTask
        {
        }

        // TaskDescriptorBase (ImageSource properties) and the pages (UserControl) do not load under
        // Mono, so this takes the name and description steps of TaskDescriptorBase.ExtractTaskAttribute
        // on the attribute that the log-in page carries; a null DescriptionId made the second throw.
        [Fact]
        public void LoginPageTaskIsDescribedByItsTitle()
        {
            var attribute = (TaskAttribute)typeof(LoginPageTask).GetCustomAttributes(typeof(TaskAttribute), false)[0];

            var name = LanguageHelper.GetString(attribute.TitleId);
            var description = LanguageHelper.GetString(attribute.DescriptionId);

            Assert.NotNull(name);
            Assert.Equal(name, description);
        }
    }
}
