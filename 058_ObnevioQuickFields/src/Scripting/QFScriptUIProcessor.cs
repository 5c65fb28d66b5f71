using System.ComponentModel.Design;
using System.Windows.Forms;

using Microsoft.Win32;
using Microsoft.VisualBasic;

using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.UI;
using Obnevio.QuickFields.Scripting;
using Obnevio.Project;
using Obnevio.Project.Script;
using Obnevio.Project.Script.UI;
using Obnevio.Project.Script.ComponentModel;
using Obnevio.Project.Script.ComponentModel.Design;
using Obnevio.QuickFields.Connection;

namespace Obnevio.QuickFields.Scripting
{
    /// <summary>
    /// Represents the QuickFields implementation of <see cref="ScriptUIProcessor"/>
    /// </summary>
    public class QFScriptUIProcessor : ScriptUIProcessor
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="QFScriptUIProcessor"/> class.
        /// </summary>
        /// <param name="processor">The processor.</param>
        public QFScriptUIProcessor(IScriptProcessor processor)
            : base(processor)
        {
        }
        #endregion Constructor

        #region OnBeforeItemMoved
        /// <summary>
        /// Handles the BeforeItemMoved event to prompt to confirm move of a script item
        /// </summary>
        /// <param name="item">The script item</param>
        /// <param name="newParent">The new parent of the script item</param>
        /// <param name="index">The index of the script item</param>
        /// <returns>Returns whether the move was successful</returns>
        protected override bool OnBeforeItemMoved(IScriptItem item, ICompositeScriptItem newParent, int index)
        {
            // The move could result in the user losing unsaved versions of the
            // script
            if (item is IScriptDocument && item.Parent != newParent)
            {
                // Only a document that changes parent is prompted for. Reordering within the same
                // folder, and moving folders, go straight to the base handler. Any answer other
                // than Yes cancels the move before the base handler runs. The
                // "PromptMoveNotification" key ties this prompt to the setting of the same name.
                if (ScriptManager.Instance.ScriptEditor.ShowPrompt(
                    "PromptMoveNotification",
                    Resources.Scripting_MoveConfirmationTitle,
                    Resources.Scripting_MoveConfirmation,
                    Resources.Scripting_MoveConfirmationTitle,
                    DialogResult.Yes,
                    MessageBoxIcon.Exclamation,
                    MessageBoxButtons.YesNo,
                    MessageBoxDefaultButton.Button1,
                    MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                {
                    return false;
                }
            }

            return base.OnBeforeItemMoved(item, newParent, index);
        }
        #endregion

        #region OnItemAdded
        protected override void OnItemAdded(IScriptItem item)
        {
            // The base handler runs first, then the editor is marked modified.
            base.OnItemAdded(item);
            MarkEditorModified();
        }
        #endregion

        #region OnItemMoved
        protected override void OnItemMoved(IScriptItem item, ICompositeScriptItem previousParent)
        {
            base.OnItemMoved(item, previousParent);
            MarkEditorModified();
        }
        #endregion OnItemMoved

        #region OnItemRemoved
        protected override void OnItemRemoved(IScriptItem item)
        {
            base.OnItemRemoved(item);
            MarkEditorModified();
        }
        #endregion OnItemRemoved

        #region OnItemRenamed
        protected override void OnItemRenamed(IScriptItem item)
        {
            base.OnItemRenamed(item);
            MarkEditorModified();
        }
        #endregion OnItemRenamed

        #region OnItemUpdated
        protected override void OnItemUpdated(IScriptItem item, string reason)
        {
            base.OnItemUpdated(item, reason);
            // Only these three update reasons mark the editor modified, and other reasons leave
            // its state unchanged.
            if (reason == "CodeChanged" || reason == "ReferenceResolved" || reason == "EnabledChanged")
            {
                MarkEditorModified();
            }
        }
        #endregion OnItemUpdated

        private void MarkEditorModified()
        {
            // When the editor is not a QFScriptEditor, script changes mark nothing as modified.
            if (ScriptManager.Instance.ScriptEditor is QFScriptEditor)
            {
                ((QFScriptEditor)ScriptManager.Instance.ScriptEditor).MarkModified();
            }
        }
    }
}
