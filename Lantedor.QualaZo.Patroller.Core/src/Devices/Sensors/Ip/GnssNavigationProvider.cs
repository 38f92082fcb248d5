using System;
using System.Collections;
using System.Text;
using System.Threading.Tasks;
using Lantedor.QualaZo.Common;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Entities.Navigation;
using Lantedor.QualaZo.Common.Infrastructure.Interfaces;
using Lantedor.QualaZo.Common.Networking;
using Lantedor.QualaZo.Configuration;
using Lantedor.QualaZo.Patroller.Core.Workflows;
using AdditionalContextImagesWorkflow = Lantedor.QualaZo.Patroller.Core.Workflows.AdditionalContextImagesWorkflow;
using Lantedor.Geolocation;
using FixQuality = Lantedor.QualaZo.Common.Entities.Navigation.FixQuality;

namespace Lantedor.QualaZo.Patroller.Core.Devices.Sensors.Ip
{
    /// <summary>
    /// GNSS device class. Receives GNSS positions and properties through a UDP stream.
    /// </summary>
    public sealed class GnssNavigationProvider : INavigationProvider, IDisposable
    {
        public NotifiableProperty<bool> IgnitionState { get; } = new NotifiableProperty<bool>();
        public NotifiableProperty<NavigationData> NavigationData { get; } = new NotifiableProperty<NavigationData>();

        /// <summary>
        /// Most recent GnssState property change, as reported by the gps antenna.
        /// </summary>
        public NotifiableProperty<NavigationState> NavigationState { get; } = new NotifiableProperty<NavigationState>();

        /// <summary>
        /// The difference between the date/time of reception and parsed position (must always be less than 1 second).
        /// </summary>
        public NotifiableProperty<TimeSpan> TimeDelta { get; } = new NotifiableProperty<TimeSpan>();

        /// <summary>
        /// m_packetBeginningMarker corresponds to the message that always begins the stream from the GNSS device, which are the first 4 bytes of the stream and are the equivalent of a hex value 0x73725058.
        /// </summary>
        private const string m_packetBeginningMarker = "srpX";

        private readonly IMessageManager Logger;
        private readonly IDateTimeProvider m_dateTimeProvider;
        private readonly AdditionalContextImagesWorkflow.EventTimingLogger m_timingLogger;
        private readonly IUdpClientListener m_udpClientListener;
        private bool m_disposed;

        private readonly GnssTimeParser m_gnssTimeParser;
        private readonly TimeSpan MinimumDeltaToWarning = TimeSpan.FromDays(1);
        private DateTime m_lastGnssTimeReceived;
        private bool m_noFixLogged;
        private bool m_receptionAlreadyFailed;
        private const double MeterPerSecondToKmPerHour = 3.6;
        public const string ModuleName = "QualaZo Navigation";

        /// <summary>
        /// Subscribes to the listener only when one is given; with a null listener the provider
        /// never receives packets, and Initialize and Dispose skip the listener.
        /// </summary>
        public GnssNavigationProvider(IUdpClientListener udpClientListener, IMessageManager logger, IDateTimeProvider dateTimeProvider, GnssTimeParser gnssTimeParser)
        {
            m_dateTimeProvider = dateTimeProvider;
            // The timing logger measures how long each packet takes to handle, from Start to End,
            // around the 20 Hz position stream.
            m_timingLogger = new AdditionalContextImagesWorkflow.EventTimingLogger("20 Hz GNSS positions", 50, 50, logger);

            Logger = logger;

            if (udpClientListener != null)
            {
                m_udpClientListener = udpClientListener;
                m_udpClientListener.UdpPacketReceived += OnUdpPositionReceivedData;
            }

            m_gnssTimeParser = gnssTimeParser;
        }

        /// <summary>
        ///     Dispose member to release the GnssDevice object.
        /// </summary>
        public void Dispose()
        {
            // Set before unsubscribing so a callback already running sees it and neither handles
            // the packet nor re-arms the receive.
            m_disposed = true;

            if (m_udpClientListener != null)
            {
                m_udpClientListener.UdpPacketReceived -= OnUdpPositionReceivedData;
            }

            m_timingLogger.Dispose();
        }

        // When it receives information when a new UDP packet is received.
        private void OnUdpPositionReceivedData(object sender, UdpPacketReceivedEventArgs resultArgs)
        {
            // A packet that arrives after Dispose is dropped and BeginReceive is not called again,
            // so listening stops.
            if (m_disposed)
            {
                return;
            }

            m_timingLogger.Start();
            // Reception time is taken before any parsing so the time delta does not include the
            // parse cost.
            DateTime dateTimeReceivedUtc = m_dateTimeProvider.GetUtcNowDateTime();
            var receivedText = string.Empty;
            try
            {
                IAsyncResult ar = resultArgs.Result;

                // EndReceive finishes the receive that BeginReceive started; the finally block
                // starts the next one, so each packet arms exactly one more receive.
                var receivedBytes = m_udpClientListener.EndReceive(ar);

                if (receivedBytes != null)
                {
                    // The ASCII string is used only for the marker check and the warning text; the
                    // fields are parsed from the raw bytes. A packet shorter than 4 bytes makes
                    // Substring throw, which lands in the catch below.
                    receivedText = Encoding.ASCII.GetString(receivedBytes);
                    // If it starts with "srpX", this is a NAV-PVT device positing packet.
                    if (receivedText.Substring(0, 4) == m_packetBeginningMarker)
                    {
                        // Returns null for a packet whose type is not 1; a short or out-of-range
                        // packet throws instead and is logged once below.
                        var position = ParseGnssPosition(receivedBytes);
                        if (position == null)
                        {
                            return;
                        }

                        // A position is published only with a nonzero fix and at least one
                        // satellite, or when the fix is TimeFixOnly, which is
                        // accepted even with no satellites.
                        if ((position.FixQuality != 0 && position.NumberOfSatellitesInView > 0) || position.FixQuality == FixQuality.TimeFixOnly)
                        {
                            m_timingLogger.Follow(position.GpsTimeUtc);
                            UpdateTimeDelta(position.GpsTimeUtc, dateTimeReceivedUtc);
                            NavigationData.Value = position;
                            // Clearing this flag re-enables the single failure warning after the
                            // next successful position.
                            m_receptionAlreadyFailed = false;
                        }
                    }
                }
            }
            catch (ObjectDisposedException)
            {
                // Ignore, it has been disposed.
            }
            catch (Exception ex)
            {
                // Logs only the first failure in a run of failures, so a stream of bad packets
                // does not flood the log at 20 Hz.
                if (!m_receptionAlreadyFailed)
                {
                    m_receptionAlreadyFailed = true;

                    Logger.PostWarning(ModuleName, "GNSS position reception failed. The warning will only be logged once. The value of the received string is '" + receivedText + "'. Exception message is " + ex.Message + ". ", ex);
                }
            }
            finally
            {
                m_timingLogger.End();
                try
                {
                    // Re-arms reception in finally, so the listener keeps going after both parse
                    // errors and ignored packets.
                    if (!m_disposed)
                        m_udpClientListener.BeginReceive();
                }
                catch (ObjectDisposedException)
                {
                }
                catch (Exception exce)
                {
                    // If re-arming fails, no more packets arrive until something calls
                    // BeginReceive again.
                    Logger.PostError(ModuleName, "Could not resume listening for GNSS positions because of exception: ", exce);
                }
            }
        }

        /// <summary>
        /// Starts the UDP provider if available.
        /// </summary>
        public void Initialize()
        {
            // Reception is held back while now ± 2 minutes spans two UTC dates, because time
            // parsing takes its date from the local clock.
            TimeSpan window = TimeSpan.FromMinutes(2);
            DateTime utcNow = m_dateTimeProvider.GetUtcNowDateTime();
            // Example: at 23:59 UTC, minTime falls on today and maxTime on tomorrow, so the dates
            // differ and startup is deferred.
            DateTime minTime = (utcNow - window).Date;
            DateTime maxTime = (utcNow + window).Date;

            // If the request comes too close to midnight UTC, it will cause some errors
            if (!minTime.Equals(maxTime))
            {
                // Calculate the time left until 2 minutes after midnight UTC if the initialize happens before midnight
                // OR if the initialize happens after midnight UTC, then calculate the time left until 2 minutes after next midnight.
                var delayUntilTwoMinutesAfterMidnight = minTime.Equals(utcNow.Date)
                    ? utcNow.AddDays(1).Date + window - utcNow
                    : utcNow.Date + window - utcNow;

                // At 23:59:00 the wait until 00:02:00 is 00:03:00. At 00:01:00, minTime falls on
                // the previous day, so the second branch gives a wait of 00:01:00.
                Logger.PostWarning(ModuleName, $"Initializing the {nameof(GnssNavigationProvider)} too close to midnight UTC may cause some errors. Will wait a delay of {delayUntilTwoMinutesAfterMidnight:hh\\:mm\\:ss}");

                // This cannot happen multiple times because HEAD does not update this frequently
                Task.Delay(delayUntilTwoMinutesAfterMidnight)
                    .ContinueWith(t => {
                        // The delayed start checks m_disposed, so it does not begin receiving
                        // after Dispose.
                        if (m_disposed)
                        {
                            return;
                        }

                        try
                        {
                            m_udpClientListener?.BeginReceive();
                        }
                        catch (ObjectDisposedException)
                        {
                        }
                        catch (Exception exce)
                        {
                            Logger.PostError(ModuleName, "Could not start listening for GNSS positions because of exception: ", exce);
                        }
                    });

                return;
            }

            m_udpClientListener?.BeginReceive();
        }

        /// <summary>
        /// Sanity ranges: coordinates within valid degrees, nonnegative speed and satellite count,
        /// and heights between -8 km and 30 km in metres.
        /// </summary>
        private bool IsPositionValid(double longitude, double latitude, double groundSpeed, double heightEllipsoid, double heightSeaLevel, int numberSatellites)
        {
            return longitude <= 180 && longitude >= -180 &&
                   latitude <= 90 && latitude >= -90 &&
                   groundSpeed >= 0 &&
                   heightEllipsoid <= 30000 && heightEllipsoid >= -8000 &&
                   heightSeaLevel <= 30000 && heightSeaLevel >= -8000 &&
                   numberSatellites >= 0;
        }

        /// <summary>
        ///    NavPVT received data payload sequence, as described in sec c9.13 Message NAV-PVT of the u-blox F9 reference manual.
        ///
        /// Little endian, unless otherwise specified. In the manual, the values are sequenced from lower to higher (top to bottom),
        /// while in the transmissions received, the values are sent from higher to lower (bottom up).
        ///
        /// DESCRIPTION of values received (from bottom to top):
        /// Transmission number   DESCRIPTION                   (VALUE TYPE)
        /// 
        /// 62 bytes              NAV-PVT payload
        ///  |||                  
        /// 0 1 2                 header (B5 62 01)                                                                   (HEXA)
        /// 3 4                   class ID(01), message ID(7)                                                         (HEXA)
        /// 5 6                   length (92), always (5C 00)                                                         (HEXA)
        ///*
        /// 7 8 9 10              ITow                          (Gnss time of week of the navigation epoch [ms])      (unsigned integer)
        /// 11 12 13 14           year                          (Year (UTC) [y])                                      (unsigned integer)
        /// 15                    month                         (Month, range 1..12 (UTC) [months], so 0-11%12+1)     (unsigned integer)
        /// 16                    day                           (Day of month, range 1..31 (UTC) [days])              (unsigned integer)
        /// 17                    hour                          (Hour of day, range 0..23 (UTC) [hours])              (unsigned integer)
        /// 18                    min                           (Minute of hour, range 0..59 (UTC) [min])             (unsigned integer)
        /// 19                    sec                           (Seconds of minute, range 0..60 (UTC) [s])            (unsigned integer)
        /// 20                    validity                      (Validity flags)                                      (X1)
        /// 21 22 23 24           time accuracy estimate        (Time accuracy estimate (UTC) [ns])                   (unsigned integer)
        /// 25 26 27 28           nanosecond                    (Fraction of second, range -1e9 .. 1e9 (UTC) [ns])   (signed integer)
        /// 29                    fixtype                       (GNSSfix Type, range 0..5)                            (enumeration)
        /// 30                    valid flags                   (Fix status flags)                                    (X1)
        /// 31                    additional flags              (Additional flags)                                    (X1)
        /// 32                    number of satellites in view  (Number of satellites used in Nav Solution)          (unsigned integer)
        /// 33 34 35 36           longitude                     (Longitude [deg / 1e-7])                              (signed integer)
        /// 37 38 39 40           latitude                      (Latitude [deg / 1e-7])                               (signed integer)
        /// 41 42 43 44           height ellipsoid              (Height above ellipsoid [mm])                         (signed integer)
        /// 45 46 47 48           height sea level              (Height above mean sea level [mm])                    (signed integer)
        /// 49 50 51 52           horizontal accuracy           (Horizontal accuracy estimate [mm])                   (unsigned integer)
        /// 53 54 55 56           vertical accuracy             (Vertical accuracy estimate [mm])                     (unsigned integer)
        /// 57 58 59 60           NED north velocity            (NED north velocity [mm / s])                         (signed integer)
        /// 61 62 63 64           NED east velocity             (NED east velocity [mm / s])                          (signed integer)
        /// 65 66 67 68           NED down velocity             (NED down velocity [mm / s])                          (signed integer)
        /// 69 70 71 72           ground speed                  (Ground speed (2-D) [mm / s])                         (signed integer)
        /// 73 74 75 76           heading of motion             (Heading of motion (2D) [deg / 1e-5])                 (signed integer)
        /// 77 78 79 80           speed accuracy estimate       (Speed accuracy estimate [mm / s])                    (unsigned integer)
        /// 81 82 83 84           heading accuracy estimate     (Heading accuracy estimate (both motion and vehicle)
        ///                       [deg / 1e-5])                 (unsigned integer)
        /// 85 86                 position DOP                  (Position DOP [0.01])                                 (unsigned integer)
        /// 87 88                 additional flags              (Additional flags)                                    (X1)
        /// 89 90                 Res                           (Reserved)                                            (X2)
        /// 91 92 93 94           vehicle heading               (Heading of vehicle (2-D) [deg / 1e-5])               (signed integer)
        /// 95 96 97 98           motion heading offset         (Motion heading offset (2-D) [deg / 1e-5])            (signed integer)
        /// 99 100 101 102        motion heading offset         (Motion heading offset (2-D) [deg / 1e-5])            (unsigned integer)
        /// 103 104 105           Res                           (Reserved)                                            (X1)3      
        /// 106 107 108           Res                           (Reserved)                                            (X1)3      
        /// 109 110               CK_A and                      (8-Bit Fletcher Algorithm, which is used in the       (Hexa)
        /// 111                   CK_B                          UBX protocol.
        ///*
        /// NOTES
        /// LSB after layout change:
        /// The value (DDDMM.MMMM) is converted to decimal degrees according to the following formula:
        /// Decimal degrees = sign * (DDD + (MM.MMMM / 60.0))
        /// </summary>
        private NavigationData ParseGnssPosition(byte[] receivedBytes)
        {
            // Packets shorter than 62 bytes throw, and the catch in the receive handler logs them.
            const int PacketLength = 62;

            if (receivedBytes.Length < PacketLength)
            {
                throw new IndexOutOfRangeException($"The '{nameof(receivedBytes)}' byte array from the GNSS stream is too short and will not be parsed. Array length: {receivedBytes.Length} bytes.");
            }

            // Reads bytes 4 and 5 as a little-endian Int16; only the value 1 is parsed.
            var messageType = BitConverter.ToInt16(receivedBytes, 4);
            if (messageType != 1)  // We are only interested in NAV-PVT packets, which should be stored in Class 1 with ID 7.
            {
                return null;
            }

            // timeData length is bytesPerTimeValue * 10 / 8; for example, 50 gives 62 bytes.
            // Fields are read from it up to offset 61, so a smaller length throws when they are
            // read.
            var bytesPerTimeValue = receivedBytes[7];
            var packetVersion = receivedBytes[9];
            var sequenceNumber = BitConverter.ToInt16(receivedBytes, 10);
            var timeData = new byte[bytesPerTimeValue * 10 / 8]; // 10 Time values bit rate: U4 => 4 bytes
            // Copies from offset 12, so every offset below is relative to byte 12 of the packet.
            Array.Copy(receivedBytes, 12, timeData, 0, bytesPerTimeValue * 10 / 8);

            // Add day month year hours minutes seconds to date time
            var time = m_gnssTimeParser.ParseGnssDateTime(timeData);

            // Coordinates are sent in 1e-7 degrees; for example, 455000000 becomes 45.5.
            var longitude = BitConverter.ToInt32(timeData, 11) / 10000000.0;
            var latitude = BitConverter.ToInt32(timeData, 15) / 10000000.0;
            // Heights are in millimetres, speed in mm/s and headings in 1e-5 degrees; all are
            // converted here to metres, m/s and degrees.
            var altitude = BitConverter.ToInt32(timeData, 19) / 1000.0;
            var heightSeaLevel = BitConverter.ToInt32(timeData, 23) / 1000.0;
            var groundSpeed = BitConverter.ToInt32(timeData, 27) / 1000.0;
            var heading = BitConverter.ToInt32(timeData, 31) / 100000.0;
            var headingAccuracy = BitConverter.ToInt32(timeData, 35) / 100000.0;
            // The odometer is unsigned and is passed through unchanged to the long Distance, so it
            // never goes negative.
            var distance = BitConverter.ToUInt32(timeData, 39);
            var byteState = timeData[43];
            var gpsFix = timeData[44];
            var numberSatellites = timeData[45];
            var navState = BitConverter.ToUInt16(timeData, 46);
            var hnrDop = new byte[14];
            Array.Copy(timeData, 48, hnrDop, 0, 14);

            // BitArray index 0 is the least significant bit of the state byte.
            var state = new BitArray(new [] { byteState });

            var direction = state[0];
            var ignitionStatus = state[1]; // This flag is false if ignition is off, true if ignition is on. It is the ignition state.
            var mobilityState = state[2];

            // An out-of-range position throws rather than returning null, so it is logged as a
            // reception failure.
            if (!IsPositionValid(longitude, latitude, groundSpeed, altitude, heightSeaLevel, numberSatellites))
            {
                throw new ArgumentException($"Could not correctly parse a valid GNSS position. longitude: {longitude}, latitude: {latitude}, groundSpeed: {groundSpeed}, heightEllipsoid: {altitude}, heightSeaLevel:{heightSeaLevel} and numberSatellites: {numberSatellites}.");
            }

            var receivedPosition = new NavigationData
            {
                GpsTimeUtc = time,
                FixQuality = (FixQuality)gpsFix,
                Distance = distance,
                Heading = new Heading(heading),
                Speed = groundSpeed * MeterPerSecondToKmPerHour,
                Coordinates = new Geometry.Coordinate(latitude, longitude),
                Altitude = altitude,
                NumberOfSatellitesInView = numberSatellites,
                State = (NavigationState)navState,
                Direction = direction ? Direction.Reverse : Direction.Forward, // The direction flag indicates whether the vehicle is moving forward or backward. A 1 bit for this flag indicates a direction of reverse.
                MobilityState = mobilityState, // The mobility state flag gives additional information about the general state of mobility. A value of 1 indicates that the vehicle may have motion that does not result in forward/reverse motion (e.g. circling, sliding), while a 0 indicates no other motion.
                DoP = NavDopExtension.ParseV1HnrDop(hnrDop)
            };

            // The detailed per-packet log runs at the packet rate, so it is enabled only in
            // DetailedLogs mode.
            if (SettingsManager.SettingsNavigationDiagnosticLogs == NavLogMode.DetailedLogs)
            {
                Logger.PostDebug(ModuleName, "Last GNSS position updated: " +
                    $"Sequence number: {sequenceNumber}, " +
                    $"Time: {receivedPosition.GpsTimeUtc:MM/dd/yyyy HH:mm:ss.fff}, " +
                    $"Position: ({receivedPosition.Coordinates.Latitude}, {receivedPosition.Coordinates.Longitude}), " +
                    $"Speed: {receivedPosition.Speed}, " +
                    $"Heading: {receivedPosition.Heading}, " +
                    $"GpsFix: {receivedPosition.FixQuality}, " +
                    $"NbSatellites: {receivedPosition.NumberOfSatellitesInView}, " +
                    $"Odometer: {distance}, " +
                    $"SanitizedOdometer: {receivedPosition.Distance}, " +
                    $"NavState: {receivedPosition.State}, " +
                    $"Direction: {receivedPosition.Direction}, " +
                    $"IgnitionState: {ignitionStatus}, " +
                    $"Dop: {receivedPosition.DoP}");
            }

            // Warns once per no-fix period; any packet with a fix resets the flag so the next
            // outage is reported again.
            if (gpsFix == 0) // GPS Fix No Fix
            {
                if (!m_noFixLogged)
                {
                    Logger.PostWarning(ModuleName, "Last position received had no GNSS fix. Please verify that your antenna is correctly installed. This will be logged only once until the problem is resolved.");
                    m_noFixLogged = true;
                }
            }
            else
            {
                m_noFixLogged = false;
            }

            // Ignition and navigation state are published even for packets that the caller later
            // rejects for having no fix or no satellites.
            IgnitionState.Value = ignitionStatus;
            NavigationState.Value = (NavigationState)navState;

            return receivedPosition;
        }

        private void UpdateTimeDelta(DateTime gnssTimeUtc, DateTime timeReceivedUtc)
        {
            // A timestamp older than the last accepted one is dropped, so TimeDelta only moves
            // forward with GNSS time.
            if (m_lastGnssTimeReceived > gnssTimeUtc)
            {
                Logger.PostWarning(ModuleName, "New GNSS timestamp is older than the last received before that and will not be used.");
                return;
            }

            m_lastGnssTimeReceived = gnssTimeUtc;
            // Positive when the local clock is ahead of GNSS time.
            TimeDelta.Value = timeReceivedUtc - gnssTimeUtc;
            // Inform if the time delta is more than 24h (either QualaZo or GNSS device is grossly off.)
            if (Math.Abs(TimeDelta.Value.TotalSeconds) > Math.Abs(MinimumDeltaToWarning.TotalSeconds))
            {
                Logger.PostWarning(ModuleName, $"New GNSS timestamp is offset in time by more than a day. Synchronize your Windows clock. Delta:{TimeDelta.Value:d\\d\\ hh\\:mm\\:ss}");
            }
        }
    }
}
