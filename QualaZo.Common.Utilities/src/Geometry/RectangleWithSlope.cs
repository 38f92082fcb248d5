using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Globalization;

namespace QualaZo.Common.Utilities.Geometry
{
    /// <summary>
    /// Rectangle datastructure allowing a non-zero slope
    /// </summary> 
    public struct RectangleWithSlope
    {
        private readonly Rectangle m_rectangle;
        private readonly float m_slope;

        #region Properties
        public int Width { get { return m_rectangle.Width; } }
        public int Height { get { return m_rectangle.Height; } }
        public float Slope { get { return m_slope; } }

        public int Left { get { return m_rectangle.Left; } }
        public int Right { get { return m_rectangle.Right; } }

        public int TopLeftY { get { return m_rectangle.Top; } }
        public int BottomLeftY { get { return m_rectangle.Bottom; } }
        /// <summary>
        /// The right-hand Y values are derived from the slope, so they differ from the left side by
        /// round(slope·Width).
        /// </summary>
        public int TopRightY { get { return Top(Right); } }
        public int BottomRightY { get { return Bottom(Right); } }

        public bool IsEmpty { get { return m_rectangle.IsEmpty; } }

        public Point TopLeft { get { return new Point(Left, TopLeftY); } }
        public Point TopRight { get { return new Point(Right, TopRightY); } }
        public Point BottomLeft { get { return new Point(Left, BottomLeftY); } }
        public Point BottomRight { get { return new Point(Right, BottomRightY); } }
        #endregion

        #region Public Methods

        #region Constructors
        public RectangleWithSlope(int left, int topLeftY, int width, int height, float slope)
        {
            m_rectangle = new Rectangle(left, topLeftY, width, height);
            m_slope = slope;
        }
        public RectangleWithSlope(Rectangle rectangle)
        {
            m_rectangle = rectangle;
            m_slope = 0f;
        }
        #endregion

        #region Get Y elevation for given x
        /// <summary>
        /// Returns Y coor of the top edge at the specified X coor.
        /// </summary>        
        public int Top(int x)
        {
            return m_rectangle.Top + Dy(x);
        }

        /// <summary>
        /// Returns Y coor of the bottom edge at the specified X coor.
        /// </summary>        
        public int Bottom(int x)
        {
            return m_rectangle.Bottom + Dy(x);
        }

        /// <summary>
        /// Returns delta Y coor of the top the edge at the specified X coor.
        /// </summary>        
        public int Dy(int x)
        {
            // This is rounded to the nearest pixel, with midpoints rounded to even. For example,
            // slope 0.25 at x = Left + 10 gives Dy = round(2.5) = 2.
            return (int)Math.Round(m_slope * (x - m_rectangle.Left));
        }
        #endregion

        #region ToString overrides
        public string ToString(IFormatProvider provider)
        {
            // The braces are doubled to produce literal braces. Parse expects exactly this layout.
            return String.Format(provider, "{{X={0},Y={1},Width={2},Height={3},Slope={4}}}", Left, TopLeftY, Width, Height, Slope);
        }
        public override string ToString()
        {
            return ToString(System.Globalization.CultureInfo.CurrentCulture);
        }

        #endregion

        /// <summary>
        /// Enlarge by margin in pixels
        /// </summary>
        public RectangleWithSlope Enlarged(int xMargin, int yMargin)
        {
            int left = Left - xMargin;
            // Left is clamped at 0, but the width still grows by 2·xMargin, so a clamped rectangle
            // moves its right edge rather than keeping it.
            if (left < 0) left = 0;
            // The top is taken at the new left so that the sloped top edge stays on the same line.
            int top = Top(left) - yMargin;
            if (top < 0) top = 0;
            int width = Width + 2 * xMargin;
            int height = Height + 2 * yMargin;

            return new RectangleWithSlope(left, top, width, height, Slope);
        }

        /// <summary>
        /// Enlarge by margins relative to Width and Height
        /// </summary>
        public RectangleWithSlope EnlargedRelative(float leftMargin, float rightMargin, float topMargin, float bottomMargin)
        {
            // This rounds half up for non-negative products. For example, a margin of 0.1 on width
            // 45 gives (int)5.0 = 5.
            int xleftMargin = (int)(leftMargin * Width + 0.5f);
            int rightMarginSide = (int)(rightMargin * Width + 0.5f);

            int yTopMargin = (int)(topMargin * Height + 0.5f);
            int yBottomMargin = (int)(bottomMargin * Height + 0.5f);

            int left = Left - xleftMargin;
            int right = Right + rightMarginSide;
            int width = right - left;

            // The top and bottom are measured at the new left, so both follow the original sloped
            // edges.
            int top = Top(left) - yTopMargin;
            int bottom = Bottom(left) + yBottomMargin;
            int height = bottom - top;

            return new RectangleWithSlope(left, top, width, height, Slope);
        }

        /// <summary>
        /// Construct a plate location from an array of four corners.
        /// </summary>
        public static RectangleWithSlope FromCorners(Point[] corners)
        {
            if (corners.Length != 4)
                throw new Exception("Unexpected number of corners.");

            //Sort the corners by ascending x 
            Point[] sorted = new Point[4];
            corners.CopyTo(sorted, 0);
            // Sorting by X alone leaves the order of equal-X corners unspecified, which only
            // matters for the midpoint Y values.
            Array.Sort<Point>(sorted, delegate(Point point1, Point point2) { return point1.X.CompareTo(point2.X); });

            //Two left most corners define the left side.
            int left = sorted[0].X;
            //Two right most corners define the right side.
            int right = sorted[3].X;
            // The width is counted inclusively: corners at x = 10 and x = 19 give a width of 10.
            int width = right - left + 1;

            //Midpoint left
            Point midLeft = new Point(
                 (sorted[0].X + sorted[1].X) / 2,
                 (sorted[0].Y + sorted[1].Y) / 2
            );
            //Midpoint right
            Point midRight = new Point(
                 (sorted[2].X + sorted[3].X) / 2,
                 (sorted[2].Y + sorted[3].Y) / 2
            );
            //Slope of line
            int dx = midRight.X - midLeft.X;
            int dy = midRight.Y - midLeft.Y;
            // Integer midpoints truncate toward zero. Vertical midpoints give a slope of 0 instead
            // of dividing by zero.
            float slope = dx == 0 ? 0.0f : (float)dy / dx;

            // The side heights are inclusive pixel counts, so corners at y = 5 and y = 8 give 4.
            int dyLeft = Math.Abs(sorted[0].Y - sorted[1].Y) + 1;
            int dyRight = Math.Abs(sorted[2].Y - sorted[3].Y) + 1;

            //Set the height equal to the delta y of the longest side (we assume this is more accurate)
            int height = Math.Max(dyLeft, dyRight);

            //Top of height is in the middle of the mid points
            int top = midLeft.Y - height / 2;

            //Create plate location
            return new RectangleWithSlope(left, top, width, height, slope);
        }

        /// <summary>
        /// Parse a string to obtain a new location.
        /// </summary>
        /// <remarks>
        /// Routine doing the opposite of ToString: 
        /// generates an object having the same value than the one that was
        /// stringified by the ToString function
        /// </remarks>
        public static RectangleWithSlope Parse(string s, IFormatProvider provider)
        {
            // The greedy groups accept any text, so malformed numbers fail in the Parse calls
            // below rather than in the match. A null string throws on Trim.
            Regex exp = new Regex(@"^\{X=(.*),Y=(.*),Width=(.*),Height=(.*),Slope=(.*)\}$");
            Match match = exp.Match(s.Trim());

            //Check that the expression matches
            if (!match.Success)
                throw new Exception();

            //X
            int left = int.Parse(match.Groups[1].Value, provider);

            //Y
            int topLeftY = int.Parse(match.Groups[2].Value, provider);

            //Width 
            int width = int.Parse(match.Groups[3].Value, provider);

            //Height
            int height = int.Parse(match.Groups[4].Value, provider);

            //Slope
            float slope = float.Parse(match.Groups[5].Value, provider);

            // Round-trips with ToString only when the same format provider is used for both.
            return new RectangleWithSlope(left, topLeftY, width, height, slope);
        }
        #endregion
    }
}
