using System;

namespace Lantedor.QualaZo.Matching.IO
{
    /// <summary>
    /// Abstracts extended writing of entries to the stream.
    /// </summary>
    internal interface IPlateListWriter : IDisposable
    {
        #region Methods

        /// <summary>
        /// Writes the specified entry.
        /// </summary>
        /// <param name="entry">The entry.</param>
        void WriteEntry(string entry);
        #endregion
    }
}
