/*
 * Lists the possible outcomes of a login attempt, from success to the several reasons it is
 * refused or held back.
 */
namespace Lantedor.QualaZo.Common.Identity
{
    public enum LoginResult
    {
        Successful,
        EnterPassword,
        AccountInactif,
        AccountLocked,
        Refused,
        PasswordExpired,
        NeedToChangePassword,
        NeedToBeOnlineToChangePassword,
        CannotContactActiveDirectory
    }
}
