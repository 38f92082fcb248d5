/*
 * Collects positioning fixes in memory and, once finished, writes them all as one KML document
 * with four folders built from the same point list. CreateKmlOutput opens the output file, writes
 * the header and the shared point styles, and resets the collected state. AppendKmlOutput is then
 * called once per fix; it records the fix and updates the first and last times. FinalizeKmlOutput
 * writes the positions, gaps, speed vectors and fix-type tracks in that order and closes the file.
 * Every description reuses one details-table writer, and the nested helpers do unit, geodesic,
 * colour and degree-minute-second conversions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using log4net;
using System.Text;
using System.Globalization;
using System.Runtime.InteropServices; // for color conversion

namespace RecordingAnalyzer.Core
{
    /// <summary>
    /// Holds one open writer and one point list at a time. Calls must run as CreateKmlOutput, then
    /// any number of AppendKmlOutput, then FinalizeKmlOutput, because the folder writers read the
    /// stream, the first ITOW and the point list that the earlier calls set.
    /// </summary>
    public class KmlGeneratorWithGaps
    {
        private static readonly ILog LOGGER = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Maps each fix type to a display name and a colour given as alpha, red, green, blue.
        /// Every GnssFixType value has an entry, so lookups by a point's fix type never miss. For
        /// example, the 3D entry renders as FF33CC33 in KML line styles and as 33CC33 in HTML text.
        /// </summary>
        private static readonly Dictionary<GnssFixType, FixTypeEntry> _gnssfixTypeDict = new Dictionary<GnssFixType, FixTypeEntry>()
        {
            { GnssFixType.FIX_TYPE_NO_FIX, new FixTypeEntry("No-Fix", 255, 255, 0, 0) },
            { GnssFixType.FIX_TYPE_DR_ONLY, new FixTypeEntry("DR-Only", 255, 255, 0, 255) },
            { GnssFixType.FIX_TYPE_2D, new FixTypeEntry("2D", 255, 0, 255, 255) },
            { GnssFixType.FIX_TYPE_3D, new FixTypeEntry("3D", 255, 51, 204, 51) },
            { GnssFixType.FIX_TYPE_GNSS_DR, new FixTypeEntry("GNSS+DR", 255, 255, 165, 0) },
            { GnssFixType.FIX_TYPE_TIME_ONLY, new FixTypeEntry("Time-Only", 255, 32, 32, 32) },
            { GnssFixType.FIX_TYPE_RTK_FLOAT, new FixTypeEntry("RTK-Float", 255, 255, 255, 0) },
            { GnssFixType.FIX_TYPE_RTK_FIXED, new FixTypeEntry("RTK-Fixed", 255, 102, 204, 255) }
        };

        /// <summary>
        /// T and Z are copied literally, so the DateTime's own clock value is written with a
        /// trailing Z; no time-zone conversion happens here.
        /// </summary>
        private const string _dateNameFormat = "yyyy-MM-ddTHH:mm:ssZ";
        private StreamWriter _outStream = null;
        /// <summary>
        /// True until the first point is appended after CreateKmlOutput; that point sets _firstITOW
        /// and _firstDateTime.
        /// </summary>
        private bool _firstTime;
        private DateTime _firstDateTime;
        private DateTime _lastDateTime;
        /// <summary>
        /// Base for every relative "[seconds]" label. Labels show (ITOW - _firstITOW) × 0.001 with
        /// three decimals, so a point 500 after the first reads 0.500.
        /// </summary>
        private UInt32 _firstITOW;
        /// <summary>
        /// Width of one speed band: 10 km/h is 10 × 10000 / 36 ≈ 2777.78 mm/s, which
        /// Convert.ToInt32 rounds to 2778 mm/s. Speed-vector grouping and colouring both snap
        /// speeds down to multiples of this value.
        /// </summary>
        private readonly int _deltaMmPerSec = Convert.ToInt32(UnitsUtils.KmPerHrToMmPerSec(10.0));
        /// <summary>
        /// Filled by AppendKmlOutput in arrival order. Each point's Index is its position in this
        /// list, and all four folders iterate it in this order.
        /// </summary>
        private readonly List<LLApoint> _listPoints = new List<LLApoint>();

        public string IconUrl { get; set; } = "http://maps.google.com/mapfiles/kml/pal2/icon18.png";
        public double LookAtRangeMeters { get; set; } = 250; // camera position distance from target

        /// <summary>
        /// Largest ITOW step, in ITOW units, that does not count as a gap. Zero leaves the gap
        /// folder out entirely.
        /// </summary>
        public UInt32 MaxItowGap { get; set; }

        public KmlGeneratorWithGaps()
        {
        }

        /// <summary>
        /// Starts a new document. It closes any writer still held, clears the collected points and
        /// re-arms the first-point capture. It then writes the XML header, the document name and
        /// the point styles that position placemarks reference through #point_style1. The kml and
        /// Document elements stay open until FinalizeKmlOutput.
        /// </summary>
        public void CreateKmlOutput(string path, string id)
        {
            if (_outStream != null)
            {
                _outStream.Close();
                _outStream = null;
            }

            // Without this reset, a reused instance would keep the previous recording's first
            // ITOW, first date and points.
            _firstTime = true;
            _listPoints.Clear();
            _outStream = new StreamWriter(path);
            _outStream.WriteLine("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
            _outStream.WriteLine("  <kml xmlns=\"http://earth.google.com/kml/2.0\">");
            _outStream.WriteLine("    <Document>");
            _outStream.WriteLine("      <name>" + id + "</name>");
            _outStream.WriteLine("      <open>1</open>");

            // The style map shows a small unlabelled icon (scale 0.2, label scale 0) normally and
            // a larger icon (scale 0.5) when highlighted. Both balloons show only the placemark
            // description.
            _outStream.WriteLine("      <StyleMap id=\"point_style1\">");
            _outStream.WriteLine("        <Pair><key>normal</key><styleUrl>#point_style_normal1</styleUrl></Pair>");
            _outStream.WriteLine("        <Pair><key>highlight</key><styleUrl>#point_style_highlight1</styleUrl></Pair>");
            _outStream.WriteLine("      </StyleMap>");

            _outStream.WriteLine("      <Style id=\"point_style_normal1\">");
            _outStream.WriteLine("        <IconStyle><scale>0.2</scale><Icon><href>" + IconUrl + "</href></Icon></IconStyle>");
            _outStream.WriteLine("        <ListStyle></ListStyle>");
            _outStream.WriteLine("        <LabelStyle><scale>0</scale></LabelStyle>");
            _outStream.WriteLine("        <ListStyle></ListStyle>");
            _outStream.WriteLine("        <BalloonStyle>");
            _outStream.WriteLine("          <text><![CDATA[");
            _outStream.WriteLine("            $[description]");
            _outStream.WriteLine("          ]]></text>");
            _outStream.WriteLine("        </BalloonStyle>");
            _outStream.WriteLine("      </Style>");

            _outStream.WriteLine("      <Style id=\"point_style_highlight1\">");
            _outStream.WriteLine("        <IconStyle><scale>.5</scale><Icon><href>" + IconUrl + "</href></Icon></IconStyle>");
            _outStream.WriteLine("        <ListStyle></ListStyle>");
            _outStream.WriteLine("        <BalloonStyle>");
            _outStream.WriteLine("          <text><![CDATA[");
            _outStream.WriteLine("            $[description]");
            _outStream.WriteLine("          ]]></text>");
            _outStream.WriteLine("        </BalloonStyle>");
            _outStream.WriteLine("      </Style>");
        }

        /// <summary>
        /// Records one fix as an LLApoint; nothing reaches the file until FinalizeKmlOutput. The
        /// first call after CreateKmlOutput also stores the reference ITOW and date. Every call
        /// moves the end date, so folder time spans run from the first to the last appended point,
        /// not from the earliest to the latest date.
        /// </summary>
        public void AppendKmlOutput(double elapsedTime, Int32 nano, double lon, double lat, double alt, Nullable<double> height, DateTime dateTime, byte fixType, UInt32 itow, int gSpeedMmPerSec, Nullable<double> vehicleHeading, double motionHeading, byte gpsFlags, Nullable<byte> numSV, Nullable<UInt16> pDOP)
        {
            if (_firstTime)
            {
                _firstITOW = itow;
                _firstDateTime = dateTime;
                _firstTime = false;
            }

            _lastDateTime = dateTime;

            // The current count becomes the new point's Index, giving 0, 1, 2 and so on in append
            // order.
            _listPoints.Add(new LLApoint(_listPoints.Count, dateTime, nano, lon, lat, alt, height, elapsedTime, fixType, itow, gSpeedMmPerSec, vehicleHeading, motionHeading, gpsFlags, numSV, pDOP));
        }

        /// <summary>
        /// Needs at least one appended point: the gap writer calls First on the list, and the track
        /// writer dereferences its first segment point. The call order here sets the order of the
        /// folders in the file.
        /// </summary>
        public void FinalizeKmlOutput()
        {
            WritePositionsFolder();

            WriteGapFolder();

            WriteSpeedVectorsFolder();

            WriteTrackFolder();

            _outStream.WriteLine("  </Document>");
            _outStream.WriteLine("</kml>");

            _outStream.Close();
        }

        /// <summary>
        /// Writes one visible folder whose time span covers the whole recording, with one point
        /// placemark per fix. Each placemark itself starts hidden (visibility 0).
        /// </summary>
        private void WritePositionsFolder()
        {
            _outStream.WriteLine("      <Folder>");
            _outStream.WriteLine("        <name>Positions</name>");
            _outStream.WriteLine("        <open>0</open>");
            _outStream.WriteLine("        <visibility>1</visibility>");
            _outStream.WriteLine("        <TimeSpan>");
            _outStream.WriteLine("          <begin>" + _firstDateTime.ToString(_dateNameFormat) + "</begin>");
            _outStream.WriteLine("          <end>" + _lastDateTime.ToString(_dateNameFormat) + "</end>");
            _outStream.WriteLine("        </TimeSpan>");

            foreach (LLApoint llaPoint in _listPoints)
            {
                WritePositionPlacemark(llaPoint);
            }

            _outStream.WriteLine("      </Folder>");
        }

        /// <summary>
        /// Names the placemark with its relative time and fix type, for example "[12.345] 3D", and
        /// places it at the fix's longitude, latitude and altitude. The description heading uses
        /// the fix-type colour in RRGGBB order, which HTML font colours expect.
        /// </summary>
        private void WritePositionPlacemark(LLApoint lla)
        {
            string ts = ((lla.ITOW - _firstITOW) * 0.001).ToString("0.000");
            FixTypeEntry entry = _gnssfixTypeDict[lla.GnssFixType];

            _outStream.WriteLine("<Placemark>");
            _outStream.WriteLine("  <name>[" + ts + "] " + entry.Name + "</name>");
            _outStream.WriteLine("  <styleUrl>#point_style1</styleUrl>");
            _outStream.WriteLine("  <visibility>0</visibility>");
            _outStream.WriteLine("  <Point>");
            _outStream.WriteLine("    <coordinates>" + lla.Longitude.ToString(CultureInfo.InvariantCulture) + "," + lla.Latitude.ToString(CultureInfo.InvariantCulture) + "," + lla.Altitude.ToString(CultureInfo.InvariantCulture) + "</coordinates>");
            _outStream.WriteLine("  </Point>");
            _outStream.WriteLine("  <TimeStamp>");
            _outStream.WriteLine("    <when>" + lla.Timestamp.ToString(_dateNameFormat) + "</when>");
            _outStream.WriteLine("  </TimeStamp>");
            // The camera looks at the fix from LookAtRangeMeters away, turned to the motion
            // heading so it faces the direction of travel.
            _outStream.WriteLine("  <LookAt>");
            _outStream.WriteLine("    <longitude>" + lla.Longitude.ToString(CultureInfo.InvariantCulture) + "</longitude>");
            _outStream.WriteLine("    <latitude>" + lla.Latitude.ToString(CultureInfo.InvariantCulture) + "</latitude>");
            _outStream.WriteLine("    <heading>" + lla.MotionHeading.ToString(CultureInfo.InvariantCulture) + "</heading>");
            _outStream.WriteLine("    <altitude>" + lla.Altitude.ToString(CultureInfo.InvariantCulture) + "</altitude>");
            _outStream.WriteLine("    <range>" + LookAtRangeMeters + "</range>"); // camera position distance from target
            _outStream.WriteLine("  </LookAt>");
            _outStream.WriteLine("  <Snippet></Snippet>");
            _outStream.WriteLine("  <description>");
            _outStream.WriteLine("    <![CDATA[");
            _outStream.WriteLine("      <h1>Position <font color=\"#" + entry.RgbColor + "\">" + entry.Name + "</font></h1>");
            WritePositionDetailsTable(lla);
            _outStream.WriteLine("    ]]>");
            _outStream.WriteLine("  </description>");
            _outStream.WriteLine("</Placemark>");
        }

        /// <summary>
        /// Writes the HTML table that every placemark description shares; callers must already be
        /// inside a CDATA block. The height, vehicle heading, satellite count and DOP rows appear
        /// only when those nullable values are present.
        /// </summary>
        private void WritePositionDetailsTable(LLApoint lla)
        {
            // Nanoseconds is a signed offset, and the sign is always shown; for example, -250000
            // prints as -0.000250000.
            double nanosec = lla.Nanoseconds * 1.0E-9;
            string nanosecStr = nanosec.ToString("+0.000000000;-0.000000000");
            FixTypeEntry entry = _gnssfixTypeDict[lla.GnssFixType];

            _outStream.WriteLine("      <table border=\"0\" padding=\"3\">");
            _outStream.WriteLine("        <tr><td>Index</td><td>" + lla.Index + "</td></tr>");
            _outStream.WriteLine("        <tr><td>Timestamp</td><td>" + ((lla.ITOW - _firstITOW) * 0.001).ToString("0.000") + " sec</td></tr>");
            _outStream.WriteLine("        <tr valign=\"top\"><td>Date</td><td>" + lla.Timestamp.ToString("yyyy-MM-dd HH:mm:ss") + " " + nanosecStr + "</td></tr>");
            _outStream.WriteLine("        <tr><td>iTOW</td><td>" + lla.ITOW + "</td></tr>");
            _outStream.WriteLine("        <tr><td>Fix&nbsp;Type</td><td>" + entry.Name + "</td></tr>");
            _outStream.WriteLine("        <tr><td>Longitude</td><td>" + lla.Longitude + "°</td></tr>");
            // DMSAngle.ToString accepts only "WE" and "NS"; any other format throws
            // NotImplementedException.
            _outStream.WriteLine("        <tr><td></td><td>" + DMSAngle.FromDouble(lla.Longitude).ToString("WE") + "</td></tr>");
            _outStream.WriteLine("        <tr><td>Latitude</td><td>" + lla.Latitude + "°</td></tr>");
            _outStream.WriteLine("        <tr><td></td><td>" + DMSAngle.FromDouble(lla.Latitude).ToString("NS") + "</td></tr>");
            if (lla.Height != null)
                _outStream.WriteLine("        <tr><td>Height</td><td>" + lla.Height + " m</td></tr>");
            // The Height MSL row prints Altitude, the same value used in the placemark
            // coordinates.
            _outStream.WriteLine("        <tr><td>Height MSL</td><td>" + lla.Altitude + " m</td></tr>");
            // 1 mm/s is 0.0036 km/h, so 2778 mm/s shows as 10.0 km/h.
            _outStream.WriteLine("        <tr><td>Ground&nbsp;Speed</td><td>" + UnitsUtils.MmPerSecToKmPerHr(lla.GroundSpeedMmPerSec).ToString("N1") + " km/h</td></tr>");
            if (lla.VehicleHeading != null)
                _outStream.WriteLine("        <tr><td>Vehicle&nbsp;Heading</td><td>" + (lla.VehicleHeading != null ? ((double)lla.VehicleHeading).ToString("N1") : null) + "°</td></tr>");
            _outStream.WriteLine("        <tr><td>Motion&nbsp;Heading</td><td>" + lla.MotionHeading.ToString("N1") + "°</td></tr>");
            if (lla.NumberOfSatellites != null)
                _outStream.WriteLine("        <tr><td>SV&nbsp;Used</td><td>" + lla.NumberOfSatellites + "</td></tr>");
            if (lla.PositionDOP != null)
                _outStream.WriteLine("        <tr><td>Position&nbsp;DOP</td><td>" + ((double)lla.PositionDOP * 0.01) + "</td></tr>");
            _outStream.WriteLine("      </table>");
        }

        /// <summary>
        /// Emits one line placemark for each jump in ITOW between consecutive points that exceeds
        /// MaxItowGap. The "previous" values start at the first point, so the first iteration
        /// compares that point with itself, gets a difference of zero and writes nothing.
        /// </summary>
        private void WriteGapFolder()
        {
            if (MaxItowGap == 0)
            {
                return;
            }

            _outStream.WriteLine("      <Folder>");
            _outStream.WriteLine("        <name>Position Gaps</name>");
            _outStream.WriteLine("        <open>0</open>");
            _outStream.WriteLine("        <visibility>0</visibility>");
            _outStream.WriteLine("        <TimeSpan>");
            _outStream.WriteLine("          <begin>" + _firstDateTime.ToString(_dateNameFormat) + "</begin>");
            _outStream.WriteLine("          <end>" + _lastDateTime.ToString(_dateNameFormat) + "</end>");
            _outStream.WriteLine("        </TimeSpan>");

            UInt32 prevItow = _firstITOW;
            LLApoint prevLlaPoint = _listPoints.First();

            foreach (LLApoint llaPoint in _listPoints)
            {
                // Three conditions must hold. The later point must have bit 0 of its flags set
                // (FixOK). ITOW must not have gone backwards, which also keeps the unsigned
                // subtraction from wrapping. The step must exceed MaxItowGap. With MaxItowGap
                // 1500, ITOWs 1000 then 3000 differ by 2000 and produce a gap labelled 2.000.
                if (llaPoint.FixOK && llaPoint.ITOW >= prevItow && (llaPoint.ITOW - prevItow) > MaxItowGap)
                {
                    WriteGapPlacemark(prevLlaPoint, llaPoint);
                }

                // Advances on every point, including points without FixOK, so a gap is always
                // measured from the immediately preceding point.
                prevItow = llaPoint.ITOW;
                prevLlaPoint = llaPoint;
            }

            _outStream.WriteLine("      </Folder>");
        }

        /// <summary>
        /// Draws a straight tessellated line from the last point before the gap to the first point
        /// after it. The placemark is named with the start time and the gap length in seconds, and
        /// both ends get full details tables.
        /// </summary>
        private void WriteGapPlacemark(LLApoint fromLLA, LLApoint toLLA)
        {
            string ts = ((fromLLA.ITOW - _firstITOW) * 0.001).ToString("0.000");
            string dt = ((toLLA.ITOW - fromLLA.ITOW) * 0.001).ToString("0.000");

            _outStream.WriteLine("<Placemark>");
            _outStream.WriteLine("  <name>[" + ts + "] " + dt + "</name>");
            _outStream.WriteLine("  <visibility>0</visibility>");
            _outStream.WriteLine("  <Style>");
            // KML colours are ordered aabbggrr, so 7fffffff is white at about half opacity, drawn
            // wider than the track lines.
            _outStream.WriteLine("    <LineStyle><color>#7fffffff</color><width>5</width></LineStyle>");
            _outStream.WriteLine("    <BalloonStyle>");
            _outStream.WriteLine("      <text><![CDATA[");
            _outStream.WriteLine("        $[description]");
            _outStream.WriteLine("      ]]></text>");
            _outStream.WriteLine("    </BalloonStyle>");
            _outStream.WriteLine("  </Style>");
            _outStream.WriteLine("  <LookAt>");
            _outStream.WriteLine("    <longitude>" + fromLLA.Longitude.ToString(CultureInfo.InvariantCulture) + "</longitude>");
            _outStream.WriteLine("    <latitude>" + fromLLA.Latitude.ToString(CultureInfo.InvariantCulture) + "</latitude>");
            _outStream.WriteLine("    <heading>" + fromLLA.MotionHeading.ToString(CultureInfo.InvariantCulture) + "</heading>");
            _outStream.WriteLine("    <altitude>" + fromLLA.Altitude.ToString(CultureInfo.InvariantCulture) + "</altitude>");
            _outStream.WriteLine("    <range>" + LookAtRangeMeters + "</range>"); // camera position distance from target
            _outStream.WriteLine("  </LookAt>");
            _outStream.WriteLine("  <TimeStamp>");
            _outStream.WriteLine("    <when>" + fromLLA.Timestamp.ToString(_dateNameFormat) + "</when>");
            _outStream.WriteLine("  </TimeStamp>");
            _outStream.WriteLine("  <Snippet></Snippet>");

            // The gap heading takes its colour from the fix type of the point before the gap.
            FixTypeEntry entry = _gnssfixTypeDict[fromLLA.GnssFixType];
            _outStream.WriteLine("  <description>");
            _outStream.WriteLine("    <![CDATA[");
            _outStream.WriteLine("      <h1>Gap <font color=\"#" + entry.RgbColor + "\">" + dt + " sec</font></h1>");
            _outStream.WriteLine("      <h3>Begin</h3>");
            WritePositionDetailsTable(fromLLA);
            _outStream.WriteLine("      <h3>End</h3>");
            WritePositionDetailsTable(toLLA);
            _outStream.WriteLine("    ]]>");
            _outStream.WriteLine("  </description>");
            _outStream.WriteLine("  <LineString>");
            _outStream.WriteLine("     <tessellate>1</tessellate>");
            _outStream.Write("     <coordinates>" + fromLLA.Longitude.ToString(CultureInfo.InvariantCulture) + "," + fromLLA.Latitude.ToString(CultureInfo.InvariantCulture) + "," + fromLLA.Altitude.ToString(CultureInfo.InvariantCulture));
            _outStream.WriteLine(" " + toLLA.Longitude.ToString(CultureInfo.InvariantCulture) + "," + toLLA.Latitude.ToString(CultureInfo.InvariantCulture) + "," + toLLA.Altitude.ToString(CultureInfo.InvariantCulture) + "</coordinates>");
            _outStream.WriteLine("  </LineString>");
            _outStream.WriteLine("</Placemark>");
        }

        /// <summary>
        /// Splits the point list into runs of equal fix type and writes each run as a coloured
        /// line. When the type changes, the new point is added to the current run before that run
        /// is written, and it then starts the next run. Adjacent segments therefore share that
        /// point and the drawn track has no breaks, while the table's end point is still the last
        /// point of the old type. For types 3D, 3D, 2D, the 3D line covers points 0 to 2, its table
        /// ends at point 1, and the next run begins at point 2.
        /// </summary>
        private void WriteTrackFolder()
        {
            _outStream.WriteLine("      <Folder>");
            _outStream.WriteLine("        <name>Tracks</name>");
            _outStream.WriteLine("        <open>1</open>");
            _outStream.WriteLine("        <TimeSpan>");
            _outStream.WriteLine("          <begin>" + _firstDateTime.ToString(_dateNameFormat) + "</begin>");
            _outStream.WriteLine("          <end>" + _lastDateTime.ToString(_dateNameFormat) + "</end>");
            _outStream.WriteLine("        </TimeSpan>");
            bool first = true;
            StringBuilder sb = new StringBuilder();
            LLApoint firstLLA = null;
            LLApoint lastLLA = null;

            foreach (LLApoint lla in _listPoints)
            {
                // The first point seeds both ends of the run, so the fix-type comparison below
                // always has a reference.
                if (first)
                {
                    firstLLA = lla;
                    lastLLA = lla;
                    sb.Clear();
                    first = false;
                }

                // Coordinates are written as space-separated longitude,latitude,altitude triples,
                // the order KML expects.
                sb.Append(lla.Longitude.ToString(CultureInfo.InvariantCulture));
                sb.Append(',');
                sb.Append(lla.Latitude.ToString(CultureInfo.InvariantCulture));
                sb.Append(',');
                sb.Append(lla.Altitude.ToString(CultureInfo.InvariantCulture));
                sb.Append(' ');
                if (firstLLA.GnssFixType != lla.GnssFixType)
                {
                    WriteTrackPlacemark(sb, firstLLA, lastLLA);
                    firstLLA = lla;
                    lastLLA = lla;
                    sb.Clear();
                    sb.Append(lla.Longitude.ToString(CultureInfo.InvariantCulture));
                    sb.Append(',');
                    sb.Append(lla.Latitude.ToString(CultureInfo.InvariantCulture));
                    sb.Append(',');
                    sb.Append(lla.Altitude.ToString(CultureInfo.InvariantCulture));
                    sb.Append(' ');
                }
                lastLLA = lla;
            }

            // Writes the last run, which the loop never writes because no type change follows it.
            WriteTrackPlacemark(sb, firstLLA, lastLLA);

            _outStream.WriteLine("      </Folder>");
        }

        /// <summary>
        /// Writes one track segment from the prebuilt coordinate string. The line colour uses
        /// HtmlColor in KML aabbggrr order, while the HTML heading uses RgbColor.
        /// </summary>
        private void WriteTrackPlacemark(StringBuilder sb, LLApoint fromLLA, LLApoint toLLA)
        {
            string ts = ((fromLLA.ITOW - _firstITOW) * 0.001).ToString("0.000");
            FixTypeEntry entry = _gnssfixTypeDict[fromLLA.GnssFixType];

            _outStream.WriteLine("      <Placemark>");
            _outStream.WriteLine("        <name>[" + ts + "] " + entry.Name + "</name>");
            _outStream.WriteLine("        <Style>");
            _outStream.WriteLine("          <LineStyle><color>" + entry.HtmlColor + "</color><width>3</width></LineStyle>");
            _outStream.WriteLine("          <BalloonStyle>");
            _outStream.WriteLine("            <text><![CDATA[");
            _outStream.WriteLine("              $[description]");
            _outStream.WriteLine("            ]]></text>");
            _outStream.WriteLine("          </BalloonStyle>");
            _outStream.WriteLine("        </Style>");
            _outStream.WriteLine("  <Snippet></Snippet>");
            _outStream.WriteLine("  <LookAt>");
            _outStream.WriteLine("    <longitude>" + fromLLA.Longitude.ToString(CultureInfo.InvariantCulture) + "</longitude>");
            _outStream.WriteLine("    <latitude>" + fromLLA.Latitude.ToString(CultureInfo.InvariantCulture) + "</latitude>");
            _outStream.WriteLine("    <heading>" + fromLLA.MotionHeading.ToString(CultureInfo.InvariantCulture) + "</heading>");
            _outStream.WriteLine("    <altitude>" + fromLLA.Altitude.ToString(CultureInfo.InvariantCulture) + "</altitude>");
            _outStream.WriteLine("    <range>" + LookAtRangeMeters + "</range>"); // camera position distance from target
            _outStream.WriteLine("  </LookAt>");
            _outStream.WriteLine("      <MultiGeometry>");
            _outStream.WriteLine("        <LineString>");
            _outStream.WriteLine("          <tessellate>1</tessellate>");
            _outStream.WriteLine("          <coordinates>");
            _outStream.Write(sb.ToString());
            _outStream.WriteLine("          </coordinates>");
            _outStream.WriteLine("        </LineString>");
            _outStream.WriteLine("      </MultiGeometry>");
            _outStream.WriteLine("  <description>");
            _outStream.WriteLine("    <![CDATA[");
            _outStream.WriteLine("      <h1>Track<font color=\"#" + entry.RgbColor + "\"> " + entry.Name + " </font></h1>");
            _outStream.WriteLine("      <h3>Begin</h3>");
            WritePositionDetailsTable(fromLLA);
            _outStream.WriteLine("      <h3>End</h3>");
            WritePositionDetailsTable(toLLA);
            _outStream.WriteLine("    ]]>");
            _outStream.WriteLine("  </description>");
            _outStream.WriteLine("      </Placemark>");
        }

        /// <summary>
        /// Groups consecutive points whose ground speed stays within one 2778 mm/s band and writes
        /// each group as one placemark of short heading lines. A group's floor is its first point's
        /// speed rounded down to a band multiple. A later point starts a new group when its speed
        /// drops below that floor or rises more than one band above it. For speeds 5000, 5500,
        /// 6000, the floor is 2778 and the limit is 5556, so 6000 starts a new group with floor
        /// 5556.
        /// </summary>
        private void WriteSpeedVectorsFolder()
        {
            _outStream.WriteLine("      <Folder>");
            _outStream.WriteLine("        <name>Speed Vectors</name>");
            _outStream.WriteLine("        <open>0</open>");
            _outStream.WriteLine("        <visibility>0</visibility>");
            _outStream.WriteLine("        <TimeSpan>");
            _outStream.WriteLine("          <begin>" + _firstDateTime.ToString(_dateNameFormat) + "</begin>");
            _outStream.WriteLine("          <end>" + _lastDateTime.ToString(_dateNameFormat) + "</end>");
            _outStream.WriteLine("        </TimeSpan>");

            bool first = true;
            List<LLApoint> listPoints = new List<LLApoint>();
            int currMmSecs = 0;

            foreach (LLApoint lla in _listPoints)
            {
                if (first)
                {
                    // Integer division truncates, so 5000 / 2778 * 2778 gives 2778.
                    currMmSecs = lla.GroundSpeedMmPerSec / _deltaMmPerSec * _deltaMmPerSec;
                    first = false;
                }
                if ((lla.GroundSpeedMmPerSec > currMmSecs + _deltaMmPerSec) || (lla.GroundSpeedMmPerSec < currMmSecs))
                {
                    WriteSpeedVectorPlacemark(listPoints);
                    currMmSecs = lla.GroundSpeedMmPerSec / _deltaMmPerSec * _deltaMmPerSec;
                    listPoints.Clear();
                }
                listPoints.Add(lla);
            }
            // The loop writes a group only when the next one begins, so the final group is written
            // here.
            if (listPoints.Count > 0)
            {
                WriteSpeedVectorPlacemark(listPoints);
            }

            _outStream.WriteLine("      </Folder>");
        }

        /// <summary>
        /// Draws one line per point, from the fix along its motion heading, sized to one second of
        /// travel. The placemark is named and coloured by the group's speed range. An empty list
        /// writes nothing.
        /// </summary>
        private void WriteSpeedVectorPlacemark(List<LLApoint> listPoints)
        {
            if (listPoints.Count == 0)
            {
                return;
            }

            LLApoint lla1 = listPoints.First();
            LLApoint lla2 = listPoints.Last();
            string ts = ((lla1.ITOW - _firstITOW) * 0.001).ToString("0.000");
            // Only the first and last points set the range; speeds in between are not consulted.
            int minSpeedMmPerSec = Math.Min(lla2.GroundSpeedMmPerSec, lla1.GroundSpeedMmPerSec);
            int maxSpeedMmPerSec = Math.Max(lla2.GroundSpeedMmPerSec, lla1.GroundSpeedMmPerSec);
            // The lower bound rounds down and the upper bound rounds up to band multiples. Speeds
            // 5000 and 5500 give 2778 and 5556 mm/s, shown as "10-20" km/h.
            string debugDescription = UnitsUtils.MmPerSecToKmPerHr(minSpeedMmPerSec / _deltaMmPerSec * _deltaMmPerSec).ToString("N0") + "-" + UnitsUtils.MmPerSecToKmPerHr(((maxSpeedMmPerSec + _deltaMmPerSec - 1) / _deltaMmPerSec * _deltaMmPerSec)).ToString("N0");

            byte r, g, b;
            // The hue is the lower bound in km/h divided by 100, capped at 100 km/h, at full
            // saturation and value. 10 km/h gives a hue of about 0.1, which converts to r 255, g
            // 153, b 0. Both 0 km/h and 100 km/h or more give hue 0 or 1, and both map to pure
            // red.
            ColorUtils.HSVToRGB(Math.Min(UnitsUtils.MmPerSecToKmPerHr(minSpeedMmPerSec / _deltaMmPerSec * _deltaMmPerSec), 100) * 0.01, 1.0, 1.0, out r, out g, out b);
            // This entry exists only to reuse FixTypeEntry's colour formatting for the line style
            // and the heading.
            FixTypeEntry entry = new FixTypeEntry("Speed", 255, r, g, b);

            _outStream.WriteLine("      <Placemark>");
            _outStream.WriteLine("        <name>[" + ts + "] " + debugDescription + "</name>");
            _outStream.WriteLine("        <visibility>0</visibility>");
            _outStream.WriteLine("        <Style>");
            _outStream.WriteLine("          <LineStyle><color>" + entry.HtmlColor + "</color><width>3</width></LineStyle>");
            _outStream.WriteLine("          <BalloonStyle>");
            _outStream.WriteLine("            <text><![CDATA[");
            _outStream.WriteLine("              $[description]");
            _outStream.WriteLine("            ]]></text>");
            _outStream.WriteLine("          </BalloonStyle>");
            _outStream.WriteLine("        </Style>");
            _outStream.WriteLine("  <Snippet></Snippet>");
            _outStream.WriteLine("  <LookAt>");
            _outStream.WriteLine("    <longitude>" + lla1.Longitude.ToString(CultureInfo.InvariantCulture) + "</longitude>");
            _outStream.WriteLine("    <latitude>" + lla1.Latitude.ToString(CultureInfo.InvariantCulture) + "</latitude>");
            _outStream.WriteLine("    <heading>" + lla1.MotionHeading.ToString(CultureInfo.InvariantCulture) + "</heading>");
            _outStream.WriteLine("    <altitude>" + lla1.Altitude.ToString(CultureInfo.InvariantCulture) + "</altitude>");
            _outStream.WriteLine("    <range>" + LookAtRangeMeters + "</range>"); // camera position distance from target
            _outStream.WriteLine("  </LookAt>");
            _outStream.WriteLine("  <MultiGeometry>");

            foreach (LLApoint lla in listPoints)
            {
                // Speed in mm/s times 1e-6 gives km/s, so the vector length in km is the distance
                // covered in one second; 10000 mm/s draws a 10 m line.
                double kmPerSec = lla.GroundSpeedMmPerSec * 0.000001; // millimeters-per-sec to kilometers-per-sec
                double slat, plon;
                // DistanceFromPoint returns latitude first; the coordinates below put it back into
                // KML's longitude,latitude order. Both ends reuse the fix's altitude.
                DistanceUtils.DistanceFromPoint(lla.Latitude, lla.Longitude, lla.MotionHeading, kmPerSec, out slat, out plon);

                _outStream.WriteLine("    <LineString>");
                _outStream.Write("      <coordinates>");
                _outStream.Write(lla.Longitude.ToString(CultureInfo.InvariantCulture) + "," + lla.Latitude.ToString(CultureInfo.InvariantCulture) + "," + lla.Altitude.ToString(CultureInfo.InvariantCulture) + " " + plon.ToString(CultureInfo.InvariantCulture) + "," + slat.ToString(CultureInfo.InvariantCulture) + "," + lla.Altitude.ToString(CultureInfo.InvariantCulture));
                _outStream.WriteLine("</coordinates>");
                _outStream.WriteLine("    </LineString>");
            }

            _outStream.WriteLine("  </MultiGeometry>");
            _outStream.WriteLine("  <description>");
            _outStream.WriteLine("    <![CDATA[");
            _outStream.WriteLine("      <h1>Speed<font color=\"#" + entry.RgbColor + "\"> " + debugDescription + " km/h</font></h1>");
            // A one-point group gets a single table; otherwise the first and last points are shown
            // as begin and end.
            if (lla1.Index == lla2.Index)
            {
                WritePositionDetailsTable(lla1);
            }
            else
            {
                _outStream.WriteLine("      <h3>Begin</h3>");
                WritePositionDetailsTable(lla1);
                _outStream.WriteLine("      <h3>End</h3>");
                WritePositionDetailsTable(lla2);
            }
            _outStream.WriteLine("    ]]>");
            _outStream.WriteLine("  </description>");
            _outStream.WriteLine("      </Placemark>");
        }

        /// <summary>
        /// Values 0 to 5 match the raw fix-type codes mapped in InitGnssFixType; the two RTK values
        /// come from the carrier-solution bits instead.
        /// </summary>
        private enum GnssFixType 
        {
            FIX_TYPE_NO_FIX = 0,
            FIX_TYPE_DR_ONLY = 1,
            FIX_TYPE_2D = 2,
            FIX_TYPE_3D = 3,
            FIX_TYPE_GNSS_DR = 4,
            FIX_TYPE_TIME_ONLY = 5,
            FIX_TYPE_RTK_FLOAT = 6,
            FIX_TYPE_RTK_FIXED = 7
        }

        /// <summary>
        /// 1 mm/s is 3.6 m/h, or 0.0036 km/h; 1 km/h is 1,000,000 mm per 3600 s, or 10000/36 ≈
        /// 277.78 mm/s.
        /// </summary>
        class UnitsUtils
        {
            public static double MmPerSecToKmPerHr(double mmPerSec)
            {
                return mmPerSec * 0.0036;
            }

            public static double KmPerHrToMmPerSec(double kmPerHr)
            {
                return kmPerHr * 10000.0 / 36.0;
            }
        }

        class DistanceUtils
        {
            /// <summary>
            /// Computes a great-circle destination on a sphere of radius 6371.01 km. It takes a
            /// start in degrees, a heading in degrees clockwise from north and a distance in
            /// kilometres, and returns the end point in degrees. The distance becomes an angle by
            /// dividing by the radius. The new latitude comes from the spherical law of cosines,
            /// and the longitude change from atan2. Heading 0 leaves longitude unchanged and raises
            /// latitude by dist / 6371.01 radians.
            /// </summary>
            public static void DistanceFromPoint(double startLat, double startLon, double dir, double dist, out double endLat, out double endLon)
            {
                /* convert input to radians */
                double distanceRad = dist / 6371.01; // earth's mean radius in kilometers
                double sinDist = Math.Sin(distanceRad);
                double cosDist = Math.Cos(distanceRad);

                double startLatRad = DegreesToRadians(startLat);
                double startLonRad = DegreesToRadians(startLon);
                double dirRad = DegreesToRadians(dir);
                double cosStartLatRad = Math.Cos(startLatRad);
                double sinStartLatRad = Math.Sin(startLatRad);

                double endLatRad = Math.Asin(sinStartLatRad * cosDist + cosStartLatRad * sinDist * Math.Cos(dirRad));
                double endLongRad = startLonRad + Math.Atan2(Math.Sin(dirRad) * sinDist * cosStartLatRad, cosDist - sinStartLatRad * Math.Sin(endLatRad));

                endLat = RadiansToDegrees(endLatRad);
                endLon = RadiansToDegrees(endLongRad);
            }

            private static double DegreesToRadians(double degrees)
            {
                return degrees * (Math.PI / 180.0);
            }

            private static double RadiansToDegrees(double radians)
            {
                return radians * (180.0 / Math.PI);
            }
        }

        class ColorUtils
        {
            /// <summary>
            /// Windows shell function that takes hue, luminance and saturation each scaled 0 to
            /// 240. It returns a COLORREF with red in the lowest byte.
            /// </summary>
            [DllImport("shlwapi.dll")]
            static extern int ColorHLSToRGB(int h, int l, int s);

            /// <summary>
            /// Scales each 0 to 1 input by 240 and passes the values in the API's h, l, s order.
            /// BitConverter on a little-endian machine puts red at index 0, then green, then blue.
            /// </summary>
            public static void HSLToRGB(double h, double s, double l, out byte r, out byte g, out byte b)
            {
                byte[] arrColor = BitConverter.GetBytes(ColorHLSToRGB(Convert.ToInt32(h * 240.0), Convert.ToInt32(l * 240.0), Convert.ToInt32(s * 240.0)));
                r = arrColor[0];
                g = arrColor[1];
                b = arrColor[2];
            }

            public static void HSVToRGB(double h, double s, double v, out byte r, out byte g, out byte b)
            {
                // input: hue, saturation and value as doubles between 0 and 1
                // output: RGB color as separate bytes (0-255) per channel
                double H = h;
                double S = s;
                double V = v;
                // Standard HSV conversion. Chroma C = V × S. H′ splits the hue into six sectors, X
                // is the second-largest component within the sector, and m lifts all channels so
                // the largest equals V.
                double C = V * S;
                // Mod 6 folds h = 1.0 back into sector 0, so hue 0 and hue 1 both give red.
                double HPrime = (H * 6.0) % 6.0;
                double X = C * (1.0 - Math.Abs(HPrime % 2.0 - 1.0));
                double m = V - C;
                double R;
                double G;
                double B;

                if (0.0 <= HPrime && HPrime < 1.0)
                {
                    R = C;
                    G = X;
                    B = 0.0;
                }
                else if (1.0 <= HPrime && HPrime < 2.0)
                {
                    R = X;
                    G = C;
                    B = 0.0;
                }
                else if (2.0 <= HPrime && HPrime < 3.0)
                {
                    R = 0.0;
                    G = C;
                    B = X;
                }
                else if (3.0 <= HPrime && HPrime < 4.0)
                {
                    R = 0.0;
                    G = X;
                    B = C;
                }
                else if (4.0 <= HPrime && HPrime < 5.0)
                {
                    R = X;
                    G = 0.0;
                    B = C;
                }
                else if (5.0 <= HPrime && HPrime < 6.0)
                {
                    R = C;
                    G = 0.0;
                    B = X;
                }
                else
                {
                    // Reached only when H′ lies outside 0 to 6, which happens for NaN or a
                    // negative hue, because C#'s % keeps the sign of the dividend. All three
                    // channels then end up equal to m.
                    R = 0.0;
                    G = 0.0;
                    B = 0.0;
                }

                R += m;
                G += m;
                B += m;
                // Convert.ToByte rounds to the nearest value; with inputs between 0 and 1, each
                // channel stays within 0 to 255.
                r = Convert.ToByte(R * 255.0);
                g = Convert.ToByte(G * 255.0);
                b = Convert.ToByte(B * 255.0);
            }
        }

        class FixTypeEntry
        {
            public FixTypeEntry(string name, byte alpha, byte red, byte green, byte blue)
            {
                Name = name;
                Red = red;
                Green = green;
                Blue = blue;
                Alpha = alpha;
            }

            public byte Red { get; private set; }
            public byte Green { get; private set; }
            public byte Blue { get; private set; }
            public byte Alpha { get; private set; }
            public string Name { get; private set; }

            /// <summary>
            /// KML colours are ordered alpha, blue, green, red, so the No-Fix entry (255, 255, 0,
            /// 0) gives FF0000FF here.
            /// </summary>
            public string HtmlColor { get { return Alpha.ToString("X2") + Blue.ToString("X2") + Green.ToString("X2") + Red.ToString("X2"); } }
            /// <summary>
            /// HTML order without alpha, so the same No-Fix entry gives FF0000.
            /// </summary>
            public string RgbColor { get { return Red.ToString("X2") + Green.ToString("X2") + Blue.ToString("X2"); } }
        }

        /// <summary>
        /// One recorded fix with its raw values, plus two values derived from the flags byte at
        /// construction: FixOK and GnssFixType.
        /// </summary>
        class LLApoint
        {
            public LLApoint(int index, DateTime timestamp, Int32 nano, double lon, double lat, double alt, Nullable<double> height,
                            double elapsedTime, byte fixType, UInt32 iTOW, int gSpeedMmPerSec, Nullable<double> vehicleHeading,
                            double motionHeading, byte gpsFlags, Nullable<byte> numSV, Nullable<UInt16> pDOP)
            {
                Index = index;
                Longitude = lon;
                Latitude = lat;
                Altitude = alt;
                Height = height;
                Timestamp = timestamp;
                ElapsedTime = elapsedTime;
                ITOW = iTOW;
                GroundSpeedMmPerSec = gSpeedMmPerSec;
                VehicleHeading = vehicleHeading;
                MotionHeading = motionHeading;
                GpsFlags = gpsFlags;
                NumberOfSatellites = numSV;
                PositionDOP = pDOP;
                Nanoseconds = nano;
                // Bit 0 of the flags byte. The gap writer ends a gap only at points where this bit
                // is set.
                FixOK = (gpsFlags & 0x1) != 0 ? true : false;
                InitGnssFixType(fixType, gpsFlags);
            }

            private void InitGnssFixType(byte fixType, byte gpsFlags)
            {
                // Bits 6 and 7 of the flags byte hold the carrier solution, which takes priority
                // over the fix-type byte. A flags byte of 0x80 shifts to 2, so the point is
                // RTK-Fixed whatever fixType says.
                int carrierSolution = (gpsFlags >> 6) & 0x3;
                if (carrierSolution == 2)
                {
                    GnssFixType = GnssFixType.FIX_TYPE_RTK_FIXED;
                }
                else if (carrierSolution == 1)
                {
                    GnssFixType = GnssFixType.FIX_TYPE_RTK_FLOAT;
                }
                else if (carrierSolution == 0)
                {
                    // Codes above 5 fall back to No-Fix, as does carrier value 3 below.
                    switch (fixType)
                    {
                        case 0: GnssFixType = GnssFixType.FIX_TYPE_NO_FIX; break;
                        case 1: GnssFixType = GnssFixType.FIX_TYPE_DR_ONLY; break;
                        case 2: GnssFixType = GnssFixType.FIX_TYPE_2D; break;
                        case 3: GnssFixType = GnssFixType.FIX_TYPE_3D; break;
                        case 4: GnssFixType = GnssFixType.FIX_TYPE_GNSS_DR; break;
                        case 5: GnssFixType = GnssFixType.FIX_TYPE_TIME_ONLY; break;
                        default: GnssFixType = GnssFixType.FIX_TYPE_NO_FIX; break;
                    }
                }
                else
                {
                    GnssFixType = GnssFixType.FIX_TYPE_NO_FIX;
                }

            }

            public int Index { get; private set; }
            public DateTime Timestamp { get; private set; }  // GPS-adjusted
            public double ElapsedTime { get; private set; }
            public double Longitude { get; private set; }
            public double Latitude { get; private set; }
            public double Altitude { get; private set; }
            public Nullable<double> Height { get; private set; }
            /// <summary>
            /// Differences of this value are multiplied by 0.001 and labelled as seconds, and
            /// MaxItowGap is compared against them.
            /// </summary>
            public UInt32 ITOW { get; private set; }
            public int GroundSpeedMmPerSec { get; private set; }
            public Nullable<double> VehicleHeading { get; private set; }
            public double MotionHeading { get; private set; }
            public byte GpsFlags { get; private set; }
            public byte CarrierSolution { get; private set; }
            public Nullable<byte> NumberOfSatellites { get; private set; }
            public Nullable<UInt16> PositionDOP { get; private set; }
            public Int32 Nanoseconds { get; private set; }
            public Boolean FixOK { get; private set; }
            public GnssFixType GnssFixType { get; private set; }
        }

        class DMSAngle
        {
            public bool IsNegative { get; set; } = false;
            public int Degrees { get; set; } = 0;
            public int Minutes { get; set; } = 0;
            public int Seconds { get; set; } = 0;
            public int Milliseconds { get; set; } = 0;
            /// <summary>
            /// Splits a decimal angle into a sign, whole degrees, minutes, seconds and
            /// milliseconds, each truncated rather than rounded. The angle is first wrapped into
            /// -180 to 180, and the sign is kept separately. For 1.25: 1 degree, a fraction of
            /// 0.25, 900 whole seconds, so 15 minutes, 0 seconds and 0 ms. ToString("NS") then
            /// prints 1° 15' 00.000" N, and -1.25 prints the same with S.
            /// </summary>
            public static DMSAngle FromDouble(double angleInDegrees)
            {
                //under +/- 180 degrees
                while (angleInDegrees < -180) angleInDegrees += 360;
                while (angleInDegrees > 180) angleInDegrees -= 360;

                DMSAngle dmsAngle = new DMSAngle();
                dmsAngle.IsNegative = angleInDegrees < 0;

                //work on angle from 0 to +- 180 degrees.
                angleInDegrees = Math.Abs(angleInDegrees);

                //extract whole degrees part - easy
                dmsAngle.Degrees = (int)Math.Floor(angleInDegrees);

                //get remaining fraction of a degree
                double angleFrac = angleInDegrees - dmsAngle.Degrees;

                //convert remaining degree-fraction to whole seconds
                int totalSeconds = (int)Math.Floor(3600 * angleFrac);
                // totalSeconds is below 3600, so the minutes taken from totalSeconds / 60 and the
                // seconds both stay within 0 to 59.
                dmsAngle.Seconds = totalSeconds % 60;

                //convert total minutes to remainder minutes (residual)
                dmsAngle.Minutes = (int)Math.Floor(totalSeconds / 60.0);

                //convert remaining seconds-angle-fraction to whole ms
                angleFrac = angleFrac * 3600 - totalSeconds;
                // The leftover fraction of a second, truncated to whole milliseconds.
                dmsAngle.Milliseconds = (int)(1000 * angleFrac);

                return dmsAngle;
            }

            /// <summary>
            /// The sign becomes the hemisphere letter: a negative angle gives S for "NS" and W for
            /// "WE".
            /// </summary>
            public string ToString(string format)
            {
                switch (format)
                {
                    case "NS": return string.Format(string.Format("{0}° {1:00}' {2:00}.{3:000}\" {4}", Degrees, Minutes, Seconds, Milliseconds, IsNegative ? 'S' : 'N'));
                    case "WE": return string.Format(string.Format("{0}° {1:00}' {2:00}.{3:000}\" {4}", Degrees, Minutes, Seconds, Milliseconds, IsNegative ? 'W' : 'E'));
                    default: throw new NotImplementedException();
                }
            }
        }
    }
}
