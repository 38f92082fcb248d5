using System;

namespace Lantedor.QualaZo.Patroller.Core.Workflows.TireImaging
{
	/// <summary>
	/// Class needed to pass all needed information while doing read odometry update asynchronously.
	/// </summary>
	internal sealed class UpdateReadOdometryParameters
	{
		public double Odometry { get; private set; }
		public string PlateNumber { get; private set; }
		public DateTime TimeStamp { get; private set; }

		/// <summary>
		/// Immutable after construction so it can be handed to another thread without being
		/// changed.
		/// </summary>
		public UpdateReadOdometryParameters(string plateNumber, DateTime timeStamp, double odometry)
		{
			PlateNumber = plateNumber;
			TimeStamp = timeStamp;
			Odometry = odometry;
		}
	}
}
