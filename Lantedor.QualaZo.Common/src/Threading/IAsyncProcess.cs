/*
 * Describes a disposable processor that holds IAsyncObj items in a queue, each tagged by its
 * AsyncType. Callers can add an item at the end or at the front, inspect or clear the queue, and
 * stop everything through Terminate. The queue size and capacity, a keep-alive switch and period,
 * the set of event identifiers currently being sent and a QueueEmpty notification let callers
 * watch its progress.
 */
using System;

namespace Lantedor.QualaZo.Common.Threading
{
    /// <summary>
    /// Common interface for the Asynchronous Process of objects
    /// </summary>
    public interface IAsyncProcess : IDisposable
    {
        /// <summary>
        /// Gets a collection of the different events being sent over the network.
        /// </summary>
        System.Collections.Generic.SynchronizedCollection<Guid> EventsBeingSent
        {
            // Declared as SynchronizedCollection<Guid>, whose single Add, Remove and Contains
            // calls lock internally; a check followed by an add across two calls still needs the
            // collection's SyncRoot.
            get; 
        }

        /// <summary>
        /// Gets or sets the keep alive period.
        /// </summary>
        Int32 KeepAlivePeriod
        {
            get; 
            // KeepAlivePeriod can be written through the interface, so callers can change it after
            // construction.
            set;
        }

        /// <summary>
        /// Gets the queue capacity.
        /// </summary>
        int QueueCapacity
        {
            // QueueCapacity has no setter here, so callers can read the limit but cannot change it
            // through this interface.
            get;
        }

        /// <summary>
        /// Gets the queue size.
        /// </summary>
        Int32 QueueSize
        {
            get;
        }

        /// <summary>
        /// Gets or sets a value indicating whether [use keep alive].
        /// </summary>
        bool UseKeepAlive
        {
            get;
            set;
        }

        /// <summary>
        /// Occurs when the queue becomes empty.
        /// </summary>
        event Action QueueEmpty;

        /// <summary>
        /// Add the data to the list of data to be processed.
        /// </summary>
        /// <param name="data">Object to be processed</param>
        void AddProcessData(IAsyncObj data);

        /// <summary>
        /// Add the data at te beginning of the list of data to be processed.
        /// </summary>
        /// <param name="data">Object to be processed first</param>
        void AddProcessDataFirstPriority(IAsyncObj data);

        /// <summary>
        /// De-queue all the items
        /// </summary>
        void Clear();

        /// <summary>
        /// Clears the data.
        /// </summary>
        /// <param name="type">The type to clear.</param>
        void ClearData(Type type);
        
        /// <summary>
        /// Peeks to at the top of the stack.
        /// </summary>
        /// <returns>Top of the stack or null if stack is empty.</returns>
        object PeekFirst();

        /// <summary>
        /// Queues the object to processed.
        /// </summary>
        /// <param name="data">The object to be processed.</param>
        void QueueProcessData(IAsyncObj data);

        /// <summary>
        /// Queues the object to be processed next.
        /// </summary>
        /// <param name="data">Object to be processed first.</param>
        void QueueFirstProcessData(IAsyncObj data);

        /// <summary>
        /// Abort and de-queue everything
        /// </summary>
        void Terminate();
    }
}
