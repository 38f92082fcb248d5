using Lantedor.LicensePlateManagement.Common.Enumerations;
using System;
using Lantedor.QualaZo.Common.Interfaces.Identity;

namespace Lantedor.QualaZo.Common.Data
{
  /// <summary>
  /// User Writer
  /// </summary>
  public interface IUserWriter
  {
    /// <summary>
    /// Changes an existing user; WriteUser adds one.
    /// </summary>
    void UpdateUser(IUser user);

    void WriteUser(IUser user);

    /// <summary>
    /// Builds and writes a user from these fields; serverVersion and userStatus are stored as
    /// given.
    /// </summary>
    void WriteUser(Guid userGuid, string defaultUserName, string defaultUserIdentifier, string defaultUserPsswd, bool serverVersion, UserStatus userStatus, DateTime passwordExpirationDate);

    /// <summary>
    /// Removes the user with that id.
    /// </summary>
    void DeleteUserByGuid(Guid userId);

    /// <summary>
    /// Updates the User Retry Count.
    /// </summary>
    /// <param name="userId">The user id.</param>
    /// <param name="retryCount">The retry count.</param>
    void UpdateUserRetryCount(Guid userId, int retryCount);
  }
}
