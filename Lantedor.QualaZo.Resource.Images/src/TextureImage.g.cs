namespace Lantedor.QualaZo.Resource.Images
{
    public enum TextureImage
    {
        /// <summary>
        /// Images/Texture/BackgroundDashboard.png
        /// </summary>
        Dashboard,
        /// <summary>
        /// Images/Texture/BackgroundDrawingCanvas.png
        /// </summary>
        DrawingCanvas,
        /// <summary>
        /// Images/Texture/BackgroundUndefined.png
        /// </summary>
        Undefined,
        /// <summary>
        /// Images/Texture/LogoCompany.png
        /// </summary>
        LogoCompany,
        /// <summary>
        /// Images/Texture/TextureMetal.png
        /// </summary>
        Metal,
        /// <summary>
        /// Images/Texture/TextureSand.png
        /// </summary>
        DarkSand,
        /// <summary>
        /// Images/Texture/BackgroundBlocked.png
        /// </summary>
        Blocked,
    }
}
