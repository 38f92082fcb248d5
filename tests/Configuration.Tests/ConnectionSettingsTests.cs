using System.Collections.Generic;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Configuration;
using Xunit;

namespace Configuration.Tests
{
    public class ConnectionSettingsTests
    {
        [Fact]
        public void CamerasAreFoundByNameAndOrientation()
        {
            var settings = new ConnectionSettings("lpr-host", new Dictionary<string, CameraOrientationType>
            {
                { "Cam L", CameraOrientationType.Left },
                { "Cam R", CameraOrientationType.Right },
            });

            Assert.Equal(CameraOrientationType.Right, settings.GetCameraOrientation("Cam R"));
            Assert.Equal("Cam L", settings[CameraOrientationType.Left].LprCameraName);
            Assert.True(settings.HasOrientation(CameraOrientationType.Right));
            Assert.False(settings.HasOrientation(CameraOrientationType.RearLeft));
            Assert.Equal(CameraOrientationType.Left, settings.GetFirstCameraOrientation());

            // Unknown names and missing orientations fall back to the front camera / Empty.
            Assert.Equal(CameraOrientationType.FrontCenter, settings.GetCameraOrientation("cam r"));
            Assert.Equal(string.Empty, settings[CameraOrientationType.RearLeft].LprCameraName);

            // A host alone gets the one default camera.
            Assert.Equal(ConnectionSettings.DefaultCameraOrientation, new ConnectionSettings("lpr-host").GetCameraOrientation(ConnectionSettings.DefaultCameraName));
        }

        [Fact]
        public void DefaultSettingsEqualThemselves()
        {
            var settings = default(ConnectionSettings);

            Assert.True(settings.Equals(settings));
            Assert.Contains(settings, new HashSet<ConnectionSettings> { settings });
        }
    }
}
