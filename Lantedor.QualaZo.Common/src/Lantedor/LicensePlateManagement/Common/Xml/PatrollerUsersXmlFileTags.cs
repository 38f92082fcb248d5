namespace Lantedor.LicensePlateManagement.Common.Xml
{
    /// <summary>
    /// XML constants for patroller user XML file.
    /// </summary>
    public static class PatrollerUsersXmlFileTags
    {
        /// <summary>
        /// The patroller users XML file name.
        /// </summary>
        public const string FileName = "PatrollerUsers.xml";

        /// <summary>
        /// The name of the root element in Patroller users XML file.
        /// </summary>
        public const string RootElementName = "Users";

        /// <summary>
        /// The name of User element in Patroller users XML file.
        /// </summary>
        public const string UserElementName = "User";

        /// <summary>
        /// The name of the password attribute in Patroller users XML file.
        /// </summary>
        public const string PasswordAttributeName = "Password";

        /// <summary>
        /// The Name of the name attribute in Patroller users XML file.
        /// </summary>
        public const string UserNameAttributeName = "Name";

        /// <summary>
        /// The Name of the unique ID attribute in Patroller users XML file.
        /// </summary>
        public const string UserIdAttributeName = "Id";

        /// <summary>
        /// The Name of the FirstName attribute in Patroller users XML file.
        /// </summary>
        public const string UserFirstNameAttributeName = "FirstName";

        /// <summary>
        /// The Name of the LastName attribute in Patroller users XML file.
        /// </summary>
        public const string UserLastNameAttributeName = "LastName";

        /// <summary>
        /// The Name of the Status attribute in Patroller users XML file.
        /// </summary>
        public const string UserStatusAttributeName = "Status";

        /// <summary>
        /// The Name of the NeedChangePassword attribute in Patroller users XML file.
        /// </summary>
        public const string UserNeedChangePassword = "NeedChangePassword";

        /// <summary>
        /// The Name of the PasswordExpirationDate attribute in Patroller users XML file.
        /// </summary>
        public const string UserPasswordExpirationDateAttributeName = "PasswordExpirationDate";
    }
}
