namespace Lantedor.QualaZo.Common.Mapping
{
	/// <summary>
	/// The conditions under which the Map transform was created
	/// </summary>
	public enum MapCorrectionState
	{
		/// <summary>
		/// State undefined
		/// </summary>
		UndefinedState,
		/// <summary>
		/// Correction disabled, no gps or no route information for the gps at the request time
		/// </summary>
		PositionNotDefined,
		/// <summary>
		/// It was not possible to match the gps point to the route, the map was not corrected
		/// </summary>
		NoMatch,
		/// <summary>
		/// Correction disabled through preferences
		/// </summary>
		Disabled,
		/// <summary>
		/// We are at an intersection where many branches are close together, the correction was set to none because of the ambiguity
		/// </summary>
		Ambiguous,
		/// <summary>
		/// The VLP is so shifted it is not matching the gps anymore
		/// </summary>
		TooFar,
		/// <summary>
		/// The map orientation is too different from what it should be
		/// </summary>
		AngleTooLarge,
		/// <summary>
		/// The vehicle is turning, do not apply a shift in this condition
		/// </summary>
		Turning,
		/// <summary>
		///  All is good and the map is fully corrected
		/// </summary>
		FullCorrection,
		/// <summary>
		/// The map matching confidence value is inferior to the threshold, the map was not corrected
		/// </summary>
		ConfidenceValueInferior,
		/// <summary>
		/// The map location is corrected but not its angle
		/// </summary>
		NoAngularCorrection,
		/// <summary>
		/// The map location and angle are corrected
		/// </summary>
		AngleCorrection,
	}
}
