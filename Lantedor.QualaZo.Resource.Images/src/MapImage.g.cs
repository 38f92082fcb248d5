namespace Lantedor.QualaZo.Resource.Images
{
    public enum MapImage
    {
        /// <summary>
        /// Images/Map/DiamondPinHead.png
        /// </summary>
        DiamondPinHead,
        /// <summary>
        /// Images/Map/DiamondPinHeadMask.png
        /// </summary>
        DiamondPinHeadMask,
        /// <summary>
        /// Images/Map/TrianglePinHead.png
        /// </summary>
        TrianglePinHead,
        /// <summary>
        /// Images/Map/TrianglePinHeadMask.png
        /// </summary>
        TrianglePinHeadMask,
        /// <summary>
        /// Images/Map/PinHead.png
        /// </summary>
        PinHead,
        /// <summary>
        /// Images/Map/PinHeadMask.png
        /// </summary>
        PinHeadMask,
    }
}
