using System.Collections.Generic;
using Lantedor.QualaZo.Configuration;
using Lantedor.QualaZo.Patroller.Core;
using Lantedor.QualaZo.Patroller.Core.Configuration;
using Xunit;

namespace PatrollerCore.Tests
{
    // Part 015: checks of settings values (validation attributes, date and time formats).
    public class SettingsValidationTests
    {
        private sealed class PlainOptions
        {
            public List<string> Cameras { get; } = new List<string> { "Left", "Right" };
        }

        // A list without attributes is walked through; it has nothing to check.
        [Fact]
        public void SettingsWithAListAreValid()
        {
            ValidationAttribute.ValidateObject(new PlainOptions());
        }

        // A value marked positive that is no number is a configuration error.
        [Fact]
        public void APositiveValueThatIsNoNumberIsAConfigurationError()
        {
            Assert.Throws<ConfigurationException>(() => new PositiveAttribute().Validate("soon", "Delay"));
        }

        // "\H" is a literal H; the hour specifier after it still counts.
        [Fact]
        public void AnHourAfterAnEscapedHourIsAnHourSpecifier()
        {
            Assert.True(@"yyyy-MM-dd \H HH:mm".HasAnySpecifier(new[] { "H" }));
        }
    }
}
