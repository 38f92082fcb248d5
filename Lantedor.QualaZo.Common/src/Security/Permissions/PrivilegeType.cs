namespace Lantedor.QualaZo.Common.Security.Permissions
{
    /// <summary>
    /// The Privileges available in this project.
    /// </summary>
    public enum PrivilegeType
    {
        /// <summary>
        /// BackOffice: This user has the privilege to see the back office application.
		///     Subprivileges:
        ///         View back office: Allow to display the back office application.
        ///         Manage permits: Allow to create, import, edit and delete permits.
        ///         Manage of hotlists: Allow to create, import, edit and delete hotlists.
        ///         Manage files: Allow to create, import, edit and delete zone files.
        ///         Manage mobiles: Allow to update, delete and view details about the mobiles units.
        ///         Manage users: Allow to create, modify and delete users from the database.
        ///         Manage mobiles users: Allow to update, delete and view user details about the mobiles unit operators.
        /// </summary>
        BackOffice = 0x00,

        /// <summary>
        /// Mobile: This user has the privilege to see the mobile application.
		/// Subpriviliges:
        ///     View mobile: Allow to display the mobile application and the map window.
        /// </summary>
        Mobile
    }
}
