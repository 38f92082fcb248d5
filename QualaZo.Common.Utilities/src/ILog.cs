/*
 * Defines a logging contract with one method per level, each taking a source name, plus per-source
 * registration and activity checks.
 */
using System;

namespace QualaZo.Common.Utilities
{
    public interface ILog
    {
        /// <summary>
        /// Only the debug, error and warning methods take an exception.
        /// </summary>
        void LogDebug(string source, string message, Exception exception);
        void LogError(string source, string message, Exception exception);
        void LogInformation(string source, string message);
        void LogPerformance(string source, string message);
        void LogWarning(string source, string message, Exception exception);
        void RegisterSourceIfNecessary(string sourceName, bool isActive);
        bool IsSourceActive(string source);
    }
}
