using Lantedor.QualaZo.Common.Interfaces.Identity;
using System;
using System.Collections.Generic;

namespace Lantedor.QualaZo.Common.Data
{
  /// <summary>
  /// User Reader
  /// </summary>
  public interface IUserReader
  {
    /// <summary>
    /// Searches for the user and returns it if found, otherwise returns null.
    /// </summary>
    /// <param name="pUserId">The user identifier.</param>
    /// <returns>user or null</returns>
    IUser ReadUser(Guid pUserId);

    /// <summary>
    /// Retrieve the default user.
    /// </summary>
    IUser ReadDefaultUser();

    /// <summary>
    ///  Load List of Users using the LoginName.
    ///  LoginName is the Identifier.
    /// </summary>
    List<IUser> ReadUsersByLoginName(string pLoginName);

    /// <summary>
    ///  Search all User's GUIDs in the database.
    /// </summary>
    List<Guid> SearchAllUsers();
  }
}
