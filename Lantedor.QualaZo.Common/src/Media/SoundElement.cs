/*
 * Base for playable sound objects: subclasses supply a non-blocking Play and a blocking PlaySync,
 * and may override Dispose(bool) to release what they hold. The public Dispose calls it with true
 * and then suppresses finalization; the base holds nothing, so its own Dispose(bool) does nothing.
 */
using System;

namespace Lantedor.QualaZo.Common.Media
{
    /// <summary>
    /// An object capable of playing a sound associated to it.
    /// </summary>
    public abstract class SoundElement : ISoundPlayer, IDisposable
    {
        /// <summary>
        /// Play the sound associated with this object.
        /// </summary>
        public abstract void Play();

        /// <summary>
        /// Play the sound associated with this object.  The method will
        /// return once the sound has finished playing.
        /// </summary>
        public abstract void PlaySync();
        
        /// <summary>
        /// Dispose of any managed or unmanaged resources used.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            // Tell the GC that the Finalize process no longer needs
            // to be run for this object.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose of any managed or unmanaged resources used.
        /// </summary>
        protected virtual void Dispose(bool disposing) { }
    }
}
