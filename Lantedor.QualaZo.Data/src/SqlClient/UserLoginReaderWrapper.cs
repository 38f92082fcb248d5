/*
 * Streams user login sessions out of an already opened data reader as UserLoginData records, one
 * per row, read by fixed column position: session ID, user ID, login time and optional logout
 * time. The generic enumerator's iterator reads a row only when the next record is requested. The
 * wrapper takes ownership of the reader and disposes it with itself. Because the reader only moves
 * forward, the records can be enumerated once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

using Lantedor.LicensePlateManagement.Common.Entities;

namespace Lantedor.QualaZo.Data.SqlClient
{
    /// <summary>
    /// This class is a class wrapper to a <see cref="IDataReader"/> and serves the data by means of returning class instances.
    /// </summary>
    ///
    internal class UserLoginReaderWrapper : IEnumerable<UserLoginData>, IEnumerator, IDisposable
    {
        #region Members

        /// <summary>
        /// Record most recently built from a row and exposed through Current; it
        /// is null until the first row has been built.
        /// </summary>
        private UserLoginData m_current;

        /// <summary>
        /// Forward-only source shared by MoveNext and the generic enumerator, so a row consumed by
        /// one is not seen by the other; set to null once disposed.
        /// </summary>
        private IDataReader m_dataReader;

        /// <summary>
        /// Generic enumerator driven by MoveNext so that each row is built into Current.
        /// </summary>
        private IEnumerator<UserLoginData> m_rowEnumerator;

        private bool m_disposed;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the current data of the reader.
        /// </summary>
        public object Current
        {
            get { return m_current; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="UserLoginReaderWrapper"/> class.
        /// </summary>
        /// <param name="dataReader">Provides access to a data row.</param>
        public UserLoginReaderWrapper(IDataReader dataReader)
        {
            m_dataReader = dataReader;
        }

        #endregion

        #region IDisposable Implementation

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing">True to release both managed and unmanaged resources; False to release only unmanaged resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            // The flag lets Dispose be called more than once without disposing the reader twice.
            // The reader is touched only when disposing is true, because during finalization it
            // may already have been finalized itself.
            if (!m_disposed)
            {
                if (disposing)
                {
                    if (m_dataReader != null)
                    {
                        m_dataReader.Dispose();
                        m_dataReader = null;
                    }
                }
            }
            m_disposed = true;
        }
        #endregion

        #region Finalizer

        /// <summary>
        /// Releases unmanaged resources and performs other cleanup operations before the
        /// <see cref="UserLoginReaderWrapper"/> is reclaimed by garbage collection.
        /// </summary>
        ~UserLoginReaderWrapper()
        {
            Dispose(false);
        }

        #endregion

        #region IEnumerator Implementation

        /// <summary>
        /// Determines whether the enumerator can fetch the next data item.
        /// </summary>
        /// <returns>true if the enumerator was successfully advanced to the next data item; false if the enumerator has passed
        /// the end of the collection.</returns>
        public bool MoveNext()
        {
            // Drives the generic enumerator, which reads the next row and builds Current, so both
            // consume one forward-only stream of rows.
            if (m_rowEnumerator == null)
            {
                m_rowEnumerator = ((IEnumerable<UserLoginData>)this).GetEnumerator();
            }
            return m_rowEnumerator.MoveNext();
        }

        /// <summary>
        /// Resets fetching from the beginning of the enumeration.
        /// </summary>
        public void Reset()
        {
            // A data reader cannot go back to its first row, so restarting the enumeration is
            // refused with an exception.
            throw new NotSupportedException("Cannot reset this type of class");
        }
        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            // Non-generic enumeration uses the wrapper itself, driven by MoveNext and Current.
            return this;
        }

        System.Collections.Generic.IEnumerator<UserLoginData> System.Collections.Generic.IEnumerable<UserLoginData>.GetEnumerator()
        {
            while (m_dataReader.Read())
            {
                // Both IDs and the login time have no null checks and must be present. A null
                // logout column stays null instead of receiving a default. ToUniversalTime treats
                // an Unspecified kind as local time, so 08:00 read on a UTC-5 machine becomes
                // 13:00 UTC.
                m_current = new UserLoginData
                {
                    UserLoginId = m_dataReader.GetGuid(0),
                    UserId = m_dataReader.GetGuid(1),
                    LoginTimestampUtc = m_dataReader.GetDateTime(2).ToUniversalTime(),
                    LogoutTimestampUtc = m_dataReader.IsDBNull(3) ? (DateTime?)null : m_dataReader.GetDateTime(3).ToUniversalTime()
                };

                // Execution pauses here until the caller asks for the next record, so only one row
                // is held at a time.
                yield return m_current;
            }
        }

        #endregion
    }
}
