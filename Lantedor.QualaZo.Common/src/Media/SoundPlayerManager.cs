using Lantedor.QualaZo.Common.Collection;
using Lantedor.QualaZo.Common.Diagnostics;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace Lantedor.QualaZo.Common.Media
{
    /// <summary>
    /// Manages the sound files and queueing of sound to play.
    /// </summary>
    public static class SoundPlayerManager
    {
        #region Attributes

        /// <summary>
        /// Keyed by file name or stream name and shared by all threads. Play, PreLoadSoundFile and
        /// PlayDefaultSound read and write it under Lock.
        /// </summary>
        private static readonly Dictionary<string, QualaZoSoundPlayer> LoadedSoundFiles = new Dictionary<string, QualaZoSoundPlayer>();
        private static readonly Object Lock = new Object();
        private static readonly string s_loggerName = "Sound";
        /// <summary>
        /// Holds at most 100 players. Every change to it and to s_currentPriority in Play happens
        /// under Lock so the two stay consistent.
        /// </summary>
        private static readonly SafeFixedSizeQueue<ISoundPlayer> SoundQueue = new SafeFixedSizeQueue<ISoundPlayer>(100, true);
        /// <summary>
        /// Auto-reset event: each Set wakes the player thread once. Sounds queued while it is busy
        /// are picked up because it rechecks the queue before waiting.
        /// </summary>
        private static readonly AutoResetEvent SoundThreadEvent = new AutoResetEvent(false);
        private static SoundPriority s_currentPriority = SoundPriority.Low;

        #endregion

        #region Constructor

        /// <summary>
        /// Starts the background thread that plays the queued sounds.
        /// </summary>
        static SoundPlayerManager()
        {
            // The thread is a background thread, so it never keeps the process alive. It starts
            // the first time any member of this class is used.
            Thread soundThread = new Thread(PlayQueuedSounds) { Name = "PlaySound", IsBackground = true };
            soundThread.Start();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Cancel all queued sounds.
        /// </summary>
        public static void CancelAllSounds()
        {
            // Clears without taking Lock, so s_currentPriority keeps its value until the next Play
            // sees an empty queue and resets it to Low.
            SoundQueue.Clear();
        }

        /// <summary>
        /// Add a sound effect to the queue of sounds to play.
        /// </summary>
        /// <param name="e">The sound effect to play.</param>
        /// <param name="priority">The desired priority of the sound effect.</param>
        public static void Play(SoundElement e, SoundPriority priority)
        {
            lock (Lock)
            {
                //If we did not play anything in a while, always reset the current priority to Low.
                if (SoundQueue.Empty)
                {
                    s_currentPriority = SoundPriority.Low;
                }

                // If the priority of the sound being added is lower than the priority of the sound playing don't add it to the queue.
                if (priority < s_currentPriority)
                {
                    MessageManager.This.PostDebugInfo(s_loggerName, string.Format("Submitted sound discarded because it's lower priority ({0}) than current one ({1})", priority, s_currentPriority));
                    return;
                }

                // Clear queued sounds unless the current priority is high.
                if (s_currentPriority != SoundPriority.High && SoundQueue.Count > 0)
                {
                    MessageManager.This.PostDebugInfo(s_loggerName, string.Format("Submitted sound caused {0} queued sounds to be discarded since they are not high-priority ({1})", SoundQueue.Count, s_currentPriority));
                    SoundQueue.Clear();
                }

                MessageManager.This.PostDebugInfo(s_loggerName, string.Format("Queueing sound #{0} with priority {1}", SoundQueue.Count + 1, priority));

                // The new sound sets the priority that later submissions are compared against.
                s_currentPriority = priority;
                SoundQueue.Enqueue(e);
            }
            // Signalled outside the lock so the woken thread can take Lock right away.
            SoundThreadEvent.Set();
        }

        /// <summary>
        /// Add a sound given by its associated file name to the queue.
        /// </summary>
        /// <param name="filename">The name of the file to play.</param>
        /// <param name="priority">The desired priority of the sound effect.</param>
        /// <param name="defaultStream">Default stream to use if the file is not playable</param>
        public static void Play(string filename, SoundPriority priority, Stream defaultStream)
        {
            lock (Lock)
            {
                //If we did not play anything in a while, always reset the current priority to Low.
                if (SoundQueue.Empty)
                {
                    s_currentPriority = SoundPriority.Low;
                }

                // If the priority of the sound being added is lower than the priority of the sound playing don't add it to the queue.
                if (priority < s_currentPriority)
                {
                    MessageManager.This.PostDebugInfo(s_loggerName, string.Format("Submitted sound '{0}' discarded because it's lower priority ({1}) than current one ({2})", filename, priority, s_currentPriority));
                    return;
                }

                // Clear queued sounds unless the current priority is high.
                if (s_currentPriority != SoundPriority.High && SoundQueue.Count > 0)
                {
                    MessageManager.This.PostDebugInfo(s_loggerName, string.Format("Submitted sound caused {0} queued sounds to be discarded since they are not high-priority ({1})", SoundQueue.Count, s_currentPriority));
                    SoundQueue.Clear();
                }

                // Priority is committed before loading, and the fallback call below also compares
                // against it, so the fallback passes the same-priority check.
                s_currentPriority = priority;

                //If we do not have the sound file already loaded, try to load it now.
                if (!LoadedSoundFiles.ContainsKey(filename))
                {
                    MessageManager.This.PostDebugInfo(s_loggerName, string.Format("Sound filename '{0}' is not cached, try to load it.", filename));

                    // Loading runs while holding Lock, so other callers of Play wait for file
                    // input and output to finish.
                    QualaZoSoundPlayer soundPlayer = LoadSoundFile(filename);

                    //If loading the file fails, we'll use the backup stream.
                    if (soundPlayer == null)
                    {
                        MessageManager.This.PostDebugInfo(s_loggerName, string.Format("Will use default sound instead of filename '{0}'.", filename));
                        // Recursive fallback: Lock is re-entrant, so this nested call takes it
                        // again on the same thread. The default stream is then cached under the
                        // file name, so later requests for that name play it without retrying the
                        // file.
                        Play(filename, defaultStream, priority);
                        return;
                    }

                    MessageManager.This.PostDebugInfo(s_loggerName, string.Format("Caching sound filename '{0}'.", filename));

                    LoadedSoundFiles[filename] = soundPlayer;
                }

                // Cached players are shared, so setting Priority and DefaultStream here changes
                // them for any earlier queued entry of the same file.
                QualaZoSoundPlayer qualaZoSoundPlayer = LoadedSoundFiles[filename];
                qualaZoSoundPlayer.Priority = priority;
                qualaZoSoundPlayer.DefaultStream = defaultStream;

                MessageManager.This.PostDebugInfo(s_loggerName, string.Format("Queueing sound #{0} ('{1}') with priority {2}", SoundQueue.Count + 1, filename, priority));
                SoundQueue.Enqueue(qualaZoSoundPlayer);
            }
            SoundThreadEvent.Set();
        }

        /// <summary>
        /// Preload a sound file into memory so that it can be played faster.
        /// </summary>
        /// <param name="soundFile">The sound file to preload.</param>
        public static void PreLoadSoundFile(string soundFile)
        {
            // Preloading is done under Lock, so it does not race with Play on the cache.
            lock (Lock)
            {
                if (LoadedSoundFiles != null && !LoadedSoundFiles.ContainsKey(soundFile))
                {
                    QualaZoSoundPlayer soundPlayer = LoadSoundFile(soundFile);

                    if (soundPlayer != null)
                    {
                        MessageManager.This.PostDebugInfo(s_loggerName, string.Format("Caching sound filename '{0}'.", soundFile));
                        LoadedSoundFiles[soundFile] = soundPlayer;
                    }
                }
            }
        }

        /// <summary>
        /// Loads the sound file located at the given path.
        /// </summary>
        /// <param name="file">The path of the sound file</param>
        private static QualaZoSoundPlayer LoadSoundFile(string file)
        {
            try
            {
                // Load reads the file at once, so a missing or invalid file fails here instead of
                // at playback.
                QualaZoSoundPlayer player = new QualaZoSoundPlayer { SoundLocation = file };
                player.Load();
                return player;
            }
            catch (Exception ex)
            {
                // Returns null instead of throwing so callers can fall back to a default stream.
                MessageManager.This.PostWarningOnceOverShortMesssage(s_loggerName, string.Format("Problem loading sound from file '{0}'", file), ex);
                return null;
            }
        }

        /// <summary>
        /// Add a sound given by its stream to the queue.
        /// </summary>
        /// <param name="streamName">The name under which the stream is cached.</param>
        /// <param name="soundStream">The default stream to play.</param>
        /// <param name="priority">The desired priority of the sound effect.</param>
        private static void Play(string streamName, Stream soundStream, SoundPriority priority)
        {
            lock (Lock)
            {
                //If we did not play anything in a while, always reset the current priority to Low.
                if (SoundQueue.Empty)
                {
                    s_currentPriority = SoundPriority.Low;
                }

                // If the priority of the sound being added is lower than the priority of the sound playing don't add it to the queue.
                if (priority < s_currentPriority)
                {
                    MessageManager.This.PostDebugInfo(s_loggerName, string.Format("Submitted sound '{0}' discarded because it's lower priority ({1}) than current one ({2})", streamName, priority, s_currentPriority));
                    return;
                }

                // Clear queued sounds unless the current priority is high.
                if (s_currentPriority != SoundPriority.High && SoundQueue.Count > 0)
                {
                    MessageManager.This.PostDebugInfo(s_loggerName, string.Format("Submitted sound caused {0} queued sounds to be discarded since they are not high-priority ({1})", SoundQueue.Count, s_currentPriority));
                    SoundQueue.Clear();
                }

                s_currentPriority = priority;

                // If the sound stream does not exist yet, cache it.
                if (!LoadedSoundFiles.ContainsKey(streamName))
                {
                    // A null stream is still cached under the name here, so the failure only shows
                    // when that player is played.
                    MessageManager.This.PostDebugInfo(s_loggerName, string.Format("Caching sound stream '{0}'.", soundStream));

                    LoadedSoundFiles[streamName] = new QualaZoSoundPlayer(soundStream);
                }

                // Queue the sound
                QualaZoSoundPlayer qualaZoSoundPlayer = LoadedSoundFiles[streamName];
                qualaZoSoundPlayer.Priority = priority;
                qualaZoSoundPlayer.DefaultStream = soundStream;

                MessageManager.This.PostDebugInfo(s_loggerName, string.Format("Queueing sound #{0} ('{1}') with priority {2}", SoundQueue.Count + 1, streamName, priority));

                SoundQueue.Enqueue(qualaZoSoundPlayer);
            }

            SoundThreadEvent.Set();
        }

        /// <summary>
        /// Plays the default sound.
        /// </summary>
        /// <param name="qualazoSoundPlayer"></param>
        private static void PlayDefaultSound(QualaZoSoundPlayer qualazoSoundPlayer)
        {
            // Evicts the failing entry so the stream fallback below caches a new player instead of
            // reusing the broken one.
            lock (Lock)
            {
                LoadedSoundFiles.Remove(qualazoSoundPlayer.SoundLocation);
            }

            var priority = qualazoSoundPlayer.Priority;

            // Called from the playback thread. It goes through the same priority rules, so a
            // fallback can be dropped if a higher-priority sound was queued meanwhile.
            Play(qualazoSoundPlayer.SoundLocation, qualazoSoundPlayer.DefaultStream, priority);
        }

        /// <summary>
        /// Plays the queued sounds.
        /// </summary>
        private static void PlayQueuedSounds()
        {
            try
            {
                while (true)
                {
                    //If there is no sound to play, we wait.
                    if (SoundQueue.Empty)
                    {
                        SoundThreadEvent.WaitOne();
                    }

                    ISoundPlayer currentPlayer;
                    bool playSync;

                    //Lock the queue to read the next element and the current sound priority.
                    lock (Lock)
                    {
                        // Rechecked under Lock because the queue may have been cleared between the
                        // wait and this point.
                        if (SoundQueue.Empty)
                            continue;

                        MessageManager.This.PostDebugInfo(s_loggerName, string.Format("Unqueueing sound #{0} to play it.", SoundQueue.Count));
                        currentPlayer = SoundQueue.Dequeue();
                        // Uses the priority of the newest accepted sound, not of the one dequeued,
                        // to choose the playback mode.
                        playSync = s_currentPriority > SoundPriority.Low;
                    }

                    if (currentPlayer != null)
                    {
                        try
                        {
                            //Use synchronous playback for high and normal sound elements.
                            //Use synchronous playback to respect the expected order of the sounds.
                            if (playSync)
                            {
                                MessageManager.This.PostDebugInfo(s_loggerName, "Playing unqueued sound synchronously");
                                // Synchronous playback runs outside Lock, so new sounds can be
                                // queued while this one plays.
                                currentPlayer.PlaySync();
                            }
                            //Use asynchronous playback for a low priority sound element.
                            else
                            {
                                MessageManager.This.PostDebugInfo(s_loggerName, "Playing unqueued sound asynchronously (low priority, interruptable)");
                                // Asynchronous play returns at once and is interrupted by the next
                                // sound played on any player, which suits Low sounds.
                                currentPlayer.Play();
                            }
                        }
                        catch (Exception ex)
                        {
                            MessageManager.This.PostWarningOnceOverShortMesssage(s_loggerName, ex.Message);

                            // The file playback failed, play the default sound instead.
                            if (currentPlayer is QualaZoSoundPlayer)
                                PlayDefaultSound(currentPlayer as QualaZoSoundPlayer);
                        }
                    }
                }
            }
            catch (ThreadAbortException) { }
            catch (Exception ex)
            {
                MessageManager.This.PostError(s_loggerName, "SoundManager main thread unexpectedly died.", ex);
            }
        }

        #endregion
    }
}
