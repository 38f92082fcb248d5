using System;
using System.Reflection;
using System.Threading;
using Lantedor.QualaZo.Common;
using Lantedor.QualaZo.Common.Communication;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.Imaging;
using Lantedor.QualaZo.Common.Interfaces.Identity;
using Lantedor.QualaZo.Common.Services.GeneratedProxy.PlateReaderWCF;
using Lantedor.QualaZo.Configuration;
using Lantedor.QualaZo.Patroller.Core;
using Lantedor.QualaZo.Patroller.Core.Communication.Adapters;
using Lantedor.QualaZo.Patroller.Core.ReadFusing;
using Lantedor.QualaZo.Patroller.Core.Utilities;
using Moq;
using QualaZo.Common.Objects.PlateReader.Service.Interface;
using Xunit;

namespace PatrollerCore.Tests
{
    // Part 015, the camera adapter: plates from the camera units become the current vehicle.
    public class ImmAdapterTests
    {
        // A standalone unit builds no additional context images workflow, even with the setting
        // on: the fused read becomes the current vehicle directly.
        [Fact]
        public void AStandaloneUnitWithAdditionalContextImagesOnPublishesEachRead()
        {
            var options = typeof(SettingsManager).GetField("s_settingsOptions", BindingFlags.NonPublic | BindingFlags.Static);
            var installation = options.GetValue(null);
            var contextImages = SettingsManager.SettingUseAdditionalContextImages;
            var connections = SettingsManager.SettingConnections;
            var sntpPort = SettingsManager.SettingSynchSharpTimeOnPatrollerTimePort;
            options.SetValue(null, PatrollerInstallationType.Standalone);
            SettingsManager.SettingUseAdditionalContextImages = true;
            SettingsManager.SettingConnections = new[] { new ConnectionSettings("127.0.0.1") };
            SettingsManager.SettingSynchSharpTimeOnPatrollerTimePort = 0;
            var cameras = new Mock<IPlateEventAccumulator>();
            var engine = new Mock<IProviderProvider>();
            engine.Setup(p => p.UserProvider.User).Returns(Mock.Of<IUser>());
            var imm = new ImmAdapter(engine.Object, null, cameras.Object, ReadFuserManagerFactory.Create<VehicleToReadFuserAdapter>(MessageManager.This), MessageManager.This, null);
            try
            {
                using (var published = new ManualResetEventSlim())
                {
                    var listener = new Mock<IVehicleListener>();
                    listener.Setup(l => l.HandleVehicleChanged(It.IsAny<IVehicleProvider>(), It.IsAny<VehicleChangedEventArgs>())).Callback(() => published.Set());
                    var vehicles = new EventHub<IVehicleProvider, IVehicleListener>();
                    vehicles.Add(imm);
                    vehicles.Add(listener.Object);
                    imm.Initialize(null);

                    cameras.Raise(c => c.LicensePlateChanged += null, new LicensePlateReaderServiceChangedEventArgs(new PlateReaderServiceLicensePlate { LprRead = "ABC1234", State = "QC", Timestamp = DateTime.Now }));

                    Assert.True(published.Wait(TimeSpan.FromSeconds(10)));
                    Assert.Equal("ABC1234", imm.Vehicle.PlateNumber);
                }
            }
            finally
            {
                imm.Dispose();
                SettingsManager.SettingSynchSharpTimeOnPatrollerTimePort = sntpPort;
                SettingsManager.SettingConnections = connections;
                SettingsManager.SettingUseAdditionalContextImages = contextImages;
                options.SetValue(null, installation);
            }
        }
    }
}
