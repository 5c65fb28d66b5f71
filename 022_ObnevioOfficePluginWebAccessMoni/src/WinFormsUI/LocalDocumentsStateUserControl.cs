/*
 * Shows local document states in a grid, one row per DirectoryFullName, and offers per-row actions
 * through a context menu. Assigning LocalObnevioDocumentsState reconciles the grid in place:
 * UpsertRow updates or adds a row for each state and stores that state in the row's Tag, then
 * RemoveNotMatchingRows drops tagged rows whose key was not seen. A right-click or the Return key
 * selects a row and rebuilds the menu from its Tag, and a double-click opens the selected
 * document. Menu actions either start the editor or web client, or send a command through
 * NamedPipeService, with every exception swallowed.
 */
using Obnevio.OfficePlugin.WebAccess.Monitor.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace Obnevio.OfficePlugin.WebAccess.Monitor.WinFormsUI
{
    public partial class LocalDocumentsStateUserControl : UserControl
    {
        /// <summary>
        /// Backing list for the property below; the rows hold their own references to the states in
        /// Row.Tag.
        /// </summary>
        private IList<LocalObnevioDocumentState> _LocalObnevioDocumentState;

        /// <summary>
        /// Read without a null check in SetupRowMenuStrip (preview flag) and OpenDocument (logger),
        /// so it must be assigned before a menu is built or a document is opened.
        /// </summary>
        public IApp App { get; set; }

        /// <summary>
        /// These names create the columns in SetupDataGridView and index the cells in UpsertRow, so
        /// both places must use the same constants.
        /// </summary>
        private const string COL_ID_DOCUMENT = "document";
        private const string COL_ID_DOCUMENT_TYPE = "type";
        private const string COL_ID_STATUS = "status";
        private const string COL_ID_MODIFIED = "modified";
        private const string COL_ID_COMMENT = "comment";

        public IList<LocalObnevioDocumentState> LocalObnevioDocumentsState
        {
            get => _LocalObnevioDocumentState;
            // The grid is reconciled, not rebuilt. Example: rows exist for directories A and B and
            // the new list holds B and C, so B is updated, C is added and A is removed.
            set
            {
                dataGridViewDocsStatus.SuspendLayout();

                _LocalObnevioDocumentState = value;

                // Null clears every row, including untagged ones. An empty list instead goes
                // through RemoveNotMatchingRows with an empty set, which removes only tagged rows.
                if (_LocalObnevioDocumentState == null)
                {
                    dataGridViewDocsStatus.Rows.Clear();
                }
                else
                {
                    HashSet<string> rowKeysToKeep = new HashSet<string>();

                    foreach (var documentState in _LocalObnevioDocumentState)
                    {
                        string rowKey = UpsertRow(documentState);
                        // Null means UpsertRow's filter skipped the state. Its key is not kept, so
                        // an existing row for that directory is removed unless another state in
                        // the list has the same key.
                        if (rowKey != null)
                        {
                            // Two states with the same directory update the same row, so the last
                            // one wins, and the set keeps a single key.
                            rowKeysToKeep.Add(rowKey);
                        }
                    }

                    RemoveNotMatchingRows(rowKeysToKeep);
                }

                // Leaves no row selected after the refresh. Menus and double-click read the
                // selection, and OpenRowMenuStrip sets it explicitly before use.
                dataGridViewDocsStatus.ClearSelection();
                dataGridViewDocsStatus.ResumeLayout();
                dataGridViewDocsStatus.Refresh();
            }
        }

        public LocalDocumentsStateUserControl()
        {
            InitializeComponent();
            SetupDataGridView();
        }

        /// <summary>
        /// Replaces the designer's placeholder column with the five named columns and sizes each
        /// one to fit all its cells.
        /// </summary>
        private void SetupDataGridView()
        {
            dataGridViewDocsStatus.AccessibleName = Resources.LocalDocuments;
            dataGridViewDocsStatus.ColumnHeadersDefaultCellStyle.Font = new Font(dataGridViewDocsStatus.Font, FontStyle.Bold);
            dataGridViewDocsStatus.Columns.Clear();

            dataGridViewDocsStatus.Columns.Add(new DataGridViewColumn() { CellTemplate = new DataGridViewTextBoxCell(), Name = COL_ID_DOCUMENT, HeaderText = Resources.DocsStatus_Columns_Name_Document });
            dataGridViewDocsStatus.Columns.Add(new DataGridViewColumn() { CellTemplate = new DataGridViewTextBoxCell(), Name = COL_ID_DOCUMENT_TYPE, HeaderText = Resources.DocsStatus_Columns_Name_Type });
            dataGridViewDocsStatus.Columns.Add(new DataGridViewColumn() { CellTemplate = new DataGridViewTextBoxCell(), Name = COL_ID_STATUS, HeaderText = Resources.DocsStatus_Columns_Name_Status });
            dataGridViewDocsStatus.Columns.Add(new DataGridViewColumn() { CellTemplate = new DataGridViewTextBoxCell(), Name = COL_ID_MODIFIED, HeaderText = Resources.DocsStatus_Columns_Name_Modified });
            dataGridViewDocsStatus.Columns.Add(new DataGridViewColumn() { CellTemplate = new DataGridViewTextBoxCell(), Name = COL_ID_COMMENT, HeaderText = Resources.DocsStatus_Columns_Name_Comment });

            for (int i = 0; i < dataGridViewDocsStatus.Columns.Count; i++)
            {
                DataGridViewColumn col = dataGridViewDocsStatus.Columns[i];
                col.ReadOnly = true;
                col.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            }

            // Full-row, single selection keeps SelectedRows[0] the one row that OpenRowMenuStrip
            // selected, which SelectedRowLocalObnevioDocumentState relies on.
            dataGridViewDocsStatus.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dataGridViewDocsStatus.MultiSelect = false;
        }

        /// <summary>
        /// Updates or inserts a matching row with the given documentState
        /// </summary>
        /// <returns>The key of the row that was upserted.</returns>
        private string UpsertRow(LocalObnevioDocumentState documentState)
        {
            // Do not create a row has never been edited and has no Obnevio document connected
            if (documentState.SyncState == SyncState.Edited && string.IsNullOrWhiteSpace(documentState.ObnevioDocInfo?.Name))
            {
                // Null tells the property setter not to keep a key for this state.
                return null;
            }

            DataGridViewRow matchingRowIfExists = null;
            // The directory path is the row identity, compared with ordinal, case-sensitive string
            // equality.
            string upsertRowKey = documentState.DirectoryFullName;
            foreach (DataGridViewRow row in dataGridViewDocsStatus.Rows)
            {
                // Rows without a LocalObnevioDocumentState tag never match here and are never
                // removed by RemoveNotMatchingRows.
                LocalObnevioDocumentState rowLocalObnevioDocumentState = row.Tag as LocalObnevioDocumentState;
                if (rowLocalObnevioDocumentState != null && rowLocalObnevioDocumentState.DirectoryFullName == upsertRowKey)
                {
                    matchingRowIfExists = row;
                    break;
                }
            }

            if (matchingRowIfExists == null)
            {
                // Rows.Add() appends an empty row. The Tag and cells are filled below for both new
                // and existing rows.
                int addedRowIndex = dataGridViewDocsStatus.Rows.Add();
                matchingRowIfExists = dataGridViewDocsStatus.Rows[addedRowIndex];
            }

            // The Tag is replaced with the latest state, so menus and double-clicks act on current
            // data.
            matchingRowIfExists.Tag = documentState;
            ((DataGridViewTextBoxCell)matchingRowIfExists.Cells[COL_ID_DOCUMENT]).Value = documentState.ObnevioDocInfo?.Name;
            ((DataGridViewTextBoxCell)matchingRowIfExists.Cells[COL_ID_DOCUMENT_TYPE]).Value = documentState.ObnevioDocInfo?.Extension;
            ((DataGridViewTextBoxCell)matchingRowIfExists.Cells[COL_ID_STATUS]).Value = documentState.SyncState.ToLocalizedString();
            ((DataGridViewTextBoxCell)matchingRowIfExists.Cells[COL_ID_MODIFIED]).Value = documentState.LastWriteTime.HasValue ? (documentState.LastWriteTime.Value).ToLongDateString() + " " + documentState.LastWriteTime.Value.ToLongTimeString() : string.Empty;
            ((DataGridViewTextBoxCell)matchingRowIfExists.Cells[COL_ID_COMMENT]).Value = documentState.ObnevioDocInfo?.Comment;
            return upsertRowKey;
        }

        /// <summary>
        /// Rows are collected first and removed afterwards, because removing them while enumerating
        /// Rows would change the collection during iteration.
        /// </summary>
        private void RemoveNotMatchingRows(HashSet<string> rowKeysToKeep)
        {
            List<DataGridViewRow> rowsToRemove = new List<DataGridViewRow>();
            foreach (DataGridViewRow row in dataGridViewDocsStatus.Rows)
            {
                LocalObnevioDocumentState rowLocalObnevioDocumentState = row.Tag as LocalObnevioDocumentState;
                if (rowLocalObnevioDocumentState != null && !rowKeysToKeep.Contains(rowLocalObnevioDocumentState.DirectoryFullName))
                {
                    rowsToRemove.Add(row);
                }
            }

            foreach (DataGridViewRow rowToRemove in rowsToRemove)
            {
                dataGridViewDocsStatus.Rows.Remove(rowToRemove);
            }
        }

        /// <summary>
        /// Rebuilt each time the menu opens, so items reflect the state at that moment. Open and
        /// View are always added, and state-specific actions only when preview features are
        /// enabled. The lambdas capture documentState, so a click acts on that object even if the
        /// grid has been refreshed since.
        /// </summary>
        private void SetupRowMenuStrip(LocalObnevioDocumentState documentState)
        {
            rowMenuStrip.SuspendLayout();
            rowMenuStrip.Items.Clear();

            rowMenuStrip.Items.Add(CreateToolStripLabel(Resources.RowMenuItem_Open, true, (object sender, EventArgs e) => { OpenDocument(documentState.ObnevioDocInfo); }));
            // A missing URL reaches ViewDocumentInWebClient as null, which then does nothing.
            rowMenuStrip.Items.Add(CreateToolStripLabel(Resources.RowMenuItem_ViewInObnevioWebClient, true, (object sender, EventArgs e) => { ViewDocumentInWebClient(documentState.ObnevioDocInfo?.WebClientDocumentUrl?.AbsoluteUri); }));

            if (App.IsPreviewFeaturesEnabled)
            {
                switch (documentState.SyncState)
                {
                    case SyncState.Disconnected:
                    case SyncState.Edited:
                    case SyncState.Synching:
                        // Do not add actions
                        break;

                    case SyncState.Checked_Out_Not_Modified:
                        // Every state-specific item is created disabled while IsFileLocked is
                        // true.
                        rowMenuStrip.Items.Add(CreateToolStripLabel(Resources.UndoCheckOutAndDeleteLocalCopy, !documentState.IsFileLocked, async (object sender, EventArgs e) => { await UndoCheckOutAndDeleteLocalCopyAsync(documentState); }));
                        break;

                    case SyncState.Checked_Out_Modified_Sync_Pending:
                        rowMenuStrip.Items.Add(CreateToolStripLabel(Resources.CheckIntoObnevioAndDeleteLocalCopy, !documentState.IsFileLocked, async (object sender, EventArgs e) => { await CheckInObnevioAndDeleteLocalCopyAsync(documentState); }));
                        rowMenuStrip.Items.Add(CreateToolStripLabel(Resources.SaveToObnevioAndKeepCheckedOut, !documentState.IsFileLocked, async (object sender, EventArgs e) => { await SaveToObnevioAndKeepCheckedOutAsync(documentState); }));
                        rowMenuStrip.Items.Add(CreateToolStripLabel(Resources.UndoCheckOutAndDeleteLocalCopy, !documentState.IsFileLocked, async (object sender, EventArgs e) => { await UndoCheckOutAndDeleteLocalCopyAsync(documentState); }));
                        break;
                    case SyncState.Checked_Out_Modified_Sync_Completed:
                        rowMenuStrip.Items.Add(CreateToolStripLabel(Resources.CheckIntoObnevioAndDeleteLocalCopy, !documentState.IsFileLocked, async (object sender, EventArgs e) => { await CheckInObnevioAndDeleteLocalCopyAsync(documentState); }));
                        // Undo here also requires ObnevioDocInfo.IsVersioned, besides the lock
                        // check.
                        rowMenuStrip.Items.Add(CreateToolStripLabel(Resources.UndoCheckOutAndDeleteLocalCopy, !documentState.IsFileLocked && documentState.ObnevioDocInfo.IsVersioned, async (object sender, EventArgs e) => { await UndoCheckOutAndDeleteLocalCopyAsync(documentState); }));
                        break;
                    default:
                        break;
                }
            }

            rowMenuStrip.ResumeLayout();
            rowMenuStrip.PerformLayout();
        }

        /// <summary>
        /// Labels are used as menu entries. The click handler is attached before the item is added
        /// to rowMenuStrip.Items.
        /// </summary>
        private ToolStripLabel CreateToolStripLabel(string text, bool enabled, EventHandler onClick)
        {
            ToolStripLabel toolStripLabel = new ToolStripLabel() { Text = text, Enabled = enabled, AutoSize = true };
            toolStripLabel.Click += onClick;
            return toolStripLabel;
        }

        /// <summary>
        /// Builds a pipe command from the document info and awaits sending it. Any exception,
        /// including a failed pipe connection, is swallowed, so the async menu handler never
        /// surfaces an error. The two methods below follow the same pattern.
        /// </summary>
        private async System.Threading.Tasks.Task CheckInObnevioAndDeleteLocalCopyAsync(LocalObnevioDocumentState localObnevioDocumentState)
        {
            try
            {
                await NamedPipeService.SendCommandToWebAccessMonitorNamedPipe(NamedPipeCommand.CreateCommand_CheckInAndDeleteLocalCopy(localObnevioDocumentState.ObnevioDocInfo));
            }
            catch
            {
                //Ignore
            }
        }

        private async System.Threading.Tasks.Task SaveToObnevioAndKeepCheckedOutAsync(LocalObnevioDocumentState localObnevioDocumentState)
        {
            try
            {
                await NamedPipeService.SendCommandToWebAccessMonitorNamedPipe(NamedPipeCommand.CreateCommand_SaveToObnevioAndKeepCheckedOut(localObnevioDocumentState.ObnevioDocInfo));
            }
            catch
            {
                //Ignore
            }
        }

        private async System.Threading.Tasks.Task UndoCheckOutAndDeleteLocalCopyAsync(LocalObnevioDocumentState localObnevioDocumentState)
        {
            try
            {
                await NamedPipeService.SendCommandToWebAccessMonitorNamedPipe(NamedPipeCommand.CreateCommand_UndoCheckOutAndDeleteLocalCopy(localObnevioDocumentState.ObnevioDocInfo));
            }
            catch
            {
                //Ignore
            }
        }

        /// <summary>
        /// Shell execution lets Windows open the URL with its registered handler, normally the
        /// default browser. A launch failure is ignored.
        /// </summary>
        private void ViewDocumentInWebClient(string webClientDocumentUrl)
        {
            if (webClientDocumentUrl == null)
            {
                return;
            }

            try
            {
                Process.Start(new ProcessStartInfo { UseShellExecute = true, FileName = webClientDocumentUrl });
            }
            catch
            {
                //Ignore
            }
        }

        /// <summary>
        /// Errors from starting the editor are swallowed, so neither the double-click nor the menu
        /// item raises them.
        /// </summary>
        private void OpenDocument(ObnevioDocInfo obnevioDocInfo)
        {
            try
            {
                DocumentOperations.StartEditorApp(App.Logger, obnevioDocInfo);
            }
            catch
            {
                //Ignore
            }
        }

        /// <summary>
        /// Null when no row is selected or the selected row has no state in its Tag.
        /// </summary>
        private LocalObnevioDocumentState SelectedRowLocalObnevioDocumentState
        {
            get
            {
                var selectedRow = dataGridViewDocsStatus.SelectedRows.Count > 0 ? dataGridViewDocsStatus.SelectedRows[0] : null;
                return selectedRow?.Tag as LocalObnevioDocumentState;
            }
        }

        private void dataGridViewDocsStatus_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // RowIndex is -1 for the column header, so header clicks open no menu.
            if (e.Button == MouseButtons.Right && e.RowIndex >= 0)
            {
                OpenRowMenuStrip(e.RowIndex, useCursorPosition: true);
            }
        }

        private void dataGridViewDocsStatus_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                // Marking the key handled stops the grid's default Return behavior of moving to
                // the next row.
                e.Handled = true;
                if (dataGridViewDocsStatus.CurrentCell != null)
                {
                    OpenRowMenuStrip(dataGridViewDocsStatus.CurrentCell.RowIndex, useCursorPosition: false);
                }
            }
        }

        private void OpenRowMenuStrip(int rowIndex, bool useCursorPosition)
        {
            // The target row must be selected before SelectedRowLocalObnevioDocumentState is read,
            // since that property works from the selection.
            dataGridViewDocsStatus.ClearSelection();
            dataGridViewDocsStatus.Rows[rowIndex].Selected = true;

            if (SelectedRowLocalObnevioDocumentState != null)
            {
                SetupRowMenuStrip(SelectedRowLocalObnevioDocumentState);

                if (useCursorPosition)
                {
                    rowMenuStrip.Show(Cursor.Position);
                }
                else
                {
                    // Centers the menu on the row's first cell, in grid coordinates. Example: a
                    // cell at (0, 40) sized 200x22 gives the point (100, 51). A row scrolled out
                    // of view yields an empty rectangle, so the point is (0, 0).
                    Rectangle rowBounds = dataGridViewDocsStatus.GetCellDisplayRectangle(0, rowIndex, false);
                    Point point = new Point(rowBounds.Location.X + rowBounds.Width / 2, rowBounds.Location.Y + rowBounds.Height / 2);
                    rowMenuStrip.Show(dataGridViewDocsStatus, point);
                }
            }
        }

        private void dataGridViewDocsStatus_CellContentDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // Works from the selected row rather than e.RowIndex.
            var obnevioDocInfo = SelectedRowLocalObnevioDocumentState?.ObnevioDocInfo;
            if (obnevioDocInfo != null)
            {
                OpenDocument(obnevioDocInfo);
            }
        }
    }
}
