/*
 * Writes a simpler KML map file as it goes. CreateKmlOutput opens the file and writes the header
 * and point styles, each AppendKmlOutput call writes one point placemark straight to the stream,
 * and FinalizeKmlOutput closes the document and the file. Nothing is buffered, so the calls must
 * come in that order and points appear in the file in call order.
 */
using log4net;
using System.Reflection;
using System.IO;
using System.Globalization;

namespace RecordingAnalyzer.Core
{
	public class KmlGenerator
	{
		private static readonly log4net.ILog LOGGER = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public string IconUrl { get; set; } = "http://maps.google.com/mapfiles/kml/paddle/blu-blank.png";

        private StreamWriter _outStream;

		public KmlGenerator()
		{
		}

		/// <summary>
		/// Closes a file left open by an earlier run before overwriting path with a new one.
		/// </summary>
		public void CreateKmlOutput(string path, string id)
		{
			if (_outStream != null) {
				_outStream.Close ();
				_outStream = null;
			}

			_outStream = new StreamWriter(path);
			_outStream.WriteLine("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
			_outStream.WriteLine("<kml xmlns=\"http://earth.google.com/kml/2.0\">");
			_outStream.WriteLine("    <Document>");
			_outStream.WriteLine("        <name>" + id + "</name>");
			_outStream.WriteLine("\t\t<StyleMap id=\"point_style1\">");
			_outStream.WriteLine("\t\t\t<Pair><key>normal</key><styleUrl>#point_style_normal1</styleUrl></Pair>");
			_outStream.WriteLine("\t\t\t<Pair><key>highlight</key><styleUrl>#point_style_highlight1</styleUrl></Pair>");
			_outStream.WriteLine("\t\t</StyleMap>");
			_outStream.WriteLine("        <Style id=\"point_style_normal1\">");
            // Normal points use a 0.75 icon with labels hidden, while highlighted points use full
            // size.
            _outStream.WriteLine("\t\t\t<IconStyle><scale>0.75</scale><Icon><href>" + IconUrl + "</href></Icon></IconStyle>");
			_outStream.WriteLine("\t\t\t<ListStyle></ListStyle>");
			_outStream.WriteLine("\t\t\t<LabelStyle><scale>0</scale></LabelStyle>");
			_outStream.WriteLine("        </Style>");
			_outStream.WriteLine("        <Style id=\"point_style_highlight1\">");
            _outStream.WriteLine("\t\t\t<IconStyle><scale>1</scale><Icon><href>" + IconUrl + "</href></Icon></IconStyle>");
			_outStream.WriteLine("\t\t\t<ListStyle></ListStyle>");
			_outStream.WriteLine("        </Style>");
		}

		/// <summary>
		/// Names the point by elapsed time to three decimals; unlike KmlGenerator2 it writes no
		/// timestamp, fix type or folder.
		/// </summary>
		public void AppendKmlOutput(double elapsedTime, double lon, double lat, double alt)
		{
			_outStream.WriteLine("<Placemark>");
			_outStream.WriteLine("\t<name>" + elapsedTime.ToString("0.000") + "</name>");
			_outStream.WriteLine("\t<styleUrl>#point_style1</styleUrl>");
			_outStream.WriteLine("\t<Point>");
			_outStream.Write("\t\t<coordinates>");
			_outStream.Write(lon.ToString(CultureInfo.InvariantCulture));
			_outStream.Write(",");
			_outStream.Write(lat.ToString(CultureInfo.InvariantCulture));
			_outStream.Write(",");
			_outStream.Write(alt.ToString(CultureInfo.InvariantCulture));
			_outStream.WriteLine("</coordinates>");
			_outStream.WriteLine("\t</Point>");
			_outStream.WriteLine("</Placemark>");
		}

		/// <summary>
		/// After this the stream is closed, so further appends throw ObjectDisposedException until
		/// CreateKmlOutput opens a new file.
		/// </summary>
		public void FinalizeKmlOutput()
		{
			_outStream.WriteLine("    </Document>");
			_outStream.WriteLine("</kml>");
			_outStream.Close();
		}
	}
}
