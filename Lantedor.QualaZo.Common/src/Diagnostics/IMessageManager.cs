using System;
#pragma warning restore 1591

namespace Lantedor.QualaZo.Common.Diagnostics
{
  /// <summary>
  /// Interface for Message posting and log text editing
  /// </summary>
  public interface IMessageManager
  {
    #region Methods

    /// <summary>
    /// Indicates whether debug messages should be logged.
    /// </summary>
    bool LogDebugMessages { get; set; }

    /// <summary>
    /// Demonstrates use of debug category and messages.
    /// </summary>
    void PostDebug(string pCategory, string format, params object[] args);

    /// <summary>
    /// Post a debug message
    /// </summary>
    void PostDebugInfo(string pCategory, string pShortMessage);

    /// <summary>
    /// Post a debug message
    /// </summary>
    void PostDebugInfo(string pCategory, string pShortMessage, Exception pException);

    /// <summary>
    /// Post a debug message
    /// </summary>
    void PostDebugInfo(string pCategory, string pShortMessage, string pLongMessage);


    /// <summary>
    /// Post an error
    /// </summary>
    void PostError(string pCategory, string format, params object[] args);

    /// <summary>
    /// Post an error
    /// </summary>
    void PostError(string pCategory, string pShortMessage, Exception pException);

    /// <summary>
    /// Post an error
    /// </summary>
    void PostError(string pCategory, string pShortMessage);

    /// <summary>
    /// Post an error
    /// </summary>
    void PostErrorOnce(string pCategory, string pShortMessage, Exception pException);

    /// <summary>
    /// Post an error
    /// </summary>
    void PostErrorOnce(string pCategory, string pShortMessage);

    /// <summary>
    /// Post fatal Error
    /// </summary>
    void PostFatalError(string pCategory, string pShortMessage, Exception pException);


    /// <summary>
    /// Post fatal Error
    /// </summary>
    void PostFatalError(string pCategory, string pShortMessage);

    /// <summary>
    /// Post an information.
    /// </summary>
    void PostInfo(string pCategory, string format, params object[] args);

    /// <summary>
    /// Post an information.
    /// </summary>
    void PostInfo(string pCategory, string pShortMessage);

    /// <summary>
    /// Post an information.
    /// </summary>
    void PostInfo(string pCategory, string pShortMessage, string pLongMessage);

    /// <summary>
    /// Post a popup.
    /// </summary>
    void PostPopup(string pCategory, string pShortMessage, Exception pException);

    /// <summary>
    /// Post a popup.
    /// </summary>
    void PostPopup(string pCategory, string pShortMessage, string pLongMessage);

    /// <summary>
    /// Post a popup.
    /// </summary>
    void PostPopup(string pCategory, string pShortMessage);

    /// <summary>
    /// Post a warning.
    /// </summary>
    void PostWarning(string pCategory, string format, params object[] args);

    /// <summary>
    /// Post a warning.
    /// </summary>
    void PostWarning(string pShortMessage, Exception pException);

    /// <summary>
    /// Post a warning.
    /// </summary>
    void PostWarning(string pCategory, string pShortMessage, string pLongMessage);

    /// <summary>
    /// Post a warning.
    /// </summary>
    void PostWarning(string pCategory, string pShortMessage);

    ///<summary>
    /// Post a warning.
    ///</summary>
    void PostWarning(string pCategory, string pShortMessage, Exception pException);

    /// <summary>
    /// Post a warning.
    /// </summary>
    void PostWarningOnceOverShortMesssage(string pCategory, string pShortMessage, string pLongMessage);

    /// <summary>
    /// Post a warning.
    /// </summary>
    void PostWarningOnceOverShortMesssage(string pCategory, string pShortMessage, Exception pException);

    /// <summary>
    /// Post a warning.
    /// </summary>
    void PostWarningOnceOverShortMesssage(string pShortMessage, Exception pException);

    /// <summary>
    /// Post a warning.
    /// </summary>
    void PostWarningOnceOverShortMesssage(string pCategory, string pShortMessage);

    /// <summary>
    /// Open a window with the application log contents in a text view
    /// </summary>
    void ViewLogFile();
    #endregion

  }
}

#pragma warning restore 1591
