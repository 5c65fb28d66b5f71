using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Forms;
using Obnevio.BatchProcessor.ComponentModel;
using static Obnevio.UI.ControlWithTokens;

namespace Obnevio.QuickFields.UI.DocumentClassOptions
{
    /// <summary>
    /// The parameters a workflow is started with: one row per parameter, its value typed or taken from a
    /// token (multiple values one per line).
    /// </summary>
    public class ParametersControl : UserControl
    {
        /// <summary>A parameter's value was edited.</summary>
        public class ValueChangedEventArgs : EventArgs
        {
            public ValueChangedEventArgs(WorkflowParameter parameter) { Parameter = parameter; }
            public WorkflowParameter Parameter { get; }
        }

        readonly System.Windows.Forms.DataGridView uxGrid = new System.Windows.Forms.DataGridView();
        readonly ToolStripMenuItem uxInsertToken = new ToolStripMenuItem("Insert token");
        List<WorkflowParameter> parameters = new List<WorkflowParameter>();
        bool readOnly;
        /// <summary>
        /// Set while the rows are refilled, so filling the grid from code raises no ValueChanged.
        /// </summary>
        bool filling;

        public event EventHandler<ValueChangedEventArgs> ValueChanged;

        public ParametersControl()
        {
            uxGrid.Dock = DockStyle.Fill;
            uxGrid.AllowUserToAddRows = false;
            uxGrid.AllowUserToDeleteRows = false;
            uxGrid.RowHeadersVisible = false;
            uxGrid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            uxGrid.Columns.Add(new DataGridViewTextBoxColumn { Name = "Parameter", HeaderText = "Parameter", ReadOnly = true });
            uxGrid.Columns.Add(new DataGridViewTextBoxColumn { Name = "Value", HeaderText = "Value" });
            uxGrid.CellValueChanged += HandleCellValueChanged;
            ContextMenuStrip menu = new ContextMenuStrip();
            menu.Items.Add(uxInsertToken);
            // Inserting a token is offered only when the grid is editable, a row is current and at
            // least one token exists.
            menu.Opening += (s, e) => uxInsertToken.Enabled = !readOnly && uxGrid.CurrentRow != null && uxInsertToken.DropDownItems.Count > 0;
            uxGrid.ContextMenuStrip = menu;
            Controls.Add(uxGrid);
        }

        public bool ReadOnly
        {
            get { return readOnly; }
            // Only the Value column follows ReadOnly. The Parameter column is always read-only.
            set { readOnly = value; uxGrid.Columns["Value"].ReadOnly = value; }
        }

        public int VisibleRowCount { get { return uxGrid.Rows.Cast<DataGridViewRow>().Count(r => r.Visible); } }

        /// <summary>The tokens offered for parameter values.</summary>
        public List<TokenListMenuItem> Tokens
        {
            set
            {
                uxInsertToken.DropDownItems.Clear();
                // A null list clears the token menu.
                foreach (TokenListMenuItem token in value ?? new List<TokenListMenuItem>())
                {
                    // Each menu item's handler keeps its own copy of the token name.
                    string tokenName = Convert.ToString(token.Value);
                    uxInsertToken.DropDownItems.Add(token.Display, null, (s, e) => InsertToken(tokenName));
                }
            }
        }

        public ReadOnlyCollection<WorkflowParameter> Parameters
        {
            get { return parameters.AsReadOnly(); }
            set
            {
                // The list is copied, so edits replace entries here and not in the caller's list.
                parameters = value != null ? value.ToList() : new List<WorkflowParameter>();
                filling = true;
                uxGrid.Rows.Clear();
                foreach (WorkflowParameter parameter in parameters)
                    uxGrid.Rows.Add(parameter.Name, string.Join(Environment.NewLine, parameter.Value ?? new string[0]));
                filling = false;
            }
        }

        public void ClearSelection()
        {
            uxGrid.ClearSelection();
        }

        void InsertToken(string tokenName)
        {
            if (uxGrid.CurrentRow == null)
                return;
            DataGridViewCell cell = uxGrid.CurrentRow.Cells["Value"];
            // The token is appended to the end of the cell text, not at the caret. For example,
            // "a" with token X becomes "a%(X)". Setting the value raises CellValueChanged, which
            // updates the parameter.
            cell.Value = Convert.ToString(cell.Value) + "%(" + tokenName + ")";
        }

        /// <summary>Replaces the edited parameter with one holding the new value.</summary>
        void HandleCellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Grid rows match the parameters by index, so the edited row must be within the list.
            if (filling || e.RowIndex < 0 || e.RowIndex >= parameters.Count)
                return;
            WorkflowParameter old = parameters[e.RowIndex];
            string text = Convert.ToString(uxGrid.Rows[e.RowIndex].Cells["Value"].Value) ?? string.Empty;
            // Both CRLF and a bare LF separate values, so "a\r\nb" gives ["a", "b"]. An empty cell
            // gives one empty value. A single-valued parameter keeps the text whole, newlines
            // included.
            string[] values = old.IsMultivalued ? text.Split(new[] { Environment.NewLine, "\n" }, StringSplitOptions.None) : new[] { text };
            // The parameter is replaced rather than changed, and the event carries the new
            // instance.
            parameters[e.RowIndex] = new WorkflowParameter(old.Name, values, old.IsMultivalued);
            ValueChanged?.Invoke(this, new ValueChangedEventArgs(parameters[e.RowIndex]));
        }
    }
}
