using System;
using System.Windows.Forms;
using Obnevio.QuickFields.Options;
using Obnevio.UI.EditPanel;

namespace Obnevio.QuickFields.UI
{
    /// <summary>
    /// Shows the session's unidentified documents settings in the property viewer, through the options page
    /// that edits them; changes are applied when the control is saved.
    /// </summary>
    public class UnidentifiedDocumentsViewControl : EditPanelControlBase
    {
        readonly UnidentifiedDocumentsOptions page = new UnidentifiedDocumentsOptions();

        public UnidentifiedDocumentsViewControl()
        {
            page.Dock = DockStyle.Fill;
            Controls.Add(page);
            Height = page.Height;
        }

        public override void Load()
        {
            page.RaiseBeforeShow();
        }

        public override void Save()
        {
            page.RaiseOnApply();
        }

        protected override void OnReadOnlyChanged()
        {
            page.Enabled = !ReadOnly;
        }
    }
}
