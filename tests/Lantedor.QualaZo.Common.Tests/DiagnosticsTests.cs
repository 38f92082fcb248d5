using System;
using System.Collections.Generic;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Infrastructure.Enumerations;
using Lantedor.QualaZo.Common.Infrastructure.Interfaces;
using Lantedor.QualaZo.Common.Infrastructure.ValueObjects.Communication;
using Xunit;

namespace Lantedor.QualaZo.Common.Tests
{
    public class DiagnosticsTests
    {
        private sealed class Provider : IDiagnosticProvider
        {
            public List<Diagnostic> Diagnostics { get; } = new List<Diagnostic>();
            public event EventHandler<EventArgs<Diagnostic>> DiagnosticStateChanged;

            public void Report(DiagnosticState state)
            {
                var diagnostic = new Diagnostic("Camera", state, "test");
                Diagnostics.Clear();
                Diagnostics.Add(diagnostic);
                DiagnosticStateChanged?.Invoke(this, new EventArgs<Diagnostic>(diagnostic));
            }
        }

        [Fact]
        public void ManagerStaysInErrorWhileAnotherProviderIsInError()
        {
            var failing = new Provider();
            var healthy = new Provider();
            failing.Diagnostics.Add(new Diagnostic("Camera", DiagnosticState.Error, "down"));
            DiagnosticManager.This.Add(failing);
            DiagnosticManager.This.Add(healthy);
            try
            {
                healthy.Report(DiagnosticState.Nominal);

                Assert.Equal(DiagnosticState.Error, DiagnosticManager.This.DiagnosticActualState);
            }
            finally
            {
                DiagnosticManager.This.Remove(healthy);
                DiagnosticManager.This.Remove(failing);
            }
        }
    }
}
