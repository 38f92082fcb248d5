namespace Lantedor.QualaZo.Common.Mapping
{
	/// <summary>
	/// List of tools available on the maps.
	/// </summary>
	public enum MapToolType
	{
		/// <summary>
		/// Clicking on the map doesn't do anything.
		/// </summary>
		None,

		/// <summary>
		/// Click and drag doesn't select vehicles, it moves the map instead.
		/// </summary>
		Pan,

		/// <summary>
		/// Click and drag doesn't select vehicles, sets the map center (and zoom level) instead
		/// </summary>
		SetPosition,

		/// <summary>
		/// Click and drag selects the vehicles inside the selection rectangle.
		/// </summary>
		SelectVehicle,

		/// <summary>
		/// Click and drag selects the vehicles inside the selection rectangle.
		/// </summary>
		RectangleSelect,
        /// <summary>
        /// Select a specific <see cref="Unit"/> on the map.
        /// </summary>
        SelectUnit
	}
}
