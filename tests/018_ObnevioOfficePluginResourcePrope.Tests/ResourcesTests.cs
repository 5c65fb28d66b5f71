using System.Linq;
using System.Reflection;
using Xunit;

namespace Obnevio.OfficePlugin.Resource.Properties.Tests
{
    public class ResourcesTests
    {
        [Fact]
        public void LoadsStringsImagesAndNoTranslateStrings()
        {
            Assert.Equal("Save to Obnevio", Resources.RES12031);
            Assert.Equal("Could not add the custom property \"X\".", string.Format(Resources.CustomProperty_CouldNotAdd, "X"));

            using (var icon = Resources.CheckIn)
            {
                Assert.NotNull(icon);
                // The test resources hold one-pixel images.
                Assert.Equal(1, icon.Width);
            }
            using (var bitmap = Resources.Go)
            {
                Assert.NotNull(bitmap);
                Assert.Equal(1, bitmap.Height);
            }
            Assert.NotEmpty(Resources.CheckIn_DIB);

            Assert.Equal("Date", NoTranslateStrings.DateTokenName);
            Assert.Equal("install_installbmf", NoTranslateStrings._INSTALL_FLAG);
        }

        [Theory]
        [InlineData(typeof(Resources))]
        [InlineData(typeof(NoTranslateStrings))]
        public void EveryResourcePropertyHasItsEntry(System.Type resourceClass)
        {
            // ResourceManager and Culture are the resource class's own plumbing, not entries, and
            // Culture may be null. Every other public static property must resolve to a value.
            var missing = resourceClass.GetProperties(BindingFlags.Public | BindingFlags.Static)
                .Where(p => p.Name != "ResourceManager" && p.Name != "Culture")
                .Where(p => p.GetValue(null) == null)
                .Select(p => p.Name)
                .ToList();
            Assert.Empty(missing);
        }
    }
}
