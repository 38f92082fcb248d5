using System;
using System.Data;
using System.Data.Common;
using System.Reflection;
using Lantedor.QualaZo.Common.Data;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.Identity;
using Lantedor.QualaZo.Common.Security.Permissions;
using Lantedor.QualaZo.Data;
using Lantedor.QualaZo.Data.DataSet;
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

            public override IDataReader ExecuteReader(DbCommand command) => Rows.CreateDataReader();

            public override int ExecuteNonQuery(DbCommand command)
            {
                UserStatus = command.Parameters[BuildParameterName("UserStatus")].Value;
                return 0;
            }

            public override object GetParameterValue(DbCommand command, string name) => 0;
        }
    }
}
