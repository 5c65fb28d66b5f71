/*
 * Provides a base dialog with an instruction label and OK and Cancel buttons, into which a
 * subclass places its own edit control through EditControl. Whenever the label resizes, the edit
 * control is pushed down to stay 3 pixels below it, and the form grows by the same amount. OK
 * closes with DialogResult.OK only when ValidateInput, which subclasses can override, returns
 * true.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Obnevio.UI;

namespace Obnevio.UI
{
	/// <summary>
	/// Defines a simple editor dialog box for changing a value.
	/// </summary>
	public class EditValueDialog : Form
	{
		private const int ThinBorder = 3;
		private const int ThickBorder = 12;

		private Control editControl = null;

		private bool enforceSize = false;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.Label instructions;

        /// <summary>
        /// Constructs a new EditValueDialog object.
        /// </summary>
		public EditValueDialog()
		{
			InitializeComponent();
			this.instructions.Resize += new EventHandler(this.Instructions_Resize);
		}

        /// <summary>
        /// Instruction text displayed on the dialog box.
        /// </summary>
		public string Instructions
		{
			[System.Diagnostics.DebuggerStepThrough]
			get { return this.instructions.Text; }
			[System.Diagnostics.DebuggerStepThrough]
			set { this.instructions.Text = value; }
		}

		/// <summary>
		/// Validity is stored as the OK button's enabled state, so clearing it disables
		/// confirmation.
		/// </summary>
		protected bool IsValid
		{
			get { return this.okButton.Enabled; }
			set { this.okButton.Enabled = value; }
		}

		/// <summary>
		/// Turning this off removes the maximum size; turning it on reruns the resize logic at
		/// once, so EditControl must already be set.
		/// </summary>
		protected bool EnforceSize
		{
			get { return this.enforceSize; }
			set
			{
				this.enforceSize = value;
				if (this.enforceSize == false)
					this.MaximumSize = Size.Empty;
				else
					this.Instructions_Resize(this, EventArgs.Empty);
			}
		}

        /// <summary>
        /// Internal edit control.
        /// </summary>
		protected Control EditControl
		{
			get { return this.editControl; }
			set
			{
				if (value == null)
					throw ER.NewArgumentNullException("value");

				// Only change the edit control if its new one;
				if (this.editControl != value)
				{
					if (this.editControl != null)
						this.Controls.Remove(this.editControl);

					this.editControl = value;

					this.editControl.TabIndex = 1;
					// Places the control at the 12-pixel border, 3 pixels below the instructions,
					// and anchors it on all sides so it stretches with the form.
					this.editControl.Location = new System.Drawing.Point(ThickBorder, ThickBorder + this.instructions.Height + 3);
					this.editControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

					if (!this.Controls.Contains(this.editControl))
						this.Controls.Add(this.editControl);
				}
			}
		}

		/// <summary>
		/// Setting DialogResult to None when validation fails keeps the modal dialog open so the
		/// input can be corrected.
		/// </summary>
		private void okButton_Click(object sender, System.EventArgs e)
		{
			if (ValidateInput())
			{
				this.DialogResult = DialogResult.OK;
				Close();
			}
			else
				this.DialogResult = DialogResult.None;
		}

		protected virtual bool ValidateInput()
		{
			return true;
		}

		private void cancelButton_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
			Close();
		}

		/// <summary>
		/// Example: ThickBorder 12 and a 26-pixel label give a target top of 41. With the control
		/// at 27, the offset is 14, so the control position, minimum size and form height all grow
		/// by 14, as does the maximum height under EnforceSize. A shrinking label gives a negative
		/// offset.
		/// </summary>
		private void Instructions_Resize(object sender, EventArgs e)
		{
			//Resize the dialog accordingly to fit the instructions
			int nOffset = ThickBorder + this.instructions.Height + 3 - EditControl.Location.Y;
			this.EditControl.Location = new System.Drawing.Point(this.EditControl.Location.X, this.EditControl.Location.Y+nOffset);

			// resize dialog if it can get bigger
			if (this.EnforceSize)
				this.MaximumSize = new Size(this.MaximumSize.Width, this.MaximumSize.Height + nOffset);

			this.MinimumSize = new Size(this.MinimumSize.Width, this.MinimumSize.Height + nOffset);
			this.Size = new Size(Width, Height + nOffset);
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

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditValueDialog));
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.instructions = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// okButton
			// 
			resources.ApplyResources(this.okButton, "okButton");
			this.okButton.Name = "okButton";
			this.okButton.UseVisualStyleBackColor = true;
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			// 
			// cancelButton
			// 
			resources.ApplyResources(this.cancelButton, "cancelButton");
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.UseVisualStyleBackColor = true;
			this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
			// 
			// instructions
			// 
			resources.ApplyResources(this.instructions, "instructions");
			this.instructions.MaximumSize = new System.Drawing.Size(179, 0);
			this.instructions.Name = "instructions";
			// 
			// EditValueDialog
			// 
			this.AcceptButton = this.okButton;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.cancelButton;
			this.Controls.Add(this.instructions);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.okButton);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "EditValueDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);
			this.PerformLayout();

		}
	}
}
