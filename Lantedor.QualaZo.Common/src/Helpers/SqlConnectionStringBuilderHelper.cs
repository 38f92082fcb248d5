/*
 * Handles SQL Server connection strings: it removes keys that users may not configure, and it
 * keeps passwords encrypted in settings with an "ENC:" prefix and machine-scoped protection.
 */
using System;
using System.Data.SqlClient;
using QualaZo.Common.Settings;
using Lantedor.QualaZo.Common.Security.Cryptography;

namespace Lantedor.QualaZo.Common.Helpers
{
  public static class SqlConnectionStringBuilderHelper
  {
    public const string DataSource = "Data Source";
    public const string InitialCatalog = "Initial Catalog";
    public const string IntegratedSecurity = "Integrated Security";
    public const string Password = "Password";
    public const string EncryptedPasswordPrefix = "ENC:";
    public const string UserId = "User ID";
    private static readonly DataProtection Protection = new DataProtection();

    public static readonly string[] ParametersNotConfigurable =
    {
      DataSource,
      InitialCatalog,
      IntegratedSecurity,
      UserId,
      Password,
    };

    /// <summary>
    /// Mutates and returns the same builder instance. Keys that are absent from the builder are
    /// skipped by Remove without error.
    /// </summary>
    public static SqlConnectionStringBuilder RemoveNonConfigurableSqlParameters(SqlConnectionStringBuilder builder)
    {
      foreach (var parameter in ParametersNotConfigurable)
      {
        builder.Remove(parameter);
      }
      return builder;
    }

    public static string ReturnConnectionString(string connectionString)
    {
      SqlConnectionStringBuilder sqlConnectionStringBuilder = new SqlConnectionStringBuilder(connectionString);

      // A blank or missing password is returned as parsed, with nothing encrypted or stored.
      if (string.IsNullOrWhiteSpace(sqlConnectionStringBuilder.Password))
        return sqlConnectionStringBuilder.ConnectionString;

      if (sqlConnectionStringBuilder.Password.StartsWith(EncryptedPasswordPrefix))
      {
        // Trims surrounding quotes, removes the "ENC:" prefix and decrypts the rest, so the
        // returned string carries the plain password.
        sqlConnectionStringBuilder.Password = Protection.UnprotectForMachine(sqlConnectionStringBuilder.Password.Trim('"').Substring(EncryptedPasswordPrefix.Length));
        return sqlConnectionStringBuilder.ConnectionString;
      }

      // A plain-text password is encrypted and written back to the generic connection string
      // setting, so later calls take the "ENC:" branch. The caller still receives the string with
      // the plain password.
      var sqlConnectionStringWithEncryptedPassword = new SqlConnectionStringBuilder(connectionString)
      {
        Password = EncryptedPasswordPrefix + Protection.ProtectForMachine(sqlConnectionStringBuilder.Password)
      };

      SettingsInterop.SetSettingValue("Database.SQL2005.ConnectionStringGeneric", sqlConnectionStringWithEncryptedPassword.ConnectionString, true);
      return sqlConnectionStringBuilder.ConnectionString;
    }
  }
}
