/*
 * Lets callers choose how offload files are written. New returns an IFileWriterStrategy for the
 * requested FileWriterType, already set up for the given OffloadDataType and carrying the
 * PatrollerInfo used to fill header data.
 */
using Lantedor.QualaZo.Common.Services.GeneratedProxy;
using Lantedor.LicensePlateManagement.Common.Enumerations;

namespace Lantedor.QualaZo.Patroller.Core.Communication.Adapters.Offload
{
    /// <summary>
    /// File format choice passed to New; each value selects a different strategy implementation.
    /// </summary>
    public enum FileWriterType
    {
        Legacy,
        Xml,

        Unknown
    }

    public interface IFileWriterFactory
    {
        /// <summary>
        /// Creates a new <see cref="IFileWriterStrategy"/>.
        /// </summary>
        /// <param name="fileWriterType">The type which determines the strategy implementation that will be used.</param>
        /// <param name="offloadDataType">The types of data that will be handled.</param>
        /// <param name="patrollerInfo">The patroller information. This is needed to properly populate file header data.</param>
        /// <returns>A new <see cref="IFileWriterStrategy"/>.</returns>
        IFileWriterStrategy New(FileWriterType fileWriterType, OffloadDataType offloadDataType, PatrollerInfo patrollerInfo);
    }
}
