using System;
using Lantedor.QualaZo.Common.Identity;
using Lantedor.QualaZo.Common.Interfaces.Identity;

namespace Lantedor.QualaZo.Common.Communication
{
    /// <summary>
    /// Interface for all classes implementing the User Changed Listeners
    /// </summary>
    public interface IUserProvider : IProvider<IUserListener>
    {
        /// <summary>
        /// Gets a value indicating whether [exists default user].
        /// </summary>
        /// <value><c>true</c> if [exists default user]; otherwise, <c>false</c>.</value>
        bool ExistsDefaultUser { get; }

        /// <summary>
        /// Gets the user.
        /// </summary>
        /// <value>The user.</value>
        IUser User { get; }

        /// <summary>
        /// Gets the time when the current user logged on.
        /// could be null if there was no login
        /// </summary>
        /// <value>The time when the current user logged on.</value>
        DateTime? ShiftStart { get; }

        /// <summary>
        /// Gets a value indicating whether to  login name is required.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [login name required]; otherwise, <c>false</c>.
        /// </value>
        bool WindowsLoginUsed { get; }

        /// <summary>
        /// Gets a value indicating whether the login name is required to login.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [login name required]; otherwise, <c>false</c>.
        /// </value>
        bool LoginNameRequired { get; }

        /// <summary>
        /// Gets a value indicating whether the password is required to login.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [password is required]; otherwise, <c>false</c>.
        /// </value>
        bool PasswordRequired { get; }

        /// <summary>
        /// Gets information about how the user logged in.
        /// </summary>
        /// <value>
        /// The user login.
        /// </value>
        UserLogin UserLogin { get; }

        /// <summary>
        /// Indicates whether the user state has been loaded from previous work shift 
        /// or if a new one has been started
        /// </summary>
        bool ContinuingWorkShift { get; }

        /// <summary>
        /// Raised when validiting new user inputs (i.e. after login, logout or any configuration change)
        /// </summary>
        event ProviderEventArgsDelegate<IUserProvider, UserChangedEventArgs> UserChanged;

        /// <summary>
        /// A method to try to login, and indicates if it has been succesful or not.
        /// If it has not, it returns why it did not succeed. If a user is already logged-in, it does not
        /// logs him out first, therefore the user must logout by its own.
        /// </summary>
        /// <param name="pLoginName">The p login name.</param>
        /// <param name="pPassword">The p password.</param>
        /// <returns>The reason why the login succeeded, failed or the account should be validated.</returns>
        LoginResult Login(string pLoginName, string pPassword);

        /// <summary>
        /// Method to try to logout, the currently connected user
        /// </summary>
        void Logout();
    }
}
