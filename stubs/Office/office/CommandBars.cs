// Stand-in for the Office object model (office.dll, Microsoft.Office.Core): command bars and file dialogs.
// Only what the add-ins use; the host of this stand-in is stubs/Office/OfficeHost.
namespace Microsoft.Office.Core
{
    public enum MsoControlType
    {
        msoControlCustom = 0,
        msoControlButton = 1,
        msoControlEdit = 2,
        msoControlDropdown = 3,
        msoControlComboBox = 4,
        msoControlPopup = 10
    }

    public enum MsoFileDialogType
    {
        msoFileDialogOpen = 1,
        msoFileDialogSaveAs = 2,
        msoFileDialogFilePicker = 3,
        msoFileDialogFolderPicker = 4
    }

    public interface CommandBars
    {
        CommandBar this[object Index] { get; }
    }

    public interface CommandBar
    {
        string Name { get; }
        CommandBarControl FindControl(object Type = null, object Id = null, object Tag = null, object Visible = null, object Recursive = null);
    }

    public interface CommandBarControl
    {
        int Id { get; }
        bool Enabled { get; set; }
        void Execute();
    }

    public interface FileDialog
    {
        string Title { get; set; }
        string InitialFileName { get; set; }
        FileDialogSelectedItems SelectedItems { get; }
        int Show();
    }

    /// <summary>The paths chosen in a file dialog, 1-based.</summary>
    public interface FileDialogSelectedItems
    {
        int Count { get; }
        string Item(int Index);
    }
}
