/*
 * Collects the positions of one recording and writes them as a KML map file. CreateKmlOutput opens
 * the file and writes the header and point styles, and AppendKmlOutput only buffers each point.
 * FinalizeKmlOutput writes the buffer twice, first as timestamped placemarks in a hidden Positions
 * folder and then as a Track folder of lines coloured by fix type, and closes the file. The
 * stream, the point list and the first and last timestamps are shared across these calls, so the
 * calls must come in that order and one instance serves one file at a time.
 */
using System;
using System.Collections.Generic;
using System.Text;
using log4net;
using System.Reflection;
using System.IO;
using System.Globalization;

namespace RecordingAnalyzer.Core
{
    public class KmlGenerator2
    {
        private static readonly log4net.ILog LOGGER = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Icon reference written into both the normal and the highlight point style, so it must be
        /// set before CreateKmlOutput to take effect.
        /// </summary>
        public string IconUrl { get; set; } = "http://maps.google.com/mapfiles/kml/shapes/placemark_circle.png";

        /// <summary>
        /// Used for every KML time value; 'T' is copied literally and 'K' appends the zone offset,
        /// 'Z' for UTC times, or nothing when the DateTime kind is unspecified.
        /// </summary>
        private const string _dateNameFormat ="yyyy-MM-ddTHH:mm:ssK";

        /// <summary>
        /// Indexed directly by a point's fix type byte, so values 0 to 5 select these entries in
        /// order and larger values make WriteBeginTrack throw IndexOutOfRangeException unless a
        /// longer table is assigned; the colour string is copied verbatim into the KML color
        /// element.
        /// </summary>
        public FixTypeEntry[] FixTypeColors { get; set; } = new FixTypeEntry[]
        {
            new FixTypeEntry("NoFix", "7F0000ff"),
            new FixTypeEntry("DR-Only", "7Fc000c0"),
            new FixTypeEntry("Fix2D", "7F000088"),
            new FixTypeEntry("Fix3D", "7F00ff00"),
            new FixTypeEntry("3D+DR", "7F00C0FF"),
            new FixTypeEntry("TimeOnly", "ff202020"),
        };

        public class FixTypeEntry
        {
            public FixTypeEntry(string name, string htmlColor)
            {
                Name = name;
                HtmlColor = htmlColor;
            }

            public string Name { get; private set; }
            public string HtmlColor { get; private set; }
        }

        /// <summary>
        /// Open between CreateKmlOutput and FinalizeKmlOutput; every private writer assumes it is
        /// non-null.
        /// </summary>
        private StreamWriter _outStream;
        bool _firstTime;
        DateTime _firstDateTime;
        /// <summary>
        /// Overwritten by every appended point, so it holds the last appended time, which is the
        /// latest only if points arrive in time order.
        /// </summary>
        DateTime _lastDateTime;
        /// <summary>
        /// Keeps every appended point in arrival order until FinalizeKmlOutput, because both
        /// folders are written from it and the track pass needs the whole sequence.
        /// </summary>
        readonly List<LLApoint> _listPoints = new List<LLApoint>();

        public KmlGenerator2()
        {
        }

        private class LLApoint
        {
            public LLApoint(DateTime timestamp, double lon, double lat, double alt, double elapsedTime, byte fixType)
            {
                this.Longitude = lon;
                this.Latitude = lat;
                this.Altitude = alt;
                this.FixType = fixType;
                this.Timestamp = timestamp;
                this.ElapsedTime = elapsedTime;
            }

            public DateTime Timestamp { get; private set; }

            public double ElapsedTime { get; private set; }

            public double Longitude { get; private set; }

            public double Latitude { get; private set; }

            public double Altitude { get; private set; }

            public byte FixType { get; private set; }
        }

        /// <summary>
        /// Closes any file still open from an earlier run and clears the buffered points, but
        /// leaves _firstDateTime and _lastDateTime alone; they are replaced only once a point is
        /// appended.
        /// </summary>
        public void CreateKmlOutput(string path, string id)
        {
            if (_outStream != null)
            {
                _outStream.Close();
                _outStream = null;
            }
            _firstTime = true;
            _listPoints.Clear();

            _outStream = new StreamWriter(path);
            _outStream.WriteLine("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
            _outStream.WriteLine("<kml xmlns=\"http://earth.google.com/kml/2.0\">");
            _outStream.WriteLine("    <Document>");
            _outStream.WriteLine("      <name>" + id + "</name>");
            _outStream.WriteLine("      <open>1</open>");
            // Points reference this style map, so a map viewer shows the small normal style and
            // switches to the full-size icon when a point is highlighted.
            _outStream.WriteLine("      <StyleMap id=\"point_style1\">");
            _outStream.WriteLine("          <Pair><key>normal</key><styleUrl>#point_style_normal1</styleUrl></Pair>");
            _outStream.WriteLine("          <Pair><key>highlight</key><styleUrl>#point_style_highlight1</styleUrl></Pair>");
            _outStream.WriteLine("      </StyleMap>");
            _outStream.WriteLine("      <Style id=\"point_style_normal1\">");
            _outStream.WriteLine("        <IconStyle><scale>0.5</scale><Icon><href>" + IconUrl + "</href></Icon></IconStyle>");
            _outStream.WriteLine("        <ListStyle></ListStyle>");
            _outStream.WriteLine("        <LabelStyle><scale>0</scale></LabelStyle>");
            _outStream.WriteLine("      </Style>");
            _outStream.WriteLine("      <Style id=\"point_style_highlight1\">");
            _outStream.WriteLine("        <IconStyle><scale>1</scale><Icon><href>" + IconUrl + "</href></Icon></IconStyle>");
            _outStream.WriteLine("        <ListStyle></ListStyle>");
            _outStream.WriteLine("      </Style>");
        }

        /// <summary>
        /// Only buffers the point and nothing is written here, so CreateKmlOutput must have been
        /// called first to reset the list and the first-time flag.
        /// </summary>
        public void AppendKmlOutput(double elapsedTime, double lon, double lat, double alt, DateTime dateTime, byte fixType)
        {
            if (_firstTime)
            {
                _firstDateTime = dateTime;
                _firstTime = false;
            }
            _lastDateTime = dateTime;

            _listPoints.Add(new LLApoint(dateTime, lon, lat, alt, elapsedTime, fixType));
        }

        /// <summary>
        /// Positions are written before the track, so the folders appear in that order; the stream
        /// is closed afterwards, so a new file needs another CreateKmlOutput call.
        /// </summary>
        public void FinalizeKmlOutput()
        {
            WritePositionsFolder();
            WriteTrackFolder();

            _outStream.WriteLine("    </Document>");
            _outStream.WriteLine("</kml>");
            _outStream.Close();
        }

        private void WritePositionsFolder()
        {
            _outStream.WriteLine("      <Folder>");
            _outStream.WriteLine("        <name>Positions</name>");
            _outStream.WriteLine("        <open>0</open>");
            _outStream.WriteLine("        <visibility>0</visibility>");
            // The folder's time span runs from the first to the last appended timestamp; with no
            // points appended it repeats the previous run's values, or DateTime's default value on
            // first use.
            _outStream.WriteLine("        <TimeSpan>");
            _outStream.Write("          <begin>");
            _outStream.Write(_firstDateTime.ToString(_dateNameFormat));
            _outStream.WriteLine("</begin>");
            _outStream.Write("          <end>");
            _outStream.Write(_lastDateTime.ToString(_dateNameFormat));
            _outStream.WriteLine("</end>");
            _outStream.WriteLine("        </TimeSpan>");

            foreach (LLApoint lla in _listPoints)
            {
                PrintPositionPlacemark(lla);
            }
            _outStream.WriteLine("      </Folder>");
        }

        private void PrintPositionPlacemark(LLApoint lla)
        {
            _outStream.WriteLine("<Placemark>");
            // Names the placemark by elapsed time to three decimals, e.g. 12.5 becomes 12.500.
            _outStream.WriteLine("  <name>" + lla.ElapsedTime.ToString("0.000") + "</name>");
            _outStream.WriteLine("  <styleUrl>#point_style1</styleUrl>");
            _outStream.WriteLine("  <visibility>0</visibility>");
            _outStream.WriteLine("  <Point>");
            _outStream.Write("    <coordinates>");
            _outStream.Write(lla.Longitude.ToString(CultureInfo.InvariantCulture));
            _outStream.Write(",");
            _outStream.Write(lla.Latitude.ToString(CultureInfo.InvariantCulture));
            _outStream.Write(",");
            _outStream.Write(lla.Altitude.ToString(CultureInfo.InvariantCulture));
            _outStream.WriteLine("</coordinates>");
            _outStream.WriteLine("  </Point>");
            _outStream.WriteLine("  <TimeStamp>");
            _outStream.Write("    <when>");
            _outStream.Write(lla.Timestamp.ToString(_dateNameFormat));
            _outStream.WriteLine("</when>");
            _outStream.WriteLine("  </TimeStamp>");
            _outStream.WriteLine("</Placemark>");
        }

        /// <summary>
        /// Writes one coloured LineString placemark for each run of points with the same fix type.
        /// The point where the type changes ends the old run and also starts the new one, so
        /// adjacent segments share it and the line has no gaps. Example with fix types 3,3,2,2 for
        /// p1 to p4: a Fix3D segment p1 p2 p3, then a Fix2D segment p3 p4.
        /// </summary>
        private void WriteTrackFolder()
        {
            _outStream.WriteLine("      <Folder>");
            _outStream.WriteLine("        <name>Track</name>");
            _outStream.WriteLine("        <open>1</open>");

            // Set once the first segment has been opened; after the loop it tells whether a
            // segment is left to close.
            bool trackStarted = false;
            StringBuilder sbLL = new StringBuilder();
            byte curFixType = 0;

            foreach (LLApoint lla in _listPoints)
            {
                if (!trackStarted)
                {
                    WriteBeginTrack(curFixType = lla.FixType);
                    sbLL.Clear();
                    trackStarted = true;
                }

                sbLL.Append(lla.Longitude.ToString(CultureInfo.InvariantCulture));
                sbLL.Append(',');
                sbLL.Append(lla.Latitude.ToString(CultureInfo.InvariantCulture));
                sbLL.Append(',');
                sbLL.Append(lla.Altitude.ToString(CultureInfo.InvariantCulture));
                sbLL.Append(' ');

                if (curFixType != lla.FixType)
                {
                    WriteEndTrack(sbLL);
                    WriteBeginTrack(curFixType = lla.FixType);
                    sbLL.Clear();
                    sbLL.Append(lla.Longitude.ToString(CultureInfo.InvariantCulture));
                    sbLL.Append(',');
                    sbLL.Append(lla.Latitude.ToString(CultureInfo.InvariantCulture));
                    sbLL.Append(',');
                    sbLL.Append(lla.Altitude.ToString(CultureInfo.InvariantCulture));
                    sbLL.Append(' ');
                }
            }
            // With no points no segment was opened, so the Track folder is written empty.
            if (trackStarted)
            {
                WriteEndTrack(sbLL);
            }
            _outStream.WriteLine("      </Folder>");
        }

        void WriteEndTrack(StringBuilder sb)
        {
            _outStream.Write(sb.ToString());
            _outStream.WriteLine("</coordinates>");
            _outStream.WriteLine("          </LineString>");
            _outStream.WriteLine("        </MultiGeometry>");
            _outStream.WriteLine("      </Placemark>");
        }

        void WriteBeginTrack(byte fixType)
        {
            _outStream.WriteLine("      <Placemark>");
            _outStream.WriteLine("        <name>" + FixTypeColors[fixType].Name + "</name>");
            _outStream.WriteLine("        <Style>");
            _outStream.WriteLine("          <LineStyle><color>" + FixTypeColors[fixType].HtmlColor + "</color><width>5</width></LineStyle>");
            _outStream.WriteLine("        </Style>");
            _outStream.WriteLine("        <MultiGeometry>");
            _outStream.WriteLine("          <LineString>");
            _outStream.WriteLine("            <tessellate>1</tessellate>");
            _outStream.WriteLine("            <coordinates>");
        }
    }
}
