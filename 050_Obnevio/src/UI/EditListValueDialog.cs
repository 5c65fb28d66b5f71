/*
 * Builds a combo-box editor on top of EditValueDialog for choosing one item of type T from a list,
 * optionally with free text. Setting Items copies the sequence and refills the combo box. Value
 * returns the typed text when editing is allowed and T is string; otherwise it returns the
 * selected item.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace Obnevio.UI
{
	[Obsolete]
	public class EditListValueDialog<T> : EditValueDialog
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ComboBox comboBox1;
		private List<T> items = new List<T>();

		public EditListValueDialog()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			EditControl = this.comboBox1;
		}

		/// <summary>
		/// True whenever the combo box is not a drop-down list, so text can be typed; false
		/// restores the list-only style the designer sets.
		/// </summary>
		public bool AllowedEditedItems
		{
			get { return this.comboBox1.DropDownStyle != ComboBoxStyle.DropDownList; }
			set { this.comboBox1.DropDownStyle = value ? ComboBoxStyle.DropDown : ComboBoxStyle.DropDownList; }
		}

		public IEnumerable<T> Items
		{
			[System.Diagnostics.DebuggerStepThrough]
			get { return this.items; }
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				// The sequence is copied into a new list, so later changes to the caller's
				// collection do not reach the combo box until Items is set again.
				this.items = new List<T>(value);
				this.UpdateComboBox();
			}
		}

		private void UpdateComboBox()
		{
			this.comboBox1.Items.Clear();
			if (Items != null)
			{
				foreach (object oItem in Items)
				{
					this.comboBox1.Items.Add(oItem);
				}
			}
		}

		public T Value
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				if ( this.AllowedEditedItems && typeof(T).Equals(typeof(string)))
					return (T)(object)this.comboBox1.Text;
				else
					return (T)this.comboBox1.SelectedItem;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set
			{	this.comboBox1.SelectedItem = value;
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditListValueDialog<T>));
			this.comboBox1 = new System.Windows.Forms.ComboBox();
			this.SuspendLayout();
			// 
			// comboBox1
			// 
			resources.ApplyResources(this.comboBox1, "comboBox1");
			this.comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBox1.FormattingEnabled = true;
			this.comboBox1.Name = "comboBox1";
			// 
			// EditListValueDialog
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.comboBox1);
			this.Name = "EditListValueDialog";
			this.Controls.SetChildIndex(this.comboBox1, 0);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
