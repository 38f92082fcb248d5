/*
 * Holds the network identity of one Messoa C251A camera and pushes a table of device settings to
 * it through MessoaC251AApiManager. The table is built per instance, taking some values from
 * SettingsManager when the object is created. UpdateResolution and UpdateImageQuality only rewrite
 * entries in that table, so their values reach the camera only at the next SetCameraSettings call.
 * TryConfigureOobState logs in with fixed credentials and asks the camera to change its password
 * to Credentials.Password.
 */
namespace Lantedor.QualaZo.Patroller.Core.Workflows.AdditionalContextImagesWorkflow
{
    using System;
    using System.Collections.Generic;
    using System.Net;
    using System.Threading;
    using System.Threading.Tasks;
    using Lantedor.QualaZo.Common.Diagnostics;
    using Lantedor.QualaZo.Configuration;
    using Lantedor.QualaZo.CurbSense.Enumerations;

    public class MessoaC251A : IMessoaC251A
    {
        public NetworkCredential Credentials { get; set; }

        public int Height { get; set; }

        public IPAddress IpAddress { get; set; }

        /// <summary>
        /// A new Uri is built from the stored string on every read, so later changes to IpAddress
        /// are not reflected here.
        /// </summary>
        public Uri Uri => new Uri(m_rtspUri);

        public int Width { get; set; }

        /// <summary>
        /// The whole table is passed to SetSettings. The profile config entry gives streams 1 and 2
        /// the same resolution, while only stream 2 takes its frame rate and quality from settings.
        /// </summary>
        private readonly IDictionary<string, string> m_cameraSettings = new Dictionary<string, string>()
        {
            { "ipcam.image.t_wdr.exposure_mode", "advanced" },
            { "ipcam.image.exposure_method.advanced.digital_wdr", "off" },
            { "ipcam.image.exposure_method.advanced.shutter.ntsc.max_speed", SettingsManager.SettingMessoaMaxShutterTime },
            { "ipcam.image.exposure_method.advanced.shutter.ntsc.min_speed", "1/10000" },
            { "ipcam.image.exposure_method.advanced.ev_comp", "0" },
            { "ipcam.image.exposure_method.advanced.blc", "off" },
            { "ipcam.image.exposure_method.advanced.day_night.mode", "auto" },
            { "ipcam.image.exposure_method.advanced.day_night.auto.sensitivity.mode", "advanced" },
            { "ipcam.image.exposure_method.advanced.day_night.auto.switch_time", "normal" },
            { "ipcam.image.exposure_method.advanced.day_night.auto.sensitivity.advanced.DN_level", "3" },
            { "ipcam.image.exposure_method.advanced.day_night.auto.sensitivity.advanced.ND_level", "3" },
            { "ipcam.image.exposure_method.advanced.day_night.ir_mode", "on" },
            { "ipcam.image.exposure_method.advanced.day_night.ir_level.adjustable.level", "50" },
            { "ipcam.image.white_balance.mode", "atw" },
            { "ipcam.image.quality.sharpness", "40" },
            { "ipcam.image.quality.temporal_noise_reduction", "0" },
            { "ipcam.image.quality.gamma_correction", "0.45" },
            { "ipcam.image.color.brightness", "0" },
            { "ipcam.image.color.contrast", "0" },
            { "ipcam.image.color.saturation", "0" },
            { "ipcam.image.color.hue", "0" },
            { "ipcam.image.orientation", "both" },
            { "ipcam.encode.current_profile_id", "1" },
            { "ipcam.encode.profile.1.corridor", "off" },
            { "ipcam.encode.profile.1.config", SettingsManager.SettingStreamResolution + "/mjpeg," + SettingsManager.SettingStreamResolution + "/mjpeg" },
            { "ipcam.encode.profile.1.stream.1.dscp", "0" },
            { "ipcam.encode.profile.1.stream.1.ntsc.frame_rate", "30" },
            { "ipcam.encode.profile.1.stream.1.mjpeg.quality_level", "high" },
            { "ipcam.encode.profile.1.stream.2.dscp", "0" },
            { "ipcam.encode.profile.1.stream.2.ntsc.frame_rate", SettingsManager.SettingStreamFrameRate },
            { "ipcam.encode.profile.1.stream.2.mjpeg.quality_level", SettingsManager.SettingStreamQualityLvl },
            { "ipcam.network.rtsp.authentication", "on" },
        };

        /// <summary>
        /// Set once in the constructor from IpAddress.ToString() and the port, so the host, port
        /// and "stream2" path stay fixed for the instance's lifetime.
        /// </summary>
        private readonly string m_rtspUri;
        private readonly IMessageManager m_messageManager;

        private readonly string m_sourceName = "AdditionalContextImages";

        public MessoaC251A(IPAddress address, int port, NetworkCredential credentials, IMessageManager messageManager)
        {
            IpAddress = address;
            m_messageManager = messageManager;
            Credentials = credentials;

            m_rtspUri = string.Format("rtsp://{0}:{1}/stream2", IpAddress, port);
        }

        /// <summary>
        /// Requires IpAddress and Credentials to be set, since both are dereferenced here. Returns
        /// true only on a Success status, and only after a cancellable 2 s pause; any other status
        /// returns false. Exceptions from SetSettings and token cancellation propagate to the
        /// caller, and the using block disposes the API manager on every path.
        /// </summary>
        public async Task<bool> SetCameraSettings(CancellationToken token)
        {
            m_messageManager.PostInfo(m_sourceName, $"SETTING Aux Camera `{IpAddress}` CAMERA settings.");

            var dto = new AuxCamDto()
            {
                IpAddress = IpAddress.ToString(),
                UserName = Credentials.UserName,
                Password = Credentials.Password
            };

            using (var apiManager = new MessoaC251AApiManager(dto))
            {
                var updateSettingsResult = await apiManager.SetSettings(m_cameraSettings, token);

                if (updateSettingsResult.RequestStatus == AuxCamApiRequestStatus.Success)
                {
                    m_messageManager.PostInfo(m_sourceName, $"Successfully set Aux Camera `{IpAddress}` settings.");
                    await Task.Delay(2000, token);
                    return true;
                }
            }

            // Returns false when the request did not succeed.
            return false;
        }

        /// <summary>
        /// Low and High have explicit sizes; every other value, including unnamed enum values,
        /// falls back to 1280x720.
        /// </summary>
        public string ResolutionConverter(ImageResolution imageResolution)
        {
            switch (imageResolution)
            {
                case ImageResolution.Low:
                    return "640x360";

                case ImageResolution.High:
                    return "1920x1080";

                default:
                    return "1280x720";
            }
        }

        /// <summary>
        /// For High the entry becomes "1920x1080/mjpeg,1920x1080/mjpeg", changing both streams of
        /// profile 1.
        /// </summary>
        public void UpdateResolution(ImageResolution newResolution)
        {
            var effectiveResolution = ResolutionConverter(newResolution);

            m_messageManager.PostDebug(m_sourceName, string.Format("Received new image resolution value of '{0}' from Curbsense, which result in an effective resolution : '{1}'.",
                       newResolution, effectiveResolution));

            m_cameraSettings["ipcam.encode.profile.1.config"] = effectiveResolution + "/mjpeg," + effectiveResolution + "/mjpeg";
        }

        /// <summary>
        /// The guards are tested in order and together cover every uint. Values 66 to 100 give
        /// high, 41 to 65 give mid, 0 to 40 give low, and anything above 100 logs a warning and
        /// also gives high. For example, 65 maps to mid and 66 to high.
        /// </summary>
        public string ImageQualityConverter(uint imageQualityPercent)
        {
            switch (imageQualityPercent)
            {
                case uint n when (65 < imageQualityPercent && imageQualityPercent <= 100):
                    return "high";

                case uint n when (40 < imageQualityPercent && imageQualityPercent <= 65):
                    return "mid";

                case uint n when (imageQualityPercent <= 40):
                    return "low";

                case uint n when (100 < imageQualityPercent):
                    m_messageManager.PostWarning(m_sourceName, $"Received out of bound value of '{imageQualityPercent}' for ImageQualityPercent from Curbsense. Maximum is 100. Set image quality to 'high'.");
                    return "high";

                default:
                    return "";
            }
        }

        /// <summary>
        /// Writes only the quality of stream 2, the stream the RTSP URI points to.
        /// </summary>
        public void UpdateImageQuality(uint newQuality)
        {
            var effectiveQuality = ImageQualityConverter(newQuality);

            m_messageManager.PostDebug(m_sourceName, string.Format("Received new image quality value of '{0}' percent from Curbsense, which result in an effective quality setting of : '{1}'.",
                       newQuality, effectiveQuality));

            m_cameraSettings["ipcam.encode.profile.1.stream.2.mjpeg.quality_level"] = effectiveQuality;
        }

        /// <summary>
        /// A non-success status is ignored without any message. The DTO and the API manager are
        /// created outside the try, so exceptions there still propagate.
        /// </summary>
        public async Task TryConfigureOobState(CancellationToken token)
        {
            var dto = new AuxCamDto()
            {
                IpAddress = IpAddress.ToString(),
                UserName = "abc",
                Password = "abc"
            };

            using (var apiManager = new MessoaC251AApiManager(dto))
            {
                try
                {
                    // Credentials must be non-null here; a null throws inside the try and is
                    // logged below rather than propagated.
                    var changePasswordResult = await apiManager.ChangePassword(Credentials.Password, token);

                    if (changePasswordResult.RequestStatus == AuxCamApiRequestStatus.Success)
                    {
                        // At least 10s between changing de Default password to the Camera and
                        // reading it's settings. Otherwise the OOB API Update seems to be too slow and we get
                        // reading errors due to a wrong password detection.
                        await Task.Delay(10000, token);
                    }
                }
                catch (OperationCanceledException) when (token.IsCancellationRequested)
                {
                    // Rethrows only when the caller's token was cancelled, including during the 10
                    // s delay. Other cancellation exceptions fall through to the general handler.
                    throw;
                }
                catch (Exception e)
                {
                    // Logs with the exception attached and returns normally, so the caller cannot
                    // tell whether the password change happened.
                    m_messageManager.PostWarning(m_sourceName, $"Unable to set default password for Messoa CAM with IP: `{dto.IpAddress}`. Error Message: {e.Message}", e);
                }
            }
        }
    }
}
