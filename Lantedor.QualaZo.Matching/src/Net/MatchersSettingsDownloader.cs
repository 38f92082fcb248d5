namespace Lantedor.QualaZo.Matching.Net
{
    using System;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Text;
    using System.Threading;
    using System.Xml;

    using Lantedor.QualaZo.Common.Diagnostics;
    using Lantedor.QualaZo.Matching.IO;
    using Lantedor.QualaZo.Matching.Services;
    using Lantedor.QualaZo.SecurityCenterProxy;
    using Lantedor.Matcher.Strategies.Simple;

    using ExtendedMatcherSettings = Lantedor.Matcher.Strategies.Simple.ExtendedMatcherSettings;
    using SimpleMatcherSettings = Lantedor.Matcher.Strategies.Simple.SimpleMatcherSettings;

    /// <summary>
    /// Download settings from Lantedor Server and save them in a local file.
    /// </summary>
    internal sealed class MatchersSettingsDownloader : IDisposable
    {
        #region Constants

        /// <summary>
        /// File name joined to the local directory. The same path is read at startup, written after
        /// each accepted download, and written once from defaults when no file exists yet.
        /// </summary>
        public const string MatchersSettingsFileName = "MatchersSettings.xml";

        #endregion

        #region Fields

        private readonly IPlateListDataProvider m_dataProvider;

        /// <summary>
        /// Serializes downloads. The constructor path and thread-pool work items queued on
        /// reconnect can both reach DownloadLatestXmlMatchersSettings, and each one compares
        /// against and replaces MatchersSettings.
        /// </summary>
        private readonly object m_downloadSyncRoot = new object();

        private readonly Guid m_unitId;

        private bool m_disposed;

        /// <summary>
        /// Set on the first null or empty download so the warning is logged only once. Nothing in
        /// this class resets it, so later empty downloads return false silently.
        /// </summary>
        private bool m_downloadAlreadyFailed;

        /// <summary>
        /// Last connection state seen. A download starts only on a false-to-true transition, not on
        /// repeated "connected" notifications.
        /// </summary>
        private bool m_wasConnected;

        #endregion

        #region Events

        /// <summary>
        /// Raised only after downloaded settings were accepted and written to the file. Subscribers
        /// run on whichever thread did the download, which may be a thread-pool thread.
        /// </summary>
        public event EventHandler<EventArgs> MatchersSettingsChanged;

        #endregion

        #region Properties

        /// <summary>
        /// <para>Gets the path of the matchers settings file.</para>
        /// </summary>
        public static string MatchersSettingsPath
        {
            get
            {
                // Recomputed on every access, so a change to LocalDirectory is picked up the next
                // time the path is used.
                var localDirectory = LocalFilePathBuilder.LocalDirectory;
                return Path.Combine(localDirectory, MatchersSettingsFileName);
            }
        }

        /// <summary>
        /// <para>Gets the matchers settings.</para>
        /// </summary>
        public MatchersSettings MatchersSettings { get; private set; }

        #endregion

        #region Ctors

        /// <summary>
        /// Initializes a new instance of the MatchersSettingsDownloader class
        /// </summary>
        /// <param name="dataProvider">Security Center proxy.</param>
        /// <param name="unitId">Unit id.</param>
        public MatchersSettingsDownloader(IPlateListDataProvider dataProvider, Guid unitId)
        {
            // A null provider is allowed. The unit then runs on the local file or on defaults, and
            // never subscribes to connection changes.
            if (dataProvider == null)
            {
                Logger.Matching.TraceEvent(TraceEventType.Warning, 0, "Security Center is not available (dataProvider==null). Matchers settings will NOT be updated.");
            }

            m_dataProvider = dataProvider;
            m_unitId = unitId;

            // Get the latest available matchers settings.
            this.UpdateMatchersSettings();
        }

        #endregion

        #region Methods

        public void Dispose()
        {
            this.Dispose(true);
        }

        /// <summary>
        /// The flag makes a second Dispose do nothing. The event handler is detached only on the
        /// disposing path.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (m_disposed)
            {
                return;
            }

            m_disposed = true;
            if (!disposing)
            {
                return;
            }

            DetachFromIsConnectedEvent();
        }

        /// <summary>
        /// Triggers a download of matchers settings from Security Center when a session is established.
        /// </summary>
        private void OnSecurityCenterClientIsConnectedChanged(object sender, IsConnectedChangedEventArgs e)
        {
            try
            {
                // Only a transition to connected queues a download. The handler returns at once
                // and the download runs on the thread pool.
                if (e.NewValue && !m_wasConnected)
                {
                    this.TriggerInitialDownloadAsync();
                }
            }
            finally
            {
                // In finally so the new state is recorded even if queuing the download throws.
                m_wasConnected = e.NewValue;
            }
        }

        /// <summary>
        /// Returns true when the two settings differ, because the comparer result is negated. Each
        /// difference is logged with the matcher name.
        /// </summary>
        private static bool CompareMatchersSettings(ExtendedMatcherSettings x, ExtendedMatcherSettings y, string matcherSettingsName)
        {
            var comparer = new ExtendedMatcherSettingsEqualityComparer();
            var hasChanged = !comparer.Equals(x, y);
            if (hasChanged)
            {
                Logger.Matching.TraceEvent(TraceEventType.Warning, 0, "Matchers settings of {0} have changed.", matcherSettingsName);
            }

            return hasChanged;
        }

        private static bool CompareMatchersSettings(SimpleMatcherSettings x, SimpleMatcherSettings y, string matcherSettingsName)
        {
            var comparer = new SimpleMatcherSettingsEqualityComparer();
            var hasChanged = !comparer.Equals(x, y);
            if (hasChanged)
            {
                Logger.Matching.TraceEvent(TraceEventType.Warning, 0, "Matchers settings of {0} have changed.", matcherSettingsName);
            }

            return hasChanged;
        }

        /// <summary>
        /// Write in the logger matcher settings.
        /// </summary>
        /// <param name="matcherSettings">Simple matcher settings</param>
        /// <param name="name">Name of the settings.</param>
        private static void LogMatcherSettings(SimpleMatcherSettings matcherSettings, string name)
        {
            var sb = new StringBuilder();

            sb.AppendLine(string.Format(CultureInfo.InvariantCulture, " -- Matcher settings for {0} --", name));

            sb.Append("OCR Equivalences: ");
            sb.Append("[ ");
            foreach (var ocrEquivalence in matcherSettings.OcrEquivalences)
            {
                foreach (var c in ocrEquivalence)
                {
                    sb.Append(c);

                    // Display the char + a Zero-width_non-joiner to visualize the separation.
                    sb.Append(Convert.ToChar(8204));
                }

                sb.Append("  ");
            }

            sb.Append("]" + Environment.NewLine);

            sb.Append("Per Length OCR equivalent allowed settings: ");
            sb.Append("[ ");
            foreach (var setting in matcherSettings.PerLengthSimplifiedSettings)
            {
                sb.Append(setting.NumberOfOcrEquivalentsAllowed + " ");
            }

            sb.Append("]" + Environment.NewLine);

            sb.Append("Per Length differences allowed settings: ");
            sb.Append("[ ");
            foreach (var setting in matcherSettings.PerLengthSimplifiedSettings)
            {
                sb.Append(setting.NumberOfDifferencesAllowed + " ");
            }

            sb.Append("]" + Environment.NewLine);

            // Only the extended settings type carries the common and contiguous length values.
            var extendedMatcherSettings = matcherSettings as ExtendedMatcherSettings;
            if (extendedMatcherSettings != null)
            {
                sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "NbCommonLength: {0}", extendedMatcherSettings.NbCommonLength));
                sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "NbContiguousLength: {0}", extendedMatcherSettings.NbContiguousLength));
            }

            Logger.Matching.TraceEvent(TraceEventType.Information, 0, sb.ToString());
        }

        /// <summary>
        /// Attach to the IsConnectedChanged event.
        /// </summary>
        private void AttachToIsConnectedEvent()
        {
            // Do not bother if there is no data provider.
            if (m_dataProvider == null)
            {
                return;
            }

            // Get the initial state.
            m_wasConnected = m_dataProvider.IsConnected;

            // Listen to IsConnected changes.
            m_dataProvider.IsConnectedChanged += OnSecurityCenterClientIsConnectedChanged;
        }

        /// <summary>
        /// Detach from the IsConnectedChanged event.
        /// </summary>
        private void DetachFromIsConnectedEvent()
        {
            // Do not bother if there is no data provider.
            if (m_dataProvider == null)
            {
                return;
            }

            // Stop listening to IsConnected changes.
            m_dataProvider.IsConnectedChanged -= OnSecurityCenterClientIsConnectedChanged;
        }

        /// <summary>
        /// Download the latest available xml matchers settings in Security Center and switch to those settings if different.
        /// </summary>
        /// <returns>True if this call was able to load settings from Security Center; otherwise, false.</returns>
        private bool DownloadLatestXmlMatchersSettings()
        {
            lock (m_downloadSyncRoot)
            {
                // Get data.
                var matchersSettingsFile = m_dataProvider.GetData(Common.Services.GeneratedProxy.DataType.MatcherSettings, m_unitId, true, false);

                // A null or empty payload counts as failure. Returning false makes
                // DownloadRemoteSettings fall back to the local file.
                if (matchersSettingsFile == null || matchersSettingsFile.Length == 0)
                {
                    if (m_downloadAlreadyFailed)
                    {
                        return false;
                    }

                    m_downloadAlreadyFailed = true;
                    Logger.Matching.TraceEvent(TraceEventType.Warning, 0, "MatcherSettings could NOT be downloaded from Security Center.");
                    return false;
                }

                var xmlString = Encoding.UTF8.GetString(matchersSettingsFile);

                // Deserialize the settings to check them
                var matchersSettings = MatchersSettings.Deserialize(xmlString);

                // No settings loaded yet, as on the first call from the constructor. The download
                // is accepted without comparing.
                if (MatchersSettings == null)
                {
                    this.SaveSettingsAndRaiseMatcherChangedEvent(matchersSettings);
                    return true;
                }

                // Compare each matcher setting and save only if there're changes.
                var hasSettingsChanged =
                    CompareMatchersSettings(matchersSettings.HotlistMatcher, MatchersSettings.HotlistMatcher, "Hotlist") ||
                    CompareMatchersSettings(matchersSettings.MLPIMatcher, MatchersSettings.MLPIMatcher, "Mlpi") ||
                    CompareMatchersSettings(matchersSettings.OvertimeMatcher, MatchersSettings.OvertimeMatcher, "Overtime") ||
                    CompareMatchersSettings(matchersSettings.PermitMatcher, MatchersSettings.PermitMatcher, "Permit") ||
                    CompareMatchersSettings(matchersSettings.VehicleMatcher, MatchersSettings.VehicleMatcher, "Reads") ||
                    CompareMatchersSettings(matchersSettings.SharedPermitMatcher, MatchersSettings.SharedPermitMatcher, "SharedPermit");

                if (hasSettingsChanged)
                {
                    this.SaveSettingsAndRaiseMatcherChangedEvent(matchersSettings);
                }

                // True means the server answered, even when nothing changed. In that case the
                // current settings are kept and no event is raised.
                return true;
            }
        }

        private void DownloadRemoteSettings()
        {
            // Both a false result and an exception lead to the local load in finally. The server
            // is never retried from here; a later reconnect triggers the next attempt.
            var hasDownloadSucceeded = false;
            try
            {
                hasDownloadSucceeded = this.DownloadLatestXmlMatchersSettings();
            }
            catch (Exception ex)
            {
                Logger.Matching.TraceEvent(TraceEventType.Warning, 0, "Downloading the latest MatcherSettings from Security Center has failed. Local settings will be used instead: {0}.", ex.Message);
            }
            finally
            {
                if (!hasDownloadSucceeded)
                {
                    LoadLocalXmlMatchersSettings();
                }
            }
        }

        /// <summary>
        /// Load the default settings
        /// </summary>
        private void LoadDefaultMatchersSettings()
        {
            Logger.Matching.TraceEvent(TraceEventType.Warning, 0, "MatcherSettings have NOT been found in file '{0}'. Default settings will be loaded.", MatchersSettingsPath);
            this.MatchersSettings = new MatchersSettings();
        }

        /// <summary>
        /// Load matchers settings from a file stored locally if it exists.
        /// </summary>
        private void LoadLocalXmlMatchersSettings()
        {
            // If not file exist we use the default settings.
            if (!File.Exists(MatchersSettingsPath))
            {
                // When no file exists, defaults are written so the next start finds a file. A
                // download that is rejected before a file exists also ends here.
                this.LoadDefaultMatchersSettings();
                this.SaveMatchersSettings();
            }
            else
            {
                this.LoadMatchersSettingsFromFile();
            }

            this.LogMatchersSettings();
        }

        /// <summary>
        /// Load matchers settings from a local file.
        /// </summary>
        private void LoadMatchersSettingsFromFile()
        {
            Logger.Matching.TraceEvent(TraceEventType.Verbose, 0, "MatcherSettings have been found in file '{0}'.", MatchersSettingsPath);

            // Load settings from local file.
            var xmlDoc = new XmlDocument();
            xmlDoc.Load(MatchersSettingsPath);
            // The XML goes through XmlDocument before deserializing. A malformed file throws out
            // of Load, and on the constructor path nothing here catches it.
            this.MatchersSettings = MatchersSettings.Deserialize(xmlDoc.OuterXml);
        }

        /// <summary>
        /// Write matchers settings in logger.
        /// </summary>
        private void LogMatchersSettings()
        {
            LogMatcherSettings(this.MatchersSettings.HotlistMatcher, "Hotlist");
            LogMatcherSettings(this.MatchersSettings.MLPIMatcher, "Mlpi");
            LogMatcherSettings(this.MatchersSettings.OvertimeMatcher, "Overtime");
            LogMatcherSettings(this.MatchersSettings.PermitMatcher, "Permit");
            LogMatcherSettings(this.MatchersSettings.VehicleMatcher, "Reads");
            LogMatcherSettings(this.MatchersSettings.SharedPermitMatcher, "SharedPermit");
        }

        /// <summary>
        /// Trigger MatchersSettingsChanged event
        /// </summary>
        private void RaiseMatchersSettingsChanged()
        {
            if (this.MatchersSettingsChanged != null)
            {
                this.MatchersSettingsChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// Save matchers settings to a file.
        /// </summary>
        private void SaveMatchersSettings()
        {
            // Verify that the directory exists or create it
            var dirname = Path.GetDirectoryName(MatchersSettingsPath);
            // GetDirectoryName returns null or empty for a root or a bare file name. Directory
            // creation is skipped in that case.
            if (!string.IsNullOrEmpty(dirname) && !Directory.Exists(dirname))
            {
                Directory.CreateDirectory(dirname);
            }

            // Get xml data.
            var doc = new XmlDocument();
            // The serialized text is parsed back into a document before it is saved. Output that
            // is not well-formed XML therefore throws before the file is touched.
            doc.LoadXml(this.MatchersSettings.Serialize());

            // Save data.
            doc.Save(MatchersSettingsPath);
        }

        /// <summary>
        /// Save settings and trigger matcher setting changed
        /// </summary>
        private void SaveSettingsAndRaiseMatcherChangedEvent(MatchersSettings matcherSettings)
        {
            // Assign first, because SaveMatchersSettings serializes this.MatchersSettings. The
            // event is raised only after the file is written.
            MatchersSettings = matcherSettings;
            SaveMatchersSettings();
            Logger.Matching.TraceEvent(TraceEventType.Warning, 0, "MatcherSettings have been successfully downloaded from Security Center and saved in file '{0}'. Settings will take effect after a restart.", MatchersSettingsPath);
            RaiseMatchersSettingsChanged();
        }

        /// <summary>
        /// Triggers a download of matchers settings from Security Center.
        /// </summary>
        private void TriggerInitialDownloadAsync()
        {
            // This is an event trigger. Because it is invoked asynchronously, it is possible we are already disposed.
            // This is unlikely, but there is nothing we can do about it.

            // Download settings asynchronously, so we don't tie up the Security Center Proxy event thread.
            ThreadPool.QueueUserWorkItem(w =>
            {
                // Everything is caught here because an unhandled exception on a thread-pool thread
                // ends the process. A failure on this path does not fall back to the local file.
                try
                {
                    DownloadLatestXmlMatchersSettings();
                }
                catch (Exception ex)
                {
                    Logger.Matching.TraceEvent(TraceEventType.Warning, 0, "Downloading the latest MatcherSettings from Security Center has failed: {0}.", ex.Message);
                }
            });
        }

        /// <summary>
        /// Update matchers settings.
        /// Download latest matchers settings from Security Center
        /// </summary>
        private void UpdateMatchersSettings()
        {
            // With no provider or no session, only the local or default settings are used. A later
            // connection triggers a download through the event.
            if (this.m_dataProvider == null || !this.m_dataProvider.IsConnected)
            {
                this.LoadLocalXmlMatchersSettings();
            }
            else
            {
                this.DownloadRemoteSettings();
            }

            // Attaching after the load reads IsConnected as the starting state. A session already
            // up at this point does not start a second download.
            this.AttachToIsConnectedEvent();
        }

        #endregion
    }
}
