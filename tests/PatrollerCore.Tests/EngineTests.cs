using System;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading;
using Lantedor.QualaZo.Common.Data;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.ServiceProvider;
using Lantedor.QualaZo.Configuration;
using Lantedor.QualaZo.Data;
using Lantedor.QualaZo.Data.DataSet;
using Lantedor.QualaZo.Patroller.Core;
using Lantedor.QualaZo.Patroller.Core.Communication.Adapters;
using Lantedor.QualaZo.Patroller.Core.Devices;
using Lantedor.QualaZo.Patroller.Core.Net;
using Xunit;

namespace PatrollerCore.Tests
{
    // Part 015: the patrol engine's shutdown rule (ShutdownController).
    public class EngineTests : IDisposable
    {
        private readonly int m_icuShutdownDelay = HardwareSettings.SettingsIcuShutdownDelay;

        public void Dispose()
        {
            HardwareSettings.SettingsIcuShutdownDelay = m_icuShutdownDelay;
        }

        // Stands in for the engine that PrepareExit asks for its camera and database providers:
        // it has none, as before the adapters are created.
        private sealed class NoProviders : RealProxy
        {
            public NoProviders() : base(typeof(IProviderProvider))
            {
            }

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                return new ReturnMessage(null, null, 0, call.LogicalCallContext, call);
            }
        }

        private static ShutdownController NewController()
        {
            if (QualazoServices.TryGet<IProviderProvider>() == null)
            {
                QualazoServices.Register((IProviderProvider)new NoProviders().GetTransparentProxy());
            }
            HardwareSettings.SettingsIcuShutdownDelay = 1;
            return new ShutdownController();
        }

        [Fact]
        public void IgnitionOffWithNoOffloadExitsAndAsksForShutdownAfterTheDelay()
        {
            using (var controller = NewController())
            using (var exited = new ManualResetEventSlim())
            {
                ExitEventArgs args = null;
                controller.ExitReady += (sender, e) => { args = e; exited.Set(); };

                controller.IgnitionChanged(false);

                Assert.True(exited.Wait(TimeSpan.FromSeconds(5)));
                Assert.True(args.Shutdown);
            }
        }

        [Fact]
        public void NoExitWhileAnOffloadRunsOrOnceTheIgnitionIsBackOn()
        {
            using (var offloading = NewController())
            using (var ignitionBack = NewController())
            {
                var exits = 0;
                offloading.ExitReady += (sender, e) => Interlocked.Increment(ref exits);
                ignitionBack.ExitReady += (sender, e) => Interlocked.Increment(ref exits);

                offloading.OffloadInProgress = true;
                offloading.IgnitionChanged(false);
                ignitionBack.IgnitionChanged(false);
                ignitionBack.IgnitionChanged(true);

                Thread.Sleep(2500);
                Assert.Equal(0, exits);
            }
        }

        [Fact]
        public void EngineStartStopsAtTheDatabaseWhenNoSqlServerAnswers()
        {
            // PatrollerBusinessLogic does not load under Mono (IPatroller.ReadsColor and Print* use
            // PresentationCore types), so this takes the database step of its start-up
            // (InitializeCreateProvidersAndAdapters) as the engine builds it; InitializeAsync stops on
            // the adapter's state checked here and raises ErrorOnInitialization, and the workspace
            // words its message by the database state kept: a server that does not answer is a
            // fatal connection error, shown as the security error.
            string previous = SettingsManager.SettingConnectionStringFormat;
            SettingsManager.SettingConnectionStringFormat = "Data Source=127.0.0.1,14339;Initial Catalog={0};Integrated Security=True;Connect Timeout=1";
            try
            {
                // On a thread of its own: under Mono, a pool thread that dispatched a WCF call of another
                // test keeps a completed TransactionScope, on which SqlConnection.Open throws.
                SqlInterop disk = null;
                var start = new Thread(() => disk = new SqlInterop(MessageManager.This, new SqlDirectOperation(new QualaZoDatabase(), new QualaZoDatabase("master")), SettingsManager.InstallationType.SupportsWheelImaging()));
                start.Start();
                start.Join();
                var databaseAdapter = new DatabaseAdapter(disk, new ActiveDirectoryAdapter());

                Assert.Equal(DatabaseState.LoginFailed, disk.DatabaseException.DatabaseState);
                Assert.False(databaseAdapter.IsDatabaseConnected);
            }
            finally
            {
                SettingsManager.SettingConnectionStringFormat = previous;
            }
        }
    }
}
