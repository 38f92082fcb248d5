/*
 * Keeps an ordered list of sound elements and plays them one after another, with each element's
 * PlaySync blocking until it finishes. Every access to the list locks its SyncRoot, so an Add from
 * another thread waits until any playback or dispose in progress ends. The sequence owns what it
 * holds: disposing it disposes every element.
 */
using System.Collections;
using System.Collections.Generic;

namespace Lantedor.QualaZo.Common.Media
{
    /// <summary>
    /// A collection of sound elements which may be sequenced together
    /// to form a complete sound.
    /// </summary>
    public class SoundSequence : SoundElement
    {
        private readonly List<SoundElement> m_soundElements;
        private bool m_disposed;

        /// <summary>
        /// Default constructor for the SoundSequence class.
        /// </summary>
        public SoundSequence()
        {
            m_soundElements = new List<SoundElement>();
        }

        #region IDsipose

        /// <summary>
        /// Dispose of any managed or unmanaged managed.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (!m_disposed)
            {
                if (disposing)
                {
                    // The lock keeps an Add from changing the list while the loop runs, which
                    // would make the enumerator throw.
                    lock (((ICollection)m_soundElements).SyncRoot)
                    {
                        foreach (SoundElement soundElement in m_soundElements)
                        {
                            soundElement.Dispose();
                        }
                    }
                }
                m_disposed = true;
            }
        }

        /// <summary>
        /// Finalizer to ensure Dispose is called.
        /// </summary>
        ~SoundSequence()
        {
            // Passes false, so finalization leaves the elements untouched.
            Dispose(false);
        }

        #endregion

        /// <summary>
        /// Appends a sound element to the end of the sound sequence.
        /// </summary>
        /// <param name="e"></param>
        public void Add(SoundElement e)
        {
            // Order of Add calls is the playback order.
            lock (((ICollection)m_soundElements).SyncRoot)
                m_soundElements.Add(e);
        }

        /// <summary>
        /// Play the sound sequence.
        /// </summary>
        public override void Play()
        {
            // There is no non-blocking path, so Play also blocks until the whole sequence has
            // played.
            PlaySync();
        }

        /// <summary>
        /// Play the sound sequence synchronously.
        /// </summary>
        public override void PlaySync()
        {
            lock (((ICollection)m_soundElements).SyncRoot)
            {
                // For elements A, B and C, B starts only after A's PlaySync returns; an empty
                // sequence returns at once.
                foreach (SoundElement e in m_soundElements)
                    e.PlaySync();
            }
        }
    }
}
