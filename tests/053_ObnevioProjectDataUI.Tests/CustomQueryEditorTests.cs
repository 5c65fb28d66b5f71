using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Obnevio.Project.Data.UI.Tests
{
    public class CustomQueryEditorTests
    {
        [Fact]
        public void TheTokenDialogItemCanBeSetOnceTheParameterRowsExist()
        {
            Criteria criteria = new Criteria();
            criteria.HasCustomQuery = true;
            criteria.CustomCriteriaQuery = "SELECT name FROM lookup_people WHERE city = ?";
            criteria.CustomCriteriaParameters.Add(new InputParameter { Name = "city", Value = "Paris" });
            using (CustomQueryEditor editor = new CustomQueryEditor(criteria))
            {
                editor.Show();
                Application.DoEvents();
                // Set only after Show and DoEvents have built the parameter rows. The filled value
                // must survive the toggle unchanged.
                editor.ShowTokenDialogItem = true;
                Assert.Equal("Paris", editor.CustomParameters.Single().Value);
            }
        }
    }
}
