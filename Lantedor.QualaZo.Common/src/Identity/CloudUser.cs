using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Infrastructure.Extensions;
using Lantedor.QualaZo.Common.Interfaces.Identity;
using Lantedor.QualaZo.Common.Security.Permissions;
using System;
using System.Collections.Generic;

namespace Lantedor.QualaZo.Common.Identity
{
    /// <inheritdoc />
    [Serializable]
    public sealed class CloudUser : IUser
    {
        #region Attributes

        private readonly List<RecordAttribute> m_attributes = new List<RecordAttribute>();

        #endregion

        #region Properties

        /// <inheritdoc/>
        public AccessLevelType AccessLevel => AccessLevelType.Admin;

        /// <inheritdoc />
        public RecordAttributeList Attributes => new RecordAttributeList(m_attributes);

        /// <inheritdoc/>
        public string FullName { get; }

        /// <inheritdoc/>
        public string LoginName { get; }

        /// <inheritdoc/>
        public bool NeedChangePassword
        {
            get => false;
            set { }
        }

        /// <inheritdoc/>
        public string Password => string.Empty;

        /// <inheritdoc/>
        public DateTime PasswordExpiryDate
        {
            get => DateTime.MaxValue;
            set { }
        }

        /// <summary>
        /// Gets a collection of the privileges that are specific to the plugin of this User.
        /// </summary>
        /// <returns>
        /// A combination of the plugin privileges. The privileges are deduced by the plugin.
        /// </returns>
        /// <remarks>
        /// This cannot be null or empty, otherwise the User will be blocked by the system.
        /// </remarks>
        public Dictionary<PrivilegeType, int> Privileges { get; set; }

        /// <inheritdoc/>
        public int RetryCount { get; set; }

        /// <inheritdoc/>
        public Guid UserId { get; }

        /// <inheritdoc/>
        public UserStatus UserStatus
        {
            get => UserStatus.Actif;
            set { }
        }

        /// <inheritdoc/>
        public Enumerations.UserType UserType => Enumerations.UserType.Cloud;

        #endregion

        #region Cloud specific properties

        /// <summary>
        /// Gets the tenant identifier of the cloud user.
        /// </summary>
        public string TenantId { get; }

        /// <summary>
        /// Gets the unique ID for the cloud user. This can either be a token or an ID.
        /// </summary>
        public string PrincipalId { get; }

        #endregion

        /// <summary>
        /// Creates an instance of a <see cref="CloudUser"/>.
        /// </summary>
        public CloudUser()
        {
        }

        /// <summary>
        /// Creates an instance of a <see cref="CloudUser"/>.
        /// </summary>
        /// <param name="loginName">The cloud user name</param>
        /// <param name="tenantId"></param>
        /// <param name="principalId"></param>
        /// <param name="firstName"></param>
        /// <param name="lastName"></param>
        /// <param name="userId"></param>
        public CloudUser(string loginName, string tenantId, string principalId, string firstName, string lastName, Guid userId = new Guid())
            : this(loginName, tenantId, principalId, string.Join(" ", firstName, lastName), userId)
        {
        }

        /// <summary>
        /// Creates an instance of a <see cref="CloudUser"/>.
        /// </summary>
        /// <param name="loginName">The cloud user name</param>
        /// <param name="tenantId"></param>
        /// <param name="principalId"></param>
        /// <param name="fullName"></param>
        /// <param name="userId"></param>
        public CloudUser(string loginName, string tenantId, string principalId, string fullName, Guid userId = new Guid())
        {
            // An empty or default identifier is replaced by a new random one, so two users built
            // without an identifier never compare equal.
            if (userId == Guid.Empty)
            {
                userId = Guid.NewGuid();
            }
#pragma warning disable S2325 // Methods and properties that don't access instance data should be static
            UserId = userId;
#pragma warning restore S2325 // Methods and properties that don't access instance data should be static

            FullName = StringExtension.Normalize(fullName);
            // Login names are upper-cased so that they look the same whatever case they arrive in.
            LoginName = StringExtension.Normalize(loginName).ToUpper();
            TenantId = StringExtension.Normalize(tenantId);
            PrincipalId = StringExtension.Normalize(principalId);
        }

        #region Methods

        /// <summary>
        /// Determines whether the specified <see langword="Object"/> is equal to the current <see langword="Object"/>.
        /// </summary>
        /// <param name="pObject">The <see langword="Object"/> to compare with the current <see langword="Object"/>.</param>
        /// <returns>
        /// <see langword="true"/> if the specified <see langword="Object"/> is equal to the current <see langword="Object"/>;
        /// otherwise, <see langword="false"/>.
        /// </returns>
        /// <filterpriority>2</filterpriority>
        public override bool Equals(object pObject)
        {
            var user = pObject as IUser;
            if (user == null)
            {
                return false;
            }
            // Any IUser with the same identifier and user type is equal, even if it is another
            // class. GetHashCode uses only the identifier, which stays consistent with this.
            return UserId.Equals(user.UserId) && UserType.Equals(user.UserType);
        }

        /// <summary>
        /// Gets the hash code for the current instance.
        /// </summary>
        /// <returns>
        /// The hash code for the current instance.
        /// </returns>
        /// <filterpriority>2</filterpriority>
        public override int GetHashCode()
        {
            return UserId.GetHashCode();
        }

        /// <inheritdoc/>
        public bool HasSpecificPrivileges(PrivilegeType privilegeType, int privileges)
        {
            if (Privileges == null)
            {
                return false;
            }

            // Every requested bit must be set. For example, stored 0b0110 with requested 0b0100 is
            // true, and with requested 0b0101 it is false.
            return Privileges.ContainsKey(privilegeType) && (Privileges[privilegeType] & privileges) == privileges;
        }

        /// <summary>
        /// Value indicating if the current user has one of the supplied privilege (by order of importance)
        /// </summary>
        /// <param name="list">An array of AccessLevel you want to test against</param>
        /// <returns></returns>
        public bool IsAccessLevelOneOf(params AccessLevelType[] list)
        {
            foreach (var access in list)
            {
                if (access == AccessLevel)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns a <see langword="String"/> that represents the current <see langword="Object"/>.
        /// </summary>
        /// <returns>
        /// A <see langword="String"/> that represents the current <see langword="Object"/>.
        /// </returns>
        /// <filterpriority>1</filterpriority>
        public override string ToString()
        {
            // The format is "LOGIN (Full Name, Admin)". The separators are left out when the login
            // name or full name is empty.
            string userStr = string.Empty;

            userStr += LoginName;
            userStr += LoginName == string.Empty ? "(" : " (";
            userStr += FullName;
            userStr += FullName == string.Empty ? string.Empty : ", ";
            userStr += AccessLevel;
            userStr += ")";

            return userStr;
        }

        #endregion
    }
}
