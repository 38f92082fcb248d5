using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Security.Cryptography;
using Lantedor.QualaZo.Configuration;
using Lantedor.QualaZo.Data;
using Lantedor.QualaZo.Data.DataSet;
using Lantedor.QualaZo.Data.Properties;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using Moq;
using Xunit;

namespace Data.Tests
{
    public class DataTests
    {
        // With the default offload setting, the hit query of the offload names the answers the hits
        // are stored under (their UserActionType names).
        [Fact]
        public void Default_offload_fetches_the_enforced_not_enforced_and_rejected_hits()
        {
            var queries = new List<string>();
            var interop = new SqlInterop(new Mock<IMessageManager>().Object, CapturingDirectOperation(queries));

            interop.GetAllHits(Guid.NewGuid(), null);

            Assert.Contains("h.userAction IN ('Enforced', 'NotEnforced', 'Reject')", Assert.Single(queries));
        }

        // Every script and query text of the resources parses as T-SQL as the code sends it (with
        // the arguments and clauses the code adds), and so does each statement run through EXEC.
        // SQL Server 2012's grammar: the oldest server the scripts call into
        // (sp_filestream_force_garbage_collection came with it).
        [Fact]
        public void Sql_scripts_and_queries_parse_with_the_statements_they_execute()
        {
            var sent = new List<string>();
            var interop = new SqlInterop(new Mock<IMessageManager>().Object, CapturingDirectOperation(sent));
            interop.DeleteAllRecords(false, false);
            interop.DeleteAllRecords(true, true);
            interop.GetAllHits(Guid.NewGuid(), DateTime.Now);
            interop.GetReads(Guid.NewGuid(), DateTime.Now, true);
            interop.GetReads(Guid.NewGuid(), DateTime.Now, true, false);
            sent.Add(string.Format(Resources.ScriptDBCreate_0, "QualaZo", @"C:\QualaZo\Data"));
            sent.Add(string.Format(Resources.ScriptDBCreateDefaultDirectory_0, "QualaZo"));
            sent.AddRange(new[] { Resources.ScriptDBConfigs_1, Resources.ScriptTables_2, Resources.ScriptStoredProcedures_3, Resources.ScriptRelations_5 });

            var executed = new List<string>();
            sent.ForEach(script => Parse(script).Accept(new ExecutedStrings(executed)));
            Assert.NotEmpty(executed);
            executed.ForEach(statement => Parse(statement));
        }

        // Enumerated through the non-generic interface, as data binding does, the position and
        // user-login readers give each row's record, not null.
        [Fact]
        public void Position_and_login_readers_give_each_row_through_the_non_generic_enumerator()
        {
            var positionId = Guid.NewGuid();
            var positions = new DataTable();
            foreach (var type in new[] { typeof(Guid), typeof(DateTime), typeof(double), typeof(double), typeof(double), typeof(double) })
            {
                positions.Columns.Add(null, type);
            }
            positions.Rows.Add(positionId, DateTime.UtcNow, 45.5, -73.6, 90.0, 30.0);
            var loginId = Guid.NewGuid();
            var logins = new DataTable();
            foreach (var type in new[] { typeof(Guid), typeof(Guid), typeof(DateTime), typeof(DateTime) })
            {
                logins.Columns.Add(null, type);
            }
            logins.Rows.Add(loginId, Guid.NewGuid(), DateTime.UtcNow, DBNull.Value);

            var position = Assert.Single(NonGenericItems(new Lantedor.QualaZo.Data.SqlClient.PatrollerPositionReaderWrapper(positions.CreateDataReader())));
            var login = Assert.Single(NonGenericItems(new Lantedor.QualaZo.Data.SqlClient.UserLoginReaderWrapper(logins.CreateDataReader())));

            Assert.Equal(positionId, Assert.IsType<Lantedor.QualaZo.Common.Services.GeneratedProxy.PositionData>(position).PositionId);
            Assert.Equal(loginId, Assert.IsType<Lantedor.LicensePlateManagement.Common.Entities.UserLoginData>(login).UserLoginId);
        }

        // The cities of the read evidences are read through a reader that is closed afterwards,
        // which gives its connection back.
        [Fact]
        public void Cities_of_read_evidences_close_their_reader()
        {
            var reader = new Mock<IDataReader>();
            var direct = new Mock<ISqlDirectOperation>();
            direct.Setup(d => d.ExecuteReaderText(It.IsAny<string>())).Returns(reader.Object);
            var interop = new SqlInterop(new Mock<IMessageManager>().Object, direct.Object);

            interop.GetAllCitiesForReadEvidences(DateTime.Today, DateTime.Now);

            reader.Verify(r => r.Dispose());
        }

        private static List<object> NonGenericItems(System.Collections.IEnumerable items)
        {
            var list = new List<object>();
            foreach (object item in items)
            {
                list.Add(item);
            }
            return list;
        }

        private static ISqlDirectOperation CapturingDirectOperation(List<string> sent)
        {
            var direct = new Mock<ISqlDirectOperation>();
            direct.Setup(d => d.ExecuteNonQueryText(It.IsAny<string>(), It.IsAny<bool>())).Callback<string, bool>((text, _) => sent.Add(text));
            direct.Setup(d => d.ExecuteReaderText(It.IsAny<string>(), It.IsAny<int>())).Callback<string, int>((text, _) => sent.Add(text))
                  .Returns(new Mock<IDataReader>().Object);
            return direct.Object;
        }

        private static TSqlFragment Parse(string script)
        {
            var fragment = new TSql110Parser(true).Parse(new StringReader(script), out IList<ParseError> errors);
            Assert.True(errors.Count == 0, string.Join(Environment.NewLine, errors.Select(e => e.Line + ": " + e.Message)) + Environment.NewLine + script);
            return fragment;
        }

        // The text of each EXEC('...') of a script.
        private class ExecutedStrings : TSqlFragmentVisitor
        {
            private readonly List<string> m_executed;

            public ExecutedStrings(List<string> executed)
            {
                m_executed = executed;
            }

            public override void Visit(ExecutableStringList node)
            {
                m_executed.Add(string.Concat(node.Strings.Cast<StringLiteral>().Select(s => s.Value)));
            }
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
