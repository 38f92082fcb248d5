namespace Lantedor.QualaZo.Common.Enumerations
{
    /// <summary>
    /// Describes a method for displaying an event that occurred on a Patroller
    /// </summary>
    public enum LprImageClickedSourceForm
    {
        /// <summary>
        /// Live Read inbox panel
        /// </summary>
        LiveRead,
        /// <summary>
        /// Review Reads history panel
        /// </summary>
        ReviewRead,
        /// <summary>
        /// Live Hit inbox panel
        /// </summary>
        LiveHit,
        /// <summary>
        /// Review Hits history panel
        /// </summary>
        ReviewHit
    }

}
