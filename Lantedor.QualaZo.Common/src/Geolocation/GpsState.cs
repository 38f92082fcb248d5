namespace Lantedor.QualaZo.Common.Geolocation
{
	/// <summary>
	/// The conditions under which the GPS was created
	/// </summary>
	public enum GpsState
	{
		/// <summary>
		/// State undefined
		/// </summary>
		UndefinedState,
		/// <summary>
		/// The list of GPS points is empty
		/// </summary>
		NoNewGpsPoints,
		/// <summary>
		/// The is no new GPS point since the last box to map transform
		/// </summary>
		InsufficientGpsPoints,
		/// <summary>
		/// The new transform is degenerate and can't be create - Should never happen
		/// </summary>
		DegenerateTransform,
		/// <summary>
		/// The new transform is close to being create - Should never happen
		/// </summary>
		NearDegenerateTransform,
		/// <summary>
		/// The new GPS points couldn't be incorporated in the gps to fit the last transform - This is a warning that we have waited too long to generate the initial gps
		/// </summary>
		LastGpsPointRejected,
		/// <summary>
		/// The average error is too large to get a good real world fix; this will only happen once at the creation of the gps
		/// </summary>
		ErrorAverageTooLarge,
		/// <summary>
		/// The point spread average is too small to get a good real world fix; this will only happen once at the creation of the gps
		/// </summary>
		SpreadAverageTooSmall,
		/// <summary>
		/// The GPS error on the last added point was greater than an acceptable value
		/// </summary>
		LastGpsErrorTooLarge,
		/// <summary>
		/// The gps was created and the error are fine
		/// </summary>
		GoodGps,
	}
}
