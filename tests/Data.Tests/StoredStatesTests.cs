using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Reflection;
using Lantedor.QualaZo.Common.Data;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.Identity;
using Lantedor.QualaZo.Common.Security.Permissions;
using Lantedor.QualaZo.Data;
using Lantedor.QualaZo.Data.DataSet;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using Xunit;

namespace Data.Tests
{
    // Part 011: the states the data layer stores or raises meet the members their readers test.
    public class StoredStatesTests
    {
        // A read from another site brings a user this database lacks: the user is written, and
        // read back through the translator as the login checks see it, as active.
        [Fact]
        public void A_remote_reads_user_is_stored_and_read_back_as_active()
        {
            var database = new RecordingDatabase();
            var dataSet = new BackOfficeDataSet { QualazoDatabase = database.Wrapper };
            var user = new SecurityCenterUser(Guid.NewGuid(), "Remote officer", "remote", string.Empty, AccessLevelType.None, null);
            var vehicle = new Vehicle(DateTime.UtcNow, null, user, ReadSourceType.MobileCamera, "ABC123", null);

            typeof(BackOfficeDataSet).GetMethod("CheckRemoteUser", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(dataSet, new object[] { vehicle });

            var users = new DataTable();
            foreach (var type in new[] { typeof(Guid), typeof(string), typeof(string), typeof(string), typeof(int), typeof(DateTime), typeof(int), typeof(bool), typeof(int) })
            {
                users.Columns.Add(null, type);
            }
            users.Rows.Add(user.UserId, user.FullName, user.LoginName, string.Empty, database.UserStatus, DateTime.MaxValue, 0, false, (int)UserType.SecurityCenter);
            using (var reader = users.CreateDataReader())
            {
                reader.Read();
                Assert.Equal(UserStatus.Actif, MobileTranslator.CreateUser(reader).UserStatus);
            }
        }

        // A CurbSense user, stored as every user is (name the full name, identifier the login name,
        // in the columns of DEBUG_OE_GetUsers_Read), is read back with each name in its place.
        [Fact]
        public void A_cloud_user_is_read_back_with_its_login_and_full_name()
        {
            var database = new RecordingDatabase();
            var user = new CloudUser("OFFICER@CITY", "tenant", "principal", "Cloud Officer", Guid.NewGuid());
            foreach (var type in new[] { typeof(Guid), typeof(string), typeof(string), typeof(string), typeof(int), typeof(DateTime), typeof(int), typeof(bool), typeof(int), typeof(string), typeof(string) })
            {
                database.Rows.Columns.Add(null, type);
            }
            database.Rows.Rows.Add(user.UserId, user.FullName, user.LoginName, string.Empty, 0, DateTime.MaxValue, 0, false, (int)UserType.Cloud, user.TenantId, user.PrincipalId);

            var dataSet = new BackOfficeDataSet { QualazoDatabase = database.Wrapper };
            dataSet.InitializeCommands();
            var stored = dataSet.ReadUser(user.UserId);

            Assert.Equal(user.LoginName, stored.LoginName);
            Assert.Equal(user.FullName, stored.FullName);
        }

        // A database whose version record has no version guid is refused with the state that the
        // workspace shows as an incompatible database.
        [Fact]
        public void A_database_without_a_version_guid_is_refused_as_incompatible()
        {
            var database = new RecordingDatabase();
            database.Rows.Columns.Add("versionGuid", typeof(Guid));
            database.Rows.Columns.Add("databaseUpdateDate", typeof(DateTime));
            database.Rows.Rows.Add(DBNull.Value, DateTime.UtcNow);
            var dataSet = new BackOfficeDataSet { QualazoDatabase = database.Wrapper };

            var refused = Assert.Throws<DatabaseNotAvailableException>(() => dataSet.ReadDatabaseInfo());
            Assert.Equal(DatabaseState.IncompatibleVersion, refused.DatabaseState);
        }

        // A read without an address written after one with an address is stored without the
        // first read's street, city and postal code.
        [Fact]
        public void A_read_without_an_address_does_not_take_the_previous_reads_address()
        {
            var database = new RecordingDatabase();
            var dataSet = new BackOfficeDataSet { QualazoDatabase = database.Wrapper };
            dataSet.InitializeCommands();
            var user = new SecurityCenterUser(Guid.NewGuid(), "Officer", "officer", string.Empty, AccessLevelType.None, null);
            var first = new Vehicle(DateTime.UtcNow, null, user, ReadSourceType.MobileCamera, "ABC123", null) { Address = new Address(12, "Main Street", "Springfield", "H0H 0H0", "First Avenue", "Second Avenue") };
            var second = new Vehicle(DateTime.UtcNow, null, user, ReadSourceType.MobileCamera, "XYZ789", null);

            dataSet.WriteVehicle(first, TimeSpan.FromHours(1), null);
            dataSet.WriteVehicle(second, TimeSpan.FromHours(1), null);

            var written = database.Written[database.Written.Count - 1];
            Assert.Equal("XYZ789", written["PlateOrPrimaryIdentifier"]);
            foreach (var name in new[] { "StreetNumber", "StreetName", "City", "PostalCode", "ForwardIntersectionStreetName", "BackwardIntersectionStreetName" })
            {
                Assert.Equal(DBNull.Value, written[name]);
            }
        }

        // A hit search over a date range with no further condition sends SQL that parses.
        [Fact]
        public void A_hit_search_by_dates_without_a_condition_sends_valid_sql()
        {
            var database = new RecordingDatabase();
            database.Rows.Columns.Add("GUID", typeof(Guid));
            var dataSet = new BackOfficeDataSet { QualazoDatabase = database.Wrapper };

            Assert.Empty(dataSet.SearchHitsByDateAndCovertType(string.Empty, DateTime.Today, DateTime.Now));

            new TSql110Parser(true).Parse(new StringReader(Assert.Single(database.Queries)), out IList<ParseError> errors);
            Assert.Empty(errors);
        }

        // Stands in for the SQL Server behind QualaZoDatabase: readers come from Rows, and each
        // stored-procedure write keeps its UserStatus and returns 0.
        private sealed class RecordingDatabase : QualaZoSqlDatabase
        {
            public RecordingDatabase() : base(string.Empty)
            {
                Wrapper = new QualaZoDatabase("Patroller");
                typeof(QualaZoDatabase).GetProperty(nameof(QualaZoDatabase.Database)).SetValue(Wrapper, this);
            }

            public QualaZoDatabase Wrapper { get; }

            public DataTable Rows { get; } = new DataTable();

            public object UserStatus { get; private set; }

            // The text of each query read, and the parameter values of each write.
            public List<string> Queries { get; } = new List<string>();

            public List<Dictionary<string, object>> Written { get; } = new List<Dictionary<string, object>>();

            public override IDataReader ExecuteReader(DbCommand command)
            {
                Queries.Add(command.CommandText);
                return Rows.CreateDataReader();
            }

            public override int ExecuteNonQuery(DbCommand command)
            {
                Written.Add(command.Parameters.Cast<DbParameter>().ToDictionary(p => p.ParameterName.TrimStart('@'), p => p.Value));
                if (command.Parameters.Contains(BuildParameterName("UserStatus")))
                {
                    UserStatus = command.Parameters[BuildParameterName("UserStatus")].Value;
                }
                return 0;
            }

            public override object GetParameterValue(DbCommand command, string name) => 0;
        }
    }
}
