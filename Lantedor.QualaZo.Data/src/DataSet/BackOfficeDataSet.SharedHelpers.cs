using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Text.RegularExpressions;
using Lantedor.QualaZo.Common.Data;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Interfaces.Identity;

namespace Lantedor.QualaZo.Data.DataSet
{
    /// <summary>
    /// The members of the data set that the other parts of the class use and no other file holds:
    /// the keys of GetEmptyRead, the zone queries, the row-bound event throttling and the shared
    /// attribute, unit state, upload-flag and user readers.
    /// </summary>
    public partial class BackOfficeDataSet
    {
        /// <summary>Key of the read id in the dictionary returned by GetEmptyRead.</summary>
        public const string ReadId = "ReadId";

        /// <summary>Key of the unit state id in the dictionary returned by GetEmptyRead.</summary>
        public const string UnitStateId = "UnitStateId";

        private static readonly Regex LowerAlphaPattern = new Regex(@"[^a-z]", RegexOptions.Compiled);
        private static readonly Regex AlphaNumericPattern = new Regex(@"^[A-Za-z0-9]", RegexOptions.Compiled);

        /// <summary>Watermark written with an image that has none.</summary>
        private static readonly byte[] s_emptyWatermark = new byte[0];

        /// <summary>Start of the read search; SearchReadsByZone appends the zone join and the WHERE clause.</summary>
        private static readonly string m_searchReadsByZone = "SELECT v.[readID] AS [Guid] FROM [dbo].[Reads] v ";

        /// <summary>
        /// The read locations query with a @ZoneName table (read id, zone name) that
        /// ReadVehicleLocationsByZone joins on.
        /// </summary>
        private static readonly string m_getReadLocationsByZone = GetReadLocationsQuery + "; " +
            "DECLARE @ZoneName TABLE " +
            "(ReadID UNIQUEIDENTIFIER NOT NULL PRIMARY KEY, zoneName nvarchar(max)); " +
            "INSERT @ZoneName " +
            "SELECT ReadAttributes.readID, MAX(Attributes.value) " +
            "FROM ReadAttributes INNER JOIN Attributes " +
            "ON ReadAttributes.attributeID = Attributes.attributeID " +
            "WHERE Attributes.attributeName = N'ZoneName' " +
            "GROUP BY ReadAttributes.readID; ";

        /// <summary>Least time between two row-bound events, so loading many rows does not flood the listeners.</summary>
        private readonly TimeSpan m_distanceBetweenEventsTimeSpan = TimeSpan.FromSeconds(1);

        private DateTime m_lastFiredRowEventTime = DateTime.MinValue;

        /// <summary>
        /// Raises ReportsRowAdded with the number of rows loaded so far, at most once per
        /// m_distanceBetweenEventsTimeSpan.
        /// </summary>
        private void ReportsHandleRowChanged(object sender, DataRowChangeEventArgs e)
        {
            if (ReportsRowAdded == null || e.Action != DataRowAction.Add)
                return;

            var currentTime = DateTime.Now;
            if (currentTime - m_distanceBetweenEventsTimeSpan <= m_lastFiredRowEventTime)
                return;

            ReportsRowAdded(new RowBoundEventArgs(e.Row.Table.Rows.Count, currentTime));
            m_lastFiredRowEventTime = currentTime;
        }

        /// <summary>
        /// Writes an attribute (name and value) and returns the id the database gives it.
        /// </summary>
        private Guid WriteRecordAttribute(RecordAttribute pAttribute, DbTransaction pDbTransaction)
        {
            lock (m_commandWriteAttribute)
            {
                QualazoDatabase.Database.SetParameterValue(m_commandWriteAttribute, "AttributeName", pAttribute.Key);
                QualazoDatabase.Database.SetParameterValue(m_commandWriteAttribute, "Value", pAttribute.Value);

                if (pDbTransaction != null)
                {
                    QualazoDatabase.Database.ExecuteNonQuery(m_commandWriteAttribute, pDbTransaction);
                }
                else
                {
                    QualazoDatabase.Database.ExecuteNonQuery(m_commandWriteAttribute);
                }

                var returnValue = (int)QualazoDatabase.Database.GetParameterValue(m_commandWriteAttribute, "RETURN_VALUE");
                if (returnValue != 0)
                {
                    Exception cause = new Exception(string.Format("Error number: {0}", returnValue));
                    throw new Exception(string.Format(InsertRecordErrorMessage, m_commandWriteAttribute.CommandText), cause);
                }

                return (Guid)QualazoDatabase.Database.GetParameterValue(m_commandWriteAttribute, "AttributeID");
            }
        }

        /// <summary>
        /// Runs a mark-as-uploaded procedure for a read and returns its return value.
        /// </summary>
        private int MarkAsUploaded(Guid pReadId, bool pIsUploaded, DbCommand pCommand)
        {
            QualazoDatabase.Database.AddInParameter(pCommand, "ReadID", DbType.Guid, pReadId);
            QualazoDatabase.Database.AddInParameter(pCommand, "IsUploaded", DbType.Boolean, pIsUploaded);
            QualazoDatabase.Database.AddParameter(pCommand, "RETURN_VALUE", DbType.Int32, ParameterDirection.ReturnValue, string.Empty, DataRowVersion.Default, null);

            QualazoDatabase.Database.ExecuteNonQuery(pCommand);

            return (int)QualazoDatabase.Database.GetParameterValue(pCommand, "RETURN_VALUE");
        }

        /// <summary>
        /// Writes a unit state through the given procedure command, inside the transaction when one
        /// is given.
        /// </summary>
        private void WriteUnitState(UnitState pUnitState, DbTransaction pDbTransaction, DbCommand pCommand)
        {
            Address address = pUnitState.Address;
            QualazoDatabase.Database.AddInParameter(pCommand, "UnitStateID", DbType.Guid, pUnitState.UnitStateId);
            QualazoDatabase.Database.AddInParameter(pCommand, "TimeStamp", DbType.DateTime, pUnitState.TimeStamp);
            QualazoDatabase.Database.AddInParameter(pCommand, "UnitID", DbType.Guid, pUnitState.Unit?.UnitId);
            QualazoDatabase.Database.AddInParameter(pCommand, "UserID", DbType.Guid, pUnitState.User?.UserId);
            QualazoDatabase.Database.AddInParameter(pCommand, "Latitude", DbType.Double, pUnitState.Position?.Location.Y);
            QualazoDatabase.Database.AddInParameter(pCommand, "Longitude", DbType.Double, pUnitState.Position?.Location.X);
            QualazoDatabase.Database.AddInParameter(pCommand, "Heading", DbType.Double, pUnitState.Position?.Heading.Degree);
            QualazoDatabase.Database.AddInParameter(pCommand, "Speed", DbType.Double, pUnitState.Speed);
            QualazoDatabase.Database.AddInParameter(pCommand, "StreetNumber", DbType.Int32, address?.CivicNumber ?? 0);
            QualazoDatabase.Database.AddInParameter(pCommand, "StreetName", DbType.String, address?.Street ?? string.Empty);
            QualazoDatabase.Database.AddInParameter(pCommand, "City", DbType.String, address?.City ?? string.Empty);
            QualazoDatabase.Database.AddInParameter(pCommand, "PostalCode", DbType.String, address?.PostalCode ?? string.Empty);
            QualazoDatabase.Database.AddInParameter(pCommand, "BackwardIntersectionStreetName", DbType.String, address?.BackwardIntersectionStreetName ?? string.Empty);
            QualazoDatabase.Database.AddInParameter(pCommand, "ForwardIntersectionStreetName", DbType.String, address?.ForwardIntersectionStreetName ?? string.Empty);
            QualazoDatabase.Database.AddInParameter(pCommand, "RadiusOfCurvature", DbType.Double, pUnitState.RadiusOfCurvature);
            QualazoDatabase.Database.AddInParameter(pCommand, "ArcLengthDistance", DbType.Double, pUnitState.ArcLengthDistance);
            QualazoDatabase.Database.AddParameter(pCommand, "RETURN_VALUE", DbType.Int32, ParameterDirection.ReturnValue, string.Empty, DataRowVersion.Default, null);

            if (pDbTransaction != null)
            {
                QualazoDatabase.Database.ExecuteNonQuery(pCommand, pDbTransaction);
            }
            else
            {
                QualazoDatabase.Database.ExecuteNonQuery(pCommand);
            }

            var returnValue = (int)QualazoDatabase.Database.GetParameterValue(pCommand, "RETURN_VALUE");
            if (returnValue != 0)
            {
                Exception cause = new Exception(string.Format("Error number: {0}", returnValue));
                throw new Exception(string.Format(InsertRecordErrorMessage, pCommand.CommandText), cause);
            }
        }

        /// <summary>
        /// Reads every user the command returns.
        /// </summary>
        private List<IUser> ReadUsers(DbCommand pCommand)
        {
            var users = new List<IUser>();
            using (IDataReader dataReader = QualazoDatabase.Database.ExecuteReader(pCommand))
            {
                while (dataReader.Read())
                {
                    IUser user = MobileTranslator.CreateUser(dataReader);
                    if (user != null)
                    {
                        users.Add(user);
                    }
                }
            }

            return users;
        }
    }
}
