/*
 * Tests that the page removal criteria editor returns a loaded FromPDFSize criterion with its enum
 * value and size number unchanged.
 */
using System.Windows.Forms;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.Collections;
using Obnevio.ComponentModel;
using Xunit;

namespace Obnevio.BatchProcessor.UI.Tests
{
    public class PageRemovalCriteriaEditControlTests
    {
        [Fact]
        public void ALoadedSizeCriterionKeepsItsSize()
        {
            using (Form form = new Form())
            {
                PageRemovalCriteriaEditControl criteria = new PageRemovalCriteriaEditControl();
                form.Controls.Add(criteria);
                form.Show();

                // The pair carries 3 and 2048. Only its second member is checked after reading the
                // value back.
                criteria.Value = new EnumWithData<RemovalCriteria, Pair<int, int>>(RemovalCriteria.FromPDFSize, new Pair<int, int>(3, 2048));

                EnumWithData<RemovalCriteria, Pair<int, int>> saved = (EnumWithData<RemovalCriteria, Pair<int, int>>)criteria.Value;
                Assert.Equal(RemovalCriteria.FromPDFSize, saved.EnumValue);
                // 2048 must come back unchanged through the editor's Value getter.
                Assert.Equal(2048, saved.EnumData.Second);
            }
        }
    }
}
