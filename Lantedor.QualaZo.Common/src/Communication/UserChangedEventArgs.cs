using System;
using Lantedor.QualaZo.Common.Interfaces.Identity;

namespace Lantedor.QualaZo.Common.Communication
{
    /// <summary>
    /// The logged user changed (null after a log off).
    /// </summary>
    public sealed class UserChangedEventArgs : EventArgs
    {
        public UserChangedEventArgs(IUser user)
        {
            User = user;
        }

        public IUser User { get; private set; }
    }
}
