using System;
using Lantedor.QualaZo.Common.Xml;

namespace Lantedor.QualaZo.Common.Communication
{
    /// <summary>
    /// New patroller settings were downloaded from the server.
    /// </summary>
    public sealed class PatrollerSettingsEventArgs : EventArgs
    {
        public SystemConfigurationXml XmlConfiguration { get; set; }
    }
}
