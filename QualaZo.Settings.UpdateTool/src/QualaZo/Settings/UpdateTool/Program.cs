/*
 * Rewrites an application's XML configuration files from the command line, either by handling one
 * of several fixed-shape commands directly or by parsing flags and handing the work to
 * SettingsUpdateTool. Main tests the fixed shapes in order by exact argument count and flag
 * position: clear sensitive data, report the installation type as the exit code, set the database
 * name, set SQL credentials, set the data source. It falls through to Parser only when none of
 * them match. Parser fills ref locals that decide between an upgrade from a source folder and a
 * fresh install into a destination folder. The SQL commands load or create the configuration file,
 * edit one appSettings add entry and save it back, while every step writes to the shared static
 * UpdateLogFile.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Xml;
using Lantedor.QualaZo.Common;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.Infrastructure.Extensions;
using Lantedor.QualaZo.Common.IO;
using Lantedor.QualaZo.Common.Security.Cryptography;
using Lantedor.QualaZo.Configuration;
using Lantedor.Upgrades;

namespace QualaZo.Settings.UpdateTool
{
    /// <summary>
    /// Holds only static members; the one piece of state shared between methods is the
    /// UpdateLogFile instance, which every step writes to.
    /// </summary>
    class Program
    {
        /// <summary>
        ///     Application configuration file name.
        /// </summary>
        public const string AppConfigFileName = "Patroller.exe.config";

        /// <summary>
        ///     Configuration settings configuration file name.
        /// </summary>
        public const string ConfigurationConfigFileName = "Lantedor.QualaZo.Configuration.config";

        /// <summary>
        ///     Connection string used when no valid former connection string exists.
        /// </summary>
        private const string DefaultConnectionString = "server=(local)\\SQLEXPRESS;database={0};Connect Timeout=30;Integrated Security=true;";

        /// <summary>
        ///     Text shown in place of the password when logging the command line.
        /// </summary>
        const string HiddenPassword = "********";

        /// <summary>
        ///     IO Services configuration file name.
        /// </summary>
        public const string IoServicesConfigFileName = "QualaZo.IO.Services.Server.config";

        /// <summary>
        ///     The (Lantedor) matcher settings used by the license plate reader.
        /// </summary>
        public const string MatcherSettingsConfigFileName = "MatcherSettings.xml";

        /// <summary>
        ///     Mobile client configuration file name.
        /// </summary>
        public const string MobileClientConfigFileName = "QualaZo.Mobile.MobileClient.config";

        /// <summary>
        ///     New file name matching new assembly name.
        /// </summary>
        public const string NewSecurityCenterProxyConfigFileName = "Lantedor.QualaZo.SecurityCenterProxy.config";


		/// <summary>
		/// Foldername of folder containing old config file.
		/// </summary>
		internal const string OldConfigFilesFolder = "OldConfigFiles";

		/// <summary>
		/// The old QualaZo Security Center proxy file name.
		/// </summary>
		public const string OldSecurityCenterProxyConfigFileName = "QualaZo.SecurityCenterProxy.config";

        /// <summary>
        /// Name of the option file that is going to be put in the OldConfigFiles folder.
        /// </summary>
        private const string OptionsFileName = "Options.config";

        /// <summary>
        ///     Patroller Core configuration file name.
        /// </summary>
        public const string PatrollerCoreConfigFileName = "Lantedor.QualaZo.Patroller.Core.config";

        /// <summary>
        ///     Settings Manager configuration file name.
        /// </summary>
        public const string SettingsManagerFileName = "SettingsManager.config";

        /// <summary>
        /// Text displaying the usage of QualaZo.Settings.UpdateTool.exe.
        /// </summary>
        const string Usage =
            "Usage: UpdateTool.exe -s <SourceFolderPath> -d <DestinationFolderPath> -mc -sv <SrcVersion> -dv <DstVersion>\n" +
            "     | UpdateTool.exe -cfg overtimewithtireimages |\u00A0overtimewithouttireimages |\u00A0university | patroller | maps | mobilelicenseplateinventory | standalone -d <DestinationFolderPath> [-ct sharp] [-ip IPAddress]\n" +
            "     | UpdateTool.exe -it <patroller Folder>\n" +
            "     | UpdateTool.exe -dn <DatabaseName> -d <DestinationFolder>\n" +
            "     | UpdateTool.exe -p <Username> <Password> -d <DestinationFolder> -ds <DataSource>\n" +
            "     | UpdateTool.exe -d <DestinationFolder> -ds <DataSource>\n" +
            "     | UpdateTool.exe -c <PatrollerFolder>\n";

        /// <summary>
        /// The log path is two levels above the executable's base directory and is opened in append
        /// mode, so each run adds a new banner and section after the previous ones instead of
        /// replacing them.
        /// </summary>
        internal static LogFile UpdateLogFile =
            new LogFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"..\..\UpdateLog.log"),
                FileMode.Append, true);

        #region Main

        /// <summary>
        /// Returns the process exit code. Only the -c and -it commands can return a nonzero value;
        /// every other path, including argument errors and a missing source folder, returns 0.
        /// </summary>
        public static int Main(string[] args)
        {
            Initialization.HandleUnhandledException();

            UpdateLogFile.WriteLine("**************************************************");
            UpdateLogFile.WriteLine("***                 UPDATER TOOL               ***");
            UpdateLogFile.WriteLine("**************************************************");

            // The arguments go through ShowArgsWithoutPassword so that the seven-argument -p form
            // never writes its password into the log.
            UpdateLogFile.WriteLine("Command: " + Assembly.GetExecutingAssembly().Location + ShowArgsWithoutPassword(args));

            // With no arguments, the message and the usage text are shown and the tool exits with
            // 0 without touching any file.
            if (args == null || args.Length == 0)
            {
                UpdateLogFile.WriteLine("Update arguments missing");
                UpdateLogFile.WriteLine();
                DisplayErrorMessage("arguments are missing");
                return 0;
            }


            // Receives the result of the two commands whose outcome is reported through the exit
            // code rather than the log.
            int code;

            // The fixed-shape commands are tested before Parser because Parser would reject their
            // flags (-c, -it, -dn, -p, -ds) as invalid parameters. Each test requires an exact
            // argument count, so adding an extra argument sends the call on to Parser instead.
            if (args.Length == 2 && args[0].ToLower() == "-c")
            {
                //Security center patroller is being removed (keeping encrypted values)
                UpdateLogFile.WriteLine("CLEAR DATA REQUESTED");
                // Passes through the 0, -1 or -2 result of ClearSensitiveInformations unchanged as
                // the exit code.
                code = ClearSensitiveInformations(args[1]);
                UpdateLogFile.WriteLine();
                return code;
            }

            if (args.Length == 2 && args[0].ToLower() == "-it")
            {
                UpdateLogFile.WriteLine("INSTALLATION TYPE REQUESTED");
                // The resolved PatrollerInstallationType value, which may carry the
                // SupportsMapInfo flag combined with a mode, is cast to int and returned as the
                // exit code. The caller reads the result there rather than from the console.
                code = (int)GetInstallationType(args[1]);
                UpdateLogFile.WriteLine();
                return code;
            }

            // Expects exactly "-dn <DatabaseName> -d <DestinationFolder>", so args[1] is the name
            // and args[3] the folder.
            if (args.Length == 4 && args[0].ToLower() == "-dn" && args[2].ToLower() == "-d")
            {
                UpdateLogFile.WriteLine("SETTING SQL DATABASE NAME");
                SetSqlDatabaseName(args[1], args[3]);
                UpdateLogFile.WriteLine();
                return 0;
            }

            // For "-p <User> <Password> -d <Folder> -ds <DataSource>", args[1] and args[2] are the
            // credentials, args[4] the folder and args[6] the data source.
            if (IsSqlUsernameAndPasswordUsed(args))
            {
                UpdateLogFile.WriteLine("SETTING SQL USERNAME, PASSWORD AND DATA SOURCE");
                SetSqlCredentials(args[1], args[2], args[4], args[6]);
                UpdateLogFile.WriteLine();
                return 0;
            }

            // Matches four arguments with -ds in third position: args[1] is used as the
            // destination folder and args[3] as the data source. The null credentials make
            // GetConnectionString switch the connection to integrated security.
            if (args.Length == 4 && args[2].ToLower() == "-ds")
            {
                UpdateLogFile.WriteLine("SETTING SQL DATA SOURCE");
                SetSqlCredentials(null, null, args[1], args[3]);
                UpdateLogFile.WriteLine();
                return 0;
            }

            // These defaults mean "not requested": null paths and versions, no application flags,
            // and None for both the update and the installation type. Parser overwrites only the
            // ones whose flags appear.
            string sourceFolderPath = null, destinationFolderPath = null;
            ApplicationType application = 0;
            UpdateType update = UpdateType.None;
            InstallationType installation = InstallationType.None;
            string sourceVersion = null, destinationVersion = null;

            // When Parser fails, it has already shown the error and the usage text if it recorded
            // an error message. A failed final validation returns false silently, and the tool
            // still exits with 0.
            if (!Parser(args, ref sourceFolderPath, ref destinationFolderPath,
                ref application, ref update, ref installation,
                ref sourceVersion, ref destinationVersion))
                return 0;

            UpdateLogFile.WriteLine("Parameters collected:");
            UpdateLogFile.WriteLine();
            UpdateLogFile.WriteLine("   Update type: \t" + update.ToString());
            UpdateLogFile.WriteLine("   Installation type: \t" + installation.ToString());
            UpdateLogFile.WriteLine("   Source folder: \t" + sourceFolderPath);
            UpdateLogFile.WriteLine("   Destination folder: \t" + destinationFolderPath);
            UpdateLogFile.WriteLine("   Application type: \t" + application.ToString());
            UpdateLogFile.WriteLine("   Source version: \t" + sourceVersion);
            UpdateLogFile.WriteLine("   Destination version: \t" + destinationVersion);
            UpdateLogFile.WriteLine();

            // The source folder is checked only when -s was given, because a fresh install has no
            // source folder.
            if (sourceFolderPath != null && !Directory.Exists(sourceFolderPath))
            {
                DisplayErrorMessage("source directory not found");
                UpdateLogFile.WriteLine();
                return 0;
            }

            var tool = new SettingsUpdateTool();

            // Neither -cfg nor -ct was given, so the run is an upgrade that copies settings from
            // the source folder. Any -cfg or -ct value makes the run a fresh install that ignores
            // the source folder and the versions.
            if (update == UpdateType.None && installation == InstallationType.None)
            {
                UpdateLogFile.WriteLine("UPGRADE STARTING");
                UpdateLogFile.WriteLine();

                tool.Upgrade(sourceFolderPath, destinationFolderPath, application, sourceVersion, destinationVersion);
            }
            else
            {
                UpdateLogFile.WriteLine("FRESH INSTALL STARTING");
                UpdateLogFile.WriteLine();
                tool.FreshInstall(destinationFolderPath, installation, update);
            }

            UpdateLogFile.WriteLine("DONE!");
            UpdateLogFile.WriteLine();

            // The log is disposed only on this normal completion path; the early returns above
            // leave it open until the process exits.
            UpdateLogFile.Dispose();

            return 0;
        }

        #endregion

        #region Clear Private key

        /// <summary>
        /// Remove sensitive information (only) and set default values
        /// </summary>
        /// <param name="patrollerDirectory"></param>
        /// <returns></returns>
        static int ClearSensitiveInformations(string patrollerDirectory)
        {
            // Maps outcomes to exit codes: 0 when the settings are cleared, -2 when
            // ClearAndResetSettings reports false, and -1 when it throws. In the -1 case the
            // exception text goes to the log and not to the console.
            try
            {
                var plateLinkRegistration = new PlateLinkRegistration();
                if (!plateLinkRegistration.ClearAndResetSettings(patrollerDirectory))
                {
                    UpdateLogFile.WriteLine("Could not clear the private key entry in the key store.");
                    return -2; // -2 indicates a partial failure.
                }
            }
            catch (Exception e)
            {
                UpdateLogFile.WriteLine(e.ToString());
                return -1;
            }

            return 0;
        }

        #endregion

        #region SQL Connection String

        /// <summary>
        /// Creates a new Database.SQL2005.ConnectionStringGeneric xml element.
        /// </summary>
        /// <param name="document">The document in which to create the element.</param>
        /// <returns></returns>
        static XmlElement CreateDatabaseConnectionStringElement(XmlDocument document)
        {
            // The element is created but not attached to the document. Callers append it under
            // appSettings and then replace the empty value with the computed connection string.
            var databaseConnectionStringElement = document.CreateElement("add");
            databaseConnectionStringElement.SetAttribute("key", "Database.SQL2005.ConnectionStringGeneric");
            databaseConnectionStringElement.SetAttribute("value", string.Empty);
            return databaseConnectionStringElement;
        }

        /// <summary>
        /// Builds the unattached add element for the database name key with an empty value;
        /// SetSqlDatabaseName appends it and fills in the real name.
        /// </summary>
        static XmlElement CreateDatabaseNameElement(XmlDocument document)
        {
            var databaseNameElement = document.CreateElement("add");
            databaseNameElement.SetAttribute("key", "Database.SQL2005.DatabaseNameMobile");
            databaseNameElement.SetAttribute("value", string.Empty);
            return databaseNameElement;
        }

        #endregion

        #region Input Params

        /// <summary>
        /// A null or empty message prints nothing, not even the usage text. Otherwise the error
        /// line is followed by PrintUsage, which can wait up to ten seconds for a key.
        /// </summary>
        static void DisplayErrorMessage(string message)
        {
            if (string.IsNullOrEmpty(message))
                return;

            Console.WriteLine("Error: " + message + ".");
            Console.WriteLine();
            PrintUsage();
        }

        /// <summary>
        /// Gets a new connection string either from scratch, either using the specified
        /// user name and password.
        /// </summary>
        /// <param name="username">The user name if exists, otherwise <c>null</c> to use the default one.</param>
        /// <param name="password">The password if exists, otherwise <c>null</c> to use the default one.</param>
        /// <param name="dataSource">The database server instance.</param>
        /// <param name="formerConnectionString">The exisisting connection string if exists.</param>
        /// <returns>The new connection string.</returns>
        static string GetConnectionString(string username, string password, string dataSource, string formerConnectionString)
        {
            // Starts from the former connection string, or from DefaultConnectionString when none
            // is usable, then overwrites the data source and the authentication fields. Every
            // other keyword, such as the database and the timeout, carries over unchanged.
            var connectionString = new SqlConnectionStringBuilder();

            var dataProtection = new DataProtection();

            try
            {
                // Assigning a malformed string to SqlConnectionStringBuilder.ConnectionString
                // throws. The catch therefore falls back to the default, so an unparsable former
                // value is replaced rather than failing the command.
                connectionString.ConnectionString = string.IsNullOrEmpty(formerConnectionString)
                    ? DefaultConnectionString
                    : formerConnectionString;
            }
            catch (Exception)
            {
                connectionString.ConnectionString = DefaultConnectionString;
            }

            // The data source given on the command line always wins over the one stored in the
            // former string.
            connectionString.DataSource = dataSource;

            // SQL authentication is used only when both the user name and the password are
            // non-empty. A user name without a password falls to the integrated-security branch.
            if (!string.IsNullOrEmpty(username) && !string.IsNullOrEmpty(password))
            {
                var encryptedPassword = string.Empty;
                try
                {
                    // The stored value is the protected text prefixed with "ENC:", so a password p
                    // is saved as "ENC:" followed by ProtectForMachine(p).
                    encryptedPassword = "ENC:" + dataProtection.ProtectForMachine(password);
                }
                catch (Exception ex)
                {
                    DisplayErrorMessage("An error occurred while encrypting the password.");
                    UpdateLogFile.WriteLine("An error occurred while encrypting the password.");
                    UpdateLogFile.WriteLine(ex.ToString());
                    UpdateLogFile.WriteLine();
                }

                connectionString.IntegratedSecurity = false;
                connectionString.UserID = username;
                connectionString.Password = string.IsNullOrEmpty(encryptedPassword)
                    ? password
                    : encryptedPassword;
            }
            else
            {
                // Clearing the user and password makes sure no SQL credentials from the former
                // string remain once integrated security is switched on.
                connectionString.IntegratedSecurity = true;
                connectionString.UserID = string.Empty;
                connectionString.Password = string.Empty;
            }
            // Example: with no former string, data source "srv\inst" and no credentials, the
            // result keeps the default database and timeout, sets Data Source to srv\inst and sets
            // Integrated Security to True.
            return connectionString.ToString();
        }

        /// <summary>
        /// Get the installation type according to the destination folder.
        /// </summary>
        /// <param name="destinationFolder">The destination path</param>
        /// <returns>The patroller installation type supported by the LPR</returns>
        static PatrollerInstallationType GetInstallationType(string destinationFolder)
        {
            // Resolution order: Options.config first, then the configuration settings file, then
            // LawEnforcement as the fallback. The initial value matters only if a lookup throws
            // before assigning its out parameter.
            var type = PatrollerInstallationType.LawEnforcement;
            try
            {
                // The || short-circuits, so the settings file is consulted only when the options
                // lookup returns false. Each lookup assigns the out variable, which is why the
                // fallback reassigns LawEnforcement afterwards.
                if (!(GetInstallationTypeFromOptionFile(destinationFolder, out type)
                    || GetInstallationTypeFromSettingsManagerFile(destinationFolder, out type)))
                {
                    type = PatrollerInstallationType.LawEnforcement;
                    UpdateLogFile.WriteLine("Installation type could not be resolved. Using default value");
                }
            }
            finally
            {
                // There is no catch here, so the finally logs whatever value type holds even when
                // a lookup throws and the exception leaves the method.
                UpdateLogFile.WriteLine("Installation type resolved to " + type);
            }

            return type;
        }

        /// <summary>
        /// Get the installation type from the Options.config
        /// </summary>
        /// <param name="destinationFolder">The folder that contain the application</param>
        /// <param name="patrollerInstallationType">The result of the search if found.</param>
        /// <returns><c>True</c> if the type was found, <c>False</c> otherwise.</returns>
        static bool GetInstallationTypeFromOptionFile(string destinationFolder, out PatrollerInstallationType patrollerInstallationType)
        {
            // Looks in the OldConfigFilesFolder subfolder first and then in the destination folder
            // itself. Only the first existing file is read.
            UpdateLogFile.WriteLine("Looking for installation type in Options.config under " + destinationFolder);

            patrollerInstallationType = PatrollerInstallationType.None;

            var optionsInConfigFilesFolder = Path.Combine(Path.Combine(destinationFolder, OldConfigFilesFolder), OptionsFileName);
            if (!File.Exists(optionsInConfigFilesFolder))
            {
                UpdateLogFile.WriteLine(optionsInConfigFilesFolder + " not found.");
                optionsInConfigFilesFolder = Path.Combine(destinationFolder, OptionsFileName);
            }

            if (File.Exists(optionsInConfigFilesFolder))
            {
                var doc = new XmlDocument();
                doc.Load(optionsInConfigFilesFolder);
                // The "//" XPath searches the whole document, so the first add element keyed
                // Options anywhere in the file is used.
                XmlNode node = doc.DocumentElement.SelectSingleNode("//add[@key='Options']");
                if (node != null)
                {
                    var installationType = node.Attributes["value"].Value;
                    UpdateLogFile.WriteLine("Options=" + installationType);

                    // Enum.Parse is case-sensitive and throws for an unknown name; that exception
                    // is not caught here. A comma-separated list of names, such as a mode plus
                    // SupportsMapInfo, parses into the combined flag value.
                    patrollerInstallationType = (PatrollerInstallationType)Enum.Parse(typeof(PatrollerInstallationType), installationType);

                    return true;
                }

                UpdateLogFile.WriteLine("GetInstallationTypeFromOptionFile: Options key not found.");
            }
            else
            {
                UpdateLogFile.WriteLine(optionsInConfigFilesFolder + " not found.");
            }

            UpdateLogFile.WriteLine("Could not find installation type in Options.config");

            return false;
        }

        /// <summary>
        /// Get the installation type from the SettingsManager.config
        /// </summary>
        /// <param name="destinationFolder">The folder that contain the application</param>
        /// <param name="patrollerInstallationType">The result of the search if found.</param>
        /// <returns><c>True</c> if the type was found, <c>False</c> otherwise.</returns>
        static bool GetInstallationTypeFromSettingsManagerFile(string destinationFolder, out PatrollerInstallationType patrollerInstallationType)
        {
            // Uses the same two-location search as the options lookup, but reads the file named by
            // ConfigurationConfigFileName.
            UpdateLogFile.WriteLine("Looking for installation type in SettingsManager.config under " + destinationFolder);

            patrollerInstallationType = PatrollerInstallationType.None;

            var settingsManagerFileInConfigFilesFolder = Path.Combine(Path.Combine(destinationFolder, OldConfigFilesFolder), ConfigurationConfigFileName);
            if (!File.Exists(settingsManagerFileInConfigFilesFolder))
            {
                UpdateLogFile.WriteLine(settingsManagerFileInConfigFilesFolder + " not found.");
                settingsManagerFileInConfigFilesFolder = Path.Combine(destinationFolder, ConfigurationConfigFileName);
            }

            if (!File.Exists(settingsManagerFileInConfigFilesFolder))
            {
                UpdateLogFile.WriteLine(settingsManagerFileInConfigFilesFolder + " not found.");
                return false;
            }

            try
            {
                var doc = new XmlDocument();
                doc.Load(settingsManagerFileInConfigFilesFolder);
                XmlElement root = doc.DocumentElement;
                // ZoneMode set to "University" takes priority. The overtime setting is examined
                // only when the mode is anything else or the key is absent.
                XmlNode appSettings = root.SelectSingleNode("//add[@key='Zone.ZoneMode']");

                var notUniversity = true;
                if (appSettings != null)
                {
                    if (appSettings.Attributes["value"].Value == "University")
                    {
                        UpdateLogFile.WriteLine("Patroller Installation Type is mode University");
                        patrollerInstallationType = PatrollerInstallationType.UniversityParkingEnforcement;
                        notUniversity = false;
                    }
                }
                if (notUniversity)
                {
                    // A missing UseOvertime key means LawEnforcement. Any value other than the
                    // three recognised ones leaves the result at None, yet the method still
                    // returns true.
                    appSettings = root.SelectSingleNode("//add[@key='Hit.Overtime.UseOvertime']");
                    if (appSettings == null)
                    {
                        UpdateLogFile.WriteLine("Patroller Installation Type is mode LawEnforcement");
                        patrollerInstallationType = PatrollerInstallationType.LawEnforcement;
                    }
                    else if (appSettings.Attributes["value"].Value == "OvertimeWithTireImages")
                    {
                        patrollerInstallationType = PatrollerInstallationType.CityParkingEnforcementWithWheelImaging;
                        UpdateLogFile.WriteLine("Patroller Installation Type is mode City with wheelImaging");
                    }
                    else if (appSettings.Attributes["value"].Value == "OvertimeWithoutTireImages")
                    {
                        patrollerInstallationType = PatrollerInstallationType.CityParkingEnforcement;
                        UpdateLogFile.WriteLine("Patroller Installation Type is mode City Without wheelImaging");
                    }
                    else if (appSettings.Attributes["value"].Value == "None")
                    {
                        UpdateLogFile.WriteLine("Patroller Installation Type is mode LawEnforcement");
                        patrollerInstallationType = PatrollerInstallationType.LawEnforcement;
                    }
                }

                // Only the presence of the UseMaps key is checked, not its value. Example:
                // UseOvertime "OvertimeWithTireImages" plus any UseMaps entry gives
                // CityParkingEnforcementWithWheelImaging | SupportsMapInfo.
                appSettings = root.SelectSingleNode("//add[@key='Mapping.Maps.UseMaps']");
                if (appSettings != null)
                {
                    UpdateLogFile.WriteLine("Patroller Installation Type supports mapping");
                    patrollerInstallationType |= PatrollerInstallationType.SupportsMapInfo;
                }
                // Returning true stops GetInstallationType from applying its LawEnforcement
                // fallback, so the value from this file, even None, is the final result.
                return true;
            }
            catch (Exception exception)
            {
                // Load and parse errors are reported on the console only and not in the update
                // log, and they make the method return false so that the default applies.
                Console.WriteLine("Could not get Patroller Installation type while upgrading");
                Console.WriteLine("Destination folder: " + destinationFolder);
                Console.WriteLine("Setting file: " + settingsManagerFileInConfigFilesFolder);
                Console.WriteLine("Error Message: " + exception.Message);

                return false;
            }
        }

        /// <summary>
        /// Identifies the exact seven-argument SQL login form. Main uses it for dispatch and
        /// ShowArgsWithoutPassword uses it to decide which argument to mask, so the two always
        /// agree on where the password sits.
        /// </summary>
        static bool IsSqlUsernameAndPasswordUsed(string[] args)
        {
            return args.Length == 7 &&
                   args[0].ToLower() == "-p" &&
                   args[3].ToLower() == "-d" &&
                   args[5].ToLower() == "-ds";
        }

        /// <summary>
        /// Parses the update program arguments.
        /// </summary>
        /// <param name="args">The arguments list.</param>
        /// <param name="sourceFolderPath"></param>
        /// <param name="destinationFolderPath"></param>
        /// <param name="application"></param>
        /// <param name="update"></param>
        /// <param name="installation"></param>
        /// <param name="sourceVersion"></param>
        /// <param name="destinationVersion"></param>
        /// <returns><c>True</c> if all arguments are valid and the update can begin, <c>False</c> otherwise.</returns>
        static bool Parser(
            IList<string> args,
            ref string sourceFolderPath,
            ref string destinationFolderPath,
            ref ApplicationType application,
            ref UpdateType update,
            ref InstallationType installation,
            ref string sourceVersion,
            ref string destinationVersion)
        {
            // Only the most recent error survives, because later errors overwrite earlier ones.
            // Parsing continues after an error, and the message is shown once after the loop.
            string errorMessage = null;

            for (int i = 0; i < args.Count; i++)
            {
                var arg = args[i].ToLower();

                switch (arg)
                {
                    case "-s":
                        {
                            // Each value-taking flag advances i past its value. If the flag is the
                            // last argument, continue ends the loop because i already equals the
                            // count, and the flag is ignored.
                            if (++i >= args.Count)
                                continue;

                            sourceFolderPath = args[i];
                            break;
                        }
                    case "-d":
                        {
                            if (++i >= args.Count)
                                continue;

                            destinationFolderPath = args[i];
                            break;
                        }
                    case "-sv":
                        {
                            if (++i >= args.Count)
                                continue;

                            sourceVersion = args[i];
                            break;
                        }
                    case "-dv":
                        {
                            if (++i >= args.Count)
                                continue;

                            destinationVersion = args[i];
                            break;
                        }
                    // Although the log calls these flags ignored, they still set application bits.
                    // A nonzero application value is what lets an upgrade command pass the final
                    // validation.
                    case "-bo":
                        {
                            UpdateLogFile.WriteLine("-bo is a deprecated option. Ignored.");
                            application |= ApplicationType.BackOffice;
                            break;
                        }
                    case "-ms":
                        {
                            UpdateLogFile.WriteLine("-ms is a deprecated option. Ignored.");
                            application |= ApplicationType.MobileServer;
                            break;
                        }
                    case "-mc":
                        {
                            UpdateLogFile.WriteLine("-mc is a deprecated option. MobileClient is assumed.");
                            application |= ApplicationType.MobileClient;
                            break;
                        }
                    case "-ct":
                        {
                            if (++i >= args.Count)
                                continue;

                            var installationTypeName = args[i];

                            // Only "sharp" is accepted, in any letter case. Any other value
                            // records an error and leaves the installation at None.
                            if (installationTypeName.ToLower() == "sharp")
                            {
                                installation = InstallationType.Sharp;
                                break;
                            }

                            errorMessage = "*** ERROR: -ct parameter can only be used with 'Sharp' value.";
                            break;
                        }
                    case "-cfg":
                        {
                            if (++i >= args.Count)
                                continue;

                            var option = args[i];
                            // The value is matched case-insensitively, and each match replaces any
                            // update type set by an earlier -cfg.
                            switch (option.ToLower())
                            {
                                case "overtimewithtireimages":
                                    update = UpdateType.OvertimeWithTireImages;
                                    break;
                                case "overtimewithouttireimages":
                                    update = UpdateType.OvertimeWithoutTireImages;
                                    break;
                                case "university":
                                    update = UpdateType.University;
                                    break;
                                case "patroller":
                                    update = UpdateType.Patroller;
                                    break;
                                case "maps":
                                    update = UpdateType.Maps;
                                    break;
                                case "standalone":
                                    update = UpdateType.Standalone;
                                    break;
                                case "mobilelicenseplateinventory":
                                    update = UpdateType.MobileLicensePlateInventory;
                                    break;
                                default:
                                    errorMessage = string.Format("*** ERROR: -cfg parameter has an invalid value '{0}'.", option);
                                    break;
                            }
                            break;

                        }
                    // Any token that is neither a known flag nor consumed as a flag's value lands
                    // here, including a second value written after a flag.
                    default:
                        {
                            errorMessage = string.Format("*** ERROR: invalid parameter '{0}'. Ignored.", args[i]);
                            break;
                        }
                }
            }

            // Any recorded error aborts the run even if the rest of the arguments would have been
            // valid.
            if (!string.IsNullOrEmpty(errorMessage))
            {
                DisplayErrorMessage(errorMessage);
                return false;
            }

            // Traces: "-s A -d B -mc -sv 1 -dv 2" has application set, nine arguments and no
            // update, so it passes. "-cfg maps -d D" has an update and a destination, so it
            // passes. "-cfg maps" alone drops to the final check and fails.
            if ((application != 0 && args.Count >= 5) || update != UpdateType.None)
            {
                if (update == UpdateType.None || destinationFolderPath != null)
                {
                    return true;
                }
            }

            // A -ct install passes only with a destination folder, for example "-ct sharp -d D".
            // Combining -ct with a -cfg that lacks -d also fails here.
            return installation != InstallationType.None && destinationFolderPath != null;
        }

        /// <summary>
        /// Shows the usage text and then polls for a key once per second, printing a dot each time.
        /// After ten polls, about ten seconds, it returns without input, so the tool never blocks
        /// indefinitely.
        /// </summary>
        static void PrintUsage()
        {
            try
            {
                Console.WriteLine();
                Console.WriteLine(Usage);
                Console.Write("Hit ENTER to continue ");
                Console.Out.Flush();
                int counter = 0;
                // Console.KeyAvailable throws when input is redirected or no console is attached;
                // the catch below turns that into a plain return.
                while (!Console.KeyAvailable)
                {
                    Thread.Sleep(1000); // Just because we want an input to complete our task.
                    counter += 1000;
                    if (counter >= 10000)
                    {
                        Console.WriteLine();
                        return;
                    }
                    Console.Write(".");
                }
                // Consumes the pressed key so that it does not remain in the input buffer.
                Console.ReadKey();
            }
            catch (Exception)
            {
                /* Can be caused by running this program with a scheduler.
                 * Simply return. */
            }
        }

        /// <summary>
        /// Creates or updates the connection string entry in the configuration file inside
        /// destinationFolder. Null credentials select integrated security, as used by the -ds
        /// command.
        /// </summary>
        private static void SetSqlCredentials(
            string username,
            string password,
            string destinationFolder,
            string dataSource)
        {
            var configurationFile = Path.Combine(destinationFolder, ConfigurationConfigFileName);
            var doc = new XmlDocument();

            // A missing file is replaced by a new document holding only configuration/appSettings
            // and the connection string entry. No former string exists there, so the default
            // connection string is the base.
            if (!File.Exists(configurationFile))
            {
                var root = doc.CreateElement("configuration");
                doc.AppendChild(root);

                var appSettings = doc.CreateElement("appSettings");
                root.AppendChild(appSettings);

                var node = CreateDatabaseConnectionStringElement(doc);
                appSettings.AppendChild(node);
                node.Attributes["value"].Value = GetConnectionString(username, password, dataSource, null);
            }
            else
            {
                doc.Load(configurationFile);
                // The "//" XPath searches from the document root even when it is called on
                // appSettings, so an add element with this key anywhere in the file is updated.
                var appSettings = doc.DocumentElement.SelectSingleNode("//appSettings");

                //Ensure db connection string
                var node = appSettings.SelectSingleNode("//add[@key='Database.SQL2005.ConnectionStringGeneric']");
                if (node != null)
                {
                    var formerConnectionString = node.Attributes["value"].Value;
                    node.Attributes["value"].Value = GetConnectionString(username, password, dataSource, formerConnectionString);
                }
                else
                {
                    //Add it!
                    var newNode = CreateDatabaseConnectionStringElement(doc);
                    appSettings.AppendChild(newNode);
                    newNode.Attributes["value"].Value = GetConnectionString(username, password, dataSource, null);
                }
            }

            // Both branches write the document back to the same path, creating the file if it did
            // not exist.
            doc.SaveAtomically(configurationFile);
        }

        /// <summary>
        /// Mirrors SetSqlCredentials but stores the plain database name under its own key, and it
        /// tolerates a file with no root element or no appSettings section.
        /// </summary>
        static void SetSqlDatabaseName(
            string databaseName,
            string destinationFolder)
        {
            var configurationFile = Path.Combine(destinationFolder, ConfigurationConfigFileName);
            var doc = new XmlDocument();

            if (!File.Exists(configurationFile))
            {
                var root = doc.CreateElement("configuration");
                doc.AppendChild(root);

                var appSettings = doc.CreateElement("appSettings");
                root.AppendChild(appSettings);

                var node = CreateDatabaseNameElement(doc);
                appSettings.AppendChild(node);
                node.Attributes["value"].Value = databaseName;
            }
            else
            {
                doc.Load(configurationFile);
                // A loaded document without a root element makes the method return without saving,
                // leaving the file untouched.
                if (doc.DocumentElement == null)
                    return;

                var appSettings = doc.DocumentElement.SelectSingleNode("//appSettings");

                // If the file has no appSettings section, nothing is added, and the unchanged
                // document is still saved below.
                if (appSettings != null)
                {
                    //Ensure db connection string
                    var node = appSettings.SelectSingleNode("//add[@key='Database.SQL2005.DatabaseNameMobile']");

                    // The null check on Attributes covers nodes that carry no attribute
                    // collection; such a match is treated as missing and a new entry is appended.
                    if (node != null && node.Attributes != null)
                    {
                        node.Attributes["value"].Value = databaseName;
                    }
                    else
                    {
                        //Add it!
                        var newNode = CreateDatabaseNameElement(doc);
                        appSettings.AppendChild(newNode);
                        newNode.Attributes["value"].Value = databaseName;
                    }
                }
            }

            doc.SaveAtomically(configurationFile);
        }

        /// <summary>
        /// Masks only the third argument of the seven-argument -p form. Example: "-p sa secret -d D
        /// -ds S" is logged as " -p sa ******** -d D -ds S". Every other form is joined unchanged
        /// behind a leading space.
        /// </summary>
        private static string ShowArgsWithoutPassword(string[] args)
        {
            if (!IsSqlUsernameAndPasswordUsed(args))
                return " " + string.Join(" ", args);

            var message = string.Empty;
            for (int i = 0; i < args.Length; i++)
            {
                // Each argument gets a leading space, matching the output format of the unmasked
                // branch.
                message += " " + (i != 2 ? args[i] : HiddenPassword);
            }
            return message;
        }

        #endregion
    }
}
