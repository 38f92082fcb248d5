namespace QualaZo.Common.Utilities.AuditTrails
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Reflection;

    /// <summary>
    /// Appends audit entries to PatrollerAuditTrails.csv, one line per entry.
    /// </summary>
    public class PatrollerAuditTrailManager
    {
        private static PatrollerAuditTrailManager s_instance;
        private static readonly object s_instanceLock = new object();
        private readonly string m_fileName;
        private readonly object m_lock = new object();

        /// <summary>
        /// The instance of the patroller audit trail manager.
        /// </summary>
        public static PatrollerAuditTrailManager This
        {
            // The instance is created lazily on first access. Later calls reuse the same instance
            // and therefore the same file path.
            get { lock (s_instanceLock) { return s_instance ?? (s_instance = new PatrollerAuditTrailManager()); } }
        }

        private PatrollerAuditTrailManager()
        {
            // The directory comes from the assembly that calls into construction, which is fixed
            // by whichever caller first reads This.
            m_fileName = Path.Combine(Path.GetDirectoryName(Assembly.GetCallingAssembly().Location), "PatrollerAuditTrails.csv");
        }

        /// <summary>
        /// Logs an event to the log file.
        /// </summary>
        /// <param name="patrollerId">The patroller id.</param>
        /// <param name="patrollerName">The patroller name.</param>
        /// <param name="userId">The user id of the logged user.</param>
        /// <param name="userName">The user name of the logged user.</param>
        /// <param name="actionType">The action done to patroller id.</param>
        /// <param name="keyValuesAttributes">The key, value list.</param>
        [Conditional("DEBUG")]
        public void Log(Guid patrollerId, string patrollerName, Guid userId, string userName, AuditTrailActionType actionType, Dictionary<string, string> keyValuesAttributes)
        {
            // Because of Conditional("DEBUG"), calls are removed from callers compiled without
            // DEBUG, including the evaluation of their arguments. The lock serializes writers
            // within this process so that lines from concurrent calls do not interleave.
            lock (m_lock)
            {
                try
                {
                    // AppendText creates the file if it is missing. The file is reopened and
                    // closed on every call.
                    using (StreamWriter sw = File.AppendText(m_fileName))
                    {
                        PatrollerAuditTrailInfosSerializer infosaudit = new PatrollerAuditTrailInfosSerializer() { Attributes = keyValuesAttributes };

                        // create the PatrollerAuditTrail object
                        PatrollerAuditTrail pat = new PatrollerAuditTrail(
                            patrollerId,
                            patrollerName,
                            userId,
                            userName,
                            actionType,
                            infosaudit.Serialize());

                        // Format the line to write
                        string logLine = pat.ToString();

                        // Write the line in the audit trail file
                        sw.WriteLine(logLine);
                    }
                }
                catch
                {
                    // Any failure, whether from file access or serialization, is swallowed so that
                    // logging never throws into the caller. In that case the entry is lost.
                    return;
                }
            }
        }
    }
}
