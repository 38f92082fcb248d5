/*
 * Writes one row per transmit-buffer message as it arrives. Each row holds the elapsed time from
 * the shared context, the overall usage, peak usage and error figures, then pending bytes, usage
 * and peak usage for each port. Ports appear as fixed triplets in the order I2C, UART1, UART2,
 * USB, SPI, and WriteHeaders must name them in exactly that order for the columns to line up.
 */
using log4net;
using System.Reflection;
using RecordingAnalyzer.Core;
using RecordingAnalyzer.Ubx.Data;

namespace RecordingAnalyzer.Ubx.Processor
{
    internal class GraphMonTxbuf : BaseGraphProcessor
    {

        private static readonly ILog LOGGER = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private const string DATA_FILE_NAME = "ubx_mon-txbuf.tsv";

        public ElapsedTimeHelper Helper { get; set; } = new ElapsedTimeHelper();


        public GraphMonTxbuf() : base(DATA_FILE_NAME)
        {

        }

        public override void Initialize(RecordingAnalyzer.Core.Properties metadata, BaseProcessContext procCtxt)
        {
            base.Initialize(metadata, procCtxt);

            Helper.Reset(procCtxt.ElapsedTimeOffsetSec, 0);
        }

        public override void Process()
        {
            MonTxbufData mon_txbuf = _procCtxt.ParsedRecord as MonTxbufData;

            if (mon_txbuf == null)
            {
                return;
            }

            // Elapsed time comes from casting the context to UbxProcessContext; another context
            // type throws InvalidCastException.
            _hasData = true;

            // Write data

            WriteField(((UbxProcessContext)_procCtxt).ElapsedTimeInSec);
            WriteField(mon_txbuf.TotalUsage);
            WriteField(mon_txbuf.TotalPeakUsage);
            // The cast writes Errors as its integer value rather than through its own type's
            // formatting.
            WriteField((int)mon_txbuf.Errors);

            // Each per-port array is indexed by the PortIndex value cast to int, so the arrays
            // must hold an entry for every port listed here or the lookup throws
            // IndexOutOfRangeException.
            WriteField(mon_txbuf.Pending[(int)MonTxbufData.PortIndex.I2C]);
            WriteField(mon_txbuf.Usage[(int)MonTxbufData.PortIndex.I2C]);
            WriteField(mon_txbuf.PeakUsage[(int)MonTxbufData.PortIndex.I2C]);

            WriteField(mon_txbuf.Pending[(int)MonTxbufData.PortIndex.UART1]);
            WriteField(mon_txbuf.Usage[(int)MonTxbufData.PortIndex.UART1]);
            WriteField(mon_txbuf.PeakUsage[(int)MonTxbufData.PortIndex.UART1]);

            WriteField(mon_txbuf.Pending[(int)MonTxbufData.PortIndex.UART2]);
            WriteField(mon_txbuf.Usage[(int)MonTxbufData.PortIndex.UART2]);
            WriteField(mon_txbuf.PeakUsage[(int)MonTxbufData.PortIndex.UART2]);

            WriteField(mon_txbuf.Pending[(int)MonTxbufData.PortIndex.USB]);
            WriteField(mon_txbuf.Usage[(int)MonTxbufData.PortIndex.USB]);
            WriteField(mon_txbuf.PeakUsage[(int)MonTxbufData.PortIndex.USB]);

            WriteField(mon_txbuf.Pending[(int)MonTxbufData.PortIndex.SPI]);
            WriteField(mon_txbuf.Usage[(int)MonTxbufData.PortIndex.SPI]);
            WriteField(mon_txbuf.PeakUsage[(int)MonTxbufData.PortIndex.SPI]);

            WriteLine();


        }

        protected override void WriteHeaders()
        {
            // Write header

            WriteField("ElapsedTimeInMsec");
            WriteField("TotalUsage");
            WriteField("TotalPeakUsage");
            WriteField("Errors");

            // Header groups mirror the per-port triplets in Process: Pending, Usage and PeakUsage
            // for each port, in the same port order.
            WriteField("Pending_I2C");
            WriteField("Usage_I2C");
            WriteField("PeakUsage_I2C");

            WriteField("Pending_UART1");
            WriteField("Usage_UART1");
            WriteField("PeakUsage_UART1");

            WriteField("Pending_UART2");
            WriteField("Usage_UART2");
            WriteField("PeakUsage_UART2");

            WriteField("Pending_USB");
            WriteField("Usage_USB");
            WriteField("PeakUsage_USB");

            WriteField("Pending_SPI");
            WriteField("Usage_SPI");
            WriteField("PeakUsage_SPI");

            WriteLine();
        }

    }
}
