using System;
using Lantedor.QualaZo.Common.Infrastructure.Exceptions;
using Lantedor.QualaZo.Common.Infrastructure.Interfaces;
using Lantedor.QualaZo.Common.ServiceProvider;
using Xunit;

namespace Lantedor.QualaZo.Common.Tests
{
    public class ServiceLocatorTests
    {
        private interface IClockService : IService
        {
        }

        private sealed class ClockService : IClockService
        {
            public int InitializingCalls;
            public int InitializedCalls;
            public bool Disposed;

            public void Initializing() { InitializingCalls++; }

            public void Initialized() { InitializedCalls++; }

            public void Dispose() { Disposed = true; }
        }

        [Fact]
        public void RegisteredServiceIsFoundByInterfaceAndMissingOneThrows()
        {
            var first = new ClockService();
            QualazoServices.Initialize(first);
            var second = new ClockService();
            QualazoServices.Register(second);

            Assert.Same(first, QualazoServices.Get<IClockService>());
            Assert.Equal(1, second.InitializingCalls);
            Assert.Equal(1, second.InitializedCalls);
            Assert.Throws<ServiceProviderException>(() => QualazoServices.Get<IFormattable>());
            Assert.Null(QualazoServices.TryGet<IFormattable>());

            // Initializing again disposes what was registered before.
            QualazoServices.Initialize();
            Assert.True(first.Disposed && second.Disposed);
            Assert.Null(QualazoServices.TryGet<IClockService>());
        }
    }
}
