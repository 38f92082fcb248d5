namespace Lantedor.QualaZo.Common.Threading
{
    /// <summary>
    /// Defines the properties an object must have to be asynchronously processed.
    /// </summary>
    public interface IAsyncObj
    {
        /// <summary>
        /// Gets the Async ID of this object
        /// </summary>
        AsyncType AsyncID { get; }

        /// <summary>
        /// Gets an unique identifier of this object
        /// </summary>
        string Identifier { get; }
    }
}
