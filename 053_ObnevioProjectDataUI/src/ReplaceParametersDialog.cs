/*
 * Modal grid dialog listing parameter names beside editable values. Edits are written by row index
 * straight into the InputParameterCollection passed in, so the caller sees them on that same
 * object. After each value is changed, editing moves to the next row's value cell, and after the
 * last row focus goes to OK. The form is registered with DordaRio when built and unregistered on
 * dispose.
 */
using System;
using System.Windows.Forms;
using Obnevio.ComponentModel;
using Obnevio.UI;
using Obnevio.Project;

namespace Obnevio.Project.Data.UI
{
    [HelpTopic("Query Criteria")]
    public partial class ReplaceParametersDialog : Form
    {
        /// <summary>
        /// Row i shows parameters[i], because rows are added in collection order.
        /// </summary>
        private InputParameterCollection parameters;
        public ReplaceParametersDialog(InputParameterCollection parameters)
        {
            InitializeComponent();
            DordaRio.RegisterControl(this);

            this.parameters = parameters;
            // Rows are filled before CellValueChanged is hooked, so loading them does not write
            // back.
            foreach (InputParameter param in this.parameters)
                uxParameters.Rows.Add(param.Name, param.Value);
                
            this.uxParameters.CellValueChanged += new DataGridViewCellEventHandler(HandleParameterValueChanged);
            this.uxParameters.CellEnter += new DataGridViewCellEventHandler(HandleParametersCellEnter);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            uxParameters.Focus();
            // Starts on the value column (index 1) of the first row; callers show this dialog only
            // with at least one parameter.
            uxParameters.CurrentCell = uxParameters[1, 0];
        }

        private void HandleParameterValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if(e.RowIndex >= 0 && e.RowIndex < uxParameters.Rows.Count)
            {
                // The edited value is stored as a string, whatever the parameter's data type.
                parameters[e.RowIndex].Value = uxParameters.Rows[e.RowIndex].Cells[1].Value.ToString();
                if (uxParameters.Rows.Count - 1 > e.RowIndex)
                {
                    int nextRow = e.RowIndex + 1;
                    // The move to the next row is deferred until the grid has finished processing
                    // the current value change.
                    BeginInvoke(new MethodInvoker(delegate
                    {
                        uxParameters.CurrentCell = uxParameters[1, nextRow];
                        uxParameters.BeginEdit(true);
                    }));
                }
                else
                    uxOK.Focus();
            }
        }

        private void HandleParametersCellEnter(object sender, DataGridViewCellEventArgs e)
        {
            // Entering any value cell, including the one set in OnShown, opens it for editing at
            // once.
            if(e.ColumnIndex == 1)
                uxParameters.BeginEdit(true);
        }

        private void HandleHelpClick(object sender, EventArgs e)
        {
            DordaRio.ShowHelp(this);
        }

        protected override void Dispose(bool disposing)
        {
            DordaRio.UnregisterControl(this);
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }
    }
}
