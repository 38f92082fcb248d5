/*
 * Writes a row for every SetupStatus record. Each row holds elapsed time, then setup state,
 * instruction and outcome, then the overall and per-sensor calibration fields. No state is kept
 * between records, so each row stands on its own. WriteHeaders gives the matching column titles.
 */
using RecordingAnalyzer.Core;
using RecordingAnalyzer.NavDiag.Data;

namespace RecordingAnalyzer.NavDiag.Processor
{
    internal class GraphSetupStatus : BaseGraphProcessor
    {
        private static readonly log4net.ILog LOGGER = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        private const string DATA_FILE_NAME = "nav-diag_setup.tsv";

        public GraphSetupStatus()
            : base(DATA_FILE_NAME)
        { }

        public override void Process()
        {
            SetupStatus scSetupStatus = this._procCtxt.ParsedRecord as SetupStatus;
            // Records of other types are skipped and leave _hasData unchanged.
            if (scSetupStatus == null) return;

            // Marks that at least one row was written.
            this._hasData = true;

            // This is the elapsed time that TimestampParser writes to the context, measured from
            // the start of the time window.
            WriteField(((NavDiagProcessContext) this._procCtxt).ElapsedTimeInSec);
            WriteField(scSetupStatus.SetupState);
            WriteField(scSetupStatus.SetupInstruction);
            WriteField(scSetupStatus.SetupOutcome);
            // The overall SensorCalib value comes first, then one column per axis or subsystem.
            WriteField(scSetupStatus.SensorCalib);
            WriteField(scSetupStatus.SensorCalib_Gyro_Z);
            WriteField(scSetupStatus.SensorCalib_Accel_X);
            WriteField(scSetupStatus.SensorCalib_Accel_Y);
            WriteField(scSetupStatus.SensorCalib_Accel_Z);
            WriteField(scSetupStatus.SensorCalib_WT);
            WriteField(scSetupStatus.SensorCalib_ALG);
            WriteField(scSetupStatus.SensorCalib_INS);
            WriteField(scSetupStatus.SensorCalib_IMU);
            WriteLine();
        }

        /// <summary>
        /// There are 13 columns, and their order must match Process exactly, or values land under
        /// the wrong title.
        /// </summary>
        protected override void WriteHeaders()
        {
            WriteField("ElapsedTimeInSec");
            WriteField("SetupState");
            WriteField("SetupInstruction");
            WriteField("SetupOutcome");
            WriteField("SensorCalib");
            WriteField("SensorCalib_Gyro_Z");
            WriteField("SensorCalib_Accel_X");
            WriteField("SensorCalib_Accel_Y");
            WriteField("SensorCalib_Accel_Z");
            WriteField("SensorCalib_WT");
            WriteField("SensorCalib_ALG");
            WriteField("SensorCalib_INS");
            WriteField("SensorCalib_IMU");
            WriteLine();
        }
    }
}
