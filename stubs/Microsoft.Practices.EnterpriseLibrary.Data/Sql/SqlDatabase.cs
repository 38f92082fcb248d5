// Stand-in for Microsoft.Practices.EnterpriseLibrary.Data.Sql.SqlDatabase (Enterprise Library Data
// Access Application Block): the Database wrapper over System.Data.SqlClient, whose parameter names
// take the "@" prefix.
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;

namespace Microsoft.Practices.EnterpriseLibrary.Data.Sql
{
    public class SqlDatabase : Database
    {
        public SqlDatabase(string connectionString)
            : base(connectionString, SqlClientFactory.Instance)
        {
        }

        public void AddInParameter(DbCommand command, string name, SqlDbType dbType)
        {
            AddInParameter(command, name, dbType, null);
        }

        public void AddInParameter(DbCommand command, string name, SqlDbType dbType, object value)
        {
            var parameter = new SqlParameter(BuildParameterName(name), dbType)
            {
                Direction = ParameterDirection.Input,
                Value = value ?? System.DBNull.Value
            };
            command.Parameters.Add(parameter);
        }

        protected override string BuildParameterName(string name)
        {
            return name.StartsWith("@") ? name : "@" + name;
        }
    }
}
