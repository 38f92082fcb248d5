namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// Size at which the images of a read are fetched.
    /// </summary>
    public enum ImageSizeMode
    {
        Normal,
        Small
    }
}
