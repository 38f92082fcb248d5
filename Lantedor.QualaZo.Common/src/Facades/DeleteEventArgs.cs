using System;

namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// Custom delete event arguments.
    /// </summary>
    public sealed class DeleteEventArgs : EventArgs
    {
        /// <summary>
        /// The index of the item to be deleted.
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// The ID of the item to be deleted, or to be deleted from.
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// True if the item was deleted by the user.
        /// </summary>
        public bool IsUserDelete { get; set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="id">The ID of the item to be deleted.</param>
        /// <param name="index">The index of the item to be deleted.</param>
        /// <param name="isUserDelete">True if the item was deleted by the user.</param>
        public DeleteEventArgs(Guid id, int index = -1, bool isUserDelete = false)
        {
            // An Index of -1 is the default when the caller gives no position, which suits
            // deletions that are identified only by Id.
            Index = index;
            Id = id;
            IsUserDelete = isUserDelete;
        }
    }
}
