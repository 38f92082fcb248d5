using System;
using System.DirectoryServices;
using System.DirectoryServices.AccountManagement;
using Lantedor.QualaZo.Common.Identity;

namespace Lantedor.QualaZo.Patroller.Core.Net
{
    /// <summary>
    /// Checks user credentials against the Windows domain directory.
    /// </summary>
    public class ActiveDirectoryAdapter : IActiveDirectoryAdapter
    {
        /// <summary>
        /// Authenticate the user using the current user domain.
        /// </summary>
        /// <param name="username">Username including domain ("domain\user") or just ("user") to logging using current user domain.</param>
        /// <param name="password">Password</param>
        /// <returns>Authentication result</returns>
        public LoginResult Authenticate(string username, string password)
        {
            string domainName;
            var parts = username.Split('\\');
            if (parts.Length == 2)
            {
                domainName = parts[0];
                username = parts[1];
            }
            else
            {
                domainName = Environment.GetEnvironmentVariable("USERDOMAIN") ?? string.Empty;
            }

            return Authenticate(domainName, username, password);
        }

        /// <summary>
        /// (Query Active directory) Authenticate the user using the username and password in the specific domain.
        /// </summary>
        /// <param name="username">Username</param>
        /// <param name="password">Password</param>
        /// <returns>Authentication result</returns>
        public LoginResult Authenticate(string domainName, string username, string password)
        {
            try
            {
                using (var context = new PrincipalContext(ContextType.Domain, domainName))
                {
                    var user = UserPrincipal.FindByIdentity(context, username);
                    // Lockout is checked before the password so that a locked account reports
                    // AccountLocked instead of EnterPassword; a user that is not found carries
                    // on to ValidateCredentials.
                    if (user?.IsAccountLockedOut() == true)
                        return LoginResult.AccountLocked;

                    var isValid = context.ValidateCredentials(username, password, ContextOptions.Negotiate);
                    return isValid ? LoginResult.Successful : LoginResult.EnterPassword;
                }
            }
            catch (PrincipalServerDownException)
            {
                try
                {
                    return LogonUsingCache(username, password);
                }
                catch
                {
                    return LoginResult.Refused;
                }
            }
            catch (NoMatchingPrincipalException)
            {
                // The username was not found in AD
                return LoginResult.Refused;
            }
        }

        private LoginResult LogonUsingCache(string username, string password)
        {
            // Currently always returns Refused, so logging in with the domain down never
            // succeeds.
            return LoginResult.Refused;
        }
    }
}
