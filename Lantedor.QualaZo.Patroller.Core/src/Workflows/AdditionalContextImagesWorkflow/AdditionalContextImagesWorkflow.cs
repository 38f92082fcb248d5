/*
 * Attaches a stitched overview image from up to four auxiliary network cameras to each vehicle
 * read, then forwards the read through AdditionalContextImagesAdded. The constructor builds the
 * enabled cameras from settings and registers them with the external camera manager. It then gives
 * the read image manager each orientation's capture sequence, with disabled cameras removed.
 * AddReadToWaitingList either queues a read in the read image manager or forwards it at once. A
 * queued read comes back through ReadReady, where frames are fetched, stitched, converted to JPEG
 * and size-checked. When the CurbSense service exists, its option changes are pushed to the
 * cameras as a new resolution and quality.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Lantedor.QualaZo.Common;
using Lantedor.QualaZo.Common.Communication;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.Imaging;
using Lantedor.QualaZo.Common.ServiceProvider;
using Lantedor.QualaZo.CurbSense.Entities;
using Lantedor.QualaZo.CurbSense.Interfaces;
using RtspClientSharp;
using Lantedor.QualaZo.Configuration;

namespace Lantedor.QualaZo.Patroller.Core.Workflows.AdditionalContextImagesWorkflow
{
    /// <summary>
    /// Handles new reads and get additional context images for each reads.
    /// For training purposes. 
    /// </summary>
    /// <exclude/>
    public sealed class AdditionalContextImagesWorkflow : IDisposable
    {
        #region Constants
        private const string LogSourceName = "AdditionalContextImages";

        /// <summary>
        /// Maximum size of a stitched compressed image that can be attached to a read.
        /// </summary>
        private const int MaxCompressedImageSizeInBytes = 10485760;

        #endregion
        #region Fields

        /// <summary>
        /// Used to stitch images retrieved from auxiliary cameras
        /// </summary>
        private readonly IImageStitcher m_imageStitcher;

        /// <summary>
        /// Null when no CurbSense service is registered, and both uses check for that; without it
        /// no CPV option change ever reaches the cameras.
        /// </summary>
        private readonly ICurbSenseService m_curbSenseService;

        /// <summary>
        /// Holds reads waiting for auxiliary captures and raises ReadReady when one is ready;
        /// subscribed in the constructor and unsubscribed in Dispose.
        /// </summary>
        private readonly IReadImageManager m_readImageManager;

        #endregion

        #region Properties

        /// <summary>
        /// The external camera manager. Manages NODs and LEDs.
        /// </summary>
        public IExternalCameraManager ExternalCameraManager { get; }

        /// <summary>
        /// Indicates whether the images originating from the auxiliary cameras must replace the Patroller context image
        /// </summary>
        public bool ReplaceContextImageWithOverviewImage { get; set; }
        #endregion

        #region Events

        /// <summary>
        /// Is raised when additional imaged has been added to a read.
        /// </summary>
        public event EventHandler<VehicleChangedEventArgs> AdditionalContextImagesAdded;

        #endregion

        /// <summary>
        /// Default constructor.
        /// </summary>
        public AdditionalContextImagesWorkflow(IExternalCameraManager externalCameraManager, IReadImageManager readImageManager, IImageStitcher stitcher)
        {
            ExternalCameraManager = externalCameraManager;
            m_readImageManager = readImageManager;
            m_imageStitcher = stitcher;
            // Subscribed before the manager is initialized, so the handler is already in place
            // when reads start coming back.
            m_readImageManager.ReadReady += OnReadReady;

            m_curbSenseService = QualazoServices.TryGet<ICurbSenseService>();
            if (m_curbSenseService != null)
            {
                m_curbSenseService.CpvOptionsChanged += OnCpvOptionsChanged;
            }
            else
            {
                MessageManager.This.PostInfo(LogSourceName, "Curb Sense Service is not available, Patroller will therefore use his own resolution and quality settings.");
            }

            // A process-wide .NET setting: it affects every ServicePoint created after this line,
            // not only these cameras.
            ServicePointManager.DefaultConnectionLimit = 4; // Maximum of simultaneous request to the web server

            // Camera creation and manager initialization failures are logged and swallowed, so the
            // workflow object is still constructed.
            try
            {
                // Cameras are registered first; the capture sequences then follow in front-left,
                // front-right, rear-left, rear-right order.
                ConnectCameras();
                m_readImageManager.Initialize(FilterDisabledCameras(Lantedor.QualaZo.Configuration.SettingsManager.SettingFrontLeftCameraCaptureSequence), FilterDisabledCameras(Lantedor.QualaZo.Configuration.SettingsManager.SettingFrontRightCameraCaptureSequence), FilterDisabledCameras(Lantedor.QualaZo.Configuration.SettingsManager.SettingRearLeftCameraCaptureSequence), FilterDisabledCameras(Lantedor.QualaZo.Configuration.SettingsManager.SettingRearRightCameraCaptureSequence));
            }
            catch (Exception e)
            {
                MessageManager.This.PostError(LogSourceName, "Error during AdditionalContextImagesWorkflow initialization: " + e.Message, e);
            }
        }

        /// <summary>
        /// Called when all read images were processed
        /// </summary>
        private void OnReadReady(object sender, ReadImageCollector read)
        {
            // Lets the catch block forward the read only if the try block failed before forwarding
            // it, so a subscriber that throws during the first raise does not cause a second
            // raise.
            var readForwarded = false;
            try
            {
                // The read's capture parameters pick the frames from each camera, and the stitcher
                // merges them into one raw image. A null stitch result leaves the read without an
                // overview image.
                var rawImages = ExternalCameraManager.GetReadImages(read.CaptureParameters);
                MessageManager.This.PostDebug(LogSourceName, $"Captured {rawImages.Count} from external cameras for read {read.Read.PlateNumber}");
                var stitchedRawImage = m_imageStitcher.StitchRawImages(rawImages);
                // The conversion yields null when the stitched image is null or too large, and the
                // read is still forwarded without the image.
                read.Read.OverviewOrTireImage = ConvertCompressedRawImageToCameraImage(stitchedRawImage);
                if (ReplaceContextImageWithOverviewImage)
                {
                    // Converted a second time, so ContextImage gets its own CameraImage object
                    // rather than sharing the one in OverviewOrTireImage.
                    read.Read.ContextImage = ConvertCompressedRawImageToCameraImage(stitchedRawImage);
                }
                if (stitchedRawImage != null && read.Read.OverviewOrTireImage != null)
                {
                    MessageManager.This.PostDebug(LogSourceName, $"Additional context images stitched ({stitchedRawImage.Width}x{stitchedRawImage.Height}, {read.Read.OverviewOrTireImage.CompressedData.Length} bytes) and added to read {read.Read}");
                }
                else
                {
                    MessageManager.This.PostDebug(LogSourceName, $"No additional context image added to read {read.Read}");
                }

                // Set just before raising the event: from here on any exception comes from a
                // subscriber, and the read has already been forwarded.
                readForwarded = true;
                AdditionalContextImagesAdded?.Invoke(this, new VehicleChangedEventArgs(read.Read));
            }
            catch (Exception e)
            {
                MessageManager.This.PostError(LogSourceName, $"Error during {nameof(OnReadReady)}: {e}");
                if (!readForwarded)
                {
                    // A failure in capture, stitching or conversion still forwards the read,
                    // without extra images, so it continues downstream.
                    AdditionalContextImagesAdded?.Invoke(this, new VehicleChangedEventArgs(read.Read));
                }
            }
        }

        /// <summary>
        /// Detaches both handlers before disposing the camera manager, so no read or option change
        /// is handled during teardown.
        /// </summary>
        public void Dispose()
        {
            m_readImageManager.ReadReady -= OnReadReady;
            if (m_curbSenseService != null)
            {
                m_curbSenseService.CpvOptionsChanged -= OnCpvOptionsChanged;
            }

            ExternalCameraManager.Dispose();
        }

        /// <summary>
        /// Raised only when the CurbSense service exists; passes its resolution and quality
        /// percentage to the cameras through the manager.
        /// </summary>
        private void OnCpvOptionsChanged(object sender, CpvOptions e)
        {
            MessageManager.This.PostDebug(LogSourceName, $"CpvOptions received. New resolution: '{e.ImageResolution}', new image quality: '{e.ImageQualityPercent}'.");
            ExternalCameraManager.UpdateCamerasSettings(e.ImageResolution, e.ImageQualityPercent);
        }

        /// <summary>
        /// Entry point for new reads. A read is queued only when its orientation has a non-empty
        /// configuration and its speed is zero or more. Otherwise it is forwarded at once with no
        /// extra images; for example, a read with speed -1 is never queued.
        /// </summary>
        public void AddReadToWaitingList(Vehicle vehicle)
        {
            var configuration = m_readImageManager.GetConfiguration(vehicle.CameraOrientation);
            if (!string.IsNullOrEmpty(configuration) && vehicle.UnitState.Speed >= 0)
            {
                m_readImageManager.AddRead(vehicle, vehicle.UnitState.Speed);
            }
            else
            {
                AdditionalContextImagesAdded?.Invoke(this, new VehicleChangedEventArgs(vehicle));
            }
        }

        public void Initialize()
        {
        }

        /// <summary>
        /// Keeps only the enabled cameras of a whitespace-separated capture sequence. Split() with
        /// no arguments splits on any whitespace, and the empty entries that repeated spaces
        /// produce are skipped. The first character of each entry picks the public static field
        /// SettingUseExternalCamera plus that character, matched case-insensitively. A missing
        /// field or a false value drops the entry, so "A B" with only camera A enabled becomes "A".
        /// A null sequence throws, and the constructor's catch logs it.
        /// </summary>
        private static string FilterDisabledCameras(string captureSequence)
        {
            var filteredList = new List<string>();
            var captureList = captureSequence.Split();
            foreach (var cameraName in captureList)
            {
                if (string.IsNullOrEmpty(cameraName))
                    continue;

                var field = typeof(SettingsManager).GetField(
                    $"SettingUseExternalCamera{cameraName[0]}",
                    System.Reflection.BindingFlags.IgnoreCase | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
                var isCameraEnabled = field?.GetValue(null);
                if (isCameraEnabled != null && (bool)isCameraEnabled)
                {
                    filteredList.Add(cameraName);
                }
            }

            return string.Join(" ", filteredList);
        }

        /// <summary>
        /// Wraps a stitched raw image as a JPEG CameraImage labelled "Overview", or returns null
        /// for null input. The image is also dropped with a warning when its compressed data
        /// exceeds 10485760 bytes (10 MiB): 10485760 bytes pass, 10485761 do not.
        /// </summary>
        private static CameraImage ConvertCompressedRawImageToCameraImage(RawImage rawImage)
        {
            var convertedImage = rawImage == null ? null : new CameraImage(rawImage.TimeStamp, string.Empty, "Overview", ImagePixelFormatType.RGB24bpp, rawImage.Width, rawImage.Height, rawImage.Stride, rawImage.Data, ImageFileFormatType.Jpeg, true);

            if (convertedImage?.CompressedData.Length > MaxCompressedImageSizeInBytes)
            {
                MessageManager.This.PostWarning(LogSourceName, $"Additional context images are too big to be attached to read. Limit is {MaxCompressedImageSizeInBytes} bytes and stitched images are {convertedImage.CompressedData.Length} bytes.");
                convertedImage = null;
            }
            return convertedImage;
        }

        /// <summary>
        /// Creates cameras A to D in that order, each only when its SettingUseExternalCamera flag
        /// is set. The single letter used as the camera name matches the letter
        /// FilterDisabledCameras takes from a sequence entry.
        /// </summary>
        private void ConnectCameras()
        {
            if (Lantedor.QualaZo.Configuration.SettingsManager.SettingUseExternalCameraA)
            {
                CreateCamera(
                    "A",
                    Lantedor.QualaZo.Configuration.SettingsManager.SettingCameraAType,
                    Lantedor.QualaZo.Configuration.SettingsManager.SettingCameraAAddress,
                    Lantedor.QualaZo.Configuration.SettingsManager.SettingCameraAPort,
                    Lantedor.QualaZo.Configuration.SettingsManager.SettingCameraAUser,
                    Lantedor.QualaZo.Configuration.SettingsManager.SettingCameraAPwd,
                    Lantedor.QualaZo.Configuration.SettingsManager.SettingCameraAInit);
            }

            if (Lantedor.QualaZo.Configuration.SettingsManager.SettingUseExternalCameraB)
            {
                CreateCamera(
                    "B",
                    Lantedor.QualaZo.Configuration.SettingsManager.SettingCameraBType,
                    Lantedor.QualaZo.Configuration.SettingsManager.SettingCameraBAddress,
                    Lantedor.QualaZo.Configuration.SettingsManager.SettingCameraBPort,
                    Lantedor.QualaZo.Configuration.SettingsManager.SettingCameraBUser,
                    Lantedor.QualaZo.Configuration.SettingsManager.SettingCameraBPwd,
                    Lantedor.QualaZo.Configuration.SettingsManager.SettingCameraBInit);
            }

            if (Lantedor.QualaZo.Configuration.SettingsManager.SettingUseExternalCameraC)
            {
                CreateCamera(
                    "C",
                    Lantedor.QualaZo.Configuration.SettingsManager.SettingCameraCType,
                    Lantedor.QualaZo.Configuration.SettingsManager. SettingCameraCAddress,
                    Lantedor.QualaZo.Configuration.SettingsManager.SettingCameraCPort,
                    Lantedor.QualaZo.Configuration.SettingsManager.SettingCameraCUser,
                    Lantedor.QualaZo.Configuration.SettingsManager.SettingCameraCPwd,
                    Lantedor.QualaZo.Configuration.SettingsManager.SettingCameraCInit);
            }

            if (Lantedor.QualaZo.Configuration.SettingsManager.SettingUseExternalCameraD)
            {
                CreateCamera(
                    "D",
                    Lantedor.QualaZo.Configuration.SettingsManager.SettingCameraDType,
                    Lantedor.QualaZo.Configuration.SettingsManager.SettingCameraDAddress,
                    Lantedor.QualaZo.Configuration.SettingsManager.SettingCameraDPort,
                    Lantedor.QualaZo.Configuration.SettingsManager.SettingCameraDUser,
                    Lantedor.QualaZo.Configuration.SettingsManager.SettingCameraDPwd,
                    Lantedor.QualaZo.Configuration.SettingsManager.SettingCameraDInit);
            }
        }

        /// <summary>
        /// Builds one camera of the configured type and registers it with the manager under
        /// cameraName. An empty address skips the camera silently. Every error, such as an
        /// unparsable address or an unsupported type, is logged rather than thrown, so one bad
        /// camera does not stop the others.
        /// </summary>
        private void CreateCamera(string cameraName, CameraType cameraType, string address, int port, string user, string password, string initString)
        {
            if (string.IsNullOrEmpty(address))
                return;

            try
            {
                // Credentials are omitted only when both user and password are empty; if just one
                // is set, a NetworkCredential is still built.
                NetworkCredential credential = string.IsNullOrEmpty(user) && string.IsNullOrEmpty(password) ? null : new NetworkCredential(user, password);

                IExternalCamera camera;

                switch (cameraType)
                {
                    case CameraType.MessoaC251A:
                        {
                            // IPAddress.Parse needs a literal IP address; a host name throws
                            // FormatException, which the outer catch logs.
                            var cameraApi = new MessoaC251A(IPAddress.Parse(address), port, credential, MessageManager.This);
                            var uri = cameraApi.Uri;
                            var credentials = cameraApi.Credentials;

                            // The RTSP client uses the URI and credentials built by the Messoa API
                            // object and carries RTP over UDP.
                            var connectionParameters = new ConnectionParameters(uri, credentials)
                            {
                                RtpTransport = RtpTransportProtocol.UDP
                            };

                            camera = new MessoaExternalCamera(cameraName, cameraApi, initString, MessageManager.This, new RtspClient(connectionParameters));
                            break;
                        }

                    case CameraType.Axis:
                        // Axis frames are read from a multipart MJPEG response whose parts are
                        // separated by the "myboundary" marker.
                        camera = new AxisExternalCamera(new WebRequestStreamParser("multipart/x-mixed-replace; boundary=myboundary", "--myboundary", MessageManager.This), MessageManager.This)
                        {
                            ServerName = address,
                            Credential = credential,
                            CameraInitializationString = initString
                        };
                        break;

                    default:
                        throw new NotSupportedException($"The camera type '{cameraType}' is not supported");
                }

                // A camera the manager rejects is disposed here, because the manager did not take
                // it.
                try
                {
                    ExternalCameraManager.AddCamera(cameraName, new CameraCapture(camera, MessageManager.This));
                }
                catch (Exception cameraAddEx)
                {
                    MessageManager.This.PostError(LogSourceName, "Error adding external camera '" + cameraName + "' to the camera manager, with the address '" + address + "': " + cameraAddEx.Message, cameraAddEx);
                    camera.Dispose();
                }
            }
            catch (Exception e)
            {
                MessageManager.This.PostError(LogSourceName, "Error during external camera '" + cameraName + "' creation, with the address '" + address + "': " + e.Message, e);
            }
        }
    }
}
