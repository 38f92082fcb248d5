using System;
using System.Collections.Generic;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.Services.GeneratedProxy;
using Lantedor.QualaZo.Common.Services;
using Lantedor.LicensePlateManagement.Common.Enumerations;
using Lantedor.LicensePlateManagement.Common.Entities;
using Lantedor.QualaZo.Common.Diagnostics;

namespace Lantedor.QualaZo.Patroller.Core.Communication.Adapters.Offload
{
    /// <summary>
    /// Context available for file writer. File writer used by <see cref="OffloadAdapter"/>.
    /// </summary>
    public sealed class FileWriterContext : IDisposable
    {
        /// <summary>
        /// Holds at most one open strategy. Its lifetime runs from Open to Close, Abort or Dispose.
        /// </summary>
        private readonly IFileWriterFactory m_fileWriterFactory;
        private IFileWriterStrategy m_currentStrategy;
        private volatile bool m_disposed;

        /// <summary>
        /// The path of the file when <see cref="Open"/> is called.
        /// </summary>
        public string FilePath
        {
            get
            {
                if (m_currentStrategy == null)
                {
                    throw new InvalidOperationException("Open must be called first.");
                }

                return m_currentStrategy.FilePath;
            }
        }

        /// <summary>
        /// Gets or sets the last time this patroller offload.
        /// <remarks>Must be defined asap when App is loading in OffloadAdapter.</remarks>
        /// </summary>
        public DateTime? LastOffload { get; set; }

        /// <summary>
        /// Gets a value whether the limit has been reach by the current source stream, throws if <see cref="Open"/> hasn't been called.
        /// </summary>
        /// <remarks>Should only be used by strategy itself not beeing disposed.</remarks>
        public bool LimitReached
        {
            get
            {
                if (m_currentStrategy == null)
                {
                    throw new InvalidOperationException("Open must be called first.");
                }

                return m_currentStrategy.LimitReached;
            }
        }

        /// <summary>
        /// Type of offload from OffloadAdapter configuration.
        /// </summary>
        public OffloadType OffloadType { get; }

        public PatrollerInfo PatrollerInfo { get; }

        public FileWriterType WriterType { get; }

        /// <exception cref="System.ArgumentNullException">When any argument is null.</exception>
        public FileWriterContext(FileWriterType fileWriterType, PatrollerInfo patrollerInfo, OffloadType offloadType,
                                  IFileWriterFactory fileWriterFactory = null)
        {
            OffloadType = offloadType;
            WriterType = fileWriterType;
            PatrollerInfo = patrollerInfo ?? throw new ArgumentNullException("patrollerInfo");
            m_fileWriterFactory = fileWriterFactory ?? DefaultFileWriterFactory;
        }

        public FileWriterContext(FileWriterType fileWriterType, PatrollerInfo patrollerInfo,
                                  IFileWriterFactory fileWriterFactory = null) :
            this(fileWriterType, patrollerInfo, OffloadType.OffloadTypeUnknown, fileWriterFactory)
        { }

        public static IFileWriterFactory DefaultFileWriterFactory { get; } = new FileWriterFactory();

        /// <summary><see cref="IDisposable.Dispose"/></summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Implementation of <see cref="IDisposable.Dispose"/>.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (m_disposed)
            {
                return;
            }
            m_disposed = true;

            if (!disposing)
            {
                return;
            }

            // Disposing a strategy that was never closed discards its temporary file, so the data
            // written to it is lost.
            m_currentStrategy?.Dispose();
        }

        /// <summary>
        /// Stops the current opened offload file, delete any previously wrote informations
        /// during <see cref="Open"/>'s scope and removes temporary files created.
        /// </summary>
        public void Abort()
        {
            if (m_disposed)
            {
                throw new ObjectDisposedException(nameof(FileWriterContext));
            }

            // Errors during abort are only logged, so the context can still be reused through
            // Open.
            try
            {
                m_currentStrategy?.Dispose();
            }
            catch (Exception ex)
            {
                MessageManager.This.PostDebugInfo("FileWriterContext", "Error while disposing the current strategy: " + ex.Message.TrimEnd('.') + ".", ex);
            }

            m_currentStrategy = null;
        }

        /// <summary><see cref="IFileWriterStrategy.Append(Lantedor.QualaZo.Common.Services.GeneratedProxy.HitData)"/></summary>
        public void Append(HitData hitData)
        {
            if (m_disposed)
            {
                throw new ObjectDisposedException(nameof(FileWriterContext));
            }

            if (m_currentStrategy == null)
            {
                throw new InvalidOperationException("Open must be called first.");
            }

            m_currentStrategy.Append(hitData);
        }

        /// <summary><see cref="IFileWriterStrategy.Append(Lantedor.QualaZo.Common.Services.GeneratedProxy.PatrollerReadData)"/></summary>
        public void Append(PatrollerReadData patrollerReadData)
        {
            if (m_disposed)
            {
                throw new ObjectDisposedException(nameof(FileWriterContext));
            }

            if (m_currentStrategy == null)
            {
                throw new InvalidOperationException("Open must be called first.");
            }

            m_currentStrategy.Append(patrollerReadData);
        }

        /// <summary><see cref="IFileWriterStrategy.Append(Lantedor.QualaZo.Common.Services.GeneratedProxy.PositionData)"/></summary>
        public void Append(PositionData positionData)
        {
            if (m_disposed)
            {
                throw new ObjectDisposedException(nameof(FileWriterContext));
            }

            if (m_currentStrategy == null)
            {
                throw new InvalidOperationException("Open must be called first.");
            }

            m_currentStrategy.Append(positionData);
        }

        public void Append(UserLoginData userLoginData)
        {
            if (m_disposed)
            {
                throw new ObjectDisposedException(nameof(FileWriterContext));
            }

            if (m_currentStrategy == null)
            {
                throw new InvalidOperationException("Open must be called first.");
            }

            m_currentStrategy.Append(userLoginData);
        }

        /// <summary><see cref="IFileWriterStrategy.Close"/></summary>
        public void Close(OffloadHeader header)
        {
            if (m_disposed)
            {
                throw new ObjectDisposedException(nameof(FileWriterContext));
            }

            if (m_currentStrategy == null)
            {
                throw new InvalidOperationException("Open must be called first.");
            }

            // For XML, Close here is a no-op and the header is ignored.
            if (WriterType == FileWriterType.Xml)
            {
                // Custom flow for XML offload strategy.
                // File is closed right away at first message received.
                return;
            }
            
            m_currentStrategy.Close(header);
        }

        /// <summary>
        /// Unlike the other members, this does not check for disposal or a missing Open, so it
        /// throws NullReferenceException before Open.
        /// </summary>
        public IEnumerable<PositionData> GetPositions(IEnumerable<PositionData> positions)
        {
            return m_currentStrategy.GetPositions(positions);
        }

        public IEnumerable<PatrollerReadData> GetReads(IEnumerable<PatrollerReadData> reads)
        {
            return m_currentStrategy.GetReads(reads);
        }

        /// <exception cref="ObjectDisposedException">When this instance has been disposed.</exception>
        /// <exception cref="System.ArgumentNullException">When offloadDataType is null.</exception>
        /// <exception cref="System.ArgumentException">When offloadDataType has been type with an unhandled value.</exception>
        /// <exception cref="InvalidOperationException">When a strategy is already opened.</exception>
        public void Open(OffloadDataType offloadDataType)
        {
            Guard.EnumValueIsDefined(typeof(OffloadDataType), offloadDataType, "offloadDataType");
            Guard.IsNot(offloadDataType, OffloadDataType.OffloadDataTypeUnknown, "offloadDataType");
            if (m_disposed)
            {
                throw new ObjectDisposedException(nameof(FileWriterContext));
            }

            // Unknown, Legacy and any other value all produce a new binary strategy. Any file
            // already open is discarded without being closed, so its data is lost.
            switch (WriterType)
            {
                case FileWriterType.Unknown:
                // Fall trough.
                case FileWriterType.Legacy:
                default:
                    // Binary strategy uses the only known data types: hit,read,position and user login.
                    m_currentStrategy?.Dispose();
                    m_currentStrategy = null;
                    m_currentStrategy = m_fileWriterFactory.New(FileWriterType.Legacy, offloadDataType, PatrollerInfo);
                    break;

                // XML keeps a single strategy across Open calls, so it collects every data type
                // until it is disposed.
                case FileWriterType.Xml:
                    // Xml strategy can handle any dataType in the opened file.
                    if (m_currentStrategy == null)
                    {
                        m_currentStrategy = m_fileWriterFactory.New(FileWriterType.Xml, offloadDataType, PatrollerInfo);
                    }
                    break;
            }

            // For binary this always succeeds, because the strategy was just created for this
            // type.
            m_currentStrategy.SelectDataType(offloadDataType);
        }
    }
}
