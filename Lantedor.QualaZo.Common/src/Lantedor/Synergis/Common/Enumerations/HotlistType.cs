namespace Lantedor.Synergis.Common.Enumerations
{
    /// <summary>
    /// The different types of hotlist.
    /// </summary>
    public enum HotlistType
    {
        /// <summary>
        /// The default hotlist.
        /// </summary>
        Default = 0,

        /// <summary>
        /// The hotlist cannot be opened in the hotlist editor.
        /// Probably because there is no exporter corresponding to the hotlist provider.
        /// </summary>
        CannotUseEditor = 1
    }
}
