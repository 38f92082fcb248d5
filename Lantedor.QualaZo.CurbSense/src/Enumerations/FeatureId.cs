namespace Lantedor.QualaZo.CurbSense.Enumerations
{
    /// <summary>
    /// Used to ask for regions and in authentication settings; it has only one member.
    /// </summary>
    public enum FeatureId
    {
        /// <summary>
        /// Centralised parking is the _default value.
        /// </summary>
        CentralizedParkingValidation
    }
}
