/*
 * Extends the Enterprise Library SqlDatabase so that GetConnection creates one connection on first
 * use and then returns that same object on every later call on this instance. The connection stays
 * in m_currentConnection until Dispose disposes it and clears the field.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using Microsoft.Practices.EnterpriseLibrary.Data.Sql;

namespace Lantedor.QualaZo.Data.DataSet
{
    /// <summary>
    /// Extended version of SqlDatabase to retain connection context.
    /// </summary>
    public class QualaZoSqlDatabase : SqlDatabase, IDisposable
    {
        #region Members

        private DbConnection m_currentConnection;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor; see base class.
        /// </summary>
        /// <param name="connectionString">Connection string.</param>
        public QualaZoSqlDatabase(string connectionString) :
            base(connectionString)
        {

        }

        #endregion

        #region IDisposable Members
        private bool m_disposed = false;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected void Dispose(bool disposing)
        {
            if (!m_disposed)
            {
                if (disposing)
                {
                    if (m_currentConnection != null)
                    {
                        m_currentConnection.Dispose();
                        // With the field cleared, a later GetConnection builds a fresh connection
                        // instead of returning the disposed one.
                        m_currentConnection = null;
                    }
                }
            }
            this.m_disposed = true;
        }

        ~QualaZoSqlDatabase()
        {
            Dispose(false);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Gets the connection and creates one if missing.
        /// </summary>
        /// <returns>Connection.</returns>
        public new DbConnection GetConnection()
        {
            // Only the first call builds the connection. Because the method hides the base one
            // with new, the cache is used only through an QualaZoSqlDatabase-typed reference, as in
            // QualaZoDatabase.CreateConnection.
            if (m_currentConnection == null)
            {
                var connection = new DatabaseConnectionWrapper(DbProviderFactory, ConnectionString);
                m_currentConnection = connection;

            }

            return m_currentConnection;
        }
        #endregion
    }
}
