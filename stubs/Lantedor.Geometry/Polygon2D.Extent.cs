// Stand-in for the maker's Lantedor.Geometry Polygon2D extent: the bounding box of the points,
// computed once every point is in.
namespace Lantedor.Geometry
{
    public partial class Polygon2D
    {
        private double m_minX, m_minY, m_maxX, m_maxY;

        /// <summary>Computes the bounding box of the current points.</summary>
        public void CompueExtent()
        {
            m_minX = m_minY = double.MaxValue;
            m_maxX = m_maxY = double.MinValue;
            foreach (var p in this)
            {
                if (p.X < m_minX) m_minX = p.X;
                if (p.X > m_maxX) m_maxX = p.X;
                if (p.Y < m_minY) m_minY = p.Y;
                if (p.Y > m_maxY) m_maxY = p.Y;
            }
        }
    }
}
