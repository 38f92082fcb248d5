namespace QualaZo.Common.Utilities.Geometry
{
    /// <summary>
    /// Contains utilities to manipulate rectangle with slope.
    /// </summary>
    public static class RectangleWithSlopeUtilities
    {
        /// <summary>
        /// Subsamples a rectangle with slope and returns a new rectangle with slope.
        /// </summary>
        /// <param name="rectangleWithSlope">Rectangle to be subsampled.</param>
        /// <param name="subsamplingFactor">Subsampling factor.</param>
        /// <returns>The subsampled rectangle with slope.</returns>
        public static RectangleWithSlope SubsampledRectangle(RectangleWithSlope rectangleWithSlope, int subsamplingFactor)
        {
            // Each of Left, TopLeftY, Width and Height is divided by subsamplingFactor with integer
            // division, which truncates toward zero: with factor 2, Left 7 gives 3, and -3 gives -1.
            return new RectangleWithSlope(rectangleWithSlope.Left / subsamplingFactor,
                                          rectangleWithSlope.TopLeftY / subsamplingFactor,
                                          rectangleWithSlope.Width / subsamplingFactor,
                                          rectangleWithSlope.Height / subsamplingFactor,
                                          rectangleWithSlope.Slope);
        }

        /// <summary>
        /// Makes sure that a rectangle is fully in an image by crop the edges.
        /// </summary>
        /// <param name="rectangleWithSlope">Rectangle with slope of interest.</param>
        /// <param name="imageWidth">Image width.</param>
        /// <returns>Rectangle adjusted for the image width limits.</returns>
        public static RectangleWithSlope ClippedInImageWidth(RectangleWithSlope rectangleWithSlope, int imageWidth)
        {
            // Only the left and right ends are clipped. Height and Slope are carried over
            // unchanged.
            int left = rectangleWithSlope.Left, topLeftY = rectangleWithSlope.TopLeftY;
            if (left < 0)
            {
                left = 0;
                // Moving the left edge also moves where the sloped top edge starts, so TopLeftY is
                // read again from Top at x = 0.
                topLeftY = rectangleWithSlope.Top(0);
            }

            int right = rectangleWithSlope.Right;
            if (right > imageWidth)
            {
                right = imageWidth;
            }
            // For example, Left -5, Right 20 and imageWidth 15 give left 0, right 15 and width 15.
            int width = right - left;

            return new RectangleWithSlope(left, topLeftY, width, rectangleWithSlope.Height, rectangleWithSlope.Slope);
        }
    }
}
