/*
 * UI tests for the data-source configuration controls: each test builds a page, control or dialog
 * directly, shows it in a real form where visibility or size matters, and finds child controls by
 * their names. Application.DoEvents runs wherever a check depends on window messages having been
 * handled. The tests cover stepping a Wizard through the four configure pages, how
 * DataAuthenticationPage reacts to a user name and to Windows authentication, CriteriaEditControl
 * shrinking when custom queries are turned off, the token menu of AddCriteriaDialog, and
 * CustomQueryEditor showing a criteria's query and its parameters.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Obnevio.UI;
using Obnevio.Project.Data.UI.Pages;
using Obnevio.UI.Wizard;
using Xunit;

namespace Obnevio.Project.Data.UI.Tests
{
    public class DataSourceUITests
    {
        [Fact]
        public void ConfigureDataSourcePagesOpenInAWizard()
        {
            using (Form form = new Form())
            {
                // Filling the form keeps every page the wizard shows inside the visible form.
                Wizard wizard = new Wizard { Dock = DockStyle.Fill };
                WizardPage[] pages = { new ConfigureDataSourceIntroPage(), new DataProviderPage(), new DataAuthenticationPage(), new ConnectionStringPage() };
                wizard.Pages.AddRange(pages);
                form.Controls.Add(wizard);
                // The form must be shown for the Visible checks on the pages to mean anything.
                form.Show();
                // Each Next must succeed and land on the next page in the order added, the first
                // call landing on pages[0].
                foreach (WizardPage page in pages)
                {
                    Assert.True(wizard.Next());
                    Application.DoEvents();
                    Assert.Same(page, wizard.Page);
                    Assert.True(page.Visible);
                }
                // After the last page there is nothing further, so Next returns false.
                Assert.False(wizard.Next());
                // pages[2] is the DataAuthenticationPage.
                Assert.NotNull(pages[2].Image);
            }
        }

        [Fact]
        public void UserNameChoosesServerAuthenticationAndWindowsAuthenticationDisablesTheCredentials()
        {
            using (DataAuthenticationPage page = new DataAuthenticationPage())
            {
                // Setting a user name alone turns Windows authentication off, and the password
                // then reads as nine asterisks.
                page.User = "obnevio";
                Assert.False(page.WindowsAuthentication);
                Assert.Equal("*********", page.Password);

                page.WindowsAuthentication = true;
                // UpdateUI is called after changing the flag so that the credential controls take
                // the new enabled state.
                page.UpdateUI();
                Control userName = page.Controls.Find("uxUserName", true).Single();
                Assert.False(userName.Enabled);
            }
        }

        [Fact]
        public void CriteriaControlOpensAndHidesTheLookupTypeWithoutCustomQueries()
        {
            using (Form form = new Form())
            {
                CriteriaEditControl control = new CriteriaEditControl();
                form.Controls.Add(control);
                form.Show();
                control.AllowCustomQuery = true;
                // The height is taken with custom queries allowed, so turning them off must hide
                // uxLookupType and make the control shorter.
                int height = control.Height;
                control.AllowCustomQuery = false;
                Assert.False(control.Controls.Find("uxLookupType", true).Single().Visible);
                Assert.True(control.Height < height);
            }
        }

        [Fact]
        public void TheTokenMenuOffersTheTokensTheCriteriaDialogWasGiven()
        {
            List<ControlWithTokens.TokenListMenuItem> tokens = new List<ControlWithTokens.TokenListMenuItem> { new ControlWithTokens.TokenListMenuItem("City", "City") };
            // The same token list is passed for both token arguments; the other arguments are
            // null.
            using (AddCriteriaDialog dialog = new AddCriteriaDialog(null, null, (ColumnCollection)null, tokens, tokens))
            {
                dialog.Show();
                Application.DoEvents();
                ControlWithTokens valueTokens = (ControlWithTokens)dialog.Controls.Find("uxValueTokens", true).Single();
                // The token button is clicked and messages are pumped before the dialog's tokens
                // are compared with the ones passed in.
                valueTokens.TokenButton.PerformClick();
                Application.DoEvents();
                Assert.Equal(tokens, valueTokens.Tokens);
            }
        }

        [Fact]
        public void CustomQueryEditorShowsTheQueryAndReturnsItsFilledParameters()
        {
            Criteria criteria = new Criteria();
            criteria.HasCustomQuery = true;
            criteria.CustomCriteriaQuery = "SELECT name FROM lookup_people WHERE city = ?";
            // The parameter value is a token string, kept as given; the editor must return it
            // unchanged.
            criteria.CustomCriteriaParameters.Add(new InputParameter { Name = "city", Value = "%(City)" });
            using (CustomQueryEditor editor = new CustomQueryEditor(criteria))
            {
                editor.Show();
                Application.DoEvents();
                Assert.Equal(criteria.CustomCriteriaQuery, editor.CustomQuery);
                InputParameter parameter = editor.CustomParameters.Single();
                Assert.Equal("city", parameter.Name);
                Assert.Equal("%(City)", parameter.Value);
            }
        }
    }
}
