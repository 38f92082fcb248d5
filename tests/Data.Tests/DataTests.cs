using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using Lantedor.QualaZo.Configuration;
using Lantedor.QualaZo.Data;
using Lantedor.QualaZo.Data.DataSet;
using Xunit;

namespace Data.Tests
{
    public class DataTests
    {
        [Fact]
        public void Offloaded_hits_are_filtered_by_the_user_action_names_of_the_chosen_hit_kinds()
        {
            Assert.Equal("'HotlistHit', 'Overpayment'", (OffloadEventType.HotlistHits | OffloadEventType.Overpayment | OffloadEventType.Read).HitsToUserActionTypeCsv());
            Assert.Equal("'Overtime'", OffloadEventType.Overtime.HitsToUserActionTypeCsv());
            Assert.Equal("''", OffloadEventType.Read.HitsToUserActionTypeCsv());
        }

        [Fact]
        public void Database_of_the_patroller_targets_the_configured_server_and_catalog_with_long_running_procedures()
        {
            string previous = SettingsManager.SettingConnectionStringFormat;
            SettingsManager.SettingConnectionStringFormat = "Data Source=127.0.0.1,14339;Initial Catalog={0};Integrated Security=True;Connect Timeout=1";
            try
            {
                using (var database = new QualaZoDatabase("PatrolDb"))
                {
                    var builder = new SqlConnectionStringBuilder(database.Database.ConnectionString);
                    Assert.Equal("PatrolDb", builder.InitialCatalog);
                    Assert.Equal("127.0.0.1,14339", builder.DataSource);
                    Assert.Same(database.CreateConnection(), database.CreateConnection());

                    DbCommand command = database.GetStoredProcedureCommand("DEBUG_OE_GetReadIdsFromDate_Read");
                    database.Database.AddInParameter(command, "ReadID", DbType.Guid);
                    database.Database.SetParameterValue(command, "ReadID", System.Guid.Empty);

                    Assert.IsType<SqlCommand>(command);
                    Assert.Equal(CommandType.StoredProcedure, command.CommandType);
                    Assert.Equal(1800, command.CommandTimeout);
                    Assert.Equal("@ReadID", command.Parameters[0].ParameterName);
                }
            }
            finally
            {
                SettingsManager.SettingConnectionStringFormat = previous;
            }
        }
    }
}
