namespace Lantedor.QualaZo.Common.Security.Permissions
{
    /// <summary>
    /// The access levels.
    /// </summary>
    public enum AccessLevelType
    {
        /// <summary>
        /// Admin: This user has all permissions available.
        /// </summary>
        Admin = 0x000,

        /// <summary>
        /// Reports: This user has permission to view the reports.
        /// </summary>
        Reports = 0x001,

        /// <summary>
        /// Back office basic: This user has permission to view the basic operational application.
        /// </summary>
        BackOfficeBasic = 0x002,
        
        /// <summary>
        /// Covert: This user has all permission.
        /// </summary>
        Covert = 0x003,

        /// <summary>
        /// Back office: This user has permission to view the back office application.
        /// </summary>
        BackOfficeFull = 0x004,

        /// <summary>
        /// Mobile: This user has permission to view the mobile application.
        /// </summary>
        Mobile = 0x005,

        /// <summary>
        /// None: The access level is not known.
        /// </summary>
        None = 0x006,

        /// <summary>
        /// Read only: This user may only view data.
        /// </summary>
        ReadOnly = 0x007,

        /// <summary>
        /// View plate information: This user may view plate information.
        /// </summary>
        ViewPlateInformation = 0x008
    }
}
