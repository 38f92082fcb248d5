/*
 * Writes one row per precision message as it arrives: elapsed time from the shared context, iTOW,
 * then the seven dilution-of-precision figures scaled from hundredths to plain values. The header
 * names the same seven figures in the same order, geometric through easting.
 */
using log4net;
using System;
using System.Reflection;
using RecordingAnalyzer.Core;
using RecordingAnalyzer.Ubx.Data;

namespace RecordingAnalyzer.Ubx.Processor
{
    // gDOP            Geometric Dilution of Precision
    // pDOP            Position DOP
    // tDOP            Time DOP
    // vDOP            Vertical DOP
    // hDOP            Horizontal DOP
    // nDOP            Northing DOP
    // eDOP            Easting DOP

    internal class GraphNavDop : BaseGraphProcessor
    {
        private static readonly ILog LOGGER = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private const string DATA_FILE_NAME = "ubx_nav-dop.tsv";

        public GraphNavDop() : base(DATA_FILE_NAME)
        {

        }

        public override void Initialize(RecordingAnalyzer.Core.Properties metadata, BaseProcessContext procCtxt)
        {
            base.Initialize(metadata, procCtxt);
        }

        public override void Process()
        {
            NavDopData navdop = _procCtxt.ParsedRecord as NavDopData;

            if (navdop == null)
            {
                return;
            }

            // Elapsed time is read by casting the context to UbxProcessContext; another context
            // type throws InvalidCastException.
            _hasData = true;


            // Write data
            var diffMs = ((UbxProcessContext)_procCtxt).ElapsedTimeInSec;

            WriteField(diffMs);
            WriteField(navdop.iTOW);
            // Each figure is stored in units of 0.01, and converting to double before dividing
            // keeps the fraction: a raw value of 156 gives 1.56, whereas integer division of 156
            // by 100 would give 1.
            WriteField(System.Convert.ToDouble(navdop.GeoDOP) / 100);           // 0.01
            WriteField(System.Convert.ToDouble(navdop.PositionDOP) / 100);      // 0.01
            WriteField(System.Convert.ToDouble(navdop.TimeDOP) / 100);          // 0.01
            WriteField(System.Convert.ToDouble(navdop.VerticalDOP) / 100);      // 0.01
            WriteField(System.Convert.ToDouble(navdop.HorizontalDOP) / 100);    // 0.01
            WriteField(System.Convert.ToDouble(navdop.NorthingDOP) / 100);      // 0.01
            WriteField(System.Convert.ToDouble(navdop.EastingDOP) / 100);       // 0.01
            WriteLine();
        }

        protected override void WriteHeaders()
        {
            // Write header
            WriteField("ElapsedTimeInMsec");
            WriteField("iTOW");
            // Headers name the same seven figures in the order Process writes them.
            WriteField("Geo");
            WriteField("Position");
            WriteField("Time");
            WriteField("Vertical");
            WriteField("Horizontal");
            WriteField("Northing");
            WriteField("Easting");
            WriteLine();
        }

    }
}
