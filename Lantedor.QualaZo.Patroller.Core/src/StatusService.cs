/*
 * Holds the patroller's status object and two flags. Setting DirtyConfiguration to true raises
 * ConfigurationChanged, while setting it to false only stores the value.
 */
using System;
using Lantedor.QualaZo.Common.Infrastructure.Implementations;
using Lantedor.QualaZo.Common.Infrastructure.Interfaces;

namespace Lantedor.QualaZo.Patroller.Core
{
    public sealed class StatusService : Service , IStatusService
    {
        private bool m_dirtyConfiguration;

        public bool DirtyConfiguration
        {
            get { return m_dirtyConfiguration; }
            set
            {
                m_dirtyConfiguration = value;
                // Each true assignment raises the event again, even when the flag was already
                // true, and the event is raised with null arguments.
                if (value) OnConfigurationChanged(null);
            }
        }

        public bool ErrorMessageDetected { get; set; }

        public PatrollerStatus Status { get; } = new PatrollerStatus();

        public event EventHandler ConfigurationChanged;

        private void OnConfigurationChanged(EventArgs e)
        {
            if (ConfigurationChanged != null)
                ConfigurationChanged(this, e);
        }
    }
}
