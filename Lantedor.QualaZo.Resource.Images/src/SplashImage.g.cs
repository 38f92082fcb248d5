namespace Lantedor.QualaZo.Resource.Images
{
    public enum SplashImage
    {
        /// <summary>
        /// Images/Splash/Logo_Lantedor.png
        /// </summary>
        LogoLantedor,
        /// <summary>
        /// Images/Splash/Logo_SecurityCenter.png
        /// </summary>
        LogoSecurityCenter,
        /// <summary>
        /// Images/Splash/SplashBackground.png
        /// </summary>
        SplashBackground,
        /// <summary>
        /// Images/Splash/Logo.png
        /// </summary>
        Logo,
    }
}
