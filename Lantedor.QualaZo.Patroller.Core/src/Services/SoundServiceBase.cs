using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Media;
using Lantedor.QualaZo.Configuration;
using Language = Lantedor.QualaZo.Resource.Strings.Language;

namespace Lantedor.QualaZo.Patroller.Core.Services
{
    /// <summary>
    /// Contains common functionalities of IPatrollerSoundCollection all over the different Patroller application (i.e Gui, ConsoleClient).
    /// </summary>
    public class SoundServiceBase
    {
        /// <summary>
        /// Gets or sets true if TTS sound is enabled.
        /// </summary>
        public bool IsTtsEnabled { get; protected set; }

        /// <summary>
        /// Gets the sounds path (i.e. [AV FOLDER]\Config\Sounds).
        /// </summary>
        public string SoundsPath { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="SoundServiceBase"/> class.
        /// </summary>
        public SoundServiceBase()
        {
            var entryAssembly = Assembly.GetEntryAssembly();
            // GetEntryAssembly is null under some hosts, which makes this line throw; a null
            // directory falls back to the current directory.
            var soundsPath = Path.GetDirectoryName(entryAssembly.Location);
            if (soundsPath == null)
            {
                soundsPath = Environment.CurrentDirectory;
            }
            SoundsPath = Path.Combine(soundsPath, "Config\\Sounds");

            SetVoice(SettingsManager.TextToSpeechVoice);
        }

        /// <summary>
        /// Safe loading of wav file (in case of error, using default sound).
        /// </summary>
        /// <param name="wavFilePath">File path of the wav file.</param>
        /// <param name="defaultSoundStream">The default sound in case the wav file does not load.</param>
        /// <returns>The wave element</returns>
        public static WavElement SafeLoadWavElement(string wavFilePath, Stream defaultSoundStream)
        {
            try
            {
                // If the file fails to load, the default stream is used; an exception from that
                // stream is not caught.
                return new WavElement(wavFilePath);
            }
            catch (Exception ex)
            {
                MessageManager.This.PostWarningOnceOverShortMesssage($"Exception occured while loading wav file {wavFilePath}, using default sound.", ex);
                return new WavElement(defaultSoundStream);
            }
        }

        /// <summary>
        /// Set the selected voice and voice gender
        /// </summary>
        /// <param name="voice">Voice name with culture name in brackets</param>
        public void SetVoice(string voice)
        {
            // Voice must be non-null. The value equal to the localized "none" label disables TTS.
            IsTtsEnabled = !voice.Equals(Language.STE_LABEL_NONE);
            // Parse name and full culture name from settings
            if (IsTtsEnabled)
            {
                // Expected form is "Name (culture)", for example "Voice (en-US)" gives the name
                // "Voice" and the culture en-US. Any other number of parentheses leaves the voice
                // unchanged while TTS stays enabled.
                var voiceParts = voice.Split('(');

                if (voiceParts.Length == 2)
                {
                    var culture = new CultureInfo(voiceParts[1].Replace(")", string.Empty));
                    SpeechElement.SetVoice(voiceParts[0].Trim(), culture);
                }
            }
        }
    }
}
