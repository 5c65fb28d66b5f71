using System.Drawing;
using System.Windows.Forms;
using Obnevio.BatchProcessor.ComponentModel;
using Xunit;

namespace Obnevio.BatchProcessor.UI.Tests
{
    public class StampTypeEditControlTests
    {
        [Fact]
        public void ALoadedTextStampIsKeptWithItsFontByName()
        {
            using (Form form = new Form())
            {
                StampTypeEditControl stamp = new StampTypeEditControl();
                form.Controls.Add(stamp);
                form.Show();

                // The font is stored as "name; size; style". The generic monospace family is used
                // because it exists on any machine running the test.
                string font = FontFamily.GenericMonospace.Name + "; 10; Regular";
                // An image stamp is loaded first, so the text stamp has to replace a stamp of
                // another type with all of its fields.
                stamp.Value = new StampTypeInfo(StampType.Image, string.Empty, string.Empty, string.Empty, "logo.png");
                stamp.Value = new StampTypeInfo(StampType.Text, "Approved", string.Empty, font, string.Empty);

                StampTypeInfo saved = (StampTypeInfo)stamp.Value;
                Assert.Equal(StampType.Text, saved.Type);
                Assert.Equal("Approved", saved.Text);
                Assert.Equal(font, saved.Font);
            }
        }
    }
}
