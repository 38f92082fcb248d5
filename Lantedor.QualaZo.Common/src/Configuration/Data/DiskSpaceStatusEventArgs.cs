/*
 * Carries a disk status option and a disk monitor status as event data. The constructor sets both,
 * and their public setters leave them replaceable afterwards.
 */
using System;
using Lantedor.QualaZo.Common.Enumerations;

namespace Lantedor.QualaZo.Common.Configuration.Data
{
	/// <summary>
	/// Contains Information about the disk Monitoring Status Changes
	/// </summary>

	public class DiskSpaceStatusEventArgs : EventArgs
	{
	    #region Properties

	    public DiskMonitorStatus m_diskMonitorStatus { get; set; }

		public DiskStatusOption m_diskStatusOption { get; set; }


        #endregion

        #region Constructor

		public DiskSpaceStatusEventArgs(DiskStatusOption diskStatusOption, DiskMonitorStatus diskMonitorStatus)
		{
			m_diskStatusOption = diskStatusOption;
			m_diskMonitorStatus = diskMonitorStatus;
		} 


        #endregion
    }
}
