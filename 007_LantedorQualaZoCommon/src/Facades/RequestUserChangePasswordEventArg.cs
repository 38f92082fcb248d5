using System;

namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// The user is asked to change the password.
    /// </summary>
    public sealed class RequestUserChangePasswordEventArg : EventArgs
    {
    }
}
