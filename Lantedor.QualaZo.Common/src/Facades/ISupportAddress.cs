namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// Interface for objects supporting addresses.
    /// </summary>
    public interface ISupportAddress : ISupportLocation
    {
        /// <summary>
        /// Gets the address.
        /// </summary>
        string Address { get; }
    }
}
