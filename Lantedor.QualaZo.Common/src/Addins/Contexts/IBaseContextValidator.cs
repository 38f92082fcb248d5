namespace Lantedor.QualaZo.Common.Addins.Contexts
{
    /// <summary>
    /// This interface is used to expose dynamic properties of the Patroller application
    /// </summary>
    public interface IBaseContextValidator
    {
        /// <summary>
        /// Check if the server sets a different value for a part of the configuration than it was when saved
        /// </summary>
        bool ExistsServerContext { get; }
    }
}
