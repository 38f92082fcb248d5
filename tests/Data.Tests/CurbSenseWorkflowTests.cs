using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.Geolocation;
using Lantedor.Geometry;
using Lantedor.QualaZo.Cloud.Infrastructure.Enumerations;
using Lantedor.QualaZo.Cloud.Infrastructure.Interfaces.Communication;
using Lantedor.QualaZo.Cloud.Infrastructure.ValueObjects.Communication;
using Lantedor.QualaZo.Common.Communication;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.Imaging;
using Lantedor.QualaZo.Common.Infrastructure.Interfaces;
using Lantedor.QualaZo.Common.Timers;
using Lantedor.QualaZo.CurbSense;
using Lantedor.QualaZo.CurbSense.Client.Generated;
using Lantedor.QualaZo.CurbSense.Client.Generated.Models;
using Lantedor.QualaZo.CurbSense.Entities;
using Lantedor.QualaZo.CurbSense.Interfaces;
using Lantedor.QualaZo.CurbSense.ValueObjects.Filters;
using Lantedor.QualaZo.CurbSense.Workflows;
using Microsoft.Rest;
using Moq;
using Xunit;
using Language = Lantedor.QualaZo.Resource.Strings.Language;

namespace Data.Tests
{
    /// <summary>
    /// The Curb Sense workflows joined as the facade builds them, against a gateway on 127.0.0.1.
    /// </summary>
    public class CurbSenseWorkflowTests
    {
        private static readonly Guid UnitId = Guid.NewGuid();

        private static CurbSenseContext Context(string gatewayUrl, ICurbSenseEntitiesDataProvider dataProvider,
                                                IUnitStateProvider unitStateProvider = null, ICameraImageProvider cameraImageProvider = null)
        {
            var state = new Mock<IAuthenticationState>();
            state.SetupGet(s => s.TenantId).Returns("tenant-a");
            state.SetupGet(s => s.ConnectionState).Returns(ConnectionState.Connected);
            var citySelector = new Mock<ICitySelector>();
            citySelector.SetupGet(c => c.SelectedCity).Returns(new CityModel(id: 7, name: "Springfield"));
            var service = new Mock<ICurbSenseService>();
            service.SetupGet(s => s.State).Returns(state.Object);
            service.SetupGet(s => s.AuthenticationService).Returns(Mock.Of<IAuthenticationService>(a => a.State == state.Object));
            service.SetupGet(s => s.CitySelector).Returns(citySelector.Object);
            service.SetupGet(s => s.PatrollerGateway).Returns(new PatrollerGateway(new Uri(gatewayUrl), new TokenCredentials("token-1"), new HttpClientHandler()));

            return new CurbSenseContext(service.Object, new TraceSource("test"), false, false, UnitId, "eu", dataProvider,
                                        new Mock<IHitManager>().Object,
                                        unitStateProvider ?? new Mock<IUnitStateProvider>().Object,
                                        cameraImageProvider ?? new Mock<ICameraImageProvider>().Object);
        }

        [Fact]
        public async Task Telemetry_pushes_position_and_cameras_of_the_unit_at_each_tick()
        {
            var unitState = new UnitState(DateTime.UtcNow, new Unit("Unit 1", UnitId), null, new Position(new Point2D(-73.5, 45.5), new Heading(90)), 12, null, 0, 0, null);
            var unitStates = new Mock<IUnitStateProvider>();
            unitStates.SetupGet(u => u.UnitState).Returns(unitState);
            var cameras = new Mock<ICameraImageProvider>();
            cameras.SetupGet(c => c.PlateReaderInfos).Returns(new[] { new PlateReaderInfo { LprCameraNames = new List<string> { "Left" } } });
            cameras.Setup(c => c.IsCameraActive(It.IsAny<string>(), "Left")).Returns(true);
            var timer = new Mock<ITimer>();
            timer.SetupProperty(t => t.Interval);
            var clock = new Mock<IDateTimeProvider>();
            clock.Setup(c => c.GetUtcNowDateTime()).Returns(new DateTime(2026, 1, 2, 3, 4, 5, DateTimeKind.Utc));
            var received = new TaskCompletionSource<string>();

            using (var server = new LocalServer((request, body) => { received.TrySetResult(request.HttpMethod + " " + request.Url.AbsolutePath + " " + body); return Tuple.Create(200, "{}"); }))
            using (var workflow = new TelemetryWorkflow(Context(server.Url, new Mock<ICurbSenseEntitiesDataProvider>().Object, unitStates.Object, cameras.Object), timer.Object, clock.Object))
            {
                workflow.UpdateTransmissionTimer(TimeSpan.FromSeconds(30));
                workflow.Start();
                timer.Raise(t => t.Elapsed += null, new TimeElapsedEventArgs(DateTime.Now));

                Assert.Same(received.Task, await Task.WhenAny(received.Task, Task.Delay(10000)));
                string push = received.Task.Result;
                Assert.StartsWith($"POST /api/v1/tenants/tenant-a/cities/7/units/{UnitId}/telemetry ", push);
                Assert.Contains("\"latitude\":45.5", push);
                Assert.Contains("\"name\":\"Left\"", push);
                Assert.Contains("\"isActive\":true", push);
                Assert.Contains("\"unitName\":\"Unit 1\"", push);
                Assert.Equal(30000, timer.Object.Interval);
            }
        }
        [Fact]
        public async Task Requested_evidence_is_uploaded_then_completed_once_and_marked()
        {
            var readId = Guid.NewGuid();
            byte[] jpeg;
            using (var bitmap = new Bitmap(8, 6))
            using (var stream = new MemoryStream())
            {
                bitmap.Save(stream, ImageFormat.Jpeg);
                jpeg = stream.ToArray();
            }
            var read = new Vehicle(readId, DateTime.UtcNow, new Unit("Unit 1", UnitId), null, ReadSourceType.None, "ABC123", null) { CurbSenseCityId = 7 };
            var evidences = new List<Tuple<CameraImage, string>> { Tuple.Create(new CameraImage(DateTime.UtcNow, "Sharp", "Left", jpeg, jpeg.Length), "Lpr") };
            var marked = new TaskCompletionSource<bool>();
            var data = new Mock<ICurbSenseEntitiesDataProvider>();
            data.Setup(d => d.GetReadAsync(readId, false, It.IsAny<CancellationToken>())).ReturnsAsync(read);
            data.Setup(d => d.GetReadEvidencesAsync(readId, false, It.IsAny<CancellationToken>())).ReturnsAsync(evidences);
            data.Setup(d => d.MarkReadEvidencesAsUploadedAsync(readId, true, It.IsAny<CancellationToken>()))
                .Returns(() => { marked.TrySetResult(true); return Task.CompletedTask; });
            var timer = new Mock<ITimer>();
            timer.SetupProperty(t => t.Interval, 10000);

            using (var server = new LocalServer((request, body) =>
                   request.HttpMethod == "GET" ? Tuple.Create(200, "[{\"readId\":\"" + readId + "\"}]") : Tuple.Create(200, "{}")))
            using (var workflow = new EvidenceWorkflow(Context(server.Url, data.Object), timer.Object, new Mock<IImageStitcher>().Object))
            {
                workflow.Start();
                timer.Raise(t => t.Elapsed += null, new TimeElapsedEventArgs(DateTime.Now));

                Assert.Same(marked.Task, await Task.WhenAny(marked.Task, Task.Delay(10000)));
                await Task.Delay(300);
                string images = $"/api/v1/tenants/tenant-a/cities/7/units/{UnitId}/reads/{readId}/images";
                var upload = server.Requests.Single(r => r.Item1 == "POST " + images);
                Assert.Contains("name=width", upload.Item3);
                Assert.Single(server.Requests, r => r.Item1 == "POST " + images + "/complete");
                workflow.Stop();
            }
        }
        [Fact]
        public async Task Failed_evidence_image_upload_waits_before_it_is_sent_again()
        {
            var readId = Guid.NewGuid();
            byte[] jpeg;
            using (var bitmap = new Bitmap(8, 6))
            using (var stream = new MemoryStream())
            {
                bitmap.Save(stream, ImageFormat.Jpeg);
                jpeg = stream.ToArray();
            }
            var read = new Vehicle(readId, DateTime.UtcNow, new Unit("Unit 1", UnitId), null, ReadSourceType.None, "ABC123", null) { CurbSenseCityId = 7 };
            var marked = new TaskCompletionSource<bool>();
            var data = new Mock<ICurbSenseEntitiesDataProvider>();
            data.Setup(d => d.GetReadAsync(readId, false, It.IsAny<CancellationToken>())).ReturnsAsync(read);
            data.Setup(d => d.GetReadEvidencesAsync(readId, false, It.IsAny<CancellationToken>()))
                .ReturnsAsync(new List<Tuple<CameraImage, string>> { Tuple.Create(new CameraImage(DateTime.UtcNow, "Sharp", "Left", jpeg, jpeg.Length), "Lpr") });
            data.Setup(d => d.MarkReadEvidencesAsUploadedAsync(readId, true, It.IsAny<CancellationToken>()))
                .Returns(() => { marked.TrySetResult(true); return Task.CompletedTask; });
            var timer = new Mock<ITimer>();
            timer.SetupProperty(t => t.Interval, 10000);
            var uploads = new ConcurrentQueue<DateTime>();

            // The first image upload fails with 400; the next one succeeds.
            using (var server = new LocalServer((request, body) =>
            {
                if (request.HttpMethod == "GET") return Tuple.Create(200, "[{\"readId\":\"" + readId + "\"}]");
                if (!request.Url.AbsolutePath.EndsWith("/images")) return Tuple.Create(200, "{}");
                uploads.Enqueue(DateTime.UtcNow);
                return Tuple.Create(uploads.Count == 1 ? 400 : 200, "{}");
            }))
            using (var workflow = new EvidenceWorkflow(Context(server.Url, data.Object), timer.Object, new Mock<IImageStitcher>().Object))
            {
                workflow.Start();
                timer.Raise(t => t.Elapsed += null, new TimeElapsedEventArgs(DateTime.Now));

                Assert.Same(marked.Task, await Task.WhenAny(marked.Task, Task.Delay(10000)));
                DateTime[] times = uploads.ToArray();
                Assert.Equal(2, times.Length);
                Assert.True(times[1] - times[0] >= TimeSpan.FromMilliseconds(900), (times[1] - times[0]).ToString());
                workflow.Stop();
            }
        }
        [Fact]
        public async Task Options_pushed_by_the_service_start_the_read_upload_to_its_city_with_their_time_to_live()
        {
            var readId = Guid.NewGuid();
            var read = new Vehicle(readId, DateTime.UtcNow.AddHours(-2), new Unit("Unit 1", UnitId), null, ReadSourceType.None, "XYZ789", null) { CurbSenseCityId = 7 };
            var marked = new TaskCompletionSource<bool>();
            var data = new Mock<ICurbSenseEntitiesDataProvider>();
            data.Setup(d => d.GetReadIdsAsync(ReadFilter.NotUploaded, It.IsAny<CancellationToken>())).ReturnsAsync(new List<Guid> { readId });
            data.Setup(d => d.GetReadAsync(readId, true, It.IsAny<CancellationToken>())).ReturnsAsync(read);
            data.Setup(d => d.MarkReadAsUploadedAsync(readId, It.IsAny<bool>(), It.IsAny<CancellationToken>()))
                .Returns((Guid id, bool uploaded, CancellationToken token) => { marked.TrySetResult(uploaded); return Task.CompletedTask; });

            using (var server = new LocalServer((request, body) => Tuple.Create(200, "{}")))
            {
                CurbSenseContext context = Context(server.Url, data.Object);
                using (var facade = new CurbSenseFacade(context))
                {
                    Mock.Get(context.CurbSenseService).Raise(s => s.CpvOptionsChanged += null, context.CurbSenseService,
                        new CpvOptions(null, TimeSpan.FromMinutes(15), TimeSpan.FromHours(3), 75, Lantedor.QualaZo.CurbSense.Enumerations.ImageResolution.Default));

                    Assert.Same(marked.Task, await Task.WhenAny(marked.Task, Task.Delay(10000)));
                    Assert.True(marked.Task.Result);
                    var post = server.Requests.Single(r => r.Item1.EndsWith("/reads"));
                    Assert.Equal($"POST /api/v1/tenants/tenant-a/cities/7/units/{UnitId}/reads", post.Item1);
                    Assert.Contains("XYZ789", post.Item3);
                }
            }
        }

        // While a read fails to upload for an authenticated user, the facade shows the upload
        // error as the connection state, and clears it once the uploads stop.
        [Fact]
        public void Failing_read_upload_of_an_authenticated_user_shows_as_connection_error_until_uploads_stop()
        {
            var readId = Guid.NewGuid();
            var data = new Mock<ICurbSenseEntitiesDataProvider>();
            data.Setup(d => d.GetReadIdsAsync(ReadFilter.NotUploaded, It.IsAny<CancellationToken>())).ReturnsAsync(new List<Guid> { readId });
            data.Setup(d => d.GetReadAsync(readId, true, It.IsAny<CancellationToken>()))
                .ReturnsAsync(new Vehicle(readId, DateTime.UtcNow, new Unit("Unit 1", UnitId), null, ReadSourceType.None, "XYZ789", null) { CurbSenseCityId = 7 });
            // No gateway listens on port 1: every upload is refused.
            CurbSenseContext context = Context("http://127.0.0.1:1", data.Object);
            var info = new AuthenticationInfo(null, ConnectionState.Connected, UserAuthenticationStatus.Authenticated, null);
            var states = new BlockingCollection<Tuple<ConnectionState, string>>();
            var state = Mock.Get(context.CurbSenseService.State);
            state.SetupGet(s => s.State).Returns(() => info);
            state.Setup(s => s.SetConnectionState(It.IsAny<ConnectionState>(), It.IsAny<string>()))
                 .Callback((ConnectionState connection, string message) =>
                 {
                     info = new AuthenticationInfo(null, connection, UserAuthenticationStatus.Authenticated, message);
                     states.Add(Tuple.Create(connection, message));
                 });

            using (var facade = new CurbSenseFacade(context))
            {
                Mock.Get(context.CurbSenseService).Raise(s => s.CpvOptionsChanged += null, context.CurbSenseService,
                    new CpvOptions(null, TimeSpan.FromMinutes(15), TimeSpan.FromHours(3), 75, Lantedor.QualaZo.CurbSense.Enumerations.ImageResolution.Default));

                Assert.True(states.TryTake(out var error, 10000));
                Assert.Equal(Tuple.Create(ConnectionState.Error, Language.STE_MESSAGE_ERROR_CURB_SENSE_UPLOAD), error);

                facade.Disable();
                Assert.True(states.TryTake(out var cleared, 10000));
                Assert.Equal(Tuple.Create(ConnectionState.Connected, string.Empty), cleared);
            }
        }

        [Fact]
        public async Task Evidences_of_a_read_are_its_plate_and_context_images_then_the_pieces_of_its_overview()
        {
            var readId = Guid.NewGuid();
            CameraImage Image() => new CameraImage(DateTime.UtcNow, "Sharp", "Left", new byte[] { 1 }, 1);
            CameraImage lpr = Image(), context = Image(), overview = Image(), tire1 = Image(), tire2 = Image();
            var store = new Mock<Lantedor.QualaZo.Common.Data.IDatabaseProvider>();
            store.Setup(s => s.ReadVehicleImage(readId, ImagePurposeType.LPR)).Returns(lpr);
            store.Setup(s => s.ReadVehicleImage(readId, ImagePurposeType.Context)).Returns(context);
            store.Setup(s => s.ReadVehicleImage(readId, ImagePurposeType.Overview)).Returns(overview);
            var stitcher = new Mock<IImageStitcher>();
            stitcher.Setup(s => s.UnStitchImages(overview)).Returns(new List<CameraImage> { tire1, tire2 });
            var provider = new Lantedor.QualaZo.CurbSense.Implementations.Data.CurbSenseEntitiesDataProvider(
                new TraceSource("test"), store.Object, new Mock<IAuthenticationState>().Object, UnitId, stitcher.Object);

            IList<Tuple<CameraImage, string>> evidences = await provider.GetReadEvidencesAsync(readId);

            Assert.Equal(new[] { lpr, context, tire1, tire2 }, evidences.Select(e => e.Item1));
            Assert.Equal(new[] { "Lpr", "Context", "Overview", "Overview" }, evidences.Select(e => e.Item2));
            Assert.Equal(new[] { tire1, tire2 }, (await provider.GetReadEvidencesAsync(readId, tireImageOnly: true)).Select(e => e.Item1));
        }
    }
}
