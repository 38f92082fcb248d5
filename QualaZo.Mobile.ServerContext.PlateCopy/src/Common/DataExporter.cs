/*
 * Builds export files from text templates by replacing %Name% or #Name# tokens with vehicle read
 * data, and writes the plate, context and tire images that those tokens point to. A subclass
 * passes one content string through FillHeaderInformation and then through FillVehicleInformation,
 * possibly once per prefix. Each call returns the updated text for the next one. Every
 * substitution goes through ReplaceVariable, which also honours an optional inline {format} after
 * a token. WriteXmlFile must come last, because it strips every token still unfilled before
 * saving. The shared Logger is created per instance and released by Dispose.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Lantedor;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.Diagnostics.Logging;
using Lantedor.Diagnostics.Logging.Core;

namespace QualaZo.Mobile.ServerContext.Common
{
    /// <summary>
    /// Base for exporters. It holds the instance logger that every helper below writes to; Dispose
    /// sets that logger to null, so the helpers are meant to run only before disposal.
    /// </summary>
    public abstract class DataExporter : IDisposable
    {
        protected ILogger Logger;
        protected bool IsDisposed { get; private set; }

        protected DataExporter()
        {
            Logger = LogManager.Instance.CreateInstanceLogger(this);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The logger is a managed object, so it is released only on the Dispose path and never
        /// from the finalizer. IsDisposed turns repeat calls into no-ops.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (IsDisposed)
                return;

            if (disposing && Logger != null)
            {
                Logger.Dispose();
                Logger = null;
            }
            IsDisposed = true;
        }

        ~DataExporter()
        {
            Dispose(false);
        }

        /// <summary>
        /// For the default 36-character GUID form, the four hyphens are removed and 32 hex digits
        /// remain. The brace removal leaves that form unchanged.
        /// </summary>
        protected static string ConvertGuidToFileName(Guid guid)
        {
            return guid.ToString().Replace("-", "").Replace("{", "").Replace("}", "");
        }

        /// <summary>
        /// Create an empty .jpg file.
        /// </summary>
        /// <param name="destinationPath"></param>
        protected void CreateEmptyImage(string destinationPath)
        {
            try
            {
                // The placeholder image is looked up next to the executing assembly. When it is
                // absent nothing is written, so the path put into the template may name no file.
                string emptyPlateFilePath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "emptyplate.jpg");
                if (File.Exists(emptyPlateFilePath))
                    File.Copy(emptyPlateFilePath, destinationPath, true);     
            }
            catch (Exception e)
            {
                // Copy failures are logged and swallowed, so a missing placeholder never stops the
                // export.
                Logger.TraceError(e, "Exception occurred while attempting to create empty image: '{0}': ", destinationPath);
            }
        }

        /// <summary>
        ///     Fill the xml template with different tokens used for header only
        /// </summary>
        /// <param name="xmlTemplate"></param>
        /// <param name="destinationPath"></param>
        /// <returns></returns>
        protected string FillHeaderInformation(string xmlTemplate, string destinationPath, bool? isPlateExpired, bool isUsingPayByPlate, PlateStatus plateStatus)
        {
            // This only logs the size. A null template still goes on to ReplaceVariable, whose
            // exception is caught below, so null is returned.
            if(!String.IsNullOrEmpty(xmlTemplate))
                Logger.TraceInformation(string.Format("Creating xml file... template size: {0}", xmlTemplate.Length));

            // Ensures the output folder exists before any file is written there.
            if (!Directory.Exists(destinationPath))
                Directory.CreateDirectory(destinationPath);

            var content = xmlTemplate;

            try
            {
                // IsPlateExpired is filled only when known. With null its token stays, and
                // WriteXmlFile's cleanup later removes it, leaving that field empty.
                if (isPlateExpired != null)
                    content = ReplaceVariable(content, "IsPlateExpired", isPlateExpired.Value);
                content = ReplaceVariable(content, "IsPayZone", isUsingPayByPlate);
                // PlateStatus is written through ToString, so an enum value appears by its member
                // name.
                content = ReplaceVariable(content, "PlateStatus", plateStatus);
            }
            catch (Exception e)
            {
                // On any failure the content is returned as far as it was filled, instead of
                // throwing.
                Logger.TraceError(e, "Error parsing the XML Template: ");
            }
            return content;
        }

        /// <summary>
        /// Fills every vehicle token, with each name prefixed by differenciator so that one
        /// template can describe several vehicles; for example, prefix "Read_" targets
        /// %Read_Plate%. Most fields have two token spellings and both are filled. Image tokens
        /// also cause the image files to be written. A null vehicle returns the template unchanged.
        /// </summary>
        protected string FillVehicleInformation(Vehicle vehicle, string differenciator, string xmlTemplate, string destinationFile, string destinationPath)
        {
            //add trailing \
            destinationPath = destinationPath + (destinationPath.EndsWith(Path.DirectorySeparatorChar.ToString(CultureInfo.InvariantCulture)) ? "" : Path.DirectorySeparatorChar.ToString());

            var content =  xmlTemplate;

            Logger.TraceInformation("Entering " + differenciator + "vehicle information");

            if (vehicle != null)
            {
                content = ReplaceVariable(content, (differenciator + "State"), vehicle.State);
                content = ReplaceVariable(content, (differenciator + "PLATE_STATE"), vehicle.State);
                content = ReplaceVariable(content, (differenciator + "Plate"), vehicle.PlateNumber);
                content = ReplaceVariable(content, (differenciator + "PLATE_READ"), vehicle.PlateNumber);
                // Prefers the plate as read with separators. A null value, or a manually entered
                // read, falls back to the plain plate number.
                var actualPlate = vehicle.AnalyticsInfoAttributes["ReadWithSeparators"];

                if (null == actualPlate || vehicle.IsManualEntry)
                    actualPlate = vehicle.PlateNumber;
                content = ReplaceVariable(content, (differenciator + "ActualPlate"), actualPlate);

                content = ReplaceVariable(content, (differenciator + "ReadType"), vehicle.ReadType);
                content = ReplaceVariable(content, (differenciator + "PermitName"), vehicle.PermitName);
                content = ReplaceVariable(content, (differenciator + "PERMIT_NAME"), vehicle.PermitName);
                content = ReplaceVariable(content, (differenciator + "ZoneName"), vehicle.ZoneFullName);
                content = ReplaceVariable(content, (differenciator + "RULE_NAME"), vehicle.ZoneFullName);
                content = ReplaceVariable(content, (differenciator + "UnitName"), vehicle.Unit.Name);
                content = ReplaceVariable(content, (differenciator + "UNIT_NAME"), vehicle.Unit.Name);
                // A read with no user fills the user tokens with empty text, and the id tokens
                // with Guid.Empty.
                content = ReplaceVariable(content, (differenciator + "UserName"), vehicle.User != null ? vehicle.User.FullName : String.Empty);
                content = ReplaceVariable(content, (differenciator + "USER_NAME"), vehicle.User != null ? vehicle.User.FullName : String.Empty);
                content = ReplaceVariable(content, (differenciator + "UserLogin"), vehicle.User != null ? vehicle.User.LoginName : String.Empty);
                content = ReplaceVariable(content, (differenciator + "USER_LOGIN"), vehicle.User != null ? vehicle.User.LoginName : String.Empty);
                content = ReplaceVariable(content, (differenciator + "UserId"), vehicle.User != null ? vehicle.User.UserId : Guid.Empty);
                content = ReplaceVariable(content, (differenciator + "USER_ID"), vehicle.User != null ? vehicle.User.UserId : Guid.Empty);
                // DateTime tokens use the current culture's full pattern unless the token carries
                // an inline {format}. The DATE_ and TIME_ tokens below pass fixed defaults; for
                // instance, "HH:mm:ss" gives 14:05:09.
                content = ReplaceVariable(content, differenciator + "TimeStamp", vehicle.TimeStamp);
                content = ReplaceVariable(content, differenciator + "TimeStampUTC", vehicle.TimeStamp.ToUniversalTime());
                content = ReplaceVariable(content, differenciator + "DATE_LOCAL", vehicle.TimeStamp, "yyyy-MM-dd");
                content = ReplaceVariable(content, differenciator + "DATE_UTC", vehicle.TimeStamp.ToUniversalTime(), "yyyy-MM-dd");
                content = ReplaceVariable(content, differenciator + "TIME_LOCAL", vehicle.TimeStamp, "HH:mm:ss");
                content = ReplaceVariable(content, differenciator + "TIME_UTC", vehicle.TimeStamp.ToUniversalTime(), "HH:mm:ss");

                // Each analytics attribute becomes its own token: key K with an empty prefix fills
                // %Analytics(K)%.
                content = ReplaceVariableAttributes(content, differenciator + "Analytics", vehicle.AnalyticsInfoAttributes.ToDictionary());


                // Each id pair sits in its own try block, so a failure reading one id is logged
                // and the remaining fields are still filled.
                try
                {
                    content = ReplaceVariable(content, (differenciator + "READ_ID"), vehicle.VehicleId);
                    content = ReplaceVariable(content, (differenciator + "VehicleId"), vehicle.VehicleId);
                }
                catch (Exception e)
                {
                    Logger.TraceError(e, "Vehicle Id error");
                }

                try
                {
                    content = ReplaceVariable(content, (differenciator + "RULE_ID"), vehicle.ZoneGuid);
                    content = ReplaceVariable(content, (differenciator + "ZoneId"), vehicle.ZoneGuid);
                }
                catch (Exception e)
                {
                    Logger.TraceError(e, "Zone Id error");
                }

                try
                {
                    content = ReplaceVariable(content, (differenciator + "UNIT_ID"), vehicle.Unit.UnitId);
                    content = ReplaceVariable(content, (differenciator + "UnitId"), vehicle.Unit.UnitId);
                }
                catch (Exception e)
                {
                    Logger.TraceError(e, "Unit Id error");
                }
                try
                {
                    content = ReplaceVariable(content, (differenciator + "PERMIT_ID"), vehicle.PermitGuid);
                    content = ReplaceVariable(content, (differenciator + "PermitId"), vehicle.PermitGuid);
                }
                catch (Exception e)
                {
                    Logger.TraceError(e, "Permit Id error");
                }

                try
                {
                    // A missing PermitID attribute becomes empty text.
                    var parkingPermitId = vehicle.Attributes["PermitID"] ?? string.Empty;
                    content = ReplaceVariable(content, (differenciator + "ParkingPermitId"), parkingPermitId);
                    content = ReplaceVariable(content, (differenciator + "PARKING_PERMIT_ID"), parkingPermitId);
                }
                catch (Exception e)
                {
                    Logger.TraceError(e, "Permit Id error");
                }

                // X is written as longitude and Y as latitude, always with the invariant culture
                // so the decimal separator is a dot. Without a location the tokens are emptied
                // directly rather than left for cleanup.
                if (vehicle.Location != null)
                {
                    content = ReplaceVariable(content, (differenciator + "GpsX"), vehicle.Location.Value.X.ToString(CultureInfo.InvariantCulture));
                    content = ReplaceVariable(content, (differenciator + "GpsY"), vehicle.Location.Value.Y.ToString(CultureInfo.InvariantCulture));
                    content = ReplaceVariable(content, (differenciator + "LONGITUDE"), vehicle.Location.Value.X.ToString(CultureInfo.InvariantCulture));
                    content = ReplaceVariable(content, (differenciator + "LATITUDE"), vehicle.Location.Value.Y.ToString(CultureInfo.InvariantCulture));
                }
                else
                {
                    content = ReplaceVariable(content, (differenciator + "GpsX"), "");
                    content = ReplaceVariable(content, (differenciator + "GpsY"), "");
                    content = ReplaceVariable(content, (differenciator + "LONGITUDE"), "");
                    content = ReplaceVariable(content, (differenciator + "LATITUDE"), "");
                }

                // Images are written only when the template refers to them. The camel-case name is
                // found by a plain case-sensitive substring test, and the upper-case name by the
                // token regex.
                if (content.Contains(differenciator + "LprImagePath") || ContainVariable(content, (differenciator + "PLATE_IMAGE")))
                {
                    // For example, destinationFile "r1" with an empty prefix gives "r1lpr.jpg",
                    // while prefix "Read_" gives "r1-Readlpr.jpg", because underscores are dropped
                    // from the prefix.
                    var fileName = string.IsNullOrEmpty(differenciator) ? Path.Combine(destinationPath, (destinationFile + "lpr.jpg"))
                        : Path.Combine(destinationPath, (destinationFile + "-" + differenciator.Replace("_", "") + "lpr.jpg"));
                    content = ReplaceVariable(content, (differenciator + "LprImagePath"), fileName);
                    content = ReplaceVariable(content, (differenciator + "PLATE_IMAGE"), fileName);
                    // Without a plate image the placeholder is copied, so the path in the output
                    // names a file whenever the placeholder exists.
                    if (vehicle.LprImage != null)
                    {
                        vehicle.LprImage.Save(fileName);
                    }
                    else
                    {
                        CreateEmptyImage(fileName);
                    }
                    Logger.TraceInformation("Created lpr file:" + fileName);
                }

                if (content.Contains(differenciator + "ContextImagePath") || ContainVariable(content, (differenciator + "CONTEXT_IMAGE")))
                {
                    // Same naming rule as the plate image, ending in context.jpg.
                    var fileName = string.IsNullOrEmpty(differenciator) ? Path.Combine(destinationPath, (destinationFile + "context.jpg"))
                        : Path.Combine(destinationPath, (destinationFile + "-" + differenciator.Replace("_", "") + "context.jpg"));
                    content = ReplaceVariable(content, (differenciator + "ContextImagePath"), fileName);
                    content = ReplaceVariable(content, (differenciator + "CONTEXT_IMAGE"), fileName);
                    if (vehicle.ContextImage != null)
                    {
                        vehicle.ContextImage.Save(fileName);
                    }
                    else
                    {
                        CreateEmptyImage(fileName);
                    }
                    Logger.TraceInformation("Created context file:" + fileName);
                }

                if (content.Contains(differenciator + "TireImagePath") || ContainVariable(content, (differenciator + "TIRE_IMAGE")))
                {
                    var fileName = string.IsNullOrEmpty(differenciator) ? Path.Combine(destinationPath, (destinationFile + "tire.jpg"))
                        : Path.Combine(destinationPath, (destinationFile + "-" + differenciator.Replace("_", "") + "tire.jpg"));
                    //only export if there is an image
                    if (vehicle.OverviewOrTireImage != null)
                    {
                        content = ReplaceVariable(content, (differenciator + "TireImagePath"), fileName);
                        content = ReplaceVariable(content, (differenciator + "TIRE_IMAGE"), fileName);
                        vehicle.OverviewOrTireImage.Save(fileName);
                        Logger.TraceInformation("Created tire image file:" + fileName);
                    }
                    else
                    {
                        // Unlike the plate and context images, a missing tire image gets no
                        // placeholder. Any file left at that path by an earlier export is deleted,
                        // and both tokens are emptied.
                        if (File.Exists(fileName))
                            File.Delete(fileName);
                        content = ReplaceVariable(content, (differenciator + "TireImagePath"), string.Empty);
                        content = ReplaceVariable(content, (differenciator + "TIRE_IMAGE"), string.Empty);
                    }
                }
            }
            return content;
        }

        /// <summary>
        /// Replaces every %variable% or #variable# token, matched case-insensitively, with value.
        /// For DateTime values a token may carry an inline format; for example, %TIME_LOCAL%{HH:mm}
        /// turns 14:05:09 into 14:05.
        /// </summary>
        protected string ReplaceVariable(string content, string variable, object value, string defaultFormatter = "")
        {
            Logger.TraceInformation("Variable replacement of {0} with value '{1}' using specified formatter '{2}' ...", variable, value, defaultFormatter);
            // variable is inserted as regex text, so callers escape regex characters themselves,
            // as ReplaceVariableAttributes does for the parentheses. Group 0 is the whole token,
            // and group 3 is the text between the braces.
            var pattern = string.Format(@"([%]{0}[%]|[#]{0}[#])({{(.*?)}})?", variable); //regex to find a replaceable string.

            MatchCollection matches = Regex.Matches(content, pattern, RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.CultureInvariant);

            // null becomes empty text, so the token is removed rather than left in place.
            if (value == null)
                value = string.Empty;

            foreach (Match match in matches)
            {
                try
                {
                    // A DateTime is always formatted with the invariant culture, although the
                    // default pattern comes from the current thread's culture. An inline format
                    // always overrides the caller's default.
                    if (value is DateTime)
                    {
                        string formatter = String.IsNullOrEmpty(defaultFormatter) ? Thread.CurrentThread.CurrentCulture.DateTimeFormat.FullDateTimePattern : defaultFormatter;
                        if (match.Groups.Count >= 3 && !string.IsNullOrEmpty(match.Groups[3].Value))
                        {
                            //override default with inline value
                            formatter = match.Groups[3].Value;
                        }
                        // string.Replace swaps every copy of this exact token text at once, so
                        // repeated identical tokens are all handled by the first match.
                        content = content.Replace(match.Groups[0].Value, ((DateTime)value).ToString(formatter, CultureInfo.InvariantCulture));
                        Logger.TraceDebug("\tReplacing {0} with '{1}' using formatter '{2}'", match.Groups[0].Value, ((DateTime)value).ToString(formatter, CultureInfo.InvariantCulture), formatter);
                    }
					else
					{
						content = content.Replace(match.Groups[0].Value, value.ToString());
                        Logger.TraceDebug("\tReplacing {0} with '{1}'", match.Groups[0].Value, value);
					}
                }
                catch (Exception e)
                {
                    // A bad format string or a failing ToString removes the token and logs a
                    // warning, instead of aborting the fill.
                    content = content.Replace(match.Groups[0].Value, String.Empty);
                    Logger.TraceWarning("\tException raised while replacing '{0}' : {1}", match.Groups[0].Value, e.Message);
                }
            }

            return content;
        }

        /// <summary>
        /// Fills one token per dictionary entry, named variable(key). The parentheses are escaped
        /// because ReplaceVariable builds a regex from the name.
        /// </summary>
        protected string ReplaceVariableAttributes(string content, string variable, IDictionary<string, string> values)
        {
            Logger.TraceInformation("Variable replacement of {0} with one of {1} values ...", variable, values.Count);
            foreach (var value in values)
            {
                var attributeVariable = variable + @"\(" + value.Key + @"\)";
                content = ReplaceVariable(content, attributeVariable, value.Value);
            }
            return content;
        }

        /// <summary>
        /// Checks if a variable is used in the xml template.
        /// </summary>
        /// <param name="content"></param>
        /// <param name="variable"></param>
        /// <returns></returns>
        protected bool ContainVariable(string content, string variable)
        {
            // Uses the same delimiters as ReplaceVariable but without the {format} part, since
            // only presence matters here.
            var pattern = string.Format(@"([%]{0}[%]|[#]{0}[#])", variable);
            var matches = Regex.Matches(content, pattern, RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.CultureInvariant);
            return (matches != null && matches.Count > 0);
        }

        /// <summary>
        ///     Write data to the xml file
        /// </summary>
        /// <param name="xmlTemplate"></param>
        /// <param name="destinationFile"></param>
        /// <param name="destinationPath"></param>
        protected virtual void WriteXmlFile(string xmlTemplate, string destinationFile, string destinationPath)
        {
            // CreateDirectory does nothing when the folder already exists.
            Directory.CreateDirectory(destinationPath);

            var destinationXmlFile = Path.Combine(destinationPath, destinationFile + ".xml");

            // Overwrites any existing file and writes UTF-8 without a byte-order mark.
            using (TextWriter streamWriter = new StreamWriter(destinationXmlFile, false, new UTF8Encoding(false)))
            {
                // Next, every remaining span that starts and ends with the same % or #, with only
                // letters, digits, underscores or parentheses inside, is removed together with any
                // {format} after it.
                // For example, an unfilled %IsPlateExpired% disappears.
                var data = xmlTemplate;

                //Clean up the tokens that haven't been replaced.
                data = Regex.Replace(data, @"(%[\w()]+%|#[\w()]+#)({.*?})?", "");
                                                                                
                streamWriter.Write(data);

                // The data has already been written even when it is empty; this check only picks
                // the log entry.
                if (string.IsNullOrEmpty(data))
                {
                    Logger.TraceError("Saving xml data to file, data is empty.");
                }
                else
                {
                    Logger.TraceInformation(string.Format("Saving xml data file... template size: {0}", data.Length));
                    // The full saved text goes into the entry's detailed message rather than its
                    // headline.
                    var traceEntry = new TraceEntry("Data being saved (see detailed message):");
                    traceEntry.SetDetailedMessage(data);
                    Logger.TraceInformation(traceEntry);
                }

                Logger.TraceInformation(string.Format("Created xml file {0}", destinationXmlFile));
            }
        }
    }
}
