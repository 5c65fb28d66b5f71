using System.Windows.Forms;
using Xunit;

namespace Obnevio.BatchProcessor.UI.Tests
{
    public class TagEditControlTests
    {
        [Fact]
        public void ATagShownInAPanelIsDisposedWithItsComment()
        {
            using (Form form = new Form())
            {
                TagEditControl2 tag = new TagEditControl2();
                form.Controls.Add(tag);
                form.Show();
                // Showing the tag adds a second control, its comment, to the form; disposing the
                // tag removes both.
                Assert.Equal(2, form.Controls.Count);

                tag.Dispose();
                Assert.Empty(form.Controls);
            }
        }
    }
}
