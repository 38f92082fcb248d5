using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Patroller.Controls.TopPane;
using Xunit;

namespace Patroller.Tests
{
    public class ReadCriteriaTests
    {
        [Fact]
        public void CriteriaRestrictOnlyWithAPlateAStateOrOneCameraSide()
        {
            Assert.False(new ReadCriteria(null, "", CameraOrientationType.Both).HasValue());
            Assert.True(new ReadCriteria("ABC", null, CameraOrientationType.Both).HasValue());
            Assert.True(new ReadCriteria(null, "QC", CameraOrientationType.Both).HasValue());
            Assert.True(new ReadCriteria(null, null, CameraOrientationType.Left).HasValue());
        }
    }
}
