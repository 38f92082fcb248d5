using System;
using Lantedor.Workspace.Commands;

namespace Lantedor.QualaZo.Patroller.Common
{
    /// <summary>
    /// Content that can be placed in a tile and sequenced. It also acts as a command thunk so
    /// commands can target it.
    /// </summary>
    public interface ITileContent : IContent, ICommandThunk
    {
        /// <summary>
        /// Dwell time for the associated tile.
        /// </summary>
        TimeSpan DwellTime { get; set; }

        /// <summary>
        /// Sequence data of this tile.
        /// </summary>
        object SequenceData { get; set; }

        /// <summary>
        /// Gets the tile title path, mimicking the full microsoft windows directory path
        /// </summary>
        string FullPathTitle { get; }

        /// <summary>
        /// Setup the sequencing data to allow a tile to be sequenced.
        /// </summary>
        void SetupSequencing();
    }
}
