/*
 * HRESULT codes that ExceptionsExtension.IsDiskFull compares with Exception.HResult to spot a full
 * disk.
 */
using System;
namespace Lantedor.QualaZo.Common.Infrastructure.Constants
{
    /// <summary>
    /// The hex literals exceed Int32.MaxValue, so unchecked casts keep their bits and yield
    /// negative Int32 values, which is how HResult holds them.
    /// </summary>
    public static class ExceptionCodes
    {
        /// <summary>
        /// ERROR_DISK_FULL - http://web.synametrics.com/Windows-API-Error-Codes-System-Error-Codes.htm
        /// </summary>
        public const Int32 ErrorDiskFull = unchecked((Int32)0x80070070);

        /// <summary>
        /// ERROR_HANDLE_DISK_FULL - http://web.synametrics.com/Windows-API-Error-Codes-System-Error-Codes.htm
        /// </summary>
        public const Int32 ErrorHandleDiskFull = unchecked((Int32)0x80070027);
    }
}
