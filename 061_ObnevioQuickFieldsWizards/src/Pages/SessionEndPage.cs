using Obnevio.ComponentModel;

namespace Obnevio.QuickFields.Wizards.Pages
{
    /// <summary>
    /// Last page of the new session wizard: the summary of the chosen settings, shown as the
    /// document class wizard's end page shows its own.
    /// </summary>
    [HelpTopic(Keyword = "Full and Std Wizard - Finish")]
    public class SessionEndPage : DocClassEndPage
    {
    }
}
