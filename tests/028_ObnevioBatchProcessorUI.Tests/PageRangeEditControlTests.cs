using System.Windows.Forms;
using Xunit;

namespace Obnevio.BatchProcessor.UI.Tests
{
    public class PageRangeEditControlTests
    {
        [Fact]
        public void APageRangeIsCheckedByTheEnginesPageRangeAndAllPagesIsEmpty()
        {
            using (Form form = new Form())
            {
                PageRangeEditControl pages = new PageRangeEditControl();
                form.Controls.Add(pages);
                form.Show();

                // no range stored: all pages
                pages.Value = null;
                // No stored range reads back as an empty string, which means all pages.
                Assert.Equal(string.Empty, pages.PageRange);

                // An open end such as "8-" is accepted.
                pages.Value = "1-3, 5, 8-";
                Assert.Equal("1-3, 5, 8-", pages.PageRange);
                Assert.True(pages.ValidatePageRange());
                Assert.Null(pages.ValidationMessage);

                // the engine's own message tells what is wrong
                pages.Value = "4-2";
                Assert.False(pages.ValidatePageRange());
                // The message names the refused range, so the user sees which text is wrong.
                Assert.Contains("4-2", pages.ValidationMessage);

                // "pages" chosen with no text stays apart from all pages
                pages.Value = " ";
                Assert.Equal(" ", pages.PageRange);
                Assert.True(pages.ValidatePageRange());
            }
        }

        [Fact]
        public void ARangeLoadedOverAllPagesIsKeptAndAllPagesIsSavedOverARefusedRange()
        {
            using (Form form = new Form())
            {
                PageRangeEditControl pages = new PageRangeEditControl();
                form.Controls.Add(pages);
                form.Show();

                pages.Value = null;
                // A range loaded after all pages switches the control back to the range.
                pages.Value = "1-3";
                Assert.Equal("1-3", pages.Value);

                // choosing all pages drops a range the engine refuses
                pages.Value = "4-2";
                ((RadioButton)pages.Controls.Find("rbAllPages", true)[0]).Checked = true;
                // Choosing all pages saves an empty range and drops the message for the refused
                // "4-2".
                Assert.Equal(string.Empty, pages.Value);
                Assert.Null(pages.ValidationMessage);
            }
        }
    }
}
