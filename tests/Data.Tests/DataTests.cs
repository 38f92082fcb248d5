using System;
using System.Data.SqlClient;
using System.Net;
using System.Net.Sockets;
using Lantedor.QualaZo.Common.Security.Cryptography;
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

        // The patroller's database connects to the server of the configured connection format, to
        // the catalog it is given, with the stored password decrypted. No SQL Server runs here: a
        // listener on this machine stands for it and takes the connection.
        [Fact]
        public void Database_of_the_patroller_connects_to_the_configured_server_and_catalog()
        {
            string previous = SettingsManager.SettingConnectionStringFormat;
            var server = new TcpListener(IPAddress.Loopback, 0);
            server.Start();
            SettingsManager.SettingConnectionStringFormat = "Data Source=127.0.0.1," + ((IPEndPoint)server.LocalEndpoint).Port +
                ";Initial Catalog={0};User ID=patroller;Password=ENC:" + new DataProtection().ProtectForMachine("s3cret") + ";Connect Timeout=2";
            try
            {
                using (var database = new QualaZoDatabase("PatrolDb"))
                {
                    var connection = database.CreateConnection();
                    var accepted = server.AcceptTcpClientAsync();
                    Assert.ThrowsAny<Exception>(() => connection.Open());

                    Assert.True(accepted.Wait(TimeSpan.FromSeconds(5)));
                    var opened = new SqlConnectionStringBuilder(connection.ConnectionString);
                    Assert.Equal("PatrolDb", opened.InitialCatalog);
                    Assert.Equal("s3cret", opened.Password);
                }
            }
            finally
            {
                server.Stop();
                SettingsManager.SettingConnectionStringFormat = previous;
            }
        }
    }
}
