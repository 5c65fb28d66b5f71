using System.Windows.Forms;
using Obnevio.UI;

namespace Obnevio.QuickFields.Scripting
{
    /// <summary>Script editor options of Quick Fields: whether moving a script to another folder asks first.</summary>
    public class QFScriptOptions : OptionsPageBase
    {
        readonly CheckBox uxPromptMove = new CheckBox();

        public QFScriptOptions()
        {
            Text = "Quick Fields";
            uxPromptMove.Text = Resources.Scripting_MoveConfirmationTitle;
            uxPromptMove.AutoSize = true;
            uxPromptMove.Location = new System.Drawing.Point(8, 8);
            // Every toggle reports the page as changed, so the options dialog can offer to apply
            // it.
            uxPromptMove.CheckedChanged += delegate { OnChanged(); };
            Controls.Add(uxPromptMove);
        }

        protected override void OnBeforeShow()
        {
            // Without current settings the box keeps its state, and OnApplyChanges writes nothing.
            if (QFScriptSettings.Current != null)
                uxPromptMove.Checked = QFScriptSettings.Current.PromptMoveNotification;
            base.OnBeforeShow();
        }

        protected override void OnApplyChanges()
        {
            if (QFScriptSettings.Current != null)
                QFScriptSettings.Current.PromptMoveNotification = uxPromptMove.Checked;
            base.OnApplyChanges();
        }
    }
}
