using System;
using System.Collections.Generic;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.Identity;
using Lantedor.QualaZo.Common.Security.Permissions;

namespace Lantedor.QualaZo.Common.Interfaces.Identity
{
	/// <summary>
	/// Account data checked at login; RetryCount, UserStatus and PasswordExpiryDate are settable so
	/// the login flow can update them.
	/// </summary>
	public interface IUser
	{
		/// <summary>
		/// Represents the AccessLevels the RouteSupervisor has.
		/// </summary>
        AccessLevelType AccessLevel { get; }

		/// <summary>
		/// Represents the User attributes.
		/// The list can be empty but is never null.
		/// </summary>
		RecordAttributeList Attributes { get; }


		/// <summary>
		/// Represents the FullName of the RouteSupervisor.
		/// </summary>
		string FullName { get; }


		/// <summary>
		/// Represents the LoginName of the RouteSupervisor.
		/// </summary>
		string LoginName { get; }

		/// <summary>
		/// Represent if the User need to change the password.
		/// </summary>
		bool NeedChangePassword { get; set; }

		/// <summary>
		/// Represents the Password of the RouteSupervisor.
		/// </summary>
		string Password { get; }

		/// <summary>
		/// Represent the date the password will expire
		/// </summary>
		DateTime PasswordExpiryDate { get; set; }

		/// <summary>
		/// Represents the privileges this RouteSupervisor has.
		/// </summary>
		Dictionary<PrivilegeType, int> Privileges { get; set; }

		/// <summary>
		/// The number of time this User as tried to login 
		/// </summary>
		int RetryCount { get; set; }

		/// <summary>
		/// Represents the ID of the RouteSupervisor.
		/// </summary>
		Guid UserId { get; }

		/// <summary>
		/// Represents the status of the User.
		/// </summary>
		UserStatus UserStatus { get; set; }

        /// <summary>
        /// The type of user account
        /// </summary>
	    UserType UserType { get; }
	}
}
