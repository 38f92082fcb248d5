namespace Lantedor.QualaZo.Common.Win32
{
    /// <summary>
    /// Restart option.
    /// </summary>
    public enum RestartOptions
    {
        /// <summary>
        /// Logoff.
        /// </summary>
        LogOff = 0x00000000,

        /// <summary>
        /// Power off.
        /// </summary>
        PowerOff = 0x00000008,

        /// <summary>
        /// Reboot.
        /// </summary>
        Reboot = 0x00000002,

        /// <summary>
        /// Shutdown.
        /// </summary>
        ShutDown = 0x00000001,

        /// <summary>
        /// Suspend.
        /// </summary>
        Suspend = -1,

        /// <summary>
        /// Hibernate.
        /// </summary>
        Hibernate = -2
    }
}
