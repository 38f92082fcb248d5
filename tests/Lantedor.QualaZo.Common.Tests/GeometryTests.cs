using System;
using Lantedor.Geolocation;
using Lantedor.Geometry;
using Lantedor.QualaZo.Common.Sensors;
using Xunit;

namespace Lantedor.QualaZo.Common.Tests
{
    public class GeometryTests
    {
        [Fact]
        public void DistancesAndHeadingsAreInMetersAndCompassDegrees()
        {
            // 0.01 degree north at 45 degrees of latitude is about 1111 m, heading north (0).
            var start = new Point2D(-73.0, 45.0);
            var north = new Point2D(-73.0, 45.01);
            Assert.Equal(1111.3, Conversion.Distance(start, north), 0);
            Assert.Equal(0, Conversion.Heading(new Segment2D(start, north)).MapDegree, 6);

            // East: a degree of longitude shrinks with the cosine of the latitude.
            var east = new Point2D(-72.99, 45.0);
            Assert.Equal(787.2, Conversion.Distance(start, east), 0);
            Assert.Equal(90, Conversion.Heading(new Segment2D(start, east)).MapDegree, 6);

            // The great-circle formula agrees with the flat approximation within a metre here.
            Assert.InRange(GpsMeasure.DistanceInMeters(start, north) - Conversion.Distance(start, north), -1.0, 1.0);

            // Interpolating odometry halfway in time gives the middle point and turns the short way.
            var t0 = new DateTime(2024, 1, 1, 12, 0, 0);
            var a = new Odometry(t0, new Point2D(0, 0), new Heading(350, AngleUnit.MapDegree), 10, 100);
            var b = new Odometry(t0.AddSeconds(2), new Point2D(10, 20), new Heading(10, AngleUnit.MapDegree), 20, 140);
            var middle = a.GetInterpolation(b, t0.AddSeconds(1));
            Assert.Equal(new Point2D(5, 10), middle.Location);
            Assert.Equal(0, middle.Heading.MapDegree % 360, 6);
            Assert.Equal(15, middle.Speed);
            Assert.Equal(120, middle.ArcLengthDistance);
        }

        [Fact]
        public void XmlHeadingIsReadTheSameWhateverTheLocale()
        {
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            try
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("fr-FR");
                Assert.Equal(12.5, Lantedor.QualaZo.Common.Geolocation.HeadingExtension.Parse("12.5").Degree, 6);
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
