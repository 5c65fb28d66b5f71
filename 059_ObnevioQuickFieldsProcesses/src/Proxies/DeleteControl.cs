using System.Windows.Forms;
using Obnevio.BatchProcessor.ComponentModel.SELDEVEX;

namespace Obnevio.QuickFields.Processes.Proxies
{
    /// <summary>
    /// The row of a post-processing group that deletes the retrieved entry.
    /// </summary>
    public class DeleteControl : ProcessingBaseControl
    {
        private readonly Label uxDeleteEntry;

        public DeleteControl()
        {
            uxDeleteEntry = new Label();
            uxDeleteEntry.AutoSize = true;
            uxDeleteEntry.Name = "uxDeleteEntry";
            uxDeleteEntry.Text = Resources.Delete;
            SetImage(uxDeleteEntry);
            Controls.Add(uxDeleteEntry);
        }

        /// <summary>
        /// The capture engine's confirm-deletion setting, handed on by the group and its
        /// post-processing tab.
        /// </summary>
        public bool ConfirmDeletion { get; set; }

        /// <summary>
        /// Every read gives a new delete action; a delete action carries no settings to load.
        /// </summary>
        public override SELDEVEXPostProcessBase Action
        {
            get { return new DeleteAction(); }
            set { }
        }
    }
}
