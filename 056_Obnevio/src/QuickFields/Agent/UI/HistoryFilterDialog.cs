/*
 * Lets the user choose which schedules and which time span a history view covers, and converts
 * between that choice and a HistoryFilter. A caller loads the controls with SetFilter, shows the
 * dialog, then reads the result back with CreateFilter. The schedule list keeps a select-all entry
 * at index 0, added in the constructor before any schedule, and each method that walks the list
 * relies on that position. The loading flag is shared between SetFilter and the ItemCheck handler
 * so that check changes made by code do not set off the handler's cascading updates.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Obnevio.QuickFields.Agent.Server;

namespace Obnevio.QuickFields.Agent.UI
{
	public class HistoryFilterDialog : Form
	{
		#region Controls
		private Button uxCancel;
		private Button uxHelp;
		private Button uxOK;
       private System.Windows.Forms.PictureBox uxDialogIcon;
       private Label label1;
       private CheckedListBox uxSchedules;
       private Label label2;
       private Label label3;
       private RadioButton uxAllDates;
       private Label label4;
       private RadioButton uxLast;
       private NumericUpDown uxRangeValue;
       private ComboBox uxRangeUnits;
       private RadioButton uxBetween;
       private Label label5;
       private DateTimePicker uxStartDate;
       private DateTimePicker uxEndDate;
       private Label label6;
       #endregion

       private IContainer components;
		/// <summary>
		/// True while code, not the user, is changing check states; HandleScheduleItemChecked does
		/// nothing while it is set.
		/// </summary>
		private bool loading;

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="HistoryFilterDialog"/> class.
		/// </summary>
		public HistoryFilterDialog()
		{
			InitializeComponent();
			// Added first so it sits at index 0; IsAllSchedules, CreateFilter, GetCheckedSchedules
			// and the ItemCheck handler all treat index 0 as this entry.
			this.uxSchedules.Items.Add( Resources.AllSchedules );

			//create icon for the type of object this dialog is managing settings for
			using( Icon sessionTypeIcon = new Icon( Resources.HistoryFilterDialog, 32, 32 ) )
			{
				// ToBitmap makes a separate bitmap, so the icon can be disposed here while the
				// image lives on until Dispose releases it.
				this.uxDialogIcon.Image = sessionTypeIcon.ToBitmap();
			}

			// Each unit is wrapped with its display name so the combo box shows text while
			// SetLastItem and LastUnit work with the enum value.
			foreach(HistoryUnit unit in Enum.GetValues(typeof(HistoryUnit)))
			{
				string unitName = AttributeHelper.GetEnumDisplayName( unit );
				Display<HistoryUnit> display = new Display<HistoryUnit>(unit, unitName);
				this.uxRangeUnits.Items.Add( display );
			}

			// Both pickers show the current culture's short date pattern followed by the short
			// time format, so a range can be set to the hour and minute, not just the day.
			uxStartDate.CustomFormat = string.Format("{0} {1}", CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern, StringConvert.GetActualShortTimeFormat());
			uxEndDate.CustomFormat = uxStartDate.CustomFormat;
		}
		#endregion

		#region Public Properties
		public bool IsAllDates
		{
			get { return this.uxAllDates.Checked; }
		}

		public bool IsBetween
		{
			get { return this.uxBetween.Checked; }
		}

		public bool IsLast
		{
			get {return this.uxLast.Checked;}
		}

		public HistoryUnit LastUnit
		{
			get
			{ 
				// When another mode is chosen the unit box is not read and Hours is returned;
				// CreateFilter reads this only while the Last mode is checked.
				if(uxLast.Checked)
				{
					return ((Display<HistoryUnit>)this.uxRangeUnits.SelectedItem).Value;
				}
				else
				{
					//return dummy value
					return HistoryUnit.Hours;
				}
			}
		}

		public decimal LastValue
		{
			get{ return this.uxRangeValue.Value; }
		}

		public DateTime BetweenStartDate
		{
			get { return this.uxStartDate.Value; }
		}

		public DateTime BetweenEndDate
		{
			get{ return this.uxEndDate.Value; }
		}

		public bool IsAllSchedules
		{
			// Index 0 is the select-all entry added in the constructor.
			get{ return this.uxSchedules.GetItemChecked( 0 ); }
		}
		#endregion

		#region Public Methods
		public void SetDateTime( DateTime startDate, DateTime endDate )
		{
			this.uxStartDate.Value = startDate;
			this.uxEndDate.Value = endDate;
		}

		public void SetFilter( HistoryFilter filter, IEnumerable<Schedule> schedules )
		{
			loading = true;

			//setup schedules
			Dictionary<string, bool> checkedSchedules = new Dictionary<string, bool>();
			foreach ( Schedule schedule in schedules )
			{
				// An empty schedule list in the filter means all schedules, so every schedule
				// starts checked; otherwise only names found in the list are checked. A name seen
				// twice keeps one entry.
				bool isChecked = filter.Schedules.Count == 0 || filter.Schedules.Contains( schedule.name );
				checkedSchedules[schedule.name] = isChecked;
			}

			switch(filter.Type)
			{
				case HistoryType.Last:
					this.uxLast.Checked = true;
					this.SetLastItem(filter.LastValue, filter.LastUnit);
					break;
				case HistoryType.All:
					this.uxAllDates.Checked = true;
					break;
				case HistoryType.Range:
					this.uxBetween.Checked = true;
					// Stored dates are treated as UTC and shown in local time; CreateFilter
					// converts back with ToUniversalTime.
					this.SetDateTime( filter.StartDate.ToLocalTime(), filter.EndDate.ToLocalTime() );
					break;
			}

			// The modes not chosen still get useful values, so switching to them shows the last
			// day or the last 24 hours instead of stale or designer values.
			if(filter.Type != HistoryType.Range)
			{
				//if the filter is not "between", update between to display the most useful default range.
				this.SetDateTime(DateTime.Now.AddDays(-1), DateTime.Now);
			}
			if(filter.Type != HistoryType.Last)
			{
				//if the filter is not "Last X", update "Last X" to display the most useful default range.
				this.SetLastItem(24, HistoryUnit.Hours);
			}

			// Set while loading is true, so the select-all entry reflects the filter without the
			// handler forcing every schedule to the same state.
			this.uxSchedules.SetItemChecked( 0, filter.Schedules.Count == 0 );
			this.SetSchedules( checkedSchedules );

			loading = false;
		}

		/// <summary>
		/// Samples the state of the dialog and creates a filter
		/// </summary>
		public HistoryFilter CreateFilter()
		{
			HistoryFilter filter = new HistoryFilter();

			// If none of the three radio buttons is checked, the filter keeps its default type and
			// dates.
			if( uxAllDates.Checked)
			{
				filter.Type = HistoryType.All;
				filter.StartDate = DateTime.MinValue;
				filter.EndDate = DateTime.MaxValue;
			}
			else if (uxBetween.Checked )
			{
				filter.Type = HistoryType.Range;
				filter.StartDate = uxStartDate.Value.ToUniversalTime();
				filter.EndDate = uxEndDate.Value.ToUniversalTime();
			}
			else if (uxLast.Checked)
			{
				filter.Type = HistoryType.Last;
				filter.LastValue = LastValue;
				filter.LastUnit = LastUnit;
			}
			
			// While select-all is checked the schedule list stays empty, which SetFilter reads
			// back as all schedules. Example: items (all), A, B with only A checked give a list
			// holding just A.
			if (!this.uxSchedules.GetItemChecked(0) )
			{
				//add sessions
				foreach(int index in this.uxSchedules.CheckedIndices)
				{
					//ignore the '(all)' item at index 0
					if(index != 0)
					{
						filter.Schedules.Add( this.uxSchedules.Items[index].ToString() ); 
					}
				}
			}
			return filter;
		}

		public void SetSchedules( IDictionary<string, bool> schedules )
		{
			foreach ( KeyValuePair<string,bool> schedule in schedules )
			{
				this.uxSchedules.Items.Add( schedule.Key, schedule.Value );
			}
		}

		/// <summary>
		/// The value must lie within the up-down control's range (maximum 1000 as set in the
		/// designer, minimum left at its default) or the control throws. If no item matches the
		/// unit, the previous selection stays.
		/// </summary>
		public void SetLastItem( decimal value, HistoryUnit unit )
		{
			this.uxRangeValue.Value = value;
			foreach( Display<HistoryUnit> display in this.uxRangeUnits.Items )
			{
				if(display.Value == unit)
				{
					this.uxRangeUnits.SelectedItem = display;
					return;
				}
			}
		}

		public IDictionary<string, bool> GetCheckedSchedules()
		{
			Dictionary<string, bool> results = new Dictionary<string, bool>();
			// skip (All)
			for(int i=1; i<this.uxSchedules.Items.Count; i++)
			{
				// Items after index 0 are schedule names added by SetSchedules, so the cast to
				// string holds for them.
				results[(string)this.uxSchedules.Items[i]] = this.uxSchedules.GetItemChecked( i );
			}
			return results;
		}

		public void SetAllDates()
		{
			//sets the 'Show All Historic Events' mode

			this.uxAllDates.Checked = true;
		}
		#endregion

		#region Protected Methods
		protected override void OnHelpRequested(HelpEventArgs hevent)
		{
			ShowHelp();
			hevent.Handled = true;
			base.OnHelpRequested (hevent);
		}
		#endregion

		#region Private Methods

		private void ShowHelp()
		{
			DordaRio.ShowHelp( this, HelpNavigator.Topic, "History - Filter Settings.htm" );
		}

		#endregion

		#region Events
		private void HandleHelpClicked(object sender, EventArgs e)
		{
			ShowHelp();
		}

		private void HandleScheduleItemChecked( object sender, ItemCheckEventArgs e )
		{
			if ( !loading )
			{
				// ItemCheck is raised before the state changes, so the new state comes from
				// e.NewValue rather than from the list.
				if ( e.Index == 0 )
				{
					//'All' checkbox changed.  Need to update all items
					bool allChecked = ( e.NewValue == CheckState.Checked );
					for ( int i = 1; i < this.uxSchedules.Items.Count; i++ )
					{
						this.uxSchedules.SetItemChecked( i, allChecked );
					}
				}
				else
				{
					//uncheck '(all)' item
					loading = true;
					this.uxSchedules.SetItemCheckState( 0, CheckState.Unchecked );
					loading = false;
				}
			}
		}

		private void HandleAllDatesChecked( object sender, EventArgs e )
		{
			UpdateUI();
		}

		private void HandleLastChecked( object sender, EventArgs e )
		{
			UpdateUI();
		}

		private void HandleBetweenChecked( object sender, EventArgs e )
		{
			UpdateUI();
		}

		private void UpdateUI()
		{ 
			// Only the inputs of the chosen mode stay editable; each radio button's CheckedChanged
			// handler calls this.
			uxRangeValue.Enabled = uxLast.Checked;
			uxRangeUnits.Enabled = uxLast.Checked;

			uxStartDate.Enabled = uxBetween.Checked;
			uxEndDate.Enabled = uxBetween.Checked;
		}
		#endregion

		#region Disposing
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if ( disposing && components != null )
			{
				components.Dispose();
			}
			// The bitmap made in the constructor belongs to this dialog, so it is released here
			// whatever the value of disposing.
			if(uxDialogIcon.Image != null)
			{
				uxDialogIcon.Image.Dispose();
				uxDialogIcon.Image = null;
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Designer Code
        /// <summary>
        /// Creates the controls, loads their layout and text from the form's resources and connects
        /// the Help click, ItemCheck and CheckedChanged handlers used above.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HistoryFilterDialog));
            this.uxOK = new System.Windows.Forms.Button();
            this.uxCancel = new System.Windows.Forms.Button();
            this.uxHelp = new System.Windows.Forms.Button();
            this.uxDialogIcon = new System.Windows.Forms.PictureBox();
            this.label1 = new System.Windows.Forms.Label();
            this.uxSchedules = new System.Windows.Forms.CheckedListBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.uxAllDates = new System.Windows.Forms.RadioButton();
            this.label4 = new System.Windows.Forms.Label();
            this.uxLast = new System.Windows.Forms.RadioButton();
            this.uxRangeValue = new System.Windows.Forms.NumericUpDown();
            this.uxRangeUnits = new System.Windows.Forms.ComboBox();
            this.uxBetween = new System.Windows.Forms.RadioButton();
            this.label5 = new System.Windows.Forms.Label();
            this.uxStartDate = new System.Windows.Forms.DateTimePicker();
            this.uxEndDate = new System.Windows.Forms.DateTimePicker();
            this.label6 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.uxDialogIcon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uxRangeValue)).BeginInit();
            this.SuspendLayout();
            // 
            // uxOK
            // 
            resources.ApplyResources(this.uxOK, "uxOK");
            this.uxOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.uxOK.Name = "uxOK";
            this.uxOK.UseVisualStyleBackColor = true;
            // 
            // uxCancel
            // 
            resources.ApplyResources(this.uxCancel, "uxCancel");
            this.uxCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.uxCancel.Name = "uxCancel";
            this.uxCancel.UseVisualStyleBackColor = true;
            // 
            // uxHelp
            // 
            resources.ApplyResources(this.uxHelp, "uxHelp");
            this.uxHelp.Name = "uxHelp";
            this.uxHelp.UseVisualStyleBackColor = true;
            this.uxHelp.Click += new System.EventHandler(this.HandleHelpClicked);
            // 
            // uxDialogIcon
            // 
            resources.ApplyResources(this.uxDialogIcon, "uxDialogIcon");
            this.uxDialogIcon.Name = "uxDialogIcon";
            this.uxDialogIcon.TabStop = false;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // uxSchedules
            // 
            resources.ApplyResources(this.uxSchedules, "uxSchedules");
            this.uxSchedules.FormattingEnabled = true;
            this.uxSchedules.Name = "uxSchedules";
            this.uxSchedules.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.HandleScheduleItemChecked);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label3.Name = "label3";
            // 
            // uxAllDates
            // 
            resources.ApplyResources(this.uxAllDates, "uxAllDates");
            this.uxAllDates.Name = "uxAllDates";
            this.uxAllDates.TabStop = true;
            this.uxAllDates.UseVisualStyleBackColor = true;
            this.uxAllDates.CheckedChanged += new System.EventHandler(this.HandleAllDatesChecked);
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // uxLast
            // 
            resources.ApplyResources(this.uxLast, "uxLast");
            this.uxLast.Name = "uxLast";
            this.uxLast.TabStop = true;
            this.uxLast.UseVisualStyleBackColor = true;
            this.uxLast.CheckedChanged += new System.EventHandler(this.HandleLastChecked);
            // 
            // uxRangeValue
            // 
            resources.ApplyResources(this.uxRangeValue, "uxRangeValue");
            this.uxRangeValue.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.uxRangeValue.Name = "uxRangeValue";
            this.uxRangeValue.Value = new decimal(new int[] {
            50,
            0,
            0,
            0});
            // 
            // uxRangeUnits
            // 
            this.uxRangeUnits.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uxRangeUnits.FormattingEnabled = true;
            resources.ApplyResources(this.uxRangeUnits, "uxRangeUnits");
            this.uxRangeUnits.Name = "uxRangeUnits";
            // 
            // uxBetween
            // 
            resources.ApplyResources(this.uxBetween, "uxBetween");
            this.uxBetween.Name = "uxBetween";
            this.uxBetween.TabStop = true;
            this.uxBetween.UseVisualStyleBackColor = true;
            this.uxBetween.CheckedChanged += new System.EventHandler(this.HandleBetweenChecked);
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // uxStartDate
            // 
            this.uxStartDate.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            resources.ApplyResources(this.uxStartDate, "uxStartDate");
            this.uxStartDate.Name = "uxStartDate";
            // 
            // uxEndDate
            // 
            this.uxEndDate.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            resources.ApplyResources(this.uxEndDate, "uxEndDate");
            this.uxEndDate.Name = "uxEndDate";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // HistoryFilterDialog
            // 
            this.AcceptButton = this.uxOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.uxCancel;
            this.Controls.Add(this.uxEndDate);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.uxStartDate);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.uxBetween);
            this.Controls.Add(this.uxRangeUnits);
            this.Controls.Add(this.uxRangeValue);
            this.Controls.Add(this.uxLast);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.uxAllDates);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.uxSchedules);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.uxDialogIcon);
            this.Controls.Add(this.uxHelp);
            this.Controls.Add(this.uxCancel);
            this.Controls.Add(this.uxOK);
            this.DoubleBuffered = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "HistoryFilterDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this.uxDialogIcon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uxRangeValue)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
	}
}
