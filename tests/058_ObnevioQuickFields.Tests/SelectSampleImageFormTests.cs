using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.QuickFields.UI;
using Xunit;

namespace Obnevio.QuickFields.Tests
{
    public class SelectSampleImageFormTests
    {
        [Fact]
        public void FormOpensForADocumentClassWithoutSampleImages()
        {
            using (SelectSampleImageForm form = new SelectSampleImageForm())
            {
                // An empty set of sample images must still let the form open, and then no image is
                // selected.
                form.SampleImages = new SampleImages();
                form.Show();
                Assert.True(form.Visible);
                Assert.Null(form.SampleImage);
                form.Close();
            }
        }
    }
}
