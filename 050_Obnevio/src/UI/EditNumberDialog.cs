namespace Obnevio.UI
{
	/// <summary>
	/// An editor dialog box for editing a numeric value.
	/// </summary>
	public class EditNumberDialog : EditValueDialog
	{
		private System.ComponentModel.IContainer components;
		private LfNumericUpDown numericUpDown1;

        /// <summary>
        /// Constructs a new EditNumberDialog object.
        /// </summary>
		public EditNumberDialog()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// As in the other editors, EditControl is set right after InitializeComponent because
			// the base class's Instructions_Resize reads it.
			EditControl = this.numericUpDown1;

			// Make the dialog narrower so it fits value more properly
			MinimumSize = new System.Drawing.Size(MinimumSize.Width - 100, MinimumSize.Height);
			// MinimumSize is lowered first, or the width cut would be clamped by the old minimum.
			// Example: a minimum of 300 and a width of 300 both become 200.
			this.Width -= 100;
		}

        /// <summary>
        /// Value displayed on the <see cref="EditNumberDialog"/> dialog box.
        /// </summary>
		public decimal Value
		{
			get { return this.numericUpDown1.Value; }
			set { this.numericUpDown1.Value = value; }
		}

        /// <summary>
        /// Maximum value of the dialog box numeric control.
        /// </summary>
		public decimal Max
		{
			get { return this.numericUpDown1.Maximum; }
			set { this.numericUpDown1.Maximum = value; }
		}

        /// <summary>
        /// Minmum value of the dialog box numeric control.
        /// </summary>
		public decimal Min
		{
			get { return this.numericUpDown1.Minimum; }
			set { this.numericUpDown1.Minimum = value; }
		}

        /// <summary>
        /// Increment value of the dialog box numeric control.
        /// </summary>
		public decimal Increment
		{
			get { return this.numericUpDown1.Increment; }
			set { this.numericUpDown1.Increment = value; }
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditNumberDialog));
			this.numericUpDown1 = new LfNumericUpDown();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).BeginInit();
			this.SuspendLayout();
			// 
			// numericUpDown1
			// 
			resources.ApplyResources(this.numericUpDown1, "numericUpDown1");
			this.numericUpDown1.Name = "numericUpDown1";
			// 
			// EditNumberDialog
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.numericUpDown1);
			this.Name = "EditNumberDialog";
			this.Controls.SetChildIndex(this.numericUpDown1, 0);
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
