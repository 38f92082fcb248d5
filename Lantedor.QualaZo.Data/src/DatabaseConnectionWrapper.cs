using System;
using System.Data;
using System.Data.Common;


namespace Lantedor.QualaZo.Data
{
    /// <summary>
    /// Defines a wrapper around DataConnection. This is used to avoid opening multiple database connections
    /// causing thread safety issues with SQL Server when created with a second DataConnection and the first
    /// one was closed.
    /// </summary>
    public class DatabaseConnectionWrapper : DbConnection, IDisposable
    {
        
        #region Fields

        private string m_connectionString = string.Empty;
        private readonly DbConnection m_newConnection;
        #endregion

        #region Properties

        /// <summary>
        /// The connection string.
        /// </summary>
        public override string ConnectionString
        {
            get
            {
                return m_connectionString;
            }
            set
            {
                m_connectionString = value;
                if (m_newConnection != null)
                {
                    m_newConnection.ConnectionString = value;
                }
            }
        }

        /// <summary>
        /// The Database name.
        /// </summary>
        public override string Database
        {
            get
            {
                return m_newConnection.Database;
            }
        }

        /// <summary>
        /// The Data Source name.
        /// </summary>
        public override string DataSource
        {
            get
            {
                return m_newConnection.DataSource;
            }
        }

        /// <summary>
        /// The server version.
        /// </summary>
        public override string ServerVersion
        {
            get
            {
                return m_newConnection.ServerVersion;
            }
        }

        /// <summary>
        /// The database connection state.
        /// </summary>
        public override ConnectionState State
        {
            get
            {
                return m_newConnection.State;
            }
        }

        #endregion
        #region Methods

        /// <summary>
        /// Constructor. Creates a DatabaseConnectionWrapper.
        /// </summary>
        /// <param name="dbProviderFactory"></param>
        /// <param name="connectionString">A SQL Connection string.</param>
        public DatabaseConnectionWrapper(DbProviderFactory dbProviderFactory, string connectionString)
        {
            ConnectionString = connectionString;
            // The inner connection takes the connection string here, and again whenever it is set.
            m_newConnection = dbProviderFactory.CreateConnection();
            m_newConnection.ConnectionString = connectionString;
        }

        /// <summary>
        /// Changes database for the connection.
        /// </summary>
        /// <param name="databaseName"></param>
        public override void ChangeDatabase(string databaseName)
        {
            m_newConnection.ChangeDatabase(databaseName);
        }

        /// <summary>
        /// Closes the connection.
        /// </summary>
        public override void Close()
        {
            // Closing an already closed connection is skipped, so Close can be called repeatedly.
            if (m_newConnection.State != ConnectionState.Closed)
            {
                m_newConnection.Close();
            }
        }

        /// <summary>
        /// Opens the connection.
        /// </summary>
        public override void Open()
        {
            // Opening is skipped if the connection is already open. Many callers can therefore
            // call Open on the one shared connection.
            if (m_newConnection.State != ConnectionState.Open)
            {
                m_newConnection.Open();
            }
        }

        /// <summary>
        /// Disposing through IDisposable leaves the inner connection untouched, so a using block
        /// does not close the shared connection. Close must be called to release it.
        /// </summary>
        void IDisposable.Dispose()
        {
        }

        /// <summary>
        /// Transactions and commands are created on the inner connection, so they all share it.
        /// </summary>
        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            return m_newConnection.BeginTransaction(isolationLevel);
        }

        protected override DbCommand CreateDbCommand()
        {
            return m_newConnection.CreateCommand();
        }

        #endregion
    }
}
