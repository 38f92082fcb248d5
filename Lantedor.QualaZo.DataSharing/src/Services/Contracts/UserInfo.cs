/*
 * Carries a user's identity, access level, type and attributes between peers. BuildFromUser sends
 * a null user as a record with Guid.Empty, and ToUser turns that id back into null, so a missing
 * user round-trips as missing.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.Identity;
using Lantedor.QualaZo.Common.Interfaces.Identity;
using Lantedor.QualaZo.Common.Security.Permissions;

namespace Lantedor.QualaZo.DataSharing.Services.Contracts
{
    /// <summary>
    /// User information DTO.
    /// </summary>
    [DataContract(Namespace = "QualaZo")]
    internal sealed class UserInfo
    {
        #region Properties

        [DataMember(IsRequired = true)]
        public int AccessLevel { get; set; }

        [DataMember(IsRequired = true)]
        public List<RecordAttribute> Attributes { get; set; }

        [DataMember(IsRequired = true)]
        public string FullName { get; set; }

        [DataMember(IsRequired = true)]
        public string LoginName { get; set; }

        /// <summary>
        /// Gets or sets the unique identifier.
        /// </summary>
        [DataMember(IsRequired = true)]
        public Guid UserId { get; set; }

        [DataMember(IsRequired = true)]
        public UserType UserType { get; set; }

        #endregion

        /// <summary>
        /// Starts with an empty attribute list, so an instance created with new never holds a null
        /// Attributes.
        /// </summary>
        public UserInfo()
        {
            Attributes = new List<RecordAttribute>();
        }

        #region Public methods

        /// <summary>
        /// Converts a User object to this class.
        /// </summary>
        /// <param name="user">The user object.</param>
        /// <returns></returns>
        public static UserInfo BuildFromUser(IUser user)
        {
            // The placeholder uses access level 2 and leaves UserType at the enum's default value.
            if (user == null)
            {
                return new UserInfo
                {
                    AccessLevel = 2,
                    Attributes = new List<RecordAttribute>(),
                    FullName = string.Empty,
                    LoginName = string.Empty,
                    UserId = Guid.Empty
                };
            }

            return new UserInfo
            {
                AccessLevel = (int)user.AccessLevel,
                Attributes = user.Attributes.GetAttributes(),
                FullName = user.FullName,
                LoginName = user.LoginName,
                UserId = user.UserId,
                UserType = user.UserType
            };
        }

        /// <summary>
        /// Converts this class to a User object.
        /// </summary>
        /// <returns></returns>
        public IUser ToUser()
        {
            // Guid.Empty marks "no user", so any record with that id yields null whatever its
            // other fields hold. This includes the null placeholder.
            if (UserId == Guid.Empty)
            {
                return null;
            }

            // The fourth argument is an empty string, and AccessLevel is cast back to
            // AccessLevelType without checking that the number is defined.
            return new SecurityCenterUser(UserId, FullName, LoginName, string.Empty, (AccessLevelType)AccessLevel, Attributes);
        }

        #endregion
    }
}
