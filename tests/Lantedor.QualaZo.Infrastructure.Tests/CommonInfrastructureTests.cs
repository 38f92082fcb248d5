using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Lantedor.QualaZo.Common.Infrastructure.Enumerations;
using Lantedor.QualaZo.Common.Infrastructure.Extensions;
using Lantedor.QualaZo.Common.Infrastructure.Extensions.Threading;
using Lantedor.QualaZo.Common.Infrastructure.Helpers;
using Lantedor.QualaZo.Common.Infrastructure.ValueObjects.Communication;
using Xunit;

namespace Lantedor.QualaZo.Infrastructure.Tests
{
    public class CommonInfrastructureTests
    {
        [Fact]
        public void A_lock_is_released_once_on_dispose_and_a_timed_out_wait_releases_nothing()
        {
            var semaphore = new SemaphoreSlim(1, 1);

            var held = semaphore.SafeWait();
            Assert.True(held.Acquired);

            using (var timedOut = semaphore.SafeWait(10))
            {
                Assert.False(timedOut.Acquired);
            }
            Assert.Equal(0, semaphore.CurrentCount);

            held.Dispose();
            held.Dispose();
            Assert.Equal(1, semaphore.CurrentCount);
        }

        [Fact]
        public void An_atomic_xml_save_replaces_the_file_and_a_failed_write_leaves_the_old_file_whole()
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                var file = Path.Combine(folder, "settings.xml");
                File.WriteAllText(file, "<old />");

                new XDocument(new XElement("settings", new XElement("value", "1"))).SaveAtomically(file);
                Assert.Equal("1", XDocument.Load(file).Root.Element("value").Value);

                // A control character cannot be written to XML: the save fails part way through.
                var broken = new XDocument(new XElement("settings", new XElement("value", "2"), new XElement("bad", "\u0001")));
                Assert.ThrowsAny<ArgumentException>(() => broken.SaveAtomically(file));

                Assert.Equal("1", XDocument.Load(file).Root.Element("value").Value);
                Assert.Equal(new[] { file }, Directory.GetFiles(folder));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void A_diagnostic_is_similar_regardless_of_time_but_equal_only_with_the_same_time_stamp()
        {
            var first = new Diagnostic(" Camera ", DiagnosticState.Error, "lost ");
            Thread.Sleep(20);
            var second = new Diagnostic("Camera", DiagnosticState.Error, "lost");

            Assert.True(first.IsSimilar(second));
            Assert.False(first.Equals(second));
            Assert.False(first.IsSimilar(new Diagnostic("Camera", DiagnosticState.Ok, "lost")));
            Assert.Equal("Camera  Error  -  lost", first.ToString());
            Assert.Equal("Camera  -  lost", new Diagnostic("Camera", DiagnosticState.None, "lost").ToString());
        }

        [Fact]
        public async Task Task_waits_clear_the_field_on_success_keep_it_on_timeout_and_stop_on_cancellation()
        {
            var helper = new TaskWaitHelper(new TraceSource("TaskWaitHelperTests"), "test");
            var running = new TaskCompletionSource<bool>();

            Task field = running.Task;
            Assert.False(helper.TryWaitAndLog(ref field, "running", TimeSpan.FromMilliseconds(20)));
            Assert.Same(running.Task, field);

            using (var cancellation = new CancellationTokenSource(50))
            {
                await Assert.ThrowsAnyAsync<OperationCanceledException>(() => helper.WaitAndLogAsync(running.Task, "running", cancellation.Token));
            }

            running.SetResult(true);
            helper.WaitAndLog(ref field, "running", TimeSpan.FromSeconds(1));
            Assert.Null(field);
        }

        [Fact]
        public void Exception_helpers_look_through_aggregates()
        {
            var diskFull = new IOException("disk full", unchecked((int)0x80070070));
            var nested = new AggregateException(new AggregateException(diskFull));

            Assert.Same(diskFull, nested.FirstNonAggregateException());
            Assert.True(nested.IsDiskFull());
            Assert.Equal("disk full", nested.NonAggregateMessage());
            Assert.False(new IOException("other").IsDiskFull());
            Assert.True(new AggregateException(new TaskCanceledException()).IsCancellation());
            Assert.True(new AggregateException(new ObjectDisposedException("x")).IsCancellationOrDisposed());
            Assert.Equal("A ---> B", new Exception("A", new Exception("B")).FullMessage());
        }

        [Fact]
        public void String_helpers_clean_text_by_their_rules()
        {
            Assert.Equal("Hello", "  hELLO ".CapitalizeFirstLetter());
            Assert.Equal("AB12é", " AB-12 é".ToAlphaNumeric());
            Assert.Equal("abc.", "abc".DotTerminated());
            Assert.Equal("abc.", "abc.".DotTerminated());
            Assert.Null(((string)null).DotTerminated());
            Assert.Equal("ABC1", "ABC123".TrimToLength(4));
            Assert.Equal(string.Empty, ((string)null).StripNull());
        }
    }
}
