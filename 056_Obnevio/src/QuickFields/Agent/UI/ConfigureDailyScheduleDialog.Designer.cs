namespace Obnevio.QuickFields.Agent.UI
{
    partial class ConfigureDailyScheduleDialog
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConfigureDailyScheduleDialog));
            this.uxOK = new System.Windows.Forms.Button();
            this.uxCancel = new System.Windows.Forms.Button();
            this.uxHelp = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.uxEveryDay = new System.Windows.Forms.RadioButton();
            this.uxWeekdays = new System.Windows.Forms.RadioButton();
            this.uxEveryNDays = new System.Windows.Forms.RadioButton();
            this.uxDayInterval = new System.Windows.Forms.NumericUpDown();
            this.lblDays = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.uxDayInterval)).BeginInit();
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
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // uxEveryDay
            // 
            resources.ApplyResources(this.uxEveryDay, "uxEveryDay");
            this.uxEveryDay.Name = "uxEveryDay";
            this.uxEveryDay.TabStop = true;
            this.uxEveryDay.UseVisualStyleBackColor = true;
            // 
            // uxWeekdays
            // 
            resources.ApplyResources(this.uxWeekdays, "uxWeekdays");
            this.uxWeekdays.Name = "uxWeekdays";
            this.uxWeekdays.TabStop = true;
            this.uxWeekdays.UseVisualStyleBackColor = true;
            // 
            // uxEveryNDays
            // 
            resources.ApplyResources(this.uxEveryNDays, "uxEveryNDays");
            this.uxEveryNDays.Name = "uxEveryNDays";
            this.uxEveryNDays.TabStop = true;
            this.uxEveryNDays.UseVisualStyleBackColor = true;
            this.uxEveryNDays.CheckedChanged += new System.EventHandler(this.HandleEveryNDaysCheckChanged);
            // 
            // uxDayInterval
            // 
            resources.ApplyResources(this.uxDayInterval, "uxDayInterval");
            this.uxDayInterval.Maximum = new decimal(new int[] { 999, 0, 0, 0 });
            this.uxDayInterval.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.uxDayInterval.Name = "uxDayInterval";
            this.uxDayInterval.Value = new decimal(new int[] { 2, 0, 0, 0 });
            // 
            // lblDays
            // 
            resources.ApplyResources(this.lblDays, "lblDays");
            this.lblDays.Name = "lblDays";
            // 
            // ConfigureDailyScheduleDialog
            // 
            this.AcceptButton = this.uxOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.uxCancel;
            this.Controls.Add(this.lblDays);
            this.Controls.Add(this.uxDayInterval);
            this.Controls.Add(this.uxEveryNDays);
            this.Controls.Add(this.uxWeekdays);
            this.Controls.Add(this.uxEveryDay);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.uxHelp);
            this.Controls.Add(this.uxCancel);
            this.Controls.Add(this.uxOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ConfigureDailyScheduleDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this.uxDayInterval)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Button uxOK;
        private System.Windows.Forms.Button uxCancel;
        private System.Windows.Forms.Button uxHelp;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.RadioButton uxEveryDay;
        private System.Windows.Forms.RadioButton uxWeekdays;
        private System.Windows.Forms.RadioButton uxEveryNDays;
        private System.Windows.Forms.NumericUpDown uxDayInterval;
        private System.Windows.Forms.Label lblDays;
    }
}
