namespace Lantedor.QualaZo.Common.Media
{
    /// <summary>
    /// Plays a sound.
    /// </summary>
    public interface ISoundPlayer
    {
        /// <summary>
        /// Plays the sound without waiting for it to end.
        /// </summary>
        void Play();

        /// <summary>
        /// Plays the sound and waits for it to end.
        /// </summary>
        void PlaySync();
    }
}
