using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Obnevio.ComponentModel;

namespace Obnevio.UI.FindReplace
{
    /// <summary>
    /// Overrideable control for accessing find results.
    /// </summary>
    public partial class FindResultsControl : BackendUserControl, ISupportEditMenu
    {
        /// <summary>
        /// Encapsulates a found result.
        /// </summary>
        protected class ResultItem
        {
            /// <summary>
            /// Only path, line and context are used, so the column never appears in the row text or
            /// in copied text.
            /// </summary>
            private const string Format = "    {0}({1}):\t\t{2}";
            /// <summary>
            /// 1-based line number in which result was found.
            /// </summary>
            private int line;
            /// <summary>
            /// 1-based column number in which result was found.
            /// </summary>
            private int column;
            /// <summary>
            /// Path of the source in which result was found.
            /// </summary>
            private string path;
            /// <summary>
            /// Context surrounding result.
            /// </summary>
            private string context;
            /// <summary>
            /// The unique key.
            /// </summary>
            private string sourceKey;

            /// <summary>
            /// Initializes a new instance of the <see cref="ResultItem"/> class.
            /// </summary>
            /// <param name="sourceKey">Key of source in which result was found.</param>
            /// <param name="path">Path of the source in which result was found.</param>
            /// <param name="context">Context surrounding result.</param>
            /// <param name="line">1-based line number in which result was found.</param>
            /// <param name="column">1-based column number in which result was found.</param>
            public ResultItem(string sourceKey, string path, string context, int line, int column)
            {
                this.sourceKey = sourceKey;
                this.path = path;
                this.context = context;
                this.line = line;
                this.column = column;
            }

            /// <summary>
            /// Gets the key of the source in which the result was found.
            /// </summary>
            /// <value>
            /// The key.
            /// </value>
            public string SourceKey
            {
                get { return sourceKey; }
            }

            /// <summary>
            /// Gets the path to the source.
            /// </summary>
            /// <value>
            /// The path.
            /// </value>
            public string Path
            {
                get { return path; }
            }

            /// <summary>
            /// Gets the context.
            /// </summary>
            /// <value>
            /// The context.
            /// </value>
            public string Context
            {
                get { return context; }
            }

            /// <summary>
            /// Gets the 1-based line in the source in which the result was found.
            /// </summary>
            /// <value>
            /// The line.
            /// </value>
            public int Line
            {
                get { return line; }
            }

            /// <summary>
            /// Gets the 1-based column in the source in which the result was found.
            /// </summary>
            /// <value>
            /// The column.
            /// </value>
            public int Column
            {
                get { return column; }
            }

            /// <summary>
            /// Returns a <see cref="System.String"/> that represents this instance.
            /// </summary>
            /// <returns>
            /// A <see cref="System.String"/> that represents this instance.
            /// </returns>
            public override string ToString()
            {
                return string.Format(Format, path, line, context);
            }
        }

        /// <summary>
        /// Whether the first row holds the find summary.
        /// </summary>
        private bool includeFindSummary = true;
        /// <summary>
        /// Whether the last row holds the results summary.
        /// </summary>
        private bool includeResultsSummary = true;

        /// <summary>
        /// Gets or sets the tool strip renderer.
        /// </summary>
        /// <value>The tool strip renderer.</value>
        public ToolStripRenderer ToolStripRenderer
        {
            get
            {
                return uxToolStrip.Renderer;
            }
            set
            {
                uxToolStrip.Renderer = value;
            }
        }

        /// <summary>
        /// Gets the results control.
        /// </summary>
        /// <value>The results control.</value>
        protected ListBox ResultsControl
        {
            get
            {
                return uxResults;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to include the find summary.
        /// </summary>
        /// <value>
        /// <c>true</c> to include find summary; otherwise, <c>false</c>.
        /// </value>
        /// <remarks>
        /// This property normally should only be set once
        /// at initalization.
        /// </remarks>
        protected bool IncludeFindSummary
        {
            get
            {
                return includeFindSummary;
            }
            set
            {
                includeFindSummary = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to include results summary.
        /// </summary>
        /// <value>
        /// <c>true</c> if include results summary; otherwise, <c>false</c>.
        /// </value>
        /// <remarks>
        /// This property normally should only be set once
        /// at initalization.
        /// </remarks>
        protected bool IncludeResultsSummary
        {
            get
            {
                return includeResultsSummary;
            }
            set
            {
                includeResultsSummary = value;
            }
        }

        /// <summary>
        /// Gets a value indicating
        /// whether the currently selected item can be activated.
        /// The first/last cue/hint rows are not considered.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance can activate current; 
        /// otherwise, <c>false</c>.
        /// </value>
        protected bool CanActivateCurrent
        {
            get
            {
                // This range excludes the optional summary rows at the top and bottom. With both
                // summaries and 5 items, only indices 1 to 3 count as results.
                return uxResults.SelectedIndex >= FirstResultIndex &&
                    uxResults.SelectedIndex <= LastResultIndex;
            }
        }

        /// <summary>
        /// Gets a value indicating
        /// whether the next item can be activated.
        /// The first/last cue/hint rows are not considered.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance can activate next; otherwise, <c>false</c>.
        /// </value>
        protected bool CanActivateNext
        {
            get
            {
                // Next and previous wrap around, so any result at all is enough to enable them,
                // whatever is selected.
                return ResultCount > 0;
            }
        }

        /// <summary>
        /// Gets a value indicating
        /// whether the previous item can be activated.
        /// The first/last cue/hint rows are not considered.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance can activate previous; 
        /// otherwise, <c>false</c>.
        /// </value>
        protected bool CanActivatePrevious
        {
            get
            {
                return ResultCount > 0;
            }
        }

        /// <summary>
        /// Gets a value indicating
        /// whether the results can be cleared.
        /// The first/last cue/hint rows are not considered.
        /// </summary>
        /// <value><c>true</c> if this instance can clear; otherwise, <c>false</c>.</value>
        protected bool CanClear
        {
            get
            {
                return ResultCount > 0;
            }
        }

        /// <summary>
        /// Gets the index of first result.
        /// </summary>
        /// <value>
        /// The index of the first result.
        /// </value>
        private int FirstResultIndex
        {
            get
            {
                // When a find summary is present it always takes row 0, so results start at row 1.
                return IncludeFindSummary ? 1 : 0;
            }
        }

        /// <summary>
        /// Gets the index of last result.
        /// </summary>
        /// <value>
        /// The index of the last result.
        /// </value>
        private int LastResultIndex
        {
            get
            {
                // When a results summary is present it takes the last row. On an empty list this
                // yields -2 or -1, which makes the range checks fail as intended.
                return IncludeResultsSummary ? uxResults.Items.Count - 2 : uxResults.Items.Count - 1;
            }
        }

        /// <summary>
        /// Gets the count of results.
        /// </summary>
        /// <value>The result count.</value>
        private int ResultCount
        {
            get
            {
                // For example, 7 items with both summaries gives 5 results. After an error report
                // this still counts the error row as a result, because that row takes the place
                // where results would be.
                return uxResults.Items.Count - (IncludeFindSummary ? 1 : 0) - (IncludeResultsSummary ? 1 : 0);
            }
        }

        /// <summary>
        /// Determines whether the control can undo an operation.
        /// </summary>
        /// <returns>
        /// True if the control can undo the last operation, otherwise false.
        /// </returns>
        bool ISupportEditMenu.CanUndo()
        {
            return false;
        }

        /// <summary>
        /// Determines whether the control can perform a redo operation.
        /// </summary>
        /// <returns>
        /// True if the last operation can be repeated, otherwise false.
        /// </returns>
        bool ISupportEditMenu.CanRedo()
        {
            return false;
        }

        /// <summary>
        /// Determines whether the selected content in the control can be cut to the Clipboard.
        /// </summary>
        /// <returns>
        /// True if the cut operation can be performed, otherwise false.
        /// </returns>
        bool ISupportEditMenu.CanCut()
        {
            return false;
        }

        /// <summary>
        /// Determines whether the selected content in the control can be copied to the Clipboard.
        /// </summary>
        /// <returns>
        /// True if the copy operation can be performed, otherwise false.
        /// </returns>
        bool ISupportEditMenu.CanCopy()
        {
            // Summary rows are strings, so they can be copied too, not only result rows.
            return uxResults.SelectedItem != null; 
        }

        /// <summary>
        /// Determines whether the content of the Clipboard can be pasted
        /// into the context of the control.
        /// </summary>
        /// <returns>
        /// True if the paste operation can be performed, otherwise false.
        /// </returns>
        bool ISupportEditMenu.CanPaste()
        {   
            return false;
        }

        /// <summary>
        /// Determines whether the selected items in the control can be deleted.
        /// </summary>
        /// <returns>
        /// Thrue if the delete operation can be performed, otherwise false.
        /// </returns>
        bool ISupportEditMenu.CanDelete()
        {
            return false;
        }

        /// <summary>
        /// Determines whether all contents of the control can be selected
        /// by the SelectAll operation.
        /// </summary>
        /// <returns>
        /// True if the SelectAll operation can be performed, otherwise false.
        /// </returns>
        bool ISupportEditMenu.CanSelectAll()
        {
            return false;
        }

        /// <summary>
        /// Undo is not supported by this control.
        /// </summary>
        void ISupportEditMenu.Undo()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Redo is not supported by this control.
        /// </summary>
        void ISupportEditMenu.Redo()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Cut is not supported by this control.
        /// </summary>
        void ISupportEditMenu.Cut()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Copies the selected contents of the control to the Clipboard.
        /// </summary>
        void ISupportEditMenu.Copy()
        {
            // A result row is copied through ToString, so the clipboard gets the same formatted
            // line as the list shows.
            if (uxResults.SelectedItem is FindResultsControl.ResultItem)
            {
                Clipboard.SetText(uxResults.SelectedItem.ToString());
            }
            else if (uxResults.SelectedItem is string)
            {
                Clipboard.SetText(uxResults.SelectedItem as string);
            }
        }

        /// <summary>
        /// Paste is not supported by this control.
        /// </summary>
        void ISupportEditMenu.Paste()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Delete is not supported by this control.
        /// </summary>
        void ISupportEditMenu.Delete()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// SelectAll is not supported by this control.
        /// </summary>
        void ISupportEditMenu.SelectAll()
        {
            throw new NotSupportedException();
        }

        public FindResultsControl() : base("Find Results")
        {
            InitializeComponent();

            // Each icon is disposed after use, so ToBitmap is called once per control to give
            // every button and menu item its own bitmap that outlives the icon.
            using (Icon gotoResultIcon = new Icon(Resource.GoToFindResult, new Size(16, 16)))
            {
                uxGoToResult.Image = gotoResultIcon.ToBitmap();
                uxMenuGoToResult.Image = gotoResultIcon.ToBitmap();
            }
            using (Icon prevResultIcon = new Icon(Resource.PreviousFindResult, new Size(16, 16)))
            {
                uxPreviousResult.Image = prevResultIcon.ToBitmap();
                uxMenuPreviousResult.Image = prevResultIcon.ToBitmap();
            }
            using (Icon nextResultIcon = new Icon(Resource.NextFindResult, new Size(16, 16)))
            {
                uxNextResult.Image = nextResultIcon.ToBitmap();
                uxMenuNextResult.Image = nextResultIcon.ToBitmap();
            }
            using (Icon clearIcon = new Icon(Resource.ClearFindResults, new Size(16, 16)))
            {
                uxClear.Image = clearIcon.ToBitmap();
                uxMenuClear.Image = clearIcon.ToBitmap();
            }
            using (Icon copyIcon = new Icon(Resource.CopyIcon, new Size(16, 16)))
            {
                uxMenuCopy.Image = copyIcon.ToBitmap();
            }
            uxToolStrip.Renderer = ToolStripWithCornersRenderer.Default;
            uxToolStrip.Visible = true;
        }

        /// <summary>
        /// Reports the results of a find operation.
        /// </summary>
        /// <param name="results">The results.</param>
        public void ReportResults(FindResultsCollection results)
        {
            // The order matters because FirstResultIndex and LastResultIndex assume the find
            // summary is row 0 and the results summary is the last row.
            Clear();
            if (IncludeFindSummary)
            {
                uxResults.Items.Add(results.FindSummary);
            }
            if (!string.IsNullOrEmpty(results.ErrorMessage))
            {
                // The error colour stays on the whole list until a later report with no error
                // resets it.
                uxResults.ForeColor = Color.FromArgb(225, 0, 40);
                uxResults.Items.Add(results.ErrorMessage);
            }
            else
            {
                uxResults.ResetForeColor();
                Populate(results);
                // The first result is selected before the results summary is appended, so with no
                // results this check leaves nothing selected.
                if (uxResults.Items.Count > FirstResultIndex)
                {
                    uxResults.SelectedIndex = FirstResultIndex;
                }
                if (IncludeResultsSummary)
                {
                    uxResults.Items.Add(results.ResultsSummary);
                }
                // Button states are refreshed only on the success path. On the error path they
                // keep the state set by Clear.
                OnResultsCountChanged();
            }
        }

        /// <summary>
        /// Activates the specified object. Overridden
        /// by derived classes to provide appropriate behavior.
        /// </summary>
        /// <param name="row">The row object containing the result information.</param>
        protected virtual void Activate(object row)
        {
        }

        /// <summary>
        /// Populates the control with the specified results.
        /// </summary>
        /// <param name="results">The results.</param>
        protected virtual void Populate(FindResultsCollection results)
        {
        }

        /// <summary>
        /// Updates the enabled state of the tool strip buttons.
        /// </summary>
        protected void OnResultsCountChanged()
        {
            // This must run after every change to the items, because all four states are computed
            // from the current item count.
            uxGoToResult.Enabled = CanActivateCurrent;
            uxNextResult.Enabled = CanActivateNext;
            uxPreviousResult.Enabled = CanActivatePrevious;
            uxClear.Enabled = CanClear;
        }

        /// <summary>
        /// Invokes <see cref="FindResultsControl.Activate"/> on the current item, if applicable.
        /// </summary>
        protected void ActivateCurrent()
        {
            // Summary rows are also passed to Activate, so overrides must handle non-result rows.
            if (uxResults.SelectedItem != null)
            {
                Activate(uxResults.SelectedItem);
            }
        }

        /// <summary>
        /// Invokes <see cref="FindResultsControl.Activate"/> on the previous item, if applicable.
        /// </summary>
        protected void ActivatePrevious()
        {
            // With no valid selection, Previous starts from the last result.
            int index = LastResultIndex;
            if (uxResults.SelectedIndex >= FirstResultIndex &&
                uxResults.SelectedIndex <= LastResultIndex)
            {
                int offset = uxResults.SelectedIndex - FirstResultIndex;
                // Adding ResultCount before the modulo keeps the value non-negative. With 5
                // results, offset 0 becomes (0+4)%5 = 4, which wraps to the last result. This
                // divides by zero when ResultCount is 0.
                index = FirstResultIndex + ((offset + ResultCount - 1) % ResultCount);
            }
            uxResults.SelectedIndex = index;
            Activate(uxResults.SelectedItem);
        }

        /// <summary>
        /// Invokes <see cref="FindResultsControl.Activate"/> on the next item, if applicable.
        /// </summary>
        protected void ActivateNext()
        {
            // With no valid selection, Next starts from the first result.
            int index = FirstResultIndex;
            if (uxResults.SelectedIndex >= FirstResultIndex &&
                uxResults.SelectedIndex <= LastResultIndex)
            {
                int offset = uxResults.SelectedIndex - FirstResultIndex;
                // With 5 results, offset 4 becomes (4+1)%5 = 0, which wraps to the first result.
                index = FirstResultIndex + ((offset + 1) % ResultCount);
            }
            uxResults.SelectedIndex = index;
            Activate(uxResults.SelectedItem);
        }

        /// <summary>
        /// Clears the results control.
        /// </summary>
        protected void Clear()
        {
            uxResults.Items.Clear();
            OnResultsCountChanged();
        }

        /// <summary>
        /// Handles the Click event of the uxGoToResult control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="T:System.EventArgs"/> instance containing the event data.</param>
        private void uxGoToResult_Click(object sender, EventArgs e)
        {
            ActivateCurrent();
        }

        /// <summary>
        /// Handles the Click event of the uxPreviousResult control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="T:System.EventArgs"/> instance containing the event data.</param>
        private void uxPreviousResult_Click(object sender, EventArgs e)
        {
            ActivatePrevious();
        }

        /// <summary>
        /// Handles the Click event of the uxNextResult control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="T:System.EventArgs"/> instance containing the event data.</param>
        private void uxNextResult_Click(object sender, EventArgs e)
        {
            ActivateNext();
        }

        /// <summary>
        /// Handles the Click event of the uxClear control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="T:System.EventArgs"/> instance containing the event data.</param>
        private void uxClear_Click(object sender, EventArgs e)
        {
            Clear();
        }

        /// <summary>
        /// Handles the SelectedIndexChanged event of the uxResults control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="E:System.EventArgs"/> instance containing the event data.</param>
        private void uxResults_SelectedIndexChanged(object sender, EventArgs e)
        {
            uxGoToResult.Enabled = CanActivateCurrent;
        }

        /// <summary>
        /// Handles the MouseDoubleClick event of the uxResults control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.MouseEventArgs"/> instance containing the event data.</param>
        private void uxResults_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            int index = uxResults.IndexFromPoint(e.Location);
            // CanActivateCurrent tests the selection rather than the clicked index. This works
            // because a double-click normally selects the clicked row first.
            if (index != ListBox.NoMatches && CanActivateCurrent)
            {
                Activate(uxResults.Items[index]);
            }
        }

        /// <summary>
        /// Handles the ItemClicked event of the uxContextMenu control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.ToolStripItemClickedEventArgs"/> instance containing the event data.</param>
        private void uxContextMenu_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            if (e.ClickedItem == uxMenuCopy)
            {
                (this as ISupportEditMenu).Copy();
            }
            else if (e.ClickedItem == uxMenuClear)
            {
                Clear();
            }
            else if (e.ClickedItem == uxMenuGoToResult)
            {
                ActivateCurrent();
            }
            else if (e.ClickedItem == uxMenuNextResult)
            {
                ActivateNext();
            }
            else if (e.ClickedItem == uxMenuPreviousResult)
            {
                ActivatePrevious();
            }
        }

        /// <summary>
        /// Handles the Opening event of the uxContextMenu control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.ComponentModel.CancelEventArgs"/> instance containing the event data.</param>
        private void uxContextMenu_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Menu states are recomputed each time the menu opens, because the list may have
            // changed since the toolbar states were last set.
            uxMenuCopy.Enabled = (this as ISupportEditMenu).CanCopy();
            uxMenuClear.Enabled = CanClear;
            uxMenuGoToResult.Enabled = CanActivateCurrent;
            uxMenuNextResult.Enabled = CanActivateNext;
            uxMenuPreviousResult.Enabled = CanActivatePrevious;
        }
    }
}
