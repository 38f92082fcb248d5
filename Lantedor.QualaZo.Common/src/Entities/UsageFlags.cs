using System;

namespace Lantedor.QualaZo.Common.Entities
{
    /// <summary>
    /// What a settings unit is used for, as the database gives it. Start-up uses None for the
    /// placeholder units while the patroller settings have not arrived yet.
    /// </summary>
    [Flags]
    public enum UsageFlags
    {
        None = 0
    }
}
