using System;
using System.Diagnostics;
using System.IO;
using Lantedor.QualaZo.Common.ServiceProvider;
using Lantedor.QualaZo.Patroller.Core;
using Lantedor.QualaZo.Patroller.Diagnostics;
using Xunit;

namespace Patroller.Tests
{
    public class CustomTextWriterTraceListenerTests : IDisposable
    {
        private readonly string m_folder = Path.Combine(Path.GetTempPath(), "PatrollerTrace" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            QualazoServices.Clear();
            if (Directory.Exists(m_folder))
                Directory.Delete(m_folder, true);
        }

        private string[] TraceThrough(string file, Action<TraceSource> write)
        {
            var source = new TraceSource("Services", SourceLevels.All);
            source.Listeners.Clear();
            using (var listener = new CustomTextWriterTraceListener(file))
            {
                source.Listeners.Add(listener);
                write(source);
                listener.Flush();
            }

            return File.ReadAllLines(file);
        }

        [Fact]
        public void TraceEvent_WritesTabSeparatedLineInNewFolder_AndRaisesStatusFlagOnError()
        {
            var status = new StatusService();
            QualazoServices.Register(status);
            var file = Path.Combine(m_folder, "sub", "services.log");

            var lines = TraceThrough(file, source =>
            {
                source.TraceEvent(TraceEventType.Information, 1, "plate {0} read", "ABC123");
                Assert.False(status.ErrorMessageDetected);
                source.TraceEvent(TraceEventType.Error, 2, "camera {0} lost", "front");
            });

            Assert.Equal(2, lines.Length);
            var columns = lines[1].Split('\t');
            Assert.Equal(5, columns.Length);
            Assert.True(DateTime.TryParseExact(columns[0], "yyyy-MM-dd HH:mm:ss.fff", null, System.Globalization.DateTimeStyles.None, out _));
            Assert.Equal("Error", columns[2].Trim());
            Assert.Equal("Services", columns[3].Trim());
            Assert.Equal("camera front lost", columns[4]);
            Assert.Equal("plate ABC123 read", lines[0].Split('\t')[4]);
            Assert.True(status.ErrorMessageDetected);
        }

        [Fact]
        public void TraceEvent_ErrorWithoutStatusService_IsOnlyLogged_AndBracesWithoutArgumentsStayAsIs()
        {
            var file = Path.Combine(m_folder, "services.log");

            var lines = TraceThrough(file, source => source.TraceEvent(TraceEventType.Critical, 3, "{not a placeholder}"));

            Assert.Single(lines);
            Assert.EndsWith("\t{not a placeholder}", lines[0]);
        }
    }
}
