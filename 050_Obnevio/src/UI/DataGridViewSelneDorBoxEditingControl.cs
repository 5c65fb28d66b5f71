/*
 * Editor hosted by the grid for DataGridViewSelneDorBoxCell: a borderless SelneDorBox fills the
 * control, and a small error picture at its right carries the error text as a tooltip. The grid
 * sets EditingControlDataGridView and the row index, and the cell supplies the text and the error
 * through EditingControlFormattedValue and SetErrorText. Each text change marks the current cell
 * dirty. ResizeChildren lays out the text box again on every resize and whenever the error picture
 * is shown or hidden.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;

namespace Obnevio.UI
{
    /// <summary>
    /// Hosted editor for DataGridViewSelneDorBoxCell: a borderless text box plus an error icon whose
    /// tooltip carries the cell's error text.
    /// </summary>
    public class DataGridViewSelneDorBoxEditingControl : RtlUserControl, IDataGridViewEditingControl
	{
		private DataGridView dataGridView;
		private int rowIndex = -1;
		/// <summary>
		/// Set by every text change and reset by the grid through EditingControlValueChanged; while
		/// it is true, PageUp and PageDown stay in the editor.
		/// </summary>
		private bool valueChanged;
		private SelneDorBox uxTextbox;
        private System.Windows.Forms.ToolTip uxErrorTooltip;
        private System.ComponentModel.IContainer components;
        private PictureBox uxError;

		public DataGridViewSelneDorBoxEditingControl()
		{
			this.InitializeComponent();

			// Set after InitializeComponent, which gives the text box a FixedSingle border, so the
			// border ends up removed.
			this.uxTextbox.BorderStyle = BorderStyle.None;
            // ResizeChildren uses this left margin as the text box's left inset.
            this.Margin = new Padding(3, 0, 0, 0);
		}

        public bool UseSystemPassword
        {
            get { return this.uxTextbox.UseSystemPasswordChar; }
            set { this.uxTextbox.UseSystemPasswordChar = value; }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            ResizeChildren();
        }

        void ResizeChildren()
        {
            if (this.uxTextbox != null)
            {
                // Left
                this.uxTextbox.Left = this.Margin.Left;

                // Size
                Size size;
                if (this.uxError.Visible)
                {
                    // Example: with the error picture at Left 134 and a left margin of 3, the text
                    // box width is 134 - 3 - 3 = 128; with the picture hidden, a 150-wide control
                    // gives 150 - 3 = 147.
                    size = new Size(this.uxError.Left - this.uxError.Margin.Left, Size.Height);
                }
                else
                {
                    size = this.Size;
                }
                size.Width -= this.Margin.Left;
                this.uxTextbox.Size = size;

                // Top
                this.uxTextbox.Top = (int)Math.Ceiling((this.Height - this.uxTextbox.Height) / 2.0);
            }
        }


        private void Textbox_TextChanged(object sender, EventArgs e)
		{
			this.NotifyDataGridViewOfValueChange();
		}

		private void NotifyDataGridViewOfValueChange()
		{
			this.valueChanged = true;
			// Needs EditingControlDataGridView to be set first; marking the cell dirty tells the
			// grid it holds an uncommitted edit.
			this.dataGridView.NotifyCurrentCellDirty(true);
		}

		public DataGridView EditingControlDataGridView
		{
			get
			{
				return this.dataGridView;
			}
			set
			{
				this.dataGridView = value;
			}
		}

		public object EditingControlFormattedValue
		{
			get
			{
				return this.GetEditingControlFormattedValue(DataGridViewDataErrorContexts.Formatting);
			}
			set
			{
				this.uxTextbox.Text = (string) value;
			}
		}

		public int EditingControlRowIndex
		{
			get
			{
				return this.rowIndex;
			}
			set
			{
				this.rowIndex = value;
			}
		}

		public bool EditingControlValueChanged
		{
			get
			{
				return this.valueChanged;
			}
			set
			{
				this.valueChanged = value;
			}
		}

		public Cursor EditingPanelCursor
		{
			get
			{
				return Cursors.Default;
			}
		}

		public bool RepositionEditingControlOnValueChange
		{
			get
			{
				return false;
			}
		}

		public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
		{
			// Returns the raw text for every context.
			return this.uxTextbox.Text;
		}

		public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
		{
			this.Font = dataGridViewCellStyle.Font;
			// A translucent cell back color is made opaque, and the grid's editing panel gets the
			// same color so the area around the editor matches. For example, ARGB 128,255,0,0
			// becomes 255,255,0,0.
			if (dataGridViewCellStyle.BackColor.A < 255)
			{
				Color c = Color.FromArgb(255, dataGridViewCellStyle.BackColor);
				this.BackColor = c;
				this.dataGridView.EditingPanel.BackColor = c;
			}
			else
			{
				this.BackColor = dataGridViewCellStyle.BackColor;
			}
		    this.ForeColor = dataGridViewCellStyle.ForeColor;
		}

		public bool EditingControlWantsInputKey(Keys key, bool dataGridViewWantsInputKey)
		{            
            // Returning true keeps the key in the text box; the default case keeps it only when
            // the grid does not want it. For example, with "abc", the caret at 3 and no selection,
            // Right in left-to-right layout falls to default, so the grid can move to the next
            // cell.
            switch (key & Keys.KeyCode)
			{
                case Keys.PageDown:
                case Keys.PageUp:
                    if (this.valueChanged)
                        return true;
                    else
                        goto default;
				case Keys.End:
				case Keys.Home:
					// Home and End stay in the editor unless the whole text is already selected.
					if (this.uxTextbox.SelectionLength != this.uxTextbox.Text.Length)
						return true;
					else
						goto default;
				case Keys.Left:
                    // Left stays in the editor unless nothing is selected and the caret sits at
                    // the start of the text (left to right) or at its end (right to left).
                    if ((this.RightToLeft == RightToLeft.No &&
                        (this.uxTextbox.SelectionLength != 0 || this.uxTextbox.SelectionStart != 0))
                        || (this.RightToLeft == RightToLeft.Yes &&
                        (this.uxTextbox.SelectionLength != 0 || this.uxTextbox.SelectionStart != this.uxTextbox.Text.Length)))
						return true;
					else
						goto default;
				case Keys.Up:
					// Up stays in the editor only when the text has a line break and the selection
					// ends at or past the first break.
					if (this.uxTextbox.Text.IndexOf("\r\n") >= 0
							&& this.uxTextbox.SelectionStart + this.uxTextbox.SelectionLength >= this.uxTextbox.Text.IndexOf("\r\n"))
						return true;
					else
						goto default;
				case Keys.Right:
                    if ((this.RightToLeft == RightToLeft.No
                        && (this.uxTextbox.SelectionLength != 0 || this.uxTextbox.SelectionStart != this.uxTextbox.Text.Length))
                        || (this.RightToLeft == RightToLeft.Yes
                        && (this.uxTextbox.SelectionLength != 0 || this.uxTextbox.SelectionStart != 0)))
                        return true;
					else
						goto default;
				case Keys.Down:
					int selectionEndIndex = this.uxTextbox.SelectionStart + this.uxTextbox.SelectionLength;
					if (this.uxTextbox.Text.IndexOf("\r\n", selectionEndIndex) != -1)
						return true;
					else
						goto default;
				case Keys.Delete:
					// Delete stays in the editor unless the caret is at the end of the text with
					// nothing selected.
					if (!(this.uxTextbox.SelectionLength <= 0 && this.uxTextbox.SelectionStart >= this.uxTextbox.Text.Length))
						return true;
					else
						goto default;
				case Keys.Enter:
					// Enter stays in the editor only with Shift alone, and only when the text box
					// is multiline and accepts returns.
					if ((key & (Keys.Shift | Keys.Control | Keys.Alt)) == Keys.Shift
							&& this.uxTextbox.Multiline && this.uxTextbox.AcceptsReturn)
						return true;
					else
						goto default;
				default:
					return !dataGridViewWantsInputKey;
			}
		}

		public void PrepareEditingControlForEdit(bool selectAll)
		{
			this.uxTextbox.Focus();
			if (selectAll)
			{
				this.uxTextbox.SelectAll();
			}
			else
			{
				// Without selectAll, the caret goes after the last character, which is the case a
				// single click on the cell produces.
				this.uxTextbox.SelectionStart = this.uxTextbox.Text.Length;
			}
		}

		internal void SetErrorText(string text)
		{
			// Only the empty string hides the icon; null shows it with a null tooltip. The layout
			// is redone either way, so the text box widens or narrows to match.
			if (text == string.Empty)
			{
				this.uxError.Visible = false;
            }
			else
			{
				this.uxError.Visible = true;
				this.uxErrorTooltip.SetToolTip(this.uxError, text);
			}
            this.ResizeChildren();
		}

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.uxTextbox = new Obnevio.UI.SelneDorBox();
            this.uxErrorTooltip = new System.Windows.Forms.ToolTip(this.components);
            this.uxError = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.uxError)).BeginInit();
            this.SuspendLayout();
            // 
            // uxTextbox
            // 
            this.uxTextbox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.uxTextbox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.uxTextbox.Location = new System.Drawing.Point(0, 0);
            this.uxTextbox.Margin = new System.Windows.Forms.Padding(0);
            this.uxTextbox.Name = "uxTextbox";
            this.uxTextbox.Size = new System.Drawing.Size(150, 20);
            this.uxTextbox.TabIndex = 0;
            this.uxTextbox.TabStop = false;
            this.uxTextbox.UseInternalContextMenu = true;
            this.uxTextbox.TextChanged += new System.EventHandler(this.Textbox_TextChanged);
            // 
            // uxError
            // 
            this.uxError.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.uxError.BackColor = System.Drawing.Color.Transparent;
            this.uxError.Image = global::Obnevio.Resource.ValidationErrorMini;
            this.uxError.Location = new System.Drawing.Point(134, 4);
            this.uxError.Name = "uxError";
            this.uxError.Size = new System.Drawing.Size(12, 12);
            this.uxError.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.uxError.TabIndex = 1;
            this.uxError.TabStop = false;
            // 
            // DataGridViewSelneDorBoxEditingControl
            // 
            this.Controls.Add(this.uxError);
            this.Controls.Add(this.uxTextbox);
            this.Name = "DataGridViewSelneDorBoxEditingControl";
            this.Size = new System.Drawing.Size(150, 21);
            ((System.ComponentModel.ISupportInitialize)(this.uxError)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
