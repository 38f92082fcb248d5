/*
 * Records one session of a user on a unit, with its login time and an optional logout time. A
 * generated or supplied id alone decides equality and hashing.
 */
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.Interfaces.Identity;
using Lantedor.QualaZo.Common.Security.Permissions;
using System;

namespace Lantedor.QualaZo.Common.Identity
{
  [Serializable]
  public sealed class UserLogin
  {
    #region Instance variables ---------------------------
    private readonly DateTime m_loginTime;
    private readonly DateTime? m_logoutTime;
    private readonly Unit m_unit;
    private readonly IUser m_user;
    /// <summary>
    /// Assigned only in the constructor.
    /// </summary>
    private Guid m_userLoginId;
    #endregion

    #region Properties -----------------------------------
    public DateTime LoginTime
    {
      get { return m_loginTime; }
    }

    public DateTime? LogoutTime
    {
      get { return m_logoutTime; }
    }

    public Unit Unit
    {
      get { return m_unit; }
    }

    public IUser User
    {
      get { return m_user; }
    }

    public Guid UserLoginId
    {
      get { return m_userLoginId; }
    }
    #endregion

    #region Constructor ---------------------------------
    public UserLogin(Guid pUserLoginId, Unit pUnit, IUser pUser, DateTime pLoginTime, DateTime? pLogoutTime)
    {
      m_userLoginId = pUserLoginId;
      m_unit = pUnit;
      m_user = pUser;
      m_loginTime = pLoginTime;
      m_logoutTime = pLogoutTime;
    }

    /// <summary>
    /// Generates a new id, so two logins built this way from identical values are still not equal.
    /// </summary>
    public UserLogin(Unit pUnit, IUser pUser, DateTime pLoginTime, DateTime? pLogoutTime)
      : this(Guid.NewGuid(), pUnit, pUser, pLoginTime, pLogoutTime) { }

    #endregion

    #region Comparison methods ------
    /// <summary>
    /// Compares only the ids, so the unit, user and times play no part in equality.
    /// </summary>
    public override bool Equals(object pObject)
    {
      UserLogin lUserLogin = pObject as UserLogin;
      return (lUserLogin != null && m_userLoginId.Equals(lUserLogin.m_userLoginId));
    }

    public override int GetHashCode()
    {
      return m_userLoginId.GetHashCode();
    }
    #endregion
  }
}
