/*
 * Exposes a navigation box's settings and live data over plain HTTP. Each public method appends an
 * endpoint path to a shared base URI and sends one request through ExecuteStandardRequest. It
 * reads the body with GetContent before closing the response, then checks the status code and
 * converts the text into a number, flag, enum or parsed entity. Most public methods first call
 * CheckServerVersion, which fetches the box's version once per instance and then latches a flag so
 * later calls skip the round trip. Most failures become a logged warning plus a fallback value
 * such as 0, false or null, while navigation data, DoP and unparseable polarity failures throw.
 * TryChangeIpAddress can replace the base URI between calls, and later requests use the new
 * address.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Globalization;
using System.IO;
using System.Text;
using Lantedor.QualaZo.Common;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Exceptions;

namespace Lantedor.QualaZo.Patroller.Core.Devices.Sensors
{
    /// <summary> Rest client for the Nav Box. </summary>
    internal class NavBoxRestClient : INavBoxClient, IDisposable
    {
        #region Private Fields

        /// <summary>
        /// Path prefix placed after the base URI for every endpoint except the version endpoint. It
        /// is also handed to the Parse and Serialize helpers, so they receive the protocol in use.
        /// </summary>
        private const string ClientProtocolVersion = "v1";
        /// <summary>
        /// Request timeout in milliseconds, assigned to HttpWebRequest.Timeout, so 5000 gives each
        /// attempt five seconds. GetNavBoxData, GetNavBoxDoP and GetNavBoxSetupData let callers
        /// override it.
        /// </summary>
        private const int DefaultTimeout = 5000; // Milliseconds
        private const string LogCategory = "QualaZo Navigation";

        private string m_baseUri;
        /// <summary>
        /// Receives the debug, info and warning messages posted by the request methods and by the
        /// retry loop.
        /// </summary>
        private readonly IMessageManager m_logger;
        /// <summary>
        /// Set once Dispose(bool) has run, so repeated Dispose calls do not close the trace source
        /// again.
        /// </summary>
        private bool m_disposed;
        /// <summary>
        /// Becomes true after the first CheckServerVersion call, whether or not the version could
        /// be read, so the version endpoint is queried at most once per instance.
        /// </summary>
        private bool m_serverVersionChecked;

        /// <summary>
        /// Starts true and is switched to false by GetNavBoxDoP when the box answers 404 or closes
        /// the connection. From then on GetNavBoxDoP returns null without any network traffic.
        /// Nothing in this class sets it back to true, not even TryChangeIpAddress.
        /// </summary>
        private bool m_optionalDopIsAvailable = true;
        /// <summary> Tracing </summary>
        public TraceSource Tracer { get; set; }

        #endregion Private Fields

        #region Constructor

        /// <summary> Constructor </summary>
        public NavBoxRestClient(IPAddress ipAddress, IMessageManager logger)
        {
            m_logger = logger;
            // The trace source is named after the NavBox submodule type and is closed by
            // Dispose(bool).
            Tracer = new TraceSource(SubmoduleType.NavBox.ToString());
            m_baseUri = "http://" + ipAddress?.ToString() + "/";
        }

        #endregion Constructor

        #region INavBoxClient

        /// <summary> Cancel calibration </summary>
        public void AbortCalibration()
        {
            // Logging happens before the version check, so the debug line appears even if the
            // first request fails.
            m_logger.PostDebug(LogCategory, "QualaZo Navigation REST: Aborting calibration.");
            CheckServerVersion();

            // Posts to setup/0. StartCalibration posts to setup/1, so the two calls differ only in
            // that trailing path digit.
            var uri = new Uri(m_baseUri + $"{ClientProtocolVersion}/setup/0");
            var response = ExecuteStandardRequest("POST", uri);
            // Closing releases the connection. This endpoint's body is not needed, so it is never
            // read.
            response.Close();

            // ExecuteStandardRequest rethrows every WebException except a 404, so this branch
            // mostly sees a 404 or a non-200 success code. Abort failures only produce a warning.
            if (response.StatusCode != HttpStatusCode.OK)
            {
                m_logger.PostWarning(LogCategory, "QualaZo Navigation: Abort calibration request returned status code: {0}.", response.StatusCode);
            }
        }
        
        /// <summary> Try to change the IP address when it has changed </summary>
        /// <param name="ipAddress">    The Nav Box's new IP address. </param>
        public bool TryChangeIpAddress(IPAddress ipAddress)
        {
            // A null address is rejected without touching the current base URI.
            if (ipAddress == null)
                return false;

            // The candidate URI is built exactly as in the constructor so a plain string
            // comparison can detect "no change". For example, passing the same address again
            // returns false and logs nothing.
            var newUri = "http://" + ipAddress + "/";
            if (m_baseUri == newUri)
                return false;

            Tracer.TraceInformation("Changing REST client IP address from '{0}' to '{1}'.", m_baseUri, ipAddress);

            // Only the base URI changes. The version-checked and DoP-availability flags keep their
            // values, so neither check is repeated against the new address.
            m_baseUri = newUri;
            return true;
        }

        /// <summary> Get critical temperature threshold. </summary>
        /// <returns> Critical temperature threshold. </returns>
        public int GetCriticalTemperatureThreshold()
        {
            m_logger.PostDebug(LogCategory, "QualaZo Navigation REST: Getting temperature critical threshold");
            CheckServerVersion();

            var uri = new Uri($"{m_baseUri}{ClientProtocolVersion}/setup/monitor/temp-critical");
            var response = ExecuteStandardRequest("GET", uri);
            // The body must be read before Close, because closing the response releases its
            // stream. The first argument is only a label for the debug log.
            var configValue = GetContent("temp-critical", response);
            response.Close();

            if (response.StatusCode != HttpStatusCode.OK)
            {
                m_logger.PostWarning(LogCategory, "QualaZo Navigation: Get temperature critical threshold request returned status code: {0}.", response.StatusCode);
                // A non-OK status returns 0, which callers cannot distinguish from a stored
                // threshold of 0.
                return 0;
            }

            // Convert.ToByte parses with the current culture and accepts only 0 to 255. "85"
            // yields 85, "300" throws OverflowException, and an empty body from GetContent throws
            // FormatException.
            return Convert.ToByte(configValue);
        }

        /// <summary> Gets GPS accelerometer offset from NavBox. </summary>
        /// <returns> GPS accelerometer distance from vehicle origin. </returns>
        public OffsetData GetGpsAccelerometerOffset()
        {
            m_logger.PostDebug(LogCategory, "QualaZo Navigation REST: Getting GPS accelerometer offset");
            CheckServerVersion();

            // Reads the accelerometer lever arm. SetGpsAccelerometerOffset writes it by appending
            // a serialized value to the same path.
            var uri = new Uri(m_baseUri + $"{ClientProtocolVersion}/setup/gps/lever-arm-accel");
            var response = ExecuteStandardRequest("GET", uri);
            var configValue = GetContent("lever-arm-accel", response);
            response.Close();

            // Unlike the integer getters, there is no early return here. The body is still handed
            // to the parser after a non-OK status.
            if (response.StatusCode != HttpStatusCode.OK)
            {   
                m_logger.PostWarning(LogCategory, "QualaZo Navigation: Set GPS accelerator offset request returned status code: {0}.", response.StatusCode);
            }

            // When the parsed value reports IsDefault, a warning is logged but the value is still
            // returned, so callers must check IsDefault themselves.
            var data = OffsetData.Parse(configValue, ClientProtocolVersion);
            if (data.IsDefault)
            {
                m_logger.PostWarning(LogCategory, "QualaZo Navigation: Could not parse GPS accelerometer offset properly.");
            }

            return data;
        }

        /// <summary> Gets GPS antenna offset from NavBox. </summary>
        /// <returns> GPS antenna distance from vehicle origin. </returns>
        public OffsetData GetGpsAntennaOffset()
        {
            m_logger.PostDebug(LogCategory, "QualaZo Navigation REST: Getting GPS antenna offset");
            CheckServerVersion();

            // Same flow as the accelerometer getter, but against the antenna lever-arm endpoint.
            var uri = new Uri(m_baseUri + $"{ClientProtocolVersion}/setup/gps/lever-arm-antenna");
            var response = ExecuteStandardRequest("GET", uri);
            var configValue = GetContent("lever-arm-antenna", response);
            response.Close();

            if (response.StatusCode != HttpStatusCode.OK)
            {
                m_logger.PostWarning(LogCategory, "QualaZo Navigation: Set GPS antenna offset request returned status code: {0}.", response.StatusCode);
            }

            // A non-OK status or an unparseable body still yields a returned OffsetData. Only the
            // IsDefault warning marks it.
            var data = OffsetData.Parse(configValue, ClientProtocolVersion);
            if (data.IsDefault)
            {
                m_logger.PostWarning(LogCategory, "QualaZo Navigation: Could not parse GPS antenna offset properly.");
            }

            return data;
        }

        /// <summary> Get GPS moving threshold. </summary>
        /// <returns> GPS moving threshold. </returns>
        public int GetGpsMovingThreshold()
        {
            m_logger.PostDebug(LogCategory, "QualaZo Navigation REST: Getting GPS moving threshold");
            CheckServerVersion();

            var uri = new Uri(m_baseUri + $"{ClientProtocolVersion}/setup/gps/threshold");
            var response = ExecuteStandardRequest("GET", uri);
            // The log label "gps-moving-threshold" differs from the URL segment "threshold".
            // Labels only affect the debug output, not the request.
            var configValue = GetContent("gps-moving-threshold", response);
            response.Close();

            if (response.StatusCode != HttpStatusCode.OK)
            {
                m_logger.PostWarning(LogCategory, "QualaZo Navigation: Get GPS moving threshold request returned status code: {0}.", response.StatusCode);
                return 0;
            }

            return Convert.ToByte(configValue);
        }

        /// <summary> Get GPS ready Timeout. </summary>
        /// <returns> GPS ready timeout. </returns>
        public int GetGpsReadyTimeout()
        {
            m_logger.PostDebug(LogCategory, "QualaZo Navigation REST: Getting GPS ready timeout");
            CheckServerVersion();

            var uri = new Uri(m_baseUri + $"{ClientProtocolVersion}/setup/gps/timeout");
            var response = ExecuteStandardRequest("GET", uri);
            // Same byte conversion as the other thresholds, so a timeout above 255 in the body
            // throws instead of being returned.
            var configValue = GetContent("gps-ready-timeout", response);
            response.Close();

            if (response.StatusCode != HttpStatusCode.OK)
            {
                m_logger.PostWarning(LogCategory, "QualaZo Navigation: Get GPS ready timeout request returned status code: {0}.", response.StatusCode);
                return 0;
            }

            return Convert.ToByte(configValue);
        }

        /// <summary> Get input type. </summary>
        /// <returns> Odometer input type. </returns>
        public OdometrySignalSource GetInputState()
        {
            m_logger.PostDebug(LogCategory, "QualaZo Navigation REST: Getting setup (calibration) input state.");
            CheckServerVersion();

            var uri = new Uri(m_baseUri + $"{ClientProtocolVersion}/setup/input-state");
            var response = ExecuteStandardRequest("GET", uri);
            var configValue = GetContent("input-state", response);
            response.Close();

            if (response.StatusCode != HttpStatusCode.OK)
            {
                m_logger.PostWarning(LogCategory, "QualaZo Navigation: Get setup input state request returned status code: {0}.", response.StatusCode);
                // A failed request maps to NoInput rather than 0, so callers see "no odometry
                // input" instead of an exception.
                return OdometrySignalSource.NoInput;
            }

            // The number is first parsed as a byte, so only 0 to 255 are accepted.
            byte inputType = Convert.ToByte(configValue);
            // The cast does not check that the byte matches a named member. For example, a body of
            // "7" yields the numeric enum value 7 whether or not the enum defines it.
            return (OdometrySignalSource)inputType;
        }

        /// <summary> Get maximum speed sensitivity data. </summary>
        /// <returns> Maximum speed sensitivity value. </returns>
        public int GetMaxSpeed()
        {
            m_logger.PostDebug(LogCategory, "QualaZo Navigation REST: Getting max speed");
            CheckServerVersion();

            var uri = new Uri(m_baseUri + $"{ClientProtocolVersion}/setup/max-speed");
            var response = ExecuteStandardRequest("GET", uri);
            // Max and min speed use identical flows against sibling endpoints; only the path and
            // log text differ.
            var configValue = GetContent("max-speed", response);
            response.Close();

            if (response.StatusCode != HttpStatusCode.OK)
            {
                m_logger.PostWarning(LogCategory, "QualaZo Navigation: Get max speed request returned status code: {0}.", response.StatusCode);
                return 0;
            }

            return Convert.ToByte(configValue);
        }

        /// <summary> Get minimum speed sensitivity data. </summary>
        /// <returns> Minimum speed sensitivity value. </returns>
        public int GetMinSpeed()
        {
            m_logger.PostDebug(LogCategory, "QualaZo Navigation REST: Getting min speed");
            CheckServerVersion();

            var uri = new Uri(m_baseUri + $"{ClientProtocolVersion}/setup/min-speed");
            var response = ExecuteStandardRequest("GET", uri);
            // A non-OK status below returns 0 here too, so a real minimum speed of 0 looks the
            // same as a failure.
            var configValue = GetContent("min-speed", response);
            response.Close();

            if (response.StatusCode != HttpStatusCode.OK)
            {
                m_logger.PostWarning(LogCategory, "QualaZo Navigation: Get min speed request returned status code: {0}.", response.StatusCode);
                return 0;
            }

            return Convert.ToByte(configValue);
        }

        /// <summary> Get the number of missed tags to issue a warning. </summary>
        /// <returns> Number of missed tags to issue a warning. </returns>
        public int GetMissedTagsWarningThreshold()
        {
            m_logger.PostDebug(LogCategory, "QualaZo Navigation REST: Getting number of missed tags warning threshold");
            CheckServerVersion();

            var uri = new Uri(m_baseUri + $"{ClientProtocolVersion}/setup/rfid/missed-tags-warning");
            var response = ExecuteStandardRequest("GET", uri);
            // The result is the count of missed tags that triggers a warning, parsed as a byte
            // like the other thresholds.
            var configValue = GetContent("missed-tags-warning", response);
            response.Close();

            if (response.StatusCode != HttpStatusCode.OK)
            {
                m_logger.PostWarning(LogCategory, "QualaZo Navigation: Get number of missed tags warning threshold request returned status code: {0}.", response.StatusCode);
                return 0;
            }

            return Convert.ToByte(configValue);
        }

        /// <summary> Gets navigation data. </summary>
        /// <returns> Navigation data. </returns>
        public NavBoxData GetNavBoxData(int timeOut = DefaultTimeout)
        {
            m_logger.PostDebug(LogCategory, "QualaZo Navigation REST: Getting navigation data.");
            CheckServerVersion();

            var uri = new Uri(m_baseUri + $"{ClientProtocolVersion}/navigation");
            // The caller's timeout is forwarded, and errors are logged. GET requests get a single
            // attempt in ExecuteStandardRequest.
            var response = ExecuteStandardRequest("GET", uri, true, timeOut);
            var navData = GetContent("navigation", response);
            response.Close();

            // Navigation data is the one plain getter that throws on a non-OK status, so callers
            // see a failed read as an exception, not a fallback value.
            if (response.StatusCode != HttpStatusCode.OK)
            {
                m_logger.PostWarning(LogCategory, "Get navigation data request returned status code: {0}.", response.StatusCode);
                throw new Exception(string.Format("Get navigation data request returned status code: {0}.", response.StatusCode));
            }

            // The full raw body goes to the trace source at Verbose level. GetContent only logs
            // the first 120 characters.
            Tracer.TraceEvent(TraceEventType.Verbose, (int)ProcessingEvents.LPR_MiscFlow, "Data: " + navData);

            // An IsDefault result is logged but still returned. Only transport or status failures
            // throw.
            var data = NavBoxData.Parse(navData, ClientProtocolVersion);
            if (data.IsDefault)
            {
                m_logger.PostWarning(LogCategory, "Could not parse navigation data properly.");
            }

            return data;
        }

        /// <summary> Get the navigation DoP. </summary>
        /// <returns> Returns null when the data is not available. </returns>
        public NavDoP GetNavBoxDoP(int timeOut = DefaultTimeout)
        {
            // Once DoP has been found unavailable, this returns immediately with no version check
            // and no request.
            if (m_optionalDopIsAvailable is false)
                return null;

            m_logger.PostDebug(LogCategory, "QualaZo Navigation REST: Getting navigation DoP.");
            CheckServerVersion();

            var uri = new Uri(m_baseUri + $"{ClientProtocolVersion}/nav-dop");

            // Pre-initialised so that, if the catch below swallows a closed connection, response
            // stays null and the availability check can see it.
            HttpWebResponse response = null;
            string navData = string.Empty;
            try
            {
                // Only a WebException with status ConnectionClosed is absorbed. Any other
                // WebException or OutOfResourcesException propagates to the caller.
                response = ExecuteStandardRequest("GET", uri, true, timeOut);
                navData = GetContent("nav-dop", response);
                response.Close();
            }
            catch (WebException ex) when (ex.Status == WebExceptionStatus.ConnectionClosed)
            {
                /* Version of the firmware that does not support DoP would close the connection
                 * give the opportunity to the rest of the code to determine that the nav box data
                 * is valid anyway */
            }

            // A closed connection (null response) and a 404 returned by ExecuteStandardRequest are
            // treated the same way. The flag latches false and null is returned, now and on every
            // later call.
            if (response is null || response.StatusCode == HttpStatusCode.NotFound)
            {
                m_optionalDopIsAvailable = false;
                m_logger.PostInfo(LogCategory, "The DoP information is not available from the Navigation mezzanine. Upgrade firmware to enable it.");
                return null;
            }

            // Any other non-OK status throws, like GetNavBoxData, and does not disable future DoP
            // requests.
            if (response.StatusCode != HttpStatusCode.OK)
            {
                m_logger.PostWarning(LogCategory, "Get navigation DoP request returned status code: {0}.", response.StatusCode);
                throw new Exception(string.Format("Get navigation DoP request returned status code: {0}.", response.StatusCode));
            }

            Tracer.TraceEvent(TraceEventType.Verbose, (int)ProcessingEvents.LPR_MiscFlow, "Data: " + navData);

            // Parsed through NavDopExtension rather than a method on NavDoP itself. An IsDefault
            // result is logged and still returned.
            var data = NavDopExtension.Parse(navData, ClientProtocolVersion);
            if (data.IsDefault)
            {
                m_logger.PostWarning(LogCategory, "Could not parse navigation DoP properly.");
            }

            return data;
        }

        /// <summary> Get setup (calibration) data. </summary>
        /// <returns> Setup (calibration) data. </returns>
        public NavBoxSetupData GetNavBoxSetupData(int timeOut = DefaultTimeout)
        {
            m_logger.PostDebug(LogCategory, "QualaZo Navigation REST: Getting setup (calibration) data.");
            CheckServerVersion();

            var uri = new Uri(m_baseUri + $"{ClientProtocolVersion}/setup");
            // The whole setup block is fetched in one request with the caller's timeout, unlike
            // the per-field getters, which use the default.
            var response = ExecuteStandardRequest("GET", uri, true, timeOut);
            var setupContent = GetContent("setup", response);
            response.Close();

            if (response.StatusCode != HttpStatusCode.OK)
            {
                m_logger.PostWarning(LogCategory, "QualaZo Navigation: Get setup data request returned status code: {0}.", response.StatusCode);
                // Returns null here, not a default object, so callers must null-check before using
                // the result.
                return null;
            }

            var data = NavBoxSetupData.Parse(setupContent, ClientProtocolVersion);
            if (data.IsDefault)
            {
                m_logger.PostWarning(LogCategory, "QualaZo Navigation: Could not parse setup data properly.");
            }

            return data;
        }

        /// <summary> Get the number of RFID reprogramming attempts. </summary>
        /// <returns> Number of RFID reprogramming attempts. </returns>
        public int GetNumberOfRfidReprogrammingAttempts()
        {
            m_logger.PostDebug(LogCategory, "QualaZo Navigation REST: Getting number of TIRE TAGS reprogramming attempts");
            CheckServerVersion();

            var uri = new Uri(m_baseUri + $"{ClientProtocolVersion}/setup/rfid/reprogramming-attempts");
            var response = ExecuteStandardRequest("GET", uri);
            // Endpoint "reprogramming-attempts" is logged under the label
            // "nb-rfid-reprogramming-attempts". Counts above 255 fail the byte conversion.
            var configValue = GetContent("nb-rfid-reprogramming-attempts", response);
            response.Close();

            if (response.StatusCode != HttpStatusCode.OK)
            {
                m_logger.PostWarning(LogCategory, "QualaZo Navigation: Get number of TIRE TAGS reprogramming attempts request returned status code: {0}.", response.StatusCode);
                return 0;
            }

            return Convert.ToByte(configValue);
        }

        /// <summary> Get the number of RFID verification timeout. </summary>
        /// <returns> Number of RFID verification timeout. </returns>
        public int GetNumberOfRfidVerificationTimeout()
        {
            m_logger.PostDebug(LogCategory, "QualaZo Navigation REST: Getting number of TIRE TAGS verification timeout");
            CheckServerVersion();

            var uri = new Uri(m_baseUri + $"{ClientProtocolVersion}/setup/rfid/verification-timeout");
            var response = ExecuteStandardRequest("GET", uri);
            // Reads the RFID verification timeout as a byte, so it is limited to 0 to 255 in
            // whatever unit the box uses.
            var configValue = GetContent("nb-rfid-verification-timeout", response);
            response.Close();

            if (response.StatusCode != HttpStatusCode.OK)
            {
                m_logger.PostWarning(LogCategory, "QualaZo Navigation: Get number of TIRE TAGS verification attempts request returned status code: {0}.", response.StatusCode);
                return 0;
            }

            return Convert.ToByte(configValue);
        }

        /// <summary> Get the number of supported tags. </summary>
        /// <returns> Number of supported tags. </returns>
        public int GetNumberOfSupportedTags()
        {
            m_logger.PostDebug(LogCategory, "QualaZo Navigation REST: Getting number of supported tags");
            CheckServerVersion();

            // The same path with a value appended is written by SetExpectedNumberOfRfidTags.
            var uri = new Uri(m_baseUri + $"{ClientProtocolVersion}/setup/rfid/supported-tags");
            var response = ExecuteStandardRequest("GET", uri);
            var configValue = GetContent("nb-supported-tags", response);
            response.Close();

            if (response.StatusCode != HttpStatusCode.OK)
            {
                m_logger.PostWarning(LogCategory, "QualaZo Navigation: Get number of supported tags request returned status code: {0}.", response.StatusCode);
                return 0;
            }

            return Convert.ToByte(configValue);
        }

        /// <summary> Get the number of wheel ticks per tag. </summary>
        /// <returns> Number of wheel ticks per tag. </returns>
        public int GetNumberOfWheelTicksPerTag()
        {
            m_logger.PostDebug(LogCategory, "QualaZo Navigation REST: Getting number of wheel ticks per tag");
            CheckServerVersion();

            var uri = new Uri(m_baseUri + $"{ClientProtocolVersion}/setup/rfid/wheel-ticks");
            var response = ExecuteStandardRequest("GET", uri);
            // Wheel ticks per tag, parsed as a byte; a non-OK status yields 0.
            var configValue = GetContent("wheel-ticks-per-tag", response);
            response.Close();

            if (response.StatusCode != HttpStatusCode.OK)
            {
                m_logger.PostWarning(LogCategory, "QualaZo Navigation: Get number of wheel ticks per tag request returned status code: {0}.", response.StatusCode);
                return 0;
            }

            return Convert.ToByte(configValue);
        }

        /// <summary> Get the percentage of missed tags to trigger a critical event. </summary>
        /// <returns> Percentage of missed tags to trigger critical event. </returns>
        public int GetPercentMissedTagsCritical()
        {
            m_logger.PostDebug(LogCategory, "QualaZo Navigation REST: Getting tags missed critical percent");
            CheckServerVersion();

            var uri = new Uri(m_baseUri + $"{ClientProtocolVersion}/setup/rfid/missed-tags-critical");
            var response = ExecuteStandardRequest("GET", uri);
            // The value is a percentage but is only range-checked as a byte. "150" would be
            // returned as 150.
            var configValue = GetContent("percent-rfid-missed-tags-critical", response);
            response.Close();

            if (response.StatusCode != HttpStatusCode.OK)
            {
                m_logger.PostWarning(LogCategory, "QualaZo Navigation: Get tags missed critical percent request returned status code: {0}.", response.StatusCode);
                return 0;
            }

            return Convert.ToByte(configValue);
        }

        /// <summary> Get pulse gain. </summary>
        /// <returns> Pulse gain. </returns>
        public int GetPulseGain()
        {
            m_logger.PostDebug(LogCategory, "QualaZo Navigation REST: Getting pulse gain");
            CheckServerVersion();

            var uri = new Uri(m_baseUri + $"{ClientProtocolVersion}/setup/odometer/gain");
            var response = ExecuteStandardRequest("GET", uri);
            // Pulse gain shares the odometer setup subtree with offset, polarity and timeout.
            var configValue = GetContent("pulse-gain", response);
            response.Close();

            if (response.StatusCode != HttpStatusCode.OK)
            {
                m_logger.PostWarning(LogCategory, "QualaZo Navigation: Get pulse gain request returned status code: {0}.", response.StatusCode);
                return 0;
            }

            return Convert.ToByte(configValue);
        }

        /// <summary> Get pulse offset. </summary>
        /// <returns> Pulse offset. </returns>
        public int GetPulseOffset()
        {
            m_logger.PostDebug(LogCategory, "QualaZo Navigation REST: Getting pulse offset");
            CheckServerVersion();

            var uri = new Uri(m_baseUri + $"{ClientProtocolVersion}/setup/odometer/offset");
            var response = ExecuteStandardRequest("GET", uri);
            var configValue = GetContent("pulse-offset", response);
            response.Close();

            if (response.StatusCode != HttpStatusCode.OK)
            {
                m_logger.PostWarning(LogCategory, "QualaZo Navigation: Get pulse offset request returned status code: {0}.", response.StatusCode);
                return 0;
            }

            // The only getter parsed as Int16, so negative offsets are accepted. "-12" yields -12,
            // and values outside -32768 to 32767 throw OverflowException.
            return Convert.ToInt16(configValue);
        }

        /// <summary> Get pulse polarity. </summary>
        /// <returns> Pulse polarity. </returns>
        public bool GetPulsePolarity()
        {
            m_logger.PostDebug(LogCategory, "QualaZo Navigation REST: Getting polarity of the physical REV input");
            CheckServerVersion();

            var uri = new Uri(m_baseUri + $"{ClientProtocolVersion}/setup/odometer/reverse-polarity");
            var response = ExecuteStandardRequest("GET", uri);
            // The body is compared as text below, not converted, so its exact form matters.
            var configValue = GetContent("pulse-polarity", response);
            response.Close();

            if (response.StatusCode != HttpStatusCode.OK)
            {
                m_logger.PostWarning(LogCategory, "QualaZo Navigation: Get polarity of the physical REV input request returned status code: {0}.", response.StatusCode);
                return false;
            }

            // GetContent has already stripped surrounding quotes, so "\"0\"" arrives as "0".
            // Whitespace is not trimmed, so "0 " would not match.
            if (configValue == "0")
                return false;

            if (configValue == "1")
                return true;

            // Any body other than exactly "0" or "1", including an empty one, throws instead of
            // returning a fallback.
            throw new Exception("Invalid value for polarity: " + configValue);
        }

        /// <summary> Get REV signal timeout value. </summary>
        /// <returns> REV signal timeout value. </returns>
        public int GetPulseReverseSignalTimeout()
        {
            m_logger.PostDebug(LogCategory, "QualaZo Navigation REST: Getting pulse reverse signal detection timeout");
            CheckServerVersion();

            // Timeout for detecting the reverse (REV) pulse signal, parsed as a byte.
            var uri = new Uri(m_baseUri + $"{ClientProtocolVersion}/setup/odometer/timeout");
            var response = ExecuteStandardRequest("GET", uri);
            var configValue = GetContent("pulse-reverse-timeout", response);
            response.Close();

            if (response.StatusCode != HttpStatusCode.OK)
            {
                m_logger.PostWarning(LogCategory, "QualaZo Navigation: Get pulse reverse signal detection timeout request returned status code: {0}.", response.StatusCode);
                return 0;
            }

            return Convert.ToByte(configValue);
        }

        /// <summary> Get Nav Box software version for the server. </summary>
        /// <returns> Version or null when it fails to get it. </returns>
        public NavBoxVersion GetVersions()
        {
            m_logger.PostDebug(LogCategory, "QualaZo Navigation REST: Getting protocol version.");
            // Uses the unversioned "version" path and skips CheckServerVersion. CheckServerVersion
            // calls this method, so checking here would recurse.
            var uri = new Uri(m_baseUri + "version");
            try
            {
                var response = ExecuteStandardRequest("GET", uri);
                var content = GetContent("version", response);
                response.Close();

                if (response.StatusCode != HttpStatusCode.OK)
                {
                    m_logger.PostWarning(LogCategory, "QualaZo Navigation: Get version request returned status code: {0}.", response.StatusCode);
                    return null;
                }

                // The raw body is passed to NavBoxVersion.Parse without a protocol argument,
                // because the version endpoint sits outside the versioned path.
                return NavBoxVersion.Parse(content);
            }
            catch (Exception ex)
            {
                m_logger.PostWarning(LogCategory, "QualaZo Navigation: Can't get version '{0}': {1}", uri, ex);
                return null;
            }
        }

        /// <summary> Get temperature warning threshold. </summary>
        /// <returns> Temperature warning threshold. </returns>
        public int GetWarningTemperatureThreshold()
        {
            m_logger.PostDebug(LogCategory, "QualaZo Navigation REST: Getting temperature warning threshold");
            CheckServerVersion();

            var uri = new Uri($"{m_baseUri}{ClientProtocolVersion}/setup/monitor/temp-warning");
            var response = ExecuteStandardRequest("GET", uri);
            // Label "temperature-warning" differs from the URL segment "temp-warning"; only the
            // log uses it.
            var configValue = GetContent("temperature-warning", response);
            response.Close();

            if (response.StatusCode != HttpStatusCode.OK)
            {
                m_logger.PostWarning(LogCategory, "QualaZo Navigation: Get temperature warning threshold request returned status code: {0}.", response.StatusCode);
                return 0;
            }

            // Shares the byte range and the 0-on-failure behaviour with the critical threshold
            // getter.
            return Convert.ToByte(configValue);
        }

        /// <summary> Set diagnostic mode. </summary>
        /// <param name="diagnosticMode">   Diagnostic mode. </param>
        public void SetDiagnosticMode(DiagnosticMode diagnosticMode)
        {
            m_logger.PostDebug(LogCategory, "QualaZo Navigation REST: Setting diagnostic mode to: " + diagnosticMode);
            CheckServerVersion();

            // Only the Verbose flag matters. A mode containing Verbose sends "2", and any other
            // mode, including one with no flags, sends "1".
            var value = diagnosticMode.HasFlag(DiagnosticMode.Verbose) ? "2" : "1";

            var uri = new Uri(m_baseUri + $"{ClientProtocolVersion}/diagnostic/" + value);
            // PUT requests get up to five attempts in ExecuteStandardRequest, but only for
            // non-WebException failures.
            var response = ExecuteStandardRequest("PUT", uri);
            response.Close();

            if (response.StatusCode != HttpStatusCode.OK)
            {
                m_logger.PostWarning(LogCategory, "QualaZo Navigation: Set diagnostic request returned status code: {0}.", response.StatusCode);
            }
        }

        /// <summary> Set expected number of RFID tags. </summary>
        /// <param name="nbTags">   Number of tags. </param>
        public void SetExpectedNumberOfRfidTags(int nbTags)
        {
            m_logger.PostDebug(LogCategory, "QualaZo Navigation REST: Setting number of TIRE TAGS tags to: " + nbTags);
            CheckServerVersion();

            // Invariant formatting keeps culture-specific signs or digits out of the URL. For
            // example, 4 produces ".../setup/rfid/supported-tags/4".
            var value = nbTags.ToString(CultureInfo.InvariantCulture);

            var uri = new Uri(m_baseUri + $"{ClientProtocolVersion}/setup/rfid/supported-tags/" + value);
            var response = ExecuteStandardRequest("PUT", uri);
            response.Close();

            if (response.StatusCode != HttpStatusCode.OK)
            {
                m_logger.PostWarning(LogCategory, "QualaZo Navigation: Set number of rfid tags request returned status code: {0}.", response.StatusCode);
            }
        }

        /// <summary> Set GPS accelerometer offset. </summary>
        /// <param name="data">   GPS accelerometer distance from vehicle origin. </param>
        public void SetGpsAccelerometerOffset(OffsetData data)
        {
            m_logger.PostDebug(LogCategory, "QualaZo Navigation REST: Setting GPS accelerometer offset: {0},{1},{2}", data.X, data.Y, data.Z);
            CheckServerVersion();

            // The serialized offset is appended as a path segment exactly as returned, with no
            // escaping done here.
            var value = data.Serialize(ClientProtocolVersion);

            // Uses the same path that GetGpsAccelerometerOffset reads, with the value as an extra
            // segment.
            var uri = new Uri(m_baseUri + $"{ClientProtocolVersion}/setup/gps/lever-arm-accel/" + value);
            var response = ExecuteStandardRequest("PUT", uri);
            response.Close();

            if (response.StatusCode != HttpStatusCode.OK)
            {
                m_logger.PostWarning(LogCategory, "QualaZo Navigation: Set GPS accelerometer offset request returned status code: {0}.", response.StatusCode);
            }
        }

        /// <summary> Set GPS antenna offset. </summary>
        /// <param name="data">   GPS antenna distance from vehicle origin. </param>
        public void SetGpsAntennaOffset(OffsetData data)
        {
            m_logger.PostDebug(LogCategory, "QualaZo Navigation REST: Setting GPS antenna offset: {0},{1},{2}", data.X, data.Y, data.Z);
            CheckServerVersion();

            var value = data.Serialize(ClientProtocolVersion);

            // Antenna counterpart of the accelerometer setter, sharing its serialization and path
            // pattern.
            var uri = new Uri(m_baseUri + $"{ClientProtocolVersion}/setup/gps/lever-arm-antenna/" + value);
            var response = ExecuteStandardRequest("PUT", uri);
            response.Close();

            if (response.StatusCode != HttpStatusCode.OK)
            {
                m_logger.PostWarning(LogCategory, "QualaZo Navigation: Set GPS antenna offset request returned status code: {0}.", response.StatusCode);
            }
        }

        /// <summary>   Set input type; default option is Pulse without speed sensor connected, Can
        ///             (default), GPS only without Can/pulse </summary>
        /// <param name="inputType">    Type of the Input (CAN only now; NO_INPUT and PULSE is not available). </param>
        public void SetInputState(OdometrySignalSource inputType)
        {
            // CheckServerVersion runs below even for input types that are then rejected without a
            // request.
            m_logger.PostDebug(LogCategory, "QualaZo Navigation REST: Setting input type to: " + inputType.ToString().ToUpperInvariant());
            CheckServerVersion();

            string value;
            // Pulse is the only type that maps to a wire value, "1". Every other value only logs a
            // warning and returns without contacting the box.
            if (inputType == OdometrySignalSource.Pulse)
            {
                value = "1";
            }
            else
            {
                m_logger.PostWarning(LogCategory, "QualaZo Navigation REST: Invalid odometry input type: " + inputType.ToString().ToUpperInvariant());
                return;
            }

            // Writes to "input-default", while GetInputState reads "input-state", so a write is
            // not necessarily echoed by the next read.
            var uri = new Uri(m_baseUri + $"{ClientProtocolVersion}/setup/input-default/" + value);
            var response = ExecuteStandardRequest("PUT", uri);
            response.Close();

            if (response.StatusCode != HttpStatusCode.OK)
            {
                m_logger.PostWarning(LogCategory, "QualaZo Navigation: Set default input request returned status code: {0}.", response.StatusCode);
            }
        }

        /// <summary> Set pulse polarity. </summary>
        /// <param name="polarity"> Pulse polarity. </param>
        public void SetPulsePolarity(bool polarity)
        {
            m_logger.PostDebug(LogCategory, "QualaZo Navigation REST: Setting polarity of the physical REV input to: " + polarity);
            CheckServerVersion();

            // Uses the same "0"/"1" encoding that GetPulsePolarity accepts, so a written value
            // reads back as the same bool.
            var value = polarity ? "1" : "0";

            var uri = new Uri(m_baseUri + $"{ClientProtocolVersion}/setup/odometer/reverse-polarity/" + value);
            var response = ExecuteStandardRequest("PUT", uri);
            response.Close();

            if (response.StatusCode != HttpStatusCode.OK)
            {
                m_logger.PostWarning(LogCategory, "QualaZo Navigation: Set polarity of the physical REV input returned status code: {0}.", response.StatusCode);
            }
        }

        /// <summary> Start calibration. </summary>
        public void StartCalibration()
        {
            m_logger.PostDebug(LogCategory, "QualaZo Navigation REST: Starting calibration.");
            CheckServerVersion();

            // Starting calibration posts "1" to the setup resource, the counterpart of
            // AbortCalibration's "0".
            var uri = new Uri(m_baseUri + $"{ClientProtocolVersion}/setup/1");
            var response = ExecuteStandardRequest("POST", uri);
            response.Close();

            if (response.StatusCode != HttpStatusCode.OK)
            {
                m_logger.PostWarning(LogCategory, "QualaZo Navigation: Start calibration request returned status code: {0}.", response.StatusCode);
            }
        }

        #endregion INavBoxClient

        #region Private

        /// <summary> Returns whether the server can understand the given protocol. </summary>
        /// <param name="serverProtocol"> Server's protocol version. </param>
        /// <param name="clientProtocol"> Client's protocol version. </param>
        /// <returns> True if server can understand the given protocol, false otherwise. </returns>
        private bool CanServerUnderstandProtocol(string serverProtocol, string clientProtocol)
        {
            // The client should be fully compatible when on the same protocol version
            if (clientProtocol == ClientProtocolVersion)
                return true;

            // Simplified case where both section have the same format version. We would assume that it contains the
            // same sections.
            if (serverProtocol == clientProtocol)
                return true;

            // Reached only when clientProtocol differs both from "v1" and from serverProtocol. For
            // example, ("v2", "v3") returns false, while any call with clientProtocol "v1" returns
            // true before the server value is consulted.
            return false;
        }

        /// <summary> Validates that the server supports the required client version (fails silently). </summary>
        private void CheckServerVersion()
        {
            // The early return keeps every call after the first from making an extra version
            // request.
            if (m_serverVersionChecked)
            {
                return;
            }

            // GetVersions never throws and returns null on any failure, so this step cannot abort
            // the caller's request.
            var version = GetVersions();
            // A missing version falls back to the client's own protocol string, which treats an
            // unreachable box as speaking "v1".
            var serverProtocol = version != null ? version.Api : ClientProtocolVersion;

            // The flag is set even when the version could not be read, so a box that was offline
            // at the first call is not queried again by this instance.
            m_serverVersionChecked = true;
        }

        /// <summary> Execute a standard HTTP request. </summary>
        /// <param name="command">   Http command.</param>
        /// <param name="url">       Url.</param>
        /// <param name="logErrors"> True to log errors.</param>
        /// <param name="timeOut">   Http operation timeout.</param>
        /// <returns> Http Web response. </returns>
        private HttpWebResponse ExecuteStandardRequest(string command, Uri url, bool logErrors = true, int timeOut = DefaultTimeout)
        {
            // GET requests get one attempt; PUT and POST get five. The post-decrement test runs
            // the body five times, with maxRetries at 4, 3, 2, 1 and 0 inside the loop.
            int maxRetries = command == "GET" ? 1 : 5;

            while (maxRetries-- > 0)
            {
                try
                {
                    // A fresh request object is built on every attempt, because an HttpWebRequest
                    // cannot be sent twice.
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                    request.Method = command;
                    // No body is ever sent: values travel in the URL path, so the length is zero
                    // for every verb.
                    request.ContentLength = 0;
                    request.Timeout = timeOut;
                    request.ContentType = "text/html";
                    request.Accept = "text/html";
                    // Disabling keep-alive puts each request on its own connection rather than
                    // reusing one across calls.
                    request.KeepAlive = false;

                    // The caller owns the returned response and must close it; every caller here
                    // does so after reading the body.
                    return (HttpWebResponse)request.GetResponse();
                }
                catch (WebException webEx)
                {
                    // GetResponse throws for 4xx and 5xx statuses. A 404 is handed back as a
                    // normal response so callers can check the status, and GetNavBoxDoP relies on
                    // this to detect missing DoP support.
                    if (webEx.Response is HttpWebResponse response && response.StatusCode == HttpStatusCode.NotFound)
                    {
                        // Return Not found status
                        return response;

                    }
                    // The error body is read only for the log line and the resource check below.
                    // Without a response, as in a timeout or DNS failure, it stays empty.
                    string content = "";
                    // The using block disposes the error stream whether or not it was read.
                    using (Stream stream = webEx.Response?.GetResponseStream())
                    {
                        if (stream != null)
                        {
                            StreamReader reader = new StreamReader(stream);
                            content = reader.ReadToEnd();
                        }
                    }

                    if (logErrors)
                        m_logger.PostWarning(LogCategory, $"Failed to execute the following Web request: {command} {url} and received content '{content}'.", webEx);

                    // This exact text in the error body is mapped to OutOfResourcesException so
                    // callers can react to the box's stream exhaustion specifically.
                    if (content.Contains("Out of resources (no streams available)"))
                    {
                        throw new OutOfResourcesException(content);
                    }
                    // Every other WebException, timeouts and connection failures included, is
                    // rethrown on the first attempt. The retry loop therefore only repeats
                    // non-WebException failures.
                    throw;
                }
                catch (Exception ex)
                {
                    // The log shows the count left after this attempt. Five failing PUTs log 4, 3,
                    // 2, 1 and 0 before the final rethrow.
                    if (logErrors)
                        m_logger.PostWarning(LogCategory, "Failed to execute the following Web request: {0} {1}: {2}. {3} more retries left.", command, url, ex.Message, maxRetries);

                    // When no attempts remain, the original exception is rethrown with its stack
                    // intact. Otherwise the loop tries again at once, with no delay.
                    if (maxRetries == 0)
                    {
                        throw;
                    }
                }
            }

            // Should not be reached
            throw new Exception("No more retries to execute REST request " + url);
        }

        /// <summary> Gets the content from the response object. </summary>
        /// <param name="request">        Rest request. (can be null for verification)</param>
        /// <param name="response">       Rest response.</param>
        /// <returns> The content. </returns>
        private string GetContent(string request, HttpWebResponse response)
        {
            // Stays empty when the body is absent or unreadable, and callers then parse the empty
            // string, which the byte and Int16 conversions reject.
            var responseContent = string.Empty;
            using (var responseStream = response.GetResponseStream())
            {
                // Requires a positive Content-Length. A body sent without that header
                // (ContentLength is -1) or with chunked encoding is treated as empty.
                if (response.ContentLength > 0 && responseStream != null && responseStream.CanRead)
                {
                    var reader = new StreamReader(responseStream, Encoding.UTF8);
                    // The body is decoded as UTF-8. The Trim below strips every leading and
                    // trailing double quote, not just one pair, and leaves whitespace in place.
                    responseContent = reader.ReadToEnd();

                    // Certain responses are quoted, unquote them.
                    responseContent = responseContent.Trim('"');
                    // Bodies longer than 120 characters are logged as their first 120 characters
                    // plus "..." with a "(truncated) " marker. For example, a 200-character body
                    // logs 120 characters.
                    m_logger.PostDebug(LogCategory, "QualaZo Navigation {0}RESPONSE for '{1}' is: {2}",
                        responseContent.Length > 120  ? "(truncated) " : "",
                        request,
                        responseContent.Length > 120 ? responseContent.Substring(0, 120) + "..." : responseContent);
                }
            }
            // The returned text is the full, untruncated body; only the log line is shortened.
            return responseContent;
        }

        #endregion Private

        #region IDisposable

        /// <summary> Dispose </summary>
        public void Dispose()
        {
            // The public Dispose runs the managed-cleanup path, which closes the trace source.
            Dispose(true);
        }

        /// <summary> Dispose method that is actually called. </summary>
        /// <param name="disposing"> Whether or not we are actually disposing. </param>
        protected virtual void Dispose(bool disposing)
        {
            // The guard keeps the trace source from being closed twice across repeated Dispose
            // calls.
            if (!m_disposed)
            {
                if (disposing)
                {
                    // Tracer has a public setter, so it may have been replaced or set to null
                    // after construction.
                    if (Tracer != null)
                    {
                        Tracer.Close();
                    }
                }
            }
            // Set after the guarded block so that any later call, with either argument, skips the
            // cleanup.
            m_disposed = true;
        }

        #endregion IDisposable
    }
}
