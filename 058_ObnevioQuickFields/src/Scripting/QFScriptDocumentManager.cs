/*
 * Adapts the script studio's document handling to QF scripts. Opening a document cycles its editor
 * control's visibility. Saving flags the active QFScriptEditor. New folders are built as
 * QFScriptFolder and take on the parent's default event. New scripts created without code get
 * starter code for an event chosen in a dialog.
 */
using System.Windows.Forms;
using Obnevio.Project.Script;
using Obnevio.Project.Script.UI;

namespace Obnevio.QuickFields.Scripting
{
    public class QFScriptDocumentManager : ScriptStudioDocumentManager
    {
        #region Overrides

        public override void Open(IScriptDocument document)
        {
            base.Open(document);
            Control control = (GetDocumentEditor(document) as Control);
            // Hiding and then showing the editor control right after the base open makes it go
            // through a hide/show cycle, while its final visibility stays unchanged.
            control.Visible = false;
            control.Visible = true;
        }

        public override void Save(IScriptDocument document)
        {
            base.Save(document);

            // The flag is set only when the global editor is a QFScriptEditor; any other editor is
            // left alone.
            if (ScriptManager.Instance.ScriptEditor is Scripting.QFScriptEditor)
            {
                (ScriptManager.Instance.ScriptEditor as Scripting.QFScriptEditor).ScriptHasSaved = true;
            }
        }

        public override IScriptFolder CreateNewFolder(FolderCreationOptions options)
        {
            // Copies every caller option but swaps the folder type for QFScriptFolder, so the base
            // class builds that type.
            FolderCreationOptions folderOptions = new FolderCreationOptions(options.Parent, options.Name, options.AutoRename, options.AutoSelect, typeof(QFScriptFolder), options.Key);
            IScriptFolder newFolder = base.CreateNewFolder(folderOptions);

            // A folder created under a QFScriptFolder copies the parent's DefaultEventId; any
            // other parent leaves the new id null.
            if (folderOptions.Parent is QFScriptFolder && newFolder is QFScriptFolder)
                ((QFScriptFolder)newFolder).DefaultEventId = ((QFScriptFolder)folderOptions.Parent).DefaultEventId;

            return newFolder;
        }

        protected override bool InitializeDocument(IScriptDocument document, DocumentCreationOptions options)
        {
            // Only QFScript documents created with null or empty code prompt for an event;
            // supplied code skips the dialog.
            if (document is QFScript && string.IsNullOrEmpty(options.Code))
            {
                using (EventIdDialog dlg = new EventIdDialog())
                {
                    //dlg.AvailableEvents: all events including default and custom events
                    dlg.AvailableEvents = QFManager.Instance.ScriptManager.Events;
                    dlg.AllowMultiple = false;

                    // Preselects the parent folder's default event.
                    if (options.Parent is QFScriptFolder)
                        dlg.SelectedEvent = QFManager.Instance.ScriptManager.GetScriptEvent(((QFScriptFolder)options.Parent).DefaultEventId);

                    // Cancelling returns false before base.InitializeDocument runs, so the
                    // document is not initialized.
                    if (dlg.ShowDialog() != DialogResult.OK) return false;

                    // With no event selected, a null event id is passed to the code generator.
                    document.Code = QFScript.GenerateDefaultCode(document.Name, (dlg.SelectedEvent != null) ? dlg.SelectedEvent.EventId : null);
                }
            }

            return base.InitializeDocument(document, options);
        }
        #endregion
    }
}
