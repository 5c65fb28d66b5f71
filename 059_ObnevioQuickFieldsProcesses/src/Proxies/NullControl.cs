using System.Windows.Forms;

namespace Obnevio.QuickFields.Processes.Proxies
{
    /// <summary>
    /// The row of a post-processing group that has no action yet: it shows "None", cannot be
    /// deleted and contributes no action to the group.
    /// </summary>
    public class NullControl : ProcessingBaseControl
    {
        private readonly Label uxNone;

        public NullControl()
        {
            HideDeleteButton = true;
            uxNone = new Label();
            uxNone.AutoSize = true;
            uxNone.Name = "uxNone";
            uxNone.Text = Resources.None;
            Controls.Add(uxNone);
        }
    }
}
