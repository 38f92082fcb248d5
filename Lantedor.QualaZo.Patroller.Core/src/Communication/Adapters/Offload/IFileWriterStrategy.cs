/*
 * Writes one offload file of hits, reads, positions and user logins. A writer comes from
 * IFileWriterFactory.New with its first data type. SelectDataType switches to another type, and
 * the data for the current type must be appended before switching. Each record goes in through the
 * Append overload for its type, and Close ends the file with an OffloadHeader. The writer can be
 * reused after Close, with the hit count carrying on. GetReads and GetPositions filter collections
 * before they are appended.
 */
using System.Collections.Generic;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Services.GeneratedProxy;
using Lantedor.LicensePlateManagement.Common.Entities;
using Lantedor.LicensePlateManagement.Common.Enumerations;
namespace Lantedor.QualaZo.Patroller.Core.Communication.Adapters.Offload
{
    /// <summary>
    /// Disposable, so the writer must be disposed once it is no longer used.
    /// </summary>
    public interface IFileWriterStrategy : System.IDisposable
    {
        /// <summary>
        /// Path of the file this writer produces.
        /// </summary>
        string FilePath { get; }
        /// <summary>
        /// Reports whether a limit has been reached; the implementation decides what the limit is
        /// and how it is counted.
        /// </summary>
        bool LimitReached { get; }

        /// <summary>
        /// To modify the types of data the file contains after <see cref="IFileWriterFactory.New"/>.
        /// If you use this function, make sure to call write the data before calling another <see cref="Append"/> method.
        /// It is safe to reuse this writer with new data, even if you create a new header <see cref="Close"/>. Hits count will keep increasing.
        /// </summary>
        /// <param name="offloadDataType">The new types of data that will be handled.</param>
        void SelectDataType(OffloadDataType offloadDataType);

        /// <summary>
        /// Appends the LPR hit,
        /// </summary>
        /// <param name="hitData">The hit data.</param>
        void Append(HitData hitData);

        /// <summary>
        /// Appends the patroller read data
        /// </summary>
        /// <param name="patrollerReadData">The patroller read data.</param>
        void Append(PatrollerReadData patrollerReadData);

        /// <summary>
        /// Appends the LPR position data
        /// </summary>
        /// <param name="positionData">The position data.</param>
        void Append(PositionData positionData);

        /// <summary>
        /// Appends the LPR user login data
        /// </summary>
        /// <param name="userLoginData">The user login data.</param>
        void Append(UserLoginData userLoginData);

        /// <summary>
        /// Ends the file with the provided header.
        /// </summary>
        /// <param name="header">The header.</param>
        void Close(OffloadHeader header);

        /// <summary>
        /// Helper method to automatically call GetReads for users of this interface
        /// </summary>
        /// <param name="reads">The reads</param>
        /// <returns>The reads GetReads filter</returns>
        IEnumerable<PatrollerReadData> GetReads(IEnumerable<PatrollerReadData> reads);

        /// <summary>
        /// Helper method to automatically call GetPositions for users of this interface
        /// </summary>
        /// <param name="positions">The positions</param>
        /// <returns>The positions GetPositions filter</returns>
        IEnumerable<PositionData> GetPositions(IEnumerable<PositionData> positions);
    }
}
