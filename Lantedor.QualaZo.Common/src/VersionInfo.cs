/*
 * Exposes the model number and product name of a Hardware instance, either one it creates itself
 * or one passed in. Passing null makes Model report 0 and Name report "none" instead of throwing.
 */
namespace Lantedor.QualaZo.Common
{
	public class VersionInfo
	{
		private readonly Hardware m_hardware;

	    /// <summary>
		/// Gets the hardware model ID.
		/// </summary>
		public int Model
		{
			get
			{
				if (m_hardware == null)
					return 0;

				return m_hardware.Model;
			}
		}

		/// <summary>
		/// Gets the product name associated with the current hardware configuration.
		/// </summary>
		public string Name
		{
			get
			{
				if (m_hardware == null)
					return "none";

				return m_hardware.Name;
			}
		}

		public VersionInfo()
		{
			m_hardware = new Hardware();
		}

		public VersionInfo(Hardware hardware)
		{
			m_hardware = hardware;
		}
	}
}
