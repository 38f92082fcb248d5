using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Resources;
using Lantedor.QualaZo.Resource.Images;
using Xunit;

namespace Libraries.Tests
{
    public class ResourceImagesTests
    {
        // Every image enum value must have its picture at Component/<Folder>/<Member>.png, the
        // path ImageProvider builds, or the pack URI does not resolve.
        [Fact]
        public void EveryImageEnumMemberHasItsPicture()
        {
            var assembly = typeof(LargeImage).Assembly;
            var resources = new ResourceManager("Lantedor.QualaZo.Resource.Images.g", assembly)
                .GetResourceSet(CultureInfo.InvariantCulture, true, false)
                .Cast<DictionaryEntry>().Select(e => (string)e.Key).ToList();

            var enums = new[] { typeof(LargeImage), typeof(SmallImage), typeof(MediumImage), typeof(PatrollerImage),
                                typeof(SplashImage), typeof(TextureImage), typeof(MapImage) };
            var missing = enums.SelectMany(t => Enum.GetNames(t).Where(n => n != "None")
                    .Select(n => (t.Name.Substring(0, t.Name.IndexOf("Image")) + "/" + n + ".png").ToLowerInvariant()))
                .Where(path => !resources.Contains(path)).ToList();

            Assert.Empty(missing);
            Assert.Contains("logoqualazo.png", resources);
        }
    }
}
