using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Configuration;
using Lantedor.QualaZo.Patroller.Core.Communication.Adapters;
using Lantedor.QualaZo.Patroller.Core.Devices;
using Lantedor.QualaZo.Patroller.Core.Devices.Geolocation;
using Moq;
using Xunit;

namespace PatrollerCore.Tests
{
    // Part 015, the devices adapter over the hardware module (replaced).
    public class DevicesAdapterTests
    {
        // The engine disposes the adapter at its end: the shared diagnostic manager no longer
        // reads the diagnostics of its disposed GPS.
        [Fact]
        public void ADisposedDevicesAdapterIsNoLongerAskedForItsGpsDiagnostic()
        {
            var navEquipment = HardwareSettings.SettingNavEquipmentType;
            HardwareSettings.SettingNavEquipmentType = NavEquipmentType.GpsOnly;
            try
            {
                var gps = new Mock<IGpsModule> { DefaultValue = DefaultValue.Mock };
                var module = new Mock<IHardwareModule> { DefaultValue = DefaultValue.Mock };
                module.Setup(m => m.GpsModule).Returns(gps.Object);
                var factory = new Mock<IHardwareModuleFactory>();
                factory.Setup(f => f.Build(It.IsAny<HardwareSettings>(), It.IsAny<ConnectionSettings[]>(), false, It.IsAny<IMessageManager>())).Returns(module.Object);

                new DevicesAdapter(false, HardwareSettings.GetSettings(), new ConnectionSettings[0], MessageManager.This, factory.Object).Dispose();
                gps.Invocations.Clear();
                Assert.NotNull(DiagnosticManager.This.Diagnostics);

                gps.VerifyGet(g => g.IsOperational, Times.Never());
            }
            finally
            {
                HardwareSettings.SettingNavEquipmentType = navEquipment;
            }
        }
    }
}
