using Lantedor.QualaZo.Common.Identity;

namespace Lantedor.QualaZo.Patroller.Core.Net
{
    /// <summary>
    /// Adapter to authenticate a user credentials through the Windows Active Directory Infrastructure
    /// </summary>
    public interface IActiveDirectoryAdapter
    {
        /// <summary>
        /// Authenticates the specified credential from the PC's full/encoded domain name or its NETBios name.
        /// </summary>
        /// <param name="username">The user's username.</param>
        /// <param name="password">The user's password.</param>
        /// <returns>The test result.</returns>
        LoginResult Authenticate(string username, string password);

        /// <summary>
        /// Authenticates the specified credential from a specific domain perspective.
        /// </summary>
        /// <param name="domainName">The credential.</param>
        /// <param name="username">The user's username.</param>
        /// <param name="password">The user's password.</param>
        /// <returns>The test result.</returns>
        LoginResult Authenticate(string domainName, string username, string password);
    }
}
