/*
 * Builds one T-SQL batch that counts how many reads, hits and positions an offload would carry,
 * and returns them as a single row with three columns. Build writes the variable declarations
 * first and then nests three scalar subqueries produced by the private builders.
 * BuildReadsCountQuery picks one of four read queries from the offload event-type flags. Each
 * builder reads SettingsManager.SettingIsOffloadIncremental separately and, when it is set,
 * filters on @PreviousBackupOperationTime, which exists only because Build declares it earlier in
 * the same batch.
 */
using System;
using System.Text;
using Lantedor.QualaZo.Configuration;

namespace Lantedor.QualaZo.Data.Queries
{
    internal static class OffloadQueries
    {
        /// <summary>
        /// These hold the same text as the three column aliases written into the final SELECT in
        /// Build.
        /// </summary>
        private const string HitsCountColumnName = "HitsCount";
        private const string PositionsCountColumnName = "PositionsCount";
        private const string ReadsCountColumnName = "ReadsCount";

        public static string Build(Guid unitId)
        {
            Guard.NotEmptyGuid(unitId, "unitId");

            var sb = new StringBuilder();

            sb.AppendLine("DECLARE   @PatrollerId uniqueidentifier ");
            // Guid.ToString() gives the 36-character hyphenated form, so the quoted literal is
            // converted to uniqueidentifier by the SET.
            sb.AppendLine("SET       @PatrollerId = '" + unitId.ToString() + "'");

            // These declarations must come before the subqueries, because the incremental filters
            // in every builder refer to @PreviousBackupOperationTime.
            if (SettingsManager.SettingIsOffloadIncremental)
            {
                sb.AppendLine("DECLARE   @PreviousBackupOperationTime DATETIME ");
                sb.AppendLine("SELECT    @PreviousBackupOperationTime = [VariableValue] FROM      [dbo].[SystemVariables] WHERE     VariableName = 'DateLastClientBackup' ");
                sb.AppendLine("IF @PreviousBackupOperationTime IS NULL ");
                sb.AppendLine("BEGIN ");
                // Without this default, a NULL variable would make every ">
                // @PreviousBackupOperationTime" comparison unknown and count nothing. With
                // 1970-01-01, every row dated later is counted.
                sb.AppendLine("SET @PreviousBackupOperationTime = '1970-01-01' ");
                sb.AppendLine("END ");
            }

            // Each subquery yields one scalar, so the outer SELECT has no FROM and always returns
            // exactly one row.
            sb.Append("SELECT ");
            sb.Append("(" + BuildReadsCountQuery() + ") as ReadsCount, ");
            sb.Append("(" + BuildHitsCountQuery() + ") as HitsCount, ");
            sb.Append("(" + BuildPositionsCountQuery() + ") as PositionsCount");

            return sb.ToString();
        }


        /// <summary>
        /// Counts every read of the unit. In incremental mode, only reads with a timestamp after
        /// the last client backup are counted.
        /// </summary>
        private static string BuildAllReadsCountQuery()
        {
            var optionalIncrementalSqlQueryColumn =
                SettingsManager.SettingIsOffloadIncremental ? "AND timestamp > @PreviousBackupOperationTime " : string.Empty;

            // The tab characters are the only separators between keywords and operands; removing
            // them would glue, for example, SELECT and COUNT together.
            return "SELECT" +
                   "\t\tCOUNT(readID) " +
                   "FROM" +
                   "\t\t[dbo].Reads " +
                   "WHERE" +
                   "\t\tunitID = @PatrollerId " +
                   optionalIncrementalSqlQueryColumn;
        }

        /// <summary>
        /// Counts hits whose userAction is in the CSV derived from the offload event types.
        /// </summary>
        private static string BuildHitsCountQuery()
        {
            var userActionCsv = SettingsManager.SettingOffloadEventTypes.HitsToUserActionTypeCsv();

            // {0} and {1} make the NOT EXISTS reject a hit that has a hide_coverttype attribute
            // with a value other than '1'. A hit with no such attribute, or with value '1', is
            // counted. Any literal brace added to this format string must be doubled.
            return string.Format("SELECT  " +
                                 "COUNT(hitID) " +
                                 "FROM    Hits h " +
                                 "WHERE   NOT EXISTS" +
                                 "(SELECT       *                    " +
                                 "FROM         HitAttributes ha                    " +
                                 "INNER JOIN   Attributes a                    " +
                                 "ON           ha.attributeid = a.attributeid                    " +
                                 "WHERE        ha.hitid = h.hitid                    " +
                                 "AND          a.attributename = '{0}'                    " +
                                 "AND          a.value != '{1}') " +
                                 "AND    h.userAction in ({2}) " +
                                 (SettingsManager.SettingIsOffloadIncremental ? "AND     h.datetimestamp > @PreviousBackupOperationTime " : string.Empty),
                "hide_coverttype", 1, userActionCsv);
        }

        /// <summary>
        /// Used when no read event type is enabled, so ReadsCount is 0 without touching the Reads
        /// table.
        /// </summary>
        private static string BuildNoReadCountQuery()
        {
            return "SELECT 0 ";
        }

        /// <summary>
        /// Counts unit states that have both latitude and longitude.
        /// </summary>
        private static string BuildPositionsCountQuery()
        {
            // The optional clause ends with its own AND, so the latitude and longitude tests stay
            // valid whether the incremental filter is present or not.
            return string.Format(
                "SELECT  " +
                "COUNT(unitStateID) " +
                "FROM    UnitStates us " +
                "WHERE   " + ((SettingsManager.SettingIsOffloadIncremental) ? "us.timestamp > @PreviousBackupOperationTime AND " : string.Empty) +
                "NOT us.latitude IS NULL AND NOT us.longitude IS NULL");
        }


        /// <summary>
        /// Counts distinct read IDs from three branches joined by UNION, which removes duplicates,
        /// so a read found in several branches counts once.
        /// </summary>
        private static string BuildReadsAndHitsCountQuery()
        {
            var userActionCsv = SettingsManager.SettingOffloadEventTypes.HitsToUserActionTypeCsv();

            var offloadIncremental =
                SettingsManager.SettingIsOffloadIncremental ? "AND R.timestamp > @PreviousBackupOperationTime " : string.Empty;

            var builder = new StringBuilder();
            builder.Append("SELECT\t");
            builder.Append("DISTINCT ");
            builder.Append("COUNT(*) AS Total FROM ( " + "\t");
            builder.Append("SELECT\t\tR.readID " + "\t");
            builder.Append("FROM\t\t[dbo].Reads AS R " + "\t");
            // The first branch takes the unit's reads that have no hit and that no
            // VehicleOvertimeGUID attribute refers to. An attribute value that is not a valid GUID
            // makes the CAST fail, and the whole batch errors.
            builder.Append("WHERE\t\tunitID = @PatrollerId " +
                           "    AND         NOT EXISTS" +
                           "( SELECT readID FROM Hits WHERE r.readId = Hits.readID )" +
                           "     AND         readID NOT IN" +
                           "( SELECT CAST(value as uniqueidentifier) FROM Attributes where attributeName = 'VehicleOvertimeGUID' ) " +
                           offloadIncremental);
            // The second branch takes the reads of hits that pass the same hide_coverttype and
            // userAction rules as BuildHitsCountQuery.
            builder.Append(" UNION " +
                           "     SELECT              R.readID " +
                           "    FROM                Hits  AS H " +
                           "    LEFT OUTER JOIN     [dbo].Reads AS R " +
                           "    ON                  H.readid = R.readid " +
                           "    WHERE               NOT EXISTS " +
                           "    ( " +
                           "        SELECT       * " +
                           "        FROM         HitAttributes HA " +
                           "        INNER JOIN   Attributes A " +
                           "        ON           HA.attributeid = A.attributeid " +
                           "        WHERE        HA.hitid = H.hitid " +
                           "        AND          A.attributename = 'hide_coverttype' " +
                           "        AND          A.value != '1' " +
                           "    ) " +
                           "    AND H.userAction in (" +
                           userActionCsv +
                           ") " +
                           offloadIncremental);
            // The third branch takes reads whose ID, cast to text, equals the VehicleOvertimeGUID
            // attribute value of a hit with a matching userAction.
            builder.Append("UNION " +
                           "     SELECT              R.readID " +
                           "    FROM                Hits AS H " +
                           "    INNER JOIN          READS AS R " +
                           "    ON                  EXISTS " +
                           "    ( " +
                           "        SELECT      * " +
                           "        FROM        HitAttributes AS HA " +
                           "        INNER JOIN  ATTRIBUTES AS A " +
                           "        ON          HA.attributeid = A.attributeid " +
                           "        AND         A.attributename = 'VehicleOvertimeGUID' " +
                           "        WHERE       H.hitid = HA.hitid " +
                           "        AND         A.value = CAST(R.readid as nvarchar(50)) " +
                           "    ) " +
                           "     WHERE H.userAction in (" +
                           userActionCsv +
                           ") " +
                           offloadIncremental);
            builder.Append(") AS T");

            return builder.ToString();
        }

        /// <summary>
        /// This chooses the builder from two flag groups. Read alone picks the all-reads query;
        /// Read plus any hit-related read flag picks the union query; only hit-related flags pick
        /// BuildReadsOfHitsCountQuery; and neither group yields SELECT 0. For example, ReadAfterHit
        /// alone goes to BuildReadsOfHitsCountQuery.
        /// </summary>
        private static string BuildReadsCountQuery()
        {
            bool allReadsOn = SettingsManager.SettingOffloadEventTypes.HasFlag(QualaZo.Configuration.OffloadEventType.Read);
            bool readsOfHitsOn =
                (SettingsManager.SettingOffloadEventTypes.HasFlag(QualaZo.Configuration.OffloadEventType.ReadBeforeHit))
                || (SettingsManager.SettingOffloadEventTypes.HasFlag(QualaZo.Configuration.OffloadEventType.ReadOfHit))
                || (SettingsManager.SettingOffloadEventTypes.HasFlag(QualaZo.Configuration.OffloadEventType.ReadAfterHit));

            if (allReadsOn && !readsOfHitsOn)
            {
                return BuildAllReadsCountQuery();
            }
            if (readsOfHitsOn && allReadsOn)
            {
                return BuildReadsAndHitsCountQuery();
            }
            if (!readsOfHitsOn)
            {
                return BuildNoReadCountQuery();
            }
            return BuildReadsOfHitsCountQuery();
        }

        /// <summary>
        /// This is like BuildReadsAndHitsCountQuery without the branch for reads that have no hit.
        /// {2} fills both userAction lists, while {3} and {5} put the incremental filter on r1 and
        /// r2, so each branch filters its own read alias. The CRLF pieces only lay out the text.
        /// </summary>
        private static string BuildReadsOfHitsCountQuery()
        {
            var userActionCsv = SettingsManager.SettingOffloadEventTypes.HitsToUserActionTypeCsv();
            return string.Format("SELECT " +
                                 "    DISTINCT COUNT(*) " + "\r\n" +
                                 "                    FROM       " + "\r\n" +
                                 "                    (" + "\r\n" +
                                 "                        SELECT  r1.readID" +
                                 "  FROM Hits h" + "\r\n" +
                                 "                        left outer join reads r1 on h.readid = r1.readid" + "\r\n" +
                                 "                            WHERE NOT EXISTS" + "\r\n" +
                                 "                                (" + "\r\n" +
                                 "                                    SELECT       * " + "\r\n" +
                                 "                                    FROM         HitAttributes ha " + "\r\n" +
                                 "                                    INNER JOIN   Attributes a " + "\r\n" +
                                 "                                    ON           ha.attributeid = a.attributeid " + "\r\n" +
                                 "                                    WHERE        ha.hitid = h.hitid " + "\r\n" +
                                 "                                    AND          a.attributename = '{0}' " + "\r\n" +
                                 "                                    AND          a.value != '{1}'" + "\r\n" +
                                 "                                ) " + "\r\n" +
                                 "                            AND h.userAction in ({2}) " + "\r\n" +
                                 "                            {3}" + "\r\n" +
                                 "" + "\r\n" +
                                 "                        UNION" + "\r\n" +
                                 "\t                    SELECT r2.readID FROM Hits h" + "\r\n" +
                                 "                        inner join reads r2 on exists" + "\r\n" +
                                 "                                                (" + "\r\n" +
                                 "                                                      select *" + "\r\n" +
                                 "                                                      from hitattributes har2 " + "\r\n" +
                                 "                                                      inner join attributes ar2 on har2.attributeid = ar2.attributeid and ar2.attributename = '{4}'" + "\r\n" +
                                 "                                                      where h.hitid = har2.hitid" + "\r\n" +
                                 "                                                      and ar2.value = CAST(r2.readid as nvarchar(50))" + "\r\n" +
                                 "                                                ) " + "\r\n" +
                                 "                            WHERE h.userAction in ({2})" + "\r\n" +
                                 "                            {5} " + "\r\n" +
                                 "                    ) AS T",
                                 "hide_coverttype", 1,
                                 userActionCsv, SettingsManager.SettingIsOffloadIncremental ? "AND r1.timestamp > @PreviousBackupOperationTime " : string.Empty,
                                 "VehicleOvertimeGUID", SettingsManager.SettingIsOffloadIncremental ? "AND r2.timestamp > @PreviousBackupOperationTime " : string.Empty);
        }
    }
}
