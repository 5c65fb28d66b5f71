using System.Windows.Forms;

namespace Obnevio.UI
{
	/// <summary>
	/// An editor dialog box for editing a DateTime value.
	/// </summary>
	public class EditDateTimeDialog : EditValueDialog
	{
		private System.ComponentModel.IContainer components;
		private DateTimePicker dateTimePicker1;

        /// <summary>
        /// Constructs a new EditDateTimeDialog object.
        /// </summary>
		public EditDateTimeDialog()
		{
			InitializeComponent();
			// The base class's Instructions_Resize reads EditControl, so it is set straight after
			// the picker is created. The picker is already in Controls, so the setter only
			// positions and anchors it.
			EditControl = this.dateTimePicker1;
		}

        /// <summary>
        /// Value displayed on the <see cref="EditDateTimeDialog"/> dialog box.
        /// </summary>
		public System.DateTime Value
		{
			get { return this.dateTimePicker1.Value; }
			// DateTimePicker throws ArgumentOutOfRangeException for a value outside its MinDate to
			// MaxDate range.
			set { this.dateTimePicker1.Value = value; }
		}

        /// <summary>
        /// Custom Format of the dialog box date-time picker.
        /// </summary>
		public string CustomFormat
		{
			get { return this.dateTimePicker1.CustomFormat; }
			// Used only while Format is DateTimePickerFormat.Custom.
			set { this.dateTimePicker1.CustomFormat = value; }
		}

        /// <summary>
        /// Format of the dialog box date-time picker.
        /// </summary>
		public DateTimePickerFormat Format
		{
			get { return this.dateTimePicker1.Format; }
			set { this.dateTimePicker1.Format = value; }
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditDateTimeDialog));
			this.dateTimePicker1 = new System.Windows.Forms.DateTimePicker();
			this.SuspendLayout();
			// 
			// dateTimePicker1
			// 
			resources.ApplyResources(this.dateTimePicker1, "dateTimePicker1");
			this.dateTimePicker1.Name = "dateTimePicker1";
			// 
			// EditDateTimeDialog
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.dateTimePicker1);
			this.Name = "EditDateTimeDialog";
			this.Controls.SetChildIndex(this.dateTimePicker1, 0);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
	}
}
