using System;
using System.Windows.Forms;
using Obnevio.ComponentModel;
using Obnevio.UI.Wizard;

namespace Obnevio.QuickFields.Wizards.Pages
{
    /// <summary>
    /// First page of the new session wizard: the session's name.
    /// </summary>
    [HelpTopic(Keyword = "Full and Std Wizard - Session Name")]
    public class SessionWizardIntroPage : WizardPage
    {
        private readonly TextBox uxSessionName = new TextBox();

        public event EventHandler SessionNameChanged;

        public SessionWizardIntroPage()
        {
            FlowLayoutPanel body = PageLayout.Build(this, "New session", "This wizard creates a Quick Fields session: where its documents come from, how they are classified and where they are stored.");
            PageLayout.Add(body, "Session name:", uxSessionName);
            // The event is raised on every text change, including changes made by setting
            // SessionName.
            uxSessionName.TextChanged += delegate
            {
                // With no subscribers, the change is ignored.
                if (SessionNameChanged != null)
                {
                    SessionNameChanged(this, EventArgs.Empty);
                }
            };
        }

        public string SessionName
        {
            get { return uxSessionName.Text; }
            set { uxSessionName.Text = value; }
        }
    }
}
