/*
 * Plays a WAV sound, given as a stream or a file path, through a SoundPlayer that each instance
 * owns and releases in Dispose.
 */
using System.IO;
using System.Media;

namespace Lantedor.QualaZo.Common.Media
{
    /// <summary>
    /// Implementation of a SoundElement playing a .wav file.
    /// </summary>
    public class WavElement : SoundElement
    {
        #region Fields
        private bool m_disposed;

        private SoundPlayer m_player;
        #endregion

        /// <summary>
        /// Creates a new instance served to play a .wav from a stream.
        /// </summary>
        /// <param name="soundStream">The stream containing the .wav to play.</param>
        public WavElement(Stream soundStream)
        {
            // Unlike the file constructor, this one does not call Load, so the stream is read only
            // when the sound is first needed.
            m_player = new SoundPlayer(soundStream);
        }

        /// <summary>
        /// Creates a new instance served to play a .wav from a file.
        /// </summary>
        /// <param name="wavFilePath">The path to the .wav file to play.</param>
        public WavElement(string wavFilePath)
        {
            m_player = new SoundPlayer { SoundLocation = wavFilePath };
            // Loading now makes a missing or unreadable file fail at construction rather than at
            // playback.
            m_player.Load();
        }

        /// <inheritdoc />
        protected override void Dispose(bool disposing)
        {
            if (m_disposed)
                return;

            // As in the speech element, the player is disposed only on the Dispose path, and the
            // guard above makes repeated calls do nothing.
            if (disposing)
            {
                m_player.Dispose();
            }

            m_player = null;

            m_disposed = true;
        }

        /// <summary>
        /// Finalizer.
        /// </summary>
        ~WavElement()
        {
            Dispose(false);
        }

        /// <inheritdoc />
        public override void Play()
        {
            // Returns immediately while the sound plays; PlaySync below blocks until it ends.
            m_player.Play();
        }

        /// <inheritdoc />
        public override void PlaySync()
        {
            m_player.PlaySync();
        }
    }
}
