using System;

namespace Lantedor.QualaZo.Common.LifeCycle
{
    /// <summary>
    /// Defines an object which manages its own life cycle.
    /// </summary>
    public interface ILifeStrategy : IDisposable
    {
        /// <summary>
        /// Gets the state of the life of the strategy.
        /// </summary>
        LifeStatus LifeStatus { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is life expired.
        /// </summary>
        /// <value><c>true</c> if this instance is life expired; otherwise, <c>false</c>.</value>
        bool IsLifeExpired { get; }

        /// <summary>
        /// Raised when the strategy's life ends; IsLifeExpired then returns true.
        /// </summary>
        event EventHandler LifeExpired;
    }
}
