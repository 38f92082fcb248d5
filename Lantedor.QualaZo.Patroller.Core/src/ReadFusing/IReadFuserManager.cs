#region Using Directives

using System;
using Lantedor.QualaZo.Common.Enumerations;

#endregion Using Directives

namespace Lantedor.QualaZo.Patroller.Core.ReadFusing
{
    /// <summary>
    /// Interface for read fuser.
    /// </summary>
    public interface IReadFuserManager<TRead> : IDisposable
    {
        /// <summary>
        /// Adds a read object to read queue.
        /// </summary>
        /// <param name="read"> Specified read. </param>
        /// <param name="cameraOrientation"> Camera position of the read. </param>
        void AddRead(TRead read, CameraOrientationType cameraOrientation);

        /// <summary>
        /// Raised when a fused read is ready for output.
        /// </summary>
        event EventHandler<FusedReadOutputEventArgs<TRead>> FusedReadOutput;
    }
}
