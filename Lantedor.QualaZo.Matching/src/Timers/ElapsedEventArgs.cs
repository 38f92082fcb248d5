using System;

namespace Lantedor.QualaZo.Matching.Timers
{
	/// <summary>
	/// Internal use event argument for transfer timer
	/// </summary>
	internal sealed class ElapsedEventArgs : EventArgs
	{
		/// <summary>
		/// True when the elapsed event belongs to a partial transfer rather than a full one.
		/// </summary>
		public bool IsPartial { get; private set; }

		public ElapsedEventArgs(bool isPartial)
		{
            IsPartial= isPartial;
		}
	}
}
