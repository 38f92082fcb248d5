namespace Lantedor.QualaZo.Resource.Images
{
    public enum MediumImage
    {
        /// <summary>
        /// Images/Medium/GeneralOptions.png
        /// </summary>
        GeneralOptions,
        /// <summary>
        /// Images/Medium/Performance.png
        /// </summary>
        Performance,
        /// <summary>
        /// Images/Medium/Visuals.png
        /// </summary>
        Visuals,
        /// <summary>
        /// Images/Medium/Undo.png
        /// </summary>
        Undo,
        /// <summary>
        /// Images/Medium/Zoom.png
        /// </summary>
        Zoom,
        /// <summary>
        /// Images/Medium/Hotlist.png
        /// </summary>
        Hotlist,
        /// <summary>
        /// Images/Medium/PayByPlate.png
        /// </summary>
        PayByPlate,
        /// <summary>
        /// Images/Medium/AdvancedAnalytics.png
        /// </summary>
        CurbSense,
        /// <summary>
        /// Images/Medium/Cloud.png
        /// </summary>
        Cloud,
        /// <summary>
        /// Images/Medium/Search.png
        /// </summary>
        Search,
        /// <summary>
        /// Images/Medium/ClearSearch.png
        /// </summary>
        ClearSearch,
    }
}
