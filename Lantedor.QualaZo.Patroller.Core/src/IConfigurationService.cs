/*
 * Service that holds the patroller's configuration from two sources: the local client-side
 * Settings and the server's SystemConfigurationXml, which OnPatrollerSettingsReceivedFromServer
 * replaces. It also exposes the application GUID, the installation type and the time of the last
 * client-side write, and it lets the unit name be updated.
 */
using System;
using System.DirectoryServices.AccountManagement;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.Infrastructure.Interfaces;
using Lantedor.QualaZo.Common.Xml;
using Lantedor.QualaZo.Patroller.Core.Configuration;

namespace Lantedor.QualaZo.Patroller.Core
{
    public interface IConfigurationService : IService
    {
        Guid ApplicationGuid { get; }

        Settings ClientSideSettings { get; }

        SystemConfigurationXml ServerSideSettings { get; }

        PatrollerInstallationType InstallationType { get; }

        /// <summary>
        /// Called when the ConfigurationManager receives the patroller settings from the server
        /// </summary>
        /// <param name="newPatrollerSettings">The patroller settings</param>
        void OnPatrollerSettingsReceivedFromServer(SystemConfigurationXml newPatrollerSettings);

        void UpdatePatrollerName(string settingUnitName);

        DateTime ClientSideLastWrite { get; }



    }
}
