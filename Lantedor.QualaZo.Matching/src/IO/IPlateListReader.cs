using System;
using Lantedor.Matcher.Strategies.Simple;

namespace Lantedor.QualaZo.Matching.IO
{
    /// <summary>
    /// Abstracts reading of plate list records from the stream.
    /// </summary>
    internal interface IPlateListReader : IDisposable
    {
        #region Properties

        /// <summary>
        /// Gets the number of records processed so far.
        /// </summary>
        long Count { get; }

        /// <summary>
        /// Gets the last line.
        /// </summary>
        string Line { get; }

        /// <summary>
        /// Gets a value indicating whether the processing reached the eof.
        /// </summary>
        bool Eof { get; }

        #endregion
        #region Methods

        /// <summary>
        /// Reads a line of plate list entry from the stream.
        /// </summary>
        /// <returns>A hotlist record or null if an exception is raised.</returns>
        HotlistRecord ReadPlateListEntry();
        #endregion
    }
}
