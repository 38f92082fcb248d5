namespace Lantedor.QualaZo.Common.Entities
{
    /// <summary>
    /// Internal state for Download info object.
    /// </summary>
    [System.Flags]
    public enum DownloadInfoStatus
    {
        /// <summary>
        /// Each value is one bit so statuses can be combined; no value is zero, so a default
        /// instance matches no named status.
        /// </summary>
        [Enumeration(ResourceId = "STE_LABEL_COMPLETED")]
        Completed = 1,
        [Enumeration(ResourceId = "STE_TITLE_ERROR")]
        Error = 2, // 00000010
        /// <summary>
        /// Values are powers of two; the next flag would be 16.
        /// </summary>
        [Enumeration(ResourceId = "STE_CONVERSION_STATUS_INPROGRESS")]
        InProgress = 4, //  00000100
        [Enumeration(ResourceId = "STE_LABEL_NOT_STARTED")]
        NotStarted = 8, //  00001000
        /// <summary>
        /// The download succeeded.
        /// </summary>
        Succeeded = 16, //  00010000
        /// <summary>
        /// The plate list is being downloaded.
        /// </summary>
        Downloading = 32, //  00100000
        /// <summary>
        /// The plate list is being parsed.
        /// </summary>
        Parsing = 64, //  01000000
        /// <summary>
        /// The download failed.
        /// </summary>
        Failed = 128, //  10000000
        /// <summary>
        /// The download is being initialized.
        /// </summary>
        Initializing = 256,
    }
}
