using QualaZo.Common.Utilities.Geometry;
using Xunit;

namespace Utilities.Tests
{
    public class GeometryTests
    {
        // Longitude/latitude degrees become meters on a flat model around the reference latitude;
        // headings are taken on the meter values and read as compass (map) degrees.
        [Fact]
        public void DegreesAreMeasuredInMetersAroundTheReferenceLatitude()
        {
            Assert.Equal(111132.95, Conversion.Distance(new Point2d(10, 60), new Point2d(10, 61)), 2);
            // One degree of longitude at 60 degrees north is half of the equator's.
            Assert.Equal(40075017 / 360.0 / 2, Conversion.Distance(new Point2d(10, 60), new Point2d(11, 60)), 0);

            Assert.Equal(0, Conversion.Heading(new Segment2d(new Point2d(10, 60), new Point2d(10, 61))).MapDegree, 6);
            Assert.Equal(90, Conversion.Heading(new Segment2d(new Point2d(10, 60), new Point2d(11, 60))).MapDegree, 6);
            // (1, 1) degrees at 60 degrees north is twice as far north as east.
            Assert.Equal(26.57, new Conversion(new Point2d(0, 60)).GetHeading(new Vector2d(1, 1)).MapDegree, 1);

            // A segment built from a heading and length ends there; the closest point is clamped
            // to the segment's ends.
            var segment = new Segment2d(new Point2d(0, 0), new Heading(90, Constants.Units.MapDegree), 10);
            Assert.Equal(10, segment.To.X, 9);
            Assert.Equal(0, segment.To.Y, 9);
            Assert.Equal(new Point2d(4, 0), segment.GetClosestPoint(new Point2d(4, 3)));
            Assert.Equal(new Point2d(10, 0), segment.GetClosestPoint(new Point2d(15, 3)));
            Assert.Equal(5, segment.GetDistance(new Point2d(-3, 4)), 9);
        }

        // The fit finds rotation, scale and translation between two point sets and drops the pair
        // that does not fit.
        [Fact]
        public void LeastSquareFitFindsTheTransformAndRejectsTheOutlier()
        {
            // Q = 2 * (P rotated by 90 degrees) + (10, 5), except the centre pair, 3 m off.
            var fit = new LeastSquareFit { MinRejectDistance = 1, MaxRejections = 2 };
            for (int x = 0; x <= 4; x += 2)
                for (int y = 0; y <= 4; y += 2)
                    fit.Add(new Point2d(x, y), new Point2d(10 - 2 * y + (x == 2 && y == 2 ? 3 : 0), 5 + 2 * x));

            var q = new Point2d(3, 1) * fit.Transform;

            Assert.Equal(8, q.X, 6);
            Assert.Equal(11, q.Y, 6);
            Assert.True(fit.GetIsRejected(4));
            Assert.Equal(1, fit.GetNumRejected());
            Assert.Equal(3, fit.GetPointError(4), 6);
            Assert.Equal(0, fit.MaxError, 6);
        }

        // With a single pair no transform can be formed, so the correlation cannot be determined.
        [Fact]
        public void LeastSquareFitOfOnePairHasNoCorrelation()
        {
            var fit = new LeastSquareFit();
            fit.Add(new Point2d(1, 2), new Point2d(3, 4));

            Assert.Null(fit.Transform);
            Assert.Equal(0, fit.Correlation);
        }
    }
}
