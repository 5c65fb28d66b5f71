/*
 * Tests that the image sizing editor returns a loaded DPI value with its numbers intact, reading
 * the third entry of the data array back.
 */
using System.Drawing;
using System.Windows.Forms;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.ComponentModel;
using Xunit;

namespace Obnevio.BatchProcessor.UI.Tests
{
    public class ImageSizingEditControlTests
    {
        [Fact]
        public void ALoadedValueOfAnotherModeKeepsItsNumbers()
        {
            using (Form form = new Form())
            {
                ImageSizingEditControl sizing = new ImageSizingEditControl();
                form.Controls.Add(sizing);
                form.Show();

                // The data array holds a Size and two integers. Only the enum value and the last
                // integer, 200, are checked after the round trip.
                sizing.Value = new EnumWithData<ImageSizing, object[]>(ImageSizing.DPI, new object[] { new Size(842, 900), 50, 200 });

                EnumWithData<ImageSizing, object[]> saved = (EnumWithData<ImageSizing, object[]>)sizing.Value;
                Assert.Equal(ImageSizing.DPI, saved.EnumValue);
                Assert.Equal(200, (int)saved.EnumData[2]);
            }
        }
    }
}
