using System.IO;
using System.Media;

namespace Lantedor.QualaZo.Common.Media
{
    /// <summary>
    /// A sound player adapted for use within the QualaZo suite.
    /// </summary>
    public sealed class QualaZoSoundPlayer : SoundPlayer, ISoundPlayer
    {
        #region Constructor

        /// <summary>
        /// Initializes a new QualaZo sound player.
        /// </summary>
        public QualaZoSoundPlayer() : base() { }

        /// <summary>
        /// Initializes a new QualaZo sound player.
        /// </summary>
        public QualaZoSoundPlayer(Stream soundStream)
            : base(soundStream)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the default stream to play if the file was unavailable.
        /// </summary>
        public Stream DefaultStream { get; set; }

        /// <summary>
        /// Gets or sets the priority of the sound, to play over lower priority sounds.
        /// </summary>
        public SoundPriority Priority { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Explicit interface members let the manager's queue call the base SoundPlayer playback
        /// through ISoundPlayer.
        /// </summary>
        void ISoundPlayer.Play()
        {
            this.Play();
        }

        /// <summary>
        /// Blocks until the sound ends, which the manager relies on to keep queued sounds in order.
        /// </summary>
        void ISoundPlayer.PlaySync()
        {
            this.PlaySync();
        }

        #endregion
    }
}
