using System;
using Lantedor.QualaZo.Common.Enumerations;

namespace Lantedor.QualaZo.Patroller.Core.ReadFusing
{
    /// <summary>
    /// Read fuser manager used when read fusion is turned off: every read is output as it comes.
    /// </summary>
    internal class DisabledFusionReadFuserManager<TRead> : IReadFuserManager<TRead>
    {
        /// <summary>
        /// <see cref="IReadFuserManager{TRead}.FusedReadOutput"/>
        /// </summary>
        public event EventHandler<FusedReadOutputEventArgs<TRead>> FusedReadOutput;

        public void AddRead(TRead read, CameraOrientationType cameraOrientation)
        {
            FusedReadOutput?.Invoke(this, new FusedReadOutputEventArgs<TRead>(read));
        }

        public void Dispose()
        {
        }
    }
}
