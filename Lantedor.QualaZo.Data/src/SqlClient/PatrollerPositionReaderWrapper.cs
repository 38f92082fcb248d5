/*
 * Turns the rows of an already opened data reader into PositionData records, one per row, reading
 * from fixed column positions: ID, timestamp, Y, X, heading and speed. The generic enumerator is
 * an iterator, so a row is read only when the caller asks for the next record. The wrapper owns
 * the reader it is given and disposes it with itself. The reader only moves forward, so the
 * records can be enumerated once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

using Lantedor.QualaZo.Common.Services.GeneratedProxy;

namespace Lantedor.QualaZo.Data.SqlClient
{
    /// <summary>
    /// This class wraps a <see cref="IDataReader"/> and serves the data by means of returning class instances.
    /// </summary>
    ///
    internal class PatrollerPositionReaderWrapper : IEnumerable<PositionData>, IEnumerator, IDisposable
    {
        #region Members

        /// <summary>
        /// Record most recently built by MoveNext or the generic enumerator and exposed through Current; it
        /// is null until the first row has been built.
        /// </summary>
        private PositionData m_current;

        /// <summary>
        /// Forward-only source that both MoveNext and the generic enumerator read from, so any row
        /// consumed by one is not seen by the other; set to null once disposed.
        /// </summary>
        private IDataReader m_dataReader;

        /// <summary>
        /// Generic enumerator driven by MoveNext so that each row is built into Current.
        /// </summary>
        private IEnumerator<PositionData> m_rowEnumerator;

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
        /// Initializes a new instance of the <see cref="PatrollerPositionReaderWrapper"/> class.
        /// </summary>
        /// <param name="dataReader">Provides access to a data row.</param>
        public PatrollerPositionReaderWrapper(IDataReader dataReader)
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
        /// <see cref="PatrollerPositionReaderWrapper"/> is reclaimed by garbage collection.
        /// </summary>
        ~PatrollerPositionReaderWrapper()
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
                m_rowEnumerator = ((IEnumerable<PositionData>)this).GetEnumerator();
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

        System.Collections.Generic.IEnumerator<PositionData> System.Collections.Generic.IEnumerable<PositionData>.GetEnumerator()
        {
            while (m_dataReader.Read())
            {
                // A null Y, X, heading or speed becomes 0.0, so a missing value looks the same as
                // a real zero. The ID and timestamp have no null checks and must be present.
                // ToUniversalTime treats a value of Unspecified kind as local time, e.g. 08:00
                // read on a UTC-5 machine becomes 13:00.
                m_current = new PositionData
                {
                    PositionId = m_dataReader.GetGuid(0),
                    TimestampUtc = m_dataReader.GetDateTime(1).ToUniversalTime(),
                    Y = !m_dataReader.IsDBNull(2) ? m_dataReader.GetDouble(2) : 0.0,
                    X = !m_dataReader.IsDBNull(3) ? m_dataReader.GetDouble(3) : 0.0,
                    Heading = !m_dataReader.IsDBNull(4) ? m_dataReader.GetDouble(4) : 0.0,
                    Speed = !m_dataReader.IsDBNull(5) ? m_dataReader.GetDouble(5) : 0.0
                };

                // Execution pauses here until the caller asks for the next record, so only one row
                // is held at a time.
                yield return m_current;
            }
        }

        #endregion
    }
}
