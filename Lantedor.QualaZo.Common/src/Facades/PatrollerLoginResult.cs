namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// Possible login results for a patroller.
    /// </summary>
    public enum PatrollerLoginResult
    {
        /// <summary>
        /// Login was successful.
        /// </summary>
        Successful,

        /// <summary>
        /// User or password is incorrect.
        /// </summary>
        EnterPassword,

        /// <summary>
        /// User is inactive.
        /// </summary>
        AccountInactif,

        /// <summary>
        /// User is lockede.
        /// </summary>       
        AccountLocked,

        /// <summary>
        /// All other errors.
        /// </summary>     
        Refused,

        /// <summary>
        /// Current password has expired.
        /// </summary>
        PasswordExpired,

        /// <summary>
        /// Unable to logon, change of password needed.
        /// </summary>
        NeedToChangePassword,

        /// <summary>
        /// Unable to logon, change of password needed and you are not connected to the server.
        /// </summary>
        NeedToBeOnlineToChangePassword,

        /// <summary>
        /// Unable to contact Active Directory server (Authetication server).
        /// </summary>
        CannotContactActiveDirectory,
    }
}
