/*
 * Loads patrol officer accounts from the PatrollerUsers.xml file in a given folder and builds one
 * UserInfo per User child of the root element. A missing file gives null, while a file with no
 * User elements gives an empty list.
 */
using Lantedor.QualaZo.Common.Services.GeneratedProxy;
using Lantedor.LicensePlateManagement.Common.Enumerations;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Lantedor.QualaZo.Common.Xml
{
    public static class PatrollerUsersXmlFile
    {
        /// <summary>
        /// Function to read a xml file in a specified source folder
        /// </summary>
        /// <param name="sourceFolder"></param>
        /// <returns></returns>
        public static List<UserInfo> GetUsers(string sourceFolder)
        {
            string filePath = Path.Combine(sourceFolder, @"PatrollerUsers.xml");
            if (!File.Exists(filePath))
            {
                return null;
            }

            // Every attribute read below is required: a missing one makes .Value throw
            // NullReferenceException, and a malformed Id, Status, date or flag throws a format
            // exception, so one bad User entry fails the whole load.
            var xml = XElement.Load(filePath);
            var output = from userElement in xml.Elements("User")
                         select new UserInfo()
                         {
                             // The Name attribute feeds LoginName. IsActif is true only when
                             // Status names UserStatus.IsActif, and the expiration date is parsed
                             // with the invariant culture so the result doesn't depend on regional
                             // settings.
                             Id = new Guid(userElement.Attribute(@"Id").Value),
                             FirstName = userElement.Attribute(@"FirstName").Value,
                             LastName = userElement.Attribute(@"LastName").Value,
                             LoginName = userElement.Attribute(@"Name").Value,
                             Password = userElement.Attribute(@"Password").Value,
                             IsActif = UserStatus.IsActif == (UserStatus)Enum.Parse(typeof(UserStatus), userElement.Attribute(@"Status").Value),
                             PasswordExpirationDate = DateTime.Parse(userElement.Attribute(@"PasswordExpirationDate").Value, CultureInfo.InvariantCulture),
                             NeedChangePassword = bool.Parse(userElement.Attribute(@"NeedChangePassword").Value)
                         };

            // ToList runs the deferred query here, so all parsing, and any exception from it,
            // happens inside this call.
            return output.ToList();
        }
    }
}
