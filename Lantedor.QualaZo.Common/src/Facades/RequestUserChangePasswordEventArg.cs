using System;

namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// The user is asked to change the password.
    /// </summary>
    public sealed class RequestUserChangePasswordEventArg : EventArgs
    {
        /// <summary>
        /// Set by the handler when the user gives up changing the password.
        /// </summary>
        public bool Cancel { get; set; }

        public string OldPassword { get; set; }

        public string NewPassword { get; set; }
    }
}
