namespace Lantedor.Synergis.Common.Enumerations
{
    /// <summary>
    /// Enumerates all possible states of the patroller playback.
    /// </summary>
    public enum PatrollerPlaybackState
    {
        /// <summary>
        /// Default invalid state of the playback manager.
        /// </summary>
        Invalid,

        /// <summary>
        /// Playing mode where the playback manager is resumed and the patroller is in view mode.
        /// </summary>
        Playing,

        /// <summary>
        /// The playback manager is attempting to open a patroller archive.
        /// </summary>
        Opening,

        /// <summary>
        /// Playing mode where the playback manager is paused and the patroller is in view mode.
        /// </summary>
        Paused,

        /// <summary>
        /// The playback manager is in seeking mode, a mode in which it attempts to show different
        /// sections of the archive the user chooses.
        /// </summary>
        Seeking,

        /// <summary>
        /// The playback manager is in rewind mode.
        /// </summary>
        FastReverse,

        /// <summary>
        /// The playback manager is fast forwarding.
        /// </summary>
        FastForward,

        /// <summary>
        /// The playback manager received information to indicate that the current archive is over.
        /// </summary>
        EndReach,

        /// <summary>
        /// The playback manager has closed the current archive, a state that does not allow for playback.
        /// </summary>
        Closed,

        /// <summary>
        /// The playback manager received information to indicate that the current archive is over when rewinding.
        /// </summary>
        BeginReach
    }
}
