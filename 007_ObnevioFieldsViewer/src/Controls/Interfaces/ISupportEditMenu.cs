/*
 * Seven edit actions, each matched by name with a bool query, such as CanPaste with Paste; nothing
 * in the code ties a query to its action.
 */
namespace Obnevio.FieldsViewer.Controls.Interfaces
{
    // use for context menu handling.
    internal interface ISupportEditMenu
    {
        bool CanUndo();

        bool CanRedo();

        bool CanCut();

        bool CanCopy();

        bool CanPaste();

        bool CanDelete();

        bool CanSelectAll();

        void Undo();

        void Redo();

        void Cut();

        void Copy();

        void Paste();

        void Delete();

        void SelectAll();
    }
}
