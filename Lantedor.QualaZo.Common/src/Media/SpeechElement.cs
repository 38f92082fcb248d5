/*
 * Speaks a fixed phrase through the default audio device, using a voice name that every instance
 * shares. The static constructor seeds that name from a fresh synthesizer's default voice, and
 * SetVoice and SetDefaultVoice replace it by searching the enabled installed voices. Each instance
 * owns its own synthesizer and switches it to the shared voice before every Play or PlaySync, so a
 * voice change reaches existing instances at their next playback.
 */
using System.Globalization;
using System.Linq;
using System.Speech.Synthesis;

namespace Lantedor.QualaZo.Common.Media
{
    /// <summary>
    /// Implementation of a SoundElement playing speech.
    /// </summary>
    public class SpeechElement : SoundElement
    {
        #region Fields
        private readonly string m_phrase;

        /// <summary>
        /// Every instance reads this before speaking, so changing it affects all instances from
        /// their next Play or PlaySync.
        /// </summary>
        private static string s_voice;

        private bool m_disposed;

        /// <summary>
        /// Owned by this instance and released in Dispose; it is null afterwards, so playback must
        /// not follow disposal.
        /// </summary>
        private SpeechSynthesizer m_synth;
        #endregion

        #region Constructors
        /// <summary>
        /// Seeds the shared voice name so SelectVoice has a real name to compare before either
        /// setter has run.
        /// </summary>
        static SpeechElement()
        {
            using(var synth = new SpeechSynthesizer())
            {
                s_voice = synth.Voice.Name;
            }
        }

        /// <summary>
        /// Creates a new instance served to play speech.
        /// </summary>
        /// <param name="phrase">The phrase to say.</param>
        public SpeechElement(string phrase)
        {
            m_phrase = phrase;
            m_synth = new SpeechSynthesizer();
            m_synth.SetOutputToDefaultAudioDevice();
        }
        #endregion

        /// <inheritdoc />
        protected override void Dispose(bool disposing)
        {
            if (m_disposed)
                return;

            // The synthesizer is only disposed on the Dispose path; from the finalizer it is just
            // dropped.
            if (disposing)
            {
                m_synth.Dispose();
            }

            m_synth = null;

            m_disposed = true;
        }

        /// <summary>
        /// Finalizer.
        /// </summary>
        ~SpeechElement()
        {
            Dispose(false);
        }

        /// <summary>
        /// Sets the voice to use for all subsequent speech outputs.
        /// </summary>
        /// <remarks>
        /// Default is the system default voice.
        /// </remarks>
        /// <param name="name">Voice name.</param>
        /// <param name="culture">Voice language.</param>
        public static void SetVoice(string name, CultureInfo culture)
        {
            using (var synth = new SpeechSynthesizer())
            {
                var voice = synth
                    .GetInstalledVoices()
                    .Where(o => o.Enabled)
                    .Where(v => v.VoiceInfo.Name.Equals(name) && v.VoiceInfo.Culture.Equals(culture))
                    .FirstOrDefault();

                // A name without an enabled voice of exactly that culture leaves the current
                // shared voice unchanged.
                if (voice != null)
                {
                    s_voice = name;
                }
            }
        }

        /// <summary>
        /// Sets the default voice to one compatible with the supplied culture.
        /// </summary>
        /// <remarks>
        /// If more than one voice compatible culture is present, the first one is used.
        /// If no voice compatible culture is present, the first one is used.
        /// </remarks>
        /// <param name="culture">Voice language.</param>
        public static void SetDefaultVoice(CultureInfo culture)
        {
            // Makes three passes over the enabled voices, each only if the previous one found
            // none: exact culture, then same two-letter language, then any voice. For fr-CA with
            // only an enabled fr-FR voice, the first pass finds nothing and the second matches on
            // fr.
            using (var synth = new SpeechSynthesizer())
            {
                var voice = synth
                    .GetInstalledVoices()
                    .Where(o => o.Enabled)
                    .Where(v => v.VoiceInfo.Culture.Equals(culture))
                    .FirstOrDefault();


                if (voice == null)
                {
                    voice = synth
                    .GetInstalledVoices()
                    .Where(o => o.Enabled)
                    .Where(v => v.VoiceInfo.Culture.TwoLetterISOLanguageName.Equals(culture.TwoLetterISOLanguageName))
                    .FirstOrDefault();
                }

                if (voice == null)
                {
                    voice = synth
                    .GetInstalledVoices()
                    .Where(o => o.Enabled)
                    .Select(v => v)                    
                    .FirstOrDefault();
                }

                // With no enabled voices at all, the shared voice stays as it was.
                if (voice != null)
                {
                    s_voice = voice.VoiceInfo.Name;
                }
            }
        }

        /// <inheritdoc />
        public override void Play()
        {
            SelectVoice();
            m_synth.SpeakAsync(m_phrase);
        }

        /// <inheritdoc />
        public override void PlaySync()
        {
            SelectVoice();
            m_synth.Speak(m_phrase);
        }

        private void SelectVoice()
        {
            // Reselecting only on a mismatch skips the switch when the synthesizer already uses
            // the shared voice.
            if (!m_synth.Voice.Name.Equals(s_voice))
            {
                m_synth.SelectVoice(s_voice);
            }
        }
    }
}
