using System;

namespace Lantedor.QualaZo.Common.LifeCycle
{
    /// <summary>
    /// Interface for classes that can expire
    /// </summary>
    public interface IExpirable
    {
        /// <summary>
        /// Gets a value which indicates whether the object is expired.
        /// </summary>
        bool IsExpired { get; }

        /// <summary>
        /// Expired Event which is raised when the object is expired.
        /// </summary>
        event EventHandler Expired;
    }
}
