namespace Obnevio.UI
{
    partial class DateTimeDropDownControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DateTimeDropDownControl));
            this.uxStyle = new System.Windows.Forms.ComboBox();
            this.uxDate2Calendar = new FlatButton();
            this.uxDate2 = new LfMaskedField();
            this.uxDate = new LfMaskedField();
            this.uxDateCalendar = new FlatButton();
            this.uxLastValue = new System.Windows.Forms.NumericUpDown();
            this.uxLastUnit = new System.Windows.Forms.ComboBox();
            this.uxBetweenLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.uxLastValue)).BeginInit();
            this.SuspendLayout();
            // 
            // uxStyle
            // 
            resources.ApplyResources(this.uxStyle, "uxStyle");
            this.uxStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uxStyle.FormattingEnabled = true;
            this.uxStyle.Name = "uxStyle";
            this.uxStyle.SelectedIndexChanged += new System.EventHandler(this.uxStyle_SelectedIndexChanged);
            // 
            // uxDate2Calendar
            // 
            resources.ApplyResources(this.uxDate2Calendar, "uxDate2Calendar");
            this.uxDate2Calendar.BorderColor = System.Drawing.Color.Black;
            this.uxDate2Calendar.DisabledAlpha = 200;
            this.uxDate2Calendar.DisabledImage = null;
            this.uxDate2Calendar.DisabledStyle = FlatButton.DisabledDrawStyle.Fade;
            this.uxDate2Calendar.DrawBorder = true;
            this.uxDate2Calendar.HotColor = System.Drawing.SystemColors.ControlDark;
            this.uxDate2Calendar.Name = "uxDate2Calendar";
            this.uxDate2Calendar.PressedColor = System.Drawing.SystemColors.ControlDarkDark;
            this.uxDate2Calendar.StretchImage = false;
            this.uxDate2Calendar.Click += new System.EventHandler(this.uxDate2Calendar_Click);
            // 
            // uxDate2
            // 
            this.uxDate2.AllowDrop = true;
            resources.ApplyResources(this.uxDate2, "uxDate2");
            this.uxDate2.CaptionText = null;
            this.uxDate2.FieldType = Obnevio.ComponentModel.FieldType.DateTime;
            this.uxDate2.Name = "uxDate2";
            this.uxDate2.UseInternalContextMenu = true;
            this.uxDate2.TextChanged += new System.EventHandler(this.uxDate2_TextChanged);
            // 
            // uxDate
            // 
            this.uxDate.AllowDrop = true;
            resources.ApplyResources(this.uxDate, "uxDate");
            this.uxDate.CaptionText = null;
            this.uxDate.FieldType = Obnevio.ComponentModel.FieldType.DateTime;
            this.uxDate.Name = "uxDate";
            this.uxDate.UseInternalContextMenu = true;
            this.uxDate.TextChanged += new System.EventHandler(this.uxDate_TextChanged);
            // 
            // uxDateCalendar
            // 
            resources.ApplyResources(this.uxDateCalendar, "uxDateCalendar");
            this.uxDateCalendar.BorderColor = System.Drawing.Color.Black;
            this.uxDateCalendar.DisabledAlpha = 200;
            this.uxDateCalendar.DisabledImage = null;
            this.uxDateCalendar.DisabledStyle = FlatButton.DisabledDrawStyle.Fade;
            this.uxDateCalendar.DrawBorder = true;
            this.uxDateCalendar.HotColor = System.Drawing.SystemColors.ControlDark;
            this.uxDateCalendar.Name = "uxDateCalendar";
            this.uxDateCalendar.PressedColor = System.Drawing.SystemColors.ControlDarkDark;
            this.uxDateCalendar.StretchImage = false;
            this.uxDateCalendar.Click += new System.EventHandler(this.uxDateCalendar_Click);
            // 
            // uxLastValue
            // 
            resources.ApplyResources(this.uxLastValue, "uxLastValue");
            this.uxLastValue.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.uxLastValue.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.uxLastValue.Name = "uxLastValue";
            this.uxLastValue.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.uxLastValue.ValueChanged += new System.EventHandler(this.uxLastValue_ValueChanged);
            // 
            // uxLastUnit
            // 
            resources.ApplyResources(this.uxLastUnit, "uxLastUnit");
            this.uxLastUnit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uxLastUnit.FormattingEnabled = true;
            this.uxLastUnit.Name = "uxLastUnit";
            this.uxLastUnit.SelectedIndexChanged += new System.EventHandler(this.uxLastUnit_SelectedIndexChanged);
            // 
            // uxBetweenLabel
            // 
            resources.ApplyResources(this.uxBetweenLabel, "uxBetweenLabel");
            this.uxBetweenLabel.Name = "uxBetweenLabel";
            // 
            // DateTimeDropDownControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxBetweenLabel);
            this.Controls.Add(this.uxLastUnit);
            this.Controls.Add(this.uxLastValue);
            this.Controls.Add(this.uxDate);
            this.Controls.Add(this.uxDateCalendar);
            this.Controls.Add(this.uxDate2);
            this.Controls.Add(this.uxDate2Calendar);
            this.Controls.Add(this.uxStyle);
            this.Name = "DateTimeDropDownControl";
            ((System.ComponentModel.ISupportInitialize)(this.uxLastValue)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.ComboBox uxStyle;
        private FlatButton uxDate2Calendar;
        private LfMaskedField uxDate2;
        private LfMaskedField uxDate;
        private FlatButton uxDateCalendar;
        private System.Windows.Forms.NumericUpDown uxLastValue;
        private System.Windows.Forms.ComboBox uxLastUnit;
        private System.Windows.Forms.Label uxBetweenLabel;
    }
}
