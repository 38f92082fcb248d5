namespace Lantedor.QualaZo.Patroller.Common.Diagnostics
{
    // Needs to follow the PatrollerDiagnosticType order in PatrollerModel.dll.
    public enum PatrollerDiagnosticType
    {
        /// <summary>
        /// The order of these members must stay the same, because the numeric values have to match
        /// the same enum in PatrollerModel.dll.
        /// </summary>
        Miscellaneous,
        SecurityCenterConnected,
        Cameras,
        Gps,
        Database,
        NavBox,
    }
}
