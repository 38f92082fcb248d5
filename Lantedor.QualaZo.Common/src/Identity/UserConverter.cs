/*
 * Deserializes IUser JSON. UserConverter reads "UserType", builds a SecurityCenterUser or a
 * CloudUser through its constructor so the read-only identity values can be set, and then lets the
 * serializer fill the properties that have setters. SecurityCenterUser fixes its name, login,
 * password, access level and attributes at construction. Its equality and hash code depend only on
 * UserId.
 */
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.Infrastructure.Extensions;
using Lantedor.QualaZo.Common.Interfaces.Identity;
using Lantedor.QualaZo.Common.Security.Permissions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace Lantedor.QualaZo.Common.Identity
{
  public class UserConverter : JsonConverter
  {
    /// <summary>
    /// With CanWrite false, Json.NET serializes IUser values itself and never calls WriteJson.
    /// </summary>
    public override bool CanWrite => false;

    public override bool CanRead => true;

    /// <summary>
    /// Matches only properties declared as IUser. Properties typed as a concrete user class are not
    /// handled by this converter.
    /// </summary>
    public override bool CanConvert(Type objectType)
    {
      return objectType == typeof(IUser);
    }

    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
      throw new InvalidOperationException("Use default serialization.");
    }

    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
      var jsonObject = JObject.Load(reader);

      // A missing "UserType" becomes 1. Any value without its own case below, including unknown
      // numbers, builds a SecurityCenterUser.
      var type = jsonObject["UserType"]?.Value<int>() ?? 1;

      IUser user;

      // The concrete type must be chosen before populating, since Populate cannot create an
      // instance of the interface. Its read-only identity properties can only be given through
      // its constructor.
      switch ((UserType)type)
      {
        case UserType.SecurityCenter:
        default:
          // A missing UserId becomes Guid.Empty and a missing AccessLevel becomes the enum's
          // default. Missing Attributes give null, which the constructor accepts as no attributes.
          // The constructor upper-cases LoginName, so the resulting login can differ in case from
          // the JSON.
          user = new SecurityCenterUser((Guid?)jsonObject["UserId"] ?? Guid.Empty, (string)jsonObject["FullName"], (string)jsonObject["LoginName"],
            (string)jsonObject["Password"], jsonObject["AccessLevel"]?.ToObject<AccessLevelType>(serializer) ?? default(AccessLevelType),
            jsonObject["Attributes"]?.ToObject<List<RecordAttribute>>(serializer));
          break;

        case UserType.Cloud:
          // CloudUser takes its arguments in a different order: login, tenant, principal, full
          // name, then user id.
          user = new CloudUser((string)jsonObject["LoginName"], (string)jsonObject["TenantId"], (string)jsonObject["PrincipalId"],
            (string)jsonObject["FullName"], (Guid?)jsonObject["UserId"] ?? Guid.Empty);
          break;
      }

      // Populate the settable object properties
      serializer.Populate(jsonObject.CreateReader(), user);

      // The returned user combines the constructor values with whatever Populate set through
      // public setters, such as UserStatus, PasswordExpiryDate, Privileges, RetryCount and
      // NeedChangePassword.
      return user;
    }
  }


  [Serializable]
  public sealed class SecurityCenterUser : IUser
  {
    #region Instance variables -----------------------------

    /// <summary>
    /// Attributes wraps this list in a new RecordAttributeList on each get. Entries are added only
    /// in the constructor.
    /// </summary>
    private readonly List<RecordAttribute> m_attributes = new List<RecordAttribute>();
    private readonly AccessLevelType m_accessLevel;
    private readonly string m_fullName;
    private readonly string m_loginName;
    private readonly string m_password;
    /// <summary>
    /// Not readonly, because UserId has an internal setter.
    /// </summary>
    private Guid m_userId;

    #endregion

    #region Properties -------------------------------------

    public AccessLevelType AccessLevel
    {
      get { return m_accessLevel; }
    }

    public RecordAttributeList Attributes
    {
      get { return new RecordAttributeList(m_attributes); }
    }

    public string FullName
    {
      get { return m_fullName; }
    }
    public string LoginName
    {
      get { return m_loginName; }
    }

    /// <summary>
    /// Gets or sets if the user need to change his password on next login.
    /// </summary>
    public bool NeedChangePassword { get; set; }

    public string Password
    {
      get { return m_password; }
    }

    /// <summary>
    /// Gets or sets the password expiry date. Default to DateTime.MaxValue.
    /// </summary>
    public DateTime PasswordExpiryDate { get; set; }

    public Dictionary<PrivilegeType, int> Privileges { get; set; }

    public int RetryCount { get; set; }

    public Guid UserId
    {
      get { return m_userId; }
      internal set { m_userId = value; }
    }

    public UserStatus UserStatus { get; set; }

    public UserType UserType => UserType.SecurityCenter;

    #endregion

    #region Construction/Destruction -----------------------
    /// <summary>
    /// Creates a new user with a fresh id, status Actif, an expiry of DateTime.MaxValue and no
    /// forced password change.
    /// </summary>
    public SecurityCenterUser(string pFullName, string pLoginName, string pPassword, AccessLevelType pAccessLevel, IEnumerable<RecordAttribute> pAttributes)
      : this(Guid.NewGuid(), pFullName, pLoginName, pPassword, pAccessLevel, pAttributes, UserStatus.Actif, DateTime.MaxValue, false)
    { }

    public SecurityCenterUser(Guid pUserId, string pFullName, string pLoginName, string pPassword,
      AccessLevelType pAccessLevel, IEnumerable<RecordAttribute> pAttributes)
      : this(pUserId, pFullName, pLoginName, pPassword, pAccessLevel, pAttributes, UserStatus.Actif, DateTime.MaxValue, false)
    { }

    public SecurityCenterUser(Guid pUserId, string pFullName, string pLoginName, string pPassword,
      AccessLevelType pAccessLevel, IEnumerable<RecordAttribute> pAttributes, UserStatus userStatus, DateTime passwordExpiryDate, bool needChangePassword)
    {
      m_userId = pUserId;
      m_fullName = StringExtension.Normalize(pFullName);
      // The login name is normalized and then upper-cased with the current culture.
      m_loginName = StringExtension.Normalize(pLoginName).ToUpper();
      m_password = pPassword.StripNull();
      m_accessLevel = pAccessLevel;
      UserStatus = userStatus;
      PasswordExpiryDate = passwordExpiryDate;
      NeedChangePassword = needChangePassword;

      // A null attribute sequence leaves the list empty, and entries with a null key or value are
      // dropped.
      if (pAttributes == null) return;
      foreach (RecordAttribute attribute in pAttributes)
      {
        if (attribute != null && attribute.Key != null && attribute.Value != null)
          m_attributes.Add(attribute);
      }
    }

    /// <summary>
    /// Constructor used for deserialization purposes
    /// </summary>
    public SecurityCenterUser()
    {
    }
    #endregion

    #region Comparison methods -----------------------------

    /// <summary>
    /// Equal to any IUser, of whatever concrete type, that has the same UserId. GetHashCode uses
    /// the same id, which keeps hashed collections consistent.
    /// </summary>
    public override bool Equals(object pObject)
    {
      IUser lUser = pObject as IUser;
      return (lUser != null && m_userId.Equals(lUser.UserId));
    }

    public override int GetHashCode()
    {
      return m_userId.GetHashCode();
    }

    #endregion

    #region Methods ----------------------------------------

    public bool HasSpecificPrivileges(PrivilegeType privilegeType, int privileges)
    {
      if (Privileges == null)
        return false;

      // All requested bits must be set. For example, a stored 0b0110 with a request of 0b0100
      // gives true, but a request of 0b0011 gives 0b0010 and so false. A missing key or a null
      // Privileges map gives false.
      return Privileges.ContainsKey(privilegeType) && (Privileges[privilegeType] & privileges) == privileges;
    }

    public bool IsAccessLevelOneOf(params AccessLevelType[] list)
    {
      // An empty list returns false.
      foreach (AccessLevelType privilege in list)
      {
        if (privilege == AccessLevel)
          return true;
      }
      return false;
    }

    /// <summary>
    /// Gives "LOGIN (Full Name, *****, Level)", where the asterisks appear only when a password is
    /// set, so the password itself is never shown.
    /// </summary>
    public override string ToString()
    {
      string lUserEntryString = string.Empty;
      lUserEntryString += m_loginName;
      lUserEntryString += ((m_loginName == string.Empty) ? "(" : (" ("));
      lUserEntryString += m_fullName;
      lUserEntryString += ((m_fullName == string.Empty) ? string.Empty : ", ");
      lUserEntryString += ((m_password == string.Empty) ? string.Empty : "*****, ");
      lUserEntryString += m_accessLevel.ToString();
      lUserEntryString += ")";
      return lUserEntryString;
    }

    #endregion
  }
}
