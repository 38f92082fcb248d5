/*
 * Converts each fusion-status record that reaches the processor into one tab-separated row, and
 * writes a header row with the same column order. Initialize resets the elapsed-time helper from
 * the processing context's offset. Process then runs once per parsed record and ignores anything
 * that is not an EsfStatusData. Each row starts with nine message-level columns, followed by ten
 * columns for each of nine sensor types in a fixed order, 99 columns in all. A sensor missing from
 * a record contributes nulls instead of shifting later columns, so the header and every row stay
 * aligned column for column.
 */
using System;
using System.Linq;
using System.Reflection;
using log4net;
using NVelocity;
using NVelocity.App;
using CsvHelper;
using CsvHelper.Configuration;
using RecordingAnalyzer.Core;
using RecordingAnalyzer.Ubx.Data;

namespace RecordingAnalyzer.Ubx.Processor
{
    /// <summary>
    /// Graph processor for the fusion-status message. The output file name is handed to the base
    /// constructor, and the field and line writers used below, WriteField and WriteLine, are
    /// inherited rather than defined here, as are _procCtxt and _hasData.
    /// </summary>
    internal class GraphEsfStatus : BaseGraphProcessor
    {
        #region private static fields
        /// <summary>
        /// The logger is named after the declaring type, which is found by reflection, so log
        /// output is tagged with this class without repeating its name as a literal.
        /// </summary>
        private static readonly ILog LOGGER = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// The only value passed to the base constructor, so it alone decides which output file
        /// this processor's rows and header go to.
        /// </summary>
        private const string DATA_FILE_NAME = "ubx_esf-status.tsv";
        #endregion
        #region public properties
        /// <summary>
        /// The property initializer creates a default helper, and the setter lets it be replaced.
        /// Initialize resets whichever instance is set at that moment, so any replacement must
        /// happen before Initialize runs.
        /// </summary>
        public ElapsedTimeHelper Helper { get; set; } = new ElapsedTimeHelper();
        #endregion
        #region constructors
        /// <summary>
        /// No per-instance setup happens here beyond the file name; the elapsed-time state is only
        /// made ready later, in Initialize.
        /// </summary>
        public GraphEsfStatus() : base(DATA_FILE_NAME) { }
        #endregion
        #region public methods
        /// <summary>
        /// Must run before Process. Process converts every record's iTOW through Helper, which
        /// depends on the offset given to Reset here.
        /// </summary>
        public override void Initialize(Properties metadata, BaseProcessContext procCtxt)
        {
            // The base class gets its setup first. Only after that is the helper reset, from the
            // same context object that was passed in as an argument.
            base.Initialize(metadata, procCtxt);
            // Reset takes the context's ElapsedTimeOffsetSec. Calling it on every Initialize means
            // a reused processor starts its elapsed-time calculation fresh instead of carrying
            // state over from an earlier run.
            Helper.Reset(procCtxt.ElapsedTimeOffsetSec);
        }
        /// <summary>
        /// Writes exactly one row for each EsfStatusData record and nothing for other record types.
        /// The number of fields and their order must match WriteHeaders exactly, because columns
        /// are matched only by position.
        /// </summary>
        public override void Process()
        {
            // The 'as' cast gives null for any other record type, and the early return then skips
            // it. For example, a position record passing through the same pipeline leaves the file
            // untouched.
            EsfStatusData esfStatusData = _procCtxt.ParsedRecord as EsfStatusData;
            if (esfStatusData == null) return;

            // This flag is set only after the type check has passed, so a run that never sees a
            // status record leaves it at whatever the base class set it to.
            _hasData = true;
            // Elapsed time comes from the record's iTOW through the helper, and the raw iTOW goes
            // in the next column. The chart can then use either the derived time axis or the
            // receiver's own time value.
            WriteField(Helper.GetElapsedTimeSec(esfStatusData.iTOW));
            WriteField(esfStatusData.iTOW);
            // These seven message-level values are written as they come, with no decoding, in the
            // same order as the header names Version through NumSens.
            WriteField(esfStatusData.Version);
            WriteField(esfStatusData.WtInitStatus);
            WriteField(esfStatusData.MntAlgStatus);
            WriteField(esfStatusData.InsInitStatus);
            WriteField(esfStatusData.ImuInitStatus);
            WriteField(esfStatusData.FusionMode);
            // NumSens is written as the record reports it. Nothing checks it against the number of
            // repeated blocks, so it can differ from how many sensor groups below are actually
            // filled.
            WriteField(esfStatusData.NumSens);
            // Each sensor group searches RepeatedBlocks for the first block of its type. If none
            // matches, FirstOrDefault gives null and the ?. operator passes null to WriteField, so
            // the column count stays at 99. If two blocks share a type, only the first one found
            // is used. If RepeatedBlocks itself were null, FirstOrDefault would throw. Each of the
            // ten columns repeats the search, so one row runs ninety linear searches.
            WriteField(esfStatusData.RepeatedBlocks.FirstOrDefault(blk => blk.SensorType == SensorDataType.GYRO_Z)?.IsSensorReady);
            WriteField(esfStatusData.RepeatedBlocks.FirstOrDefault(blk => blk.SensorType == SensorDataType.GYRO_Z)?.IsSensorUsed);
            WriteField(esfStatusData.RepeatedBlocks.FirstOrDefault(blk => blk.SensorType == SensorDataType.GYRO_Z)?.CalibStatus);
            WriteField(esfStatusData.RepeatedBlocks.FirstOrDefault(blk => blk.SensorType == SensorDataType.GYRO_Z)?.TimeStatus);
            WriteField(esfStatusData.RepeatedBlocks.FirstOrDefault(blk => blk.SensorType == SensorDataType.GYRO_Z)?.Freq);
            WriteField(esfStatusData.RepeatedBlocks.FirstOrDefault(blk => blk.SensorType == SensorDataType.GYRO_Z)?.Faults);
            WriteField(esfStatusData.RepeatedBlocks.FirstOrDefault(blk => blk.SensorType == SensorDataType.GYRO_Z)?.FaultBadMeas);
            WriteField(esfStatusData.RepeatedBlocks.FirstOrDefault(blk => blk.SensorType == SensorDataType.GYRO_Z)?.FaultBadTTag);
            WriteField(esfStatusData.RepeatedBlocks.FirstOrDefault(blk => blk.SensorType == SensorDataType.GYRO_Z)?.FaultMissingMeas);
            WriteField(esfStatusData.RepeatedBlocks.FirstOrDefault(blk => blk.SensorType == SensorDataType.GYRO_Z)?.FaultNoisyMeas);
            // The SPEED_TICK group fills columns 19 to 28, counting from zero. For a record whose
            // blocks are only GYRO_Z, SPEED and ACCEL_X, all ten of these columns get null while
            // the GYRO_Z block before them is still written normally.
            WriteField(esfStatusData.RepeatedBlocks.FirstOrDefault(blk => blk.SensorType == SensorDataType.SPEED_TICK)?.IsSensorReady);
            WriteField(esfStatusData.RepeatedBlocks.FirstOrDefault(blk => blk.SensorType == SensorDataType.SPEED_TICK)?.IsSensorUsed);
            WriteField(esfStatusData.RepeatedBlocks.FirstOrDefault(blk => blk.SensorType == SensorDataType.SPEED_TICK)?.CalibStatus);
            WriteField(esfStatusData.RepeatedBlocks.FirstOrDefault(blk => blk.SensorType == SensorDataType.SPEED_TICK)?.TimeStatus);
            WriteField(esfStatusData.RepeatedBlocks.FirstOrDefault(blk => blk.SensorType == SensorDataType.SPEED_TICK)?.Freq);
            WriteField(esfStatusData.RepeatedBlocks.FirstOrDefault(blk => blk.SensorType == SensorDataType.SPEED_TICK)?.Faults);
            WriteField(esfStatusData.RepeatedBlocks.FirstOrDefault(blk => blk.SensorType == SensorDataType.SPEED_TICK)?.FaultBadMeas);
            WriteField(esfStatusData.RepeatedBlocks.FirstOrDefault(blk => blk.SensorType == SensorDataType.SPEED_TICK)?.FaultBadTTag);
            WriteField(esfStatusData.RepeatedBlocks.FirstOrDefault(blk => blk.SensorType == SensorDataType.SPEED_TICK)?.FaultMissingMeas);
            WriteField(esfStatusData.RepeatedBlocks.FirstOrDefault(blk => blk.SensorType == SensorDataType.SPEED_TICK)?.FaultNoisyMeas);
            // The SPEED group starts at column 29. It is a separate sensor type from SPEED_TICK,
            // so each has its own lookup, and each can be present or absent on its own.
            WriteField(esfStatusData.RepeatedBlocks.FirstOrDefault(blk => blk.SensorType == SensorDataType.SPEED)?.IsSensorReady);
            WriteField(esfStatusData.RepeatedBlocks.FirstOrDefault(blk => blk.SensorType == SensorDataType.SPEED)?.IsSensorUsed);
            WriteField(esfStatusData.RepeatedBlocks.FirstOrDefault(blk => blk.SensorType == SensorDataType.SPEED)?.CalibStatus);
            WriteField(esfStatusData.RepeatedBlocks.FirstOrDefault(blk => blk.SensorType == SensorDataType.SPEED)?.TimeStatus);
            WriteField(esfStatusData.RepeatedBlocks.FirstOrDefault(blk => blk.SensorType == SensorDataType.SPEED)?.Freq);
            WriteField(esfStatusData.RepeatedBlocks.FirstOrDefault(blk => blk.SensorType == SensorDataType.SPEED)?.Faults);
            WriteField(esfStatusData.RepeatedBlocks.FirstOrDefault(blk => blk.SensorType == SensorDataType.SPEED)?.FaultBadMeas);
            WriteField(esfStatusData.RepeatedBlocks.FirstOrDefault(blk => blk.SensorType == SensorDataType.SPEED)?.FaultBadTTag);
            WriteField(esfStatusData.RepeatedBlocks.FirstOrDefault(blk => blk.SensorType == SensorDataType.SPEED)?.FaultMissingMeas);
            WriteField(esfStatusData.RepeatedBlocks.FirstOrDefault(blk => blk.SensorType == SensorDataType.SPEED)?.FaultNoisyMeas);
            // The accelerometer groups follow in the order X, Y, Z, starting at columns 39, 49 and
            // 59. Reordering them would need the same change in WriteHeaders.
            WriteField(esfStatusData.RepeatedBlocks.FirstOrDefault(blk => blk.SensorType == SensorDataType.ACCEL_X)?.IsSensorReady);
            WriteField(esfStatusData.RepeatedBlocks.FirstOrDefault(blk => blk.SensorType == SensorDataType.ACCEL_X)?.IsSensorUsed);
            WriteField(esfStatusData.RepeatedBlocks.FirstOrDefault(blk => blk.SensorType == SensorDataType.ACCEL_X)?.CalibStatus);
            WriteField(esfStatusData.RepeatedBlocks.FirstOrDefault(blk => blk.SensorType == SensorDataType.ACCEL_X)?.TimeStatus);
            WriteField(esfStatusData.RepeatedBlocks.FirstOrDefault(blk => blk.SensorType == SensorDataType.ACCEL_X)?.Freq);
            WriteField(esfStatusData.RepeatedBlocks.FirstOrDefault(blk => blk.SensorType == SensorDataType.ACCEL_X)?.Faults);
            WriteField(esfStatusData.RepeatedBlocks.FirstOrDefault(blk => blk.SensorType == SensorDataType.ACCEL_X)?.FaultBadMeas);
            WriteField(esfStatusData.RepeatedBlocks.FirstOrDefault(blk => blk.SensorType == SensorDataType.ACCEL_X)?.FaultBadTTag);
            WriteField(esfStatusData.RepeatedBlocks.FirstOrDefault(blk => blk.SensorType == SensorDataType.ACCEL_X)?.FaultMissingMeas);
            WriteField(esfStatusData.RepeatedBlocks.FirstOrDefault(blk => blk.SensorType == SensorDataType.ACCEL_X)?.FaultNoisyMeas);
            // The ACCEL_Y group uses the same ten-property pattern as every other sensor, so its
            // columns begin at 49, and every group after it is shifted by the same amount.
            WriteField(esfStatusData.RepeatedBlocks.FirstOrDefault(blk => blk.SensorType == SensorDataType.ACCEL_Y)?.IsSensorReady);
            WriteField(esfStatusData.RepeatedBlocks.FirstOrDefault(blk => blk.SensorType == SensorDataType.ACCEL_Y)?.IsSensorUsed);
            WriteField(esfStatusData.RepeatedBlocks.FirstOrDefault(blk => blk.SensorType == SensorDataType.ACCEL_Y)?.CalibStatus);
            WriteField(esfStatusData.RepeatedBlocks.FirstOrDefault(blk => blk.SensorType == SensorDataType.ACCEL_Y)?.TimeStatus);
            WriteField(esfStatusData.RepeatedBlocks.FirstOrDefault(blk => blk.SensorType == SensorDataType.ACCEL_Y)?.Freq);
            WriteField(esfStatusData.RepeatedBlocks.FirstOrDefault(blk => blk.SensorType == SensorDataType.ACCEL_Y)?.Faults);
            WriteField(esfStatusData.RepeatedBlocks.FirstOrDefault(blk => blk.SensorType == SensorDataType.ACCEL_Y)?.FaultBadMeas);
            WriteField(esfStatusData.RepeatedBlocks.FirstOrDefault(blk => blk.SensorType == SensorDataType.ACCEL_Y)?.FaultBadTTag);
            WriteField(esfStatusData.RepeatedBlocks.FirstOrDefault(blk => blk.SensorType == SensorDataType.ACCEL_Y)?.FaultMissingMeas);
            WriteField(esfStatusData.RepeatedBlocks.FirstOrDefault(blk => blk.SensorType == SensorDataType.ACCEL_Y)?.FaultNoisyMeas);
            // The ACCEL_Z group fills columns 59 to 68.
            WriteField(esfStatusData.RepeatedBlocks.FirstOrDefault(blk => blk.SensorType == SensorDataType.ACCEL_Z)?.IsSensorReady);
            WriteField(esfStatusData.RepeatedBlocks.FirstOrDefault(blk => blk.SensorType == SensorDataType.ACCEL_Z)?.IsSensorUsed);
            WriteField(esfStatusData.RepeatedBlocks.FirstOrDefault(blk => blk.SensorType == SensorDataType.ACCEL_Z)?.CalibStatus);
            WriteField(esfStatusData.RepeatedBlocks.FirstOrDefault(blk => blk.SensorType == SensorDataType.ACCEL_Z)?.TimeStatus);
            WriteField(esfStatusData.RepeatedBlocks.FirstOrDefault(blk => blk.SensorType == SensorDataType.ACCEL_Z)?.Freq);
            WriteField(esfStatusData.RepeatedBlocks.FirstOrDefault(blk => blk.SensorType == SensorDataType.ACCEL_Z)?.Faults);
            WriteField(esfStatusData.RepeatedBlocks.FirstOrDefault(blk => blk.SensorType == SensorDataType.ACCEL_Z)?.FaultBadMeas);
            WriteField(esfStatusData.RepeatedBlocks.FirstOrDefault(blk => blk.SensorType == SensorDataType.ACCEL_Z)?.FaultBadTTag);
            WriteField(esfStatusData.RepeatedBlocks.FirstOrDefault(blk => blk.SensorType == SensorDataType.ACCEL_Z)?.FaultMissingMeas);
            WriteField(esfStatusData.RepeatedBlocks.FirstOrDefault(blk => blk.SensorType == SensorDataType.ACCEL_Z)?.FaultNoisyMeas);
            // The GYRO_TEMP group fills columns 69 to 78. It comes between the accelerometers and
            // the remaining gyroscope axes, which matches the header order.
            WriteField(esfStatusData.RepeatedBlocks.FirstOrDefault(blk => blk.SensorType == SensorDataType.GYRO_TEMP)?.IsSensorReady);
            WriteField(esfStatusData.RepeatedBlocks.FirstOrDefault(blk => blk.SensorType == SensorDataType.GYRO_TEMP)?.IsSensorUsed);
            WriteField(esfStatusData.RepeatedBlocks.FirstOrDefault(blk => blk.SensorType == SensorDataType.GYRO_TEMP)?.CalibStatus);
            WriteField(esfStatusData.RepeatedBlocks.FirstOrDefault(blk => blk.SensorType == SensorDataType.GYRO_TEMP)?.TimeStatus);
            WriteField(esfStatusData.RepeatedBlocks.FirstOrDefault(blk => blk.SensorType == SensorDataType.GYRO_TEMP)?.Freq);
            WriteField(esfStatusData.RepeatedBlocks.FirstOrDefault(blk => blk.SensorType == SensorDataType.GYRO_TEMP)?.Faults);
            WriteField(esfStatusData.RepeatedBlocks.FirstOrDefault(blk => blk.SensorType == SensorDataType.GYRO_TEMP)?.FaultBadMeas);
            WriteField(esfStatusData.RepeatedBlocks.FirstOrDefault(blk => blk.SensorType == SensorDataType.GYRO_TEMP)?.FaultBadTTag);
            WriteField(esfStatusData.RepeatedBlocks.FirstOrDefault(blk => blk.SensorType == SensorDataType.GYRO_TEMP)?.FaultMissingMeas);
            WriteField(esfStatusData.RepeatedBlocks.FirstOrDefault(blk => blk.SensorType == SensorDataType.GYRO_TEMP)?.FaultNoisyMeas);
            // GYRO_X and GYRO_Y come last, at columns 79 and 89. The final field written is
            // GYRO_Y.FaultNoisyMeas at column 98, so a full row has 9 + 9 × 10 = 99 fields.
            WriteField(esfStatusData.RepeatedBlocks.FirstOrDefault(blk => blk.SensorType == SensorDataType.GYRO_X)?.IsSensorReady);
            WriteField(esfStatusData.RepeatedBlocks.FirstOrDefault(blk => blk.SensorType == SensorDataType.GYRO_X)?.IsSensorUsed);
            WriteField(esfStatusData.RepeatedBlocks.FirstOrDefault(blk => blk.SensorType == SensorDataType.GYRO_X)?.CalibStatus);
            WriteField(esfStatusData.RepeatedBlocks.FirstOrDefault(blk => blk.SensorType == SensorDataType.GYRO_X)?.TimeStatus);
            WriteField(esfStatusData.RepeatedBlocks.FirstOrDefault(blk => blk.SensorType == SensorDataType.GYRO_X)?.Freq);
            WriteField(esfStatusData.RepeatedBlocks.FirstOrDefault(blk => blk.SensorType == SensorDataType.GYRO_X)?.Faults);
            WriteField(esfStatusData.RepeatedBlocks.FirstOrDefault(blk => blk.SensorType == SensorDataType.GYRO_X)?.FaultBadMeas);
            WriteField(esfStatusData.RepeatedBlocks.FirstOrDefault(blk => blk.SensorType == SensorDataType.GYRO_X)?.FaultBadTTag);
            WriteField(esfStatusData.RepeatedBlocks.FirstOrDefault(blk => blk.SensorType == SensorDataType.GYRO_X)?.FaultMissingMeas);
            WriteField(esfStatusData.RepeatedBlocks.FirstOrDefault(blk => blk.SensorType == SensorDataType.GYRO_X)?.FaultNoisyMeas);
            WriteField(esfStatusData.RepeatedBlocks.FirstOrDefault(blk => blk.SensorType == SensorDataType.GYRO_Y)?.IsSensorReady);
            WriteField(esfStatusData.RepeatedBlocks.FirstOrDefault(blk => blk.SensorType == SensorDataType.GYRO_Y)?.IsSensorUsed);
            WriteField(esfStatusData.RepeatedBlocks.FirstOrDefault(blk => blk.SensorType == SensorDataType.GYRO_Y)?.CalibStatus);
            WriteField(esfStatusData.RepeatedBlocks.FirstOrDefault(blk => blk.SensorType == SensorDataType.GYRO_Y)?.TimeStatus);
            WriteField(esfStatusData.RepeatedBlocks.FirstOrDefault(blk => blk.SensorType == SensorDataType.GYRO_Y)?.Freq);
            WriteField(esfStatusData.RepeatedBlocks.FirstOrDefault(blk => blk.SensorType == SensorDataType.GYRO_Y)?.Faults);
            WriteField(esfStatusData.RepeatedBlocks.FirstOrDefault(blk => blk.SensorType == SensorDataType.GYRO_Y)?.FaultBadMeas);
            WriteField(esfStatusData.RepeatedBlocks.FirstOrDefault(blk => blk.SensorType == SensorDataType.GYRO_Y)?.FaultBadTTag);
            WriteField(esfStatusData.RepeatedBlocks.FirstOrDefault(blk => blk.SensorType == SensorDataType.GYRO_Y)?.FaultMissingMeas);
            WriteField(esfStatusData.RepeatedBlocks.FirstOrDefault(blk => blk.SensorType == SensorDataType.GYRO_Y)?.FaultNoisyMeas);
            // Ends the row only after all 99 fields are written. An early return between the first
            // WriteField and this call would leave a partial row for the next record's fields to
            // join.
            WriteLine();
        }
        #endregion
        #region private methods
        /// <summary>
        /// Writes one header row whose names must match Process field by field. Adding, removing or
        /// reordering a column in one method without the other shifts every later column under the
        /// wrong heading.
        /// </summary>
        protected override void WriteHeaders()
        {
            // The first two names head the elapsed-time column and the raw iTOW column, in the
            // order Process writes them.
            WriteField("ElapsedTimeInMsec");
            WriteField("iTOW");
            // These seven names match the message-level fields that Process writes right after the
            // two time columns, in the same sequence.
            WriteField("Version");
            WriteField("WtInitStatus");
            WriteField("MntAlgStatus");
            WriteField("InsInitStatus");
            WriteField("ImuInitStatus");
            WriteField("FusionMode");
            WriteField("NumSens");
            // Each sensor column is named by its SensorDataType member, a dot and its block
            // property. The sensor order is GYRO_Z, SPEED_TICK, SPEED, ACCEL_X, ACCEL_Y, ACCEL_Z,
            // GYRO_TEMP, GYRO_X, GYRO_Y. Within each sensor the order is IsSensorReady,
            // IsSensorUsed, CalibStatus, TimeStatus, Freq, Faults, then the four single fault
            // flags.
            WriteField("GYRO_Z.IsSensorReady");
            WriteField("GYRO_Z.IsSensorUsed");
            WriteField("GYRO_Z.CalibStatus");
            WriteField("GYRO_Z.TimeStatus");
            WriteField("GYRO_Z.Freq");
            WriteField("GYRO_Z.Faults");
            WriteField("GYRO_Z.FaultBadMeas");
            WriteField("GYRO_Z.FaultBadTTag");
            WriteField("GYRO_Z.FaultMissingMeas");
            WriteField("GYRO_Z.FaultNoisyMeas");
            // The SPEED_TICK names head columns 19 to 28 and line up with the second lookup group
            // in Process.
            WriteField("SPEED_TICK.IsSensorReady");
            WriteField("SPEED_TICK.IsSensorUsed");
            WriteField("SPEED_TICK.CalibStatus");
            WriteField("SPEED_TICK.TimeStatus");
            WriteField("SPEED_TICK.Freq");
            WriteField("SPEED_TICK.Faults");
            WriteField("SPEED_TICK.FaultBadMeas");
            WriteField("SPEED_TICK.FaultBadTTag");
            WriteField("SPEED_TICK.FaultMissingMeas");
            WriteField("SPEED_TICK.FaultNoisyMeas");
            WriteField("SPEED.IsSensorReady");
            WriteField("SPEED.IsSensorUsed");
            WriteField("SPEED.CalibStatus");
            WriteField("SPEED.TimeStatus");
            WriteField("SPEED.Freq");
            WriteField("SPEED.Faults");
            WriteField("SPEED.FaultBadMeas");
            WriteField("SPEED.FaultBadTTag");
            WriteField("SPEED.FaultMissingMeas");
            WriteField("SPEED.FaultNoisyMeas");
            // The accelerometer names start at column 39. Their X, Y, Z order has to stay the same
            // as the lookups in Process.
            WriteField("ACCEL_X.IsSensorReady");
            WriteField("ACCEL_X.IsSensorUsed");
            WriteField("ACCEL_X.CalibStatus");
            WriteField("ACCEL_X.TimeStatus");
            WriteField("ACCEL_X.Freq");
            WriteField("ACCEL_X.Faults");
            WriteField("ACCEL_X.FaultBadMeas");
            WriteField("ACCEL_X.FaultBadTTag");
            WriteField("ACCEL_X.FaultMissingMeas");
            WriteField("ACCEL_X.FaultNoisyMeas");
            WriteField("ACCEL_Y.IsSensorReady");
            WriteField("ACCEL_Y.IsSensorUsed");
            WriteField("ACCEL_Y.CalibStatus");
            WriteField("ACCEL_Y.TimeStatus");
            WriteField("ACCEL_Y.Freq");
            WriteField("ACCEL_Y.Faults");
            WriteField("ACCEL_Y.FaultBadMeas");
            WriteField("ACCEL_Y.FaultBadTTag");
            WriteField("ACCEL_Y.FaultMissingMeas");
            WriteField("ACCEL_Y.FaultNoisyMeas");
            WriteField("ACCEL_Z.IsSensorReady");
            WriteField("ACCEL_Z.IsSensorUsed");
            WriteField("ACCEL_Z.CalibStatus");
            WriteField("ACCEL_Z.TimeStatus");
            WriteField("ACCEL_Z.Freq");
            WriteField("ACCEL_Z.Faults");
            WriteField("ACCEL_Z.FaultBadMeas");
            WriteField("ACCEL_Z.FaultBadTTag");
            WriteField("ACCEL_Z.FaultMissingMeas");
            WriteField("ACCEL_Z.FaultNoisyMeas");
            // GYRO_TEMP heads columns 69 to 78 and sits between the accelerometer and X/Y
            // gyroscope groups, as it does in Process.
            WriteField("GYRO_TEMP.IsSensorReady");
            WriteField("GYRO_TEMP.IsSensorUsed");
            WriteField("GYRO_TEMP.CalibStatus");
            WriteField("GYRO_TEMP.TimeStatus");
            WriteField("GYRO_TEMP.Freq");
            WriteField("GYRO_TEMP.Faults");
            WriteField("GYRO_TEMP.FaultBadMeas");
            WriteField("GYRO_TEMP.FaultBadTTag");
            WriteField("GYRO_TEMP.FaultMissingMeas");
            WriteField("GYRO_TEMP.FaultNoisyMeas");
            WriteField("GYRO_X.IsSensorReady");
            WriteField("GYRO_X.IsSensorUsed");
            WriteField("GYRO_X.CalibStatus");
            WriteField("GYRO_X.TimeStatus");
            WriteField("GYRO_X.Freq");
            WriteField("GYRO_X.Faults");
            WriteField("GYRO_X.FaultBadMeas");
            WriteField("GYRO_X.FaultBadTTag");
            WriteField("GYRO_X.FaultMissingMeas");
            WriteField("GYRO_X.FaultNoisyMeas");
            // GYRO_Y's ten names close the header, so the 99th name matches the last field written
            // per row.
            WriteField("GYRO_Y.IsSensorReady");
            WriteField("GYRO_Y.IsSensorUsed");
            WriteField("GYRO_Y.CalibStatus");
            WriteField("GYRO_Y.TimeStatus");
            WriteField("GYRO_Y.Freq");
            WriteField("GYRO_Y.Faults");
            WriteField("GYRO_Y.FaultBadMeas");
            WriteField("GYRO_Y.FaultBadTTag");
            WriteField("GYRO_Y.FaultMissingMeas");
            WriteField("GYRO_Y.FaultNoisyMeas");
            // Ends the header row. The field count before this call has to equal the 99 fields
            // that Process writes for each record.
            WriteLine();
        }
        private object GetField(EsfMeasData data, SensorDataType dataType)
        {
            return data.Data.ContainsKey(dataType) ? (object)data.Data[dataType] : "";
        }
        #endregion
    }
}
