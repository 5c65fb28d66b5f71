namespace Obnevio.QuickFields.Agent.UI
{
    partial class ConfigureWeeklyScheduleDialog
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConfigureWeeklyScheduleDialog));
            this.uxOK = new System.Windows.Forms.Button();
            this.uxCancel = new System.Windows.Forms.Button();
            this.uxHelp = new System.Windows.Forms.Button();
            this.lblDays = new System.Windows.Forms.Label();
            this.uxWeekInterval = new System.Windows.Forms.NumericUpDown();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.uxMonday = new System.Windows.Forms.CheckBox();
            this.uxTuesday = new System.Windows.Forms.CheckBox();
            this.uxWednesday = new System.Windows.Forms.CheckBox();
            this.uxFriday = new System.Windows.Forms.CheckBox();
            this.uxThursday = new System.Windows.Forms.CheckBox();
            this.uxSunday = new System.Windows.Forms.CheckBox();
            this.uxSaturday = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.uxWeekInterval)).BeginInit();
            this.SuspendLayout();
            // 
            // uxOK
            // 
            resources.ApplyResources(this.uxOK, "uxOK");
            this.uxOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.uxOK.Name = "uxOK";
            this.uxOK.UseVisualStyleBackColor = true;
            this.uxOK.Click += new System.EventHandler(this.HandleOkClicked);
            // 
            // uxCancel
            // 
            resources.ApplyResources(this.uxCancel, "uxCancel");
            this.uxCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.uxCancel.Name = "uxCancel";
            this.uxCancel.UseVisualStyleBackColor = true;
            this.uxCancel.Click += new System.EventHandler(this.HandleCancelClicked);
            // 
            // uxHelp
            // 
            resources.ApplyResources(this.uxHelp, "uxHelp");
            this.uxHelp.Name = "uxHelp";
            this.uxHelp.UseVisualStyleBackColor = true;
            this.uxHelp.Click += new System.EventHandler(this.HandleHelpClicked);
            // 
            // lblDays
            // 
            resources.ApplyResources(this.lblDays, "lblDays");
            this.lblDays.Name = "lblDays";
            // 
            // uxWeekInterval
            // 
            resources.ApplyResources(this.uxWeekInterval, "uxWeekInterval");
            this.uxWeekInterval.Maximum = new decimal(new int[] { 999, 0, 0, 0 });
            this.uxWeekInterval.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.uxWeekInterval.Name = "uxWeekInterval";
            this.uxWeekInterval.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // uxMonday
            // 
            resources.ApplyResources(this.uxMonday, "uxMonday");
            this.uxMonday.Name = "uxMonday";
            this.uxMonday.UseVisualStyleBackColor = true;
            this.uxMonday.CheckedChanged += new System.EventHandler(this.HandleDayChecked);
            // 
            // uxTuesday
            // 
            resources.ApplyResources(this.uxTuesday, "uxTuesday");
            this.uxTuesday.Name = "uxTuesday";
            this.uxTuesday.UseVisualStyleBackColor = true;
            this.uxTuesday.CheckedChanged += new System.EventHandler(this.HandleDayChecked);
            // 
            // uxWednesday
            // 
            resources.ApplyResources(this.uxWednesday, "uxWednesday");
            this.uxWednesday.Name = "uxWednesday";
            this.uxWednesday.UseVisualStyleBackColor = true;
            this.uxWednesday.CheckedChanged += new System.EventHandler(this.HandleDayChecked);
            // 
            // uxFriday
            // 
            resources.ApplyResources(this.uxFriday, "uxFriday");
            this.uxFriday.Name = "uxFriday";
            this.uxFriday.UseVisualStyleBackColor = true;
            this.uxFriday.CheckedChanged += new System.EventHandler(this.HandleDayChecked);
            // 
            // uxThursday
            // 
            resources.ApplyResources(this.uxThursday, "uxThursday");
            this.uxThursday.Name = "uxThursday";
            this.uxThursday.UseVisualStyleBackColor = true;
            this.uxThursday.CheckedChanged += new System.EventHandler(this.HandleDayChecked);
            // 
            // uxSunday
            // 
            resources.ApplyResources(this.uxSunday, "uxSunday");
            this.uxSunday.Name = "uxSunday";
            this.uxSunday.UseVisualStyleBackColor = true;
            this.uxSunday.CheckedChanged += new System.EventHandler(this.HandleDayChecked);
            // 
            // uxSaturday
            // 
            resources.ApplyResources(this.uxSaturday, "uxSaturday");
            this.uxSaturday.Name = "uxSaturday";
            this.uxSaturday.UseVisualStyleBackColor = true;
            this.uxSaturday.CheckedChanged += new System.EventHandler(this.HandleDayChecked);
            // 
            // ConfigureWeeklyScheduleDialog
            // 
            this.AcceptButton = this.uxOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.uxCancel;
            this.Controls.Add(this.uxSaturday);
            this.Controls.Add(this.uxSunday);
            this.Controls.Add(this.uxThursday);
            this.Controls.Add(this.uxFriday);
            this.Controls.Add(this.uxWednesday);
            this.Controls.Add(this.uxTuesday);
            this.Controls.Add(this.uxMonday);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.lblDays);
            this.Controls.Add(this.uxWeekInterval);
            this.Controls.Add(this.uxHelp);
            this.Controls.Add(this.uxCancel);
            this.Controls.Add(this.uxOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ConfigureWeeklyScheduleDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this.uxWeekInterval)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Button uxOK;
        private System.Windows.Forms.Button uxCancel;
        private System.Windows.Forms.Button uxHelp;
        private System.Windows.Forms.Label lblDays;
        private System.Windows.Forms.NumericUpDown uxWeekInterval;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox uxMonday;
        private System.Windows.Forms.CheckBox uxTuesday;
        private System.Windows.Forms.CheckBox uxWednesday;
        private System.Windows.Forms.CheckBox uxFriday;
        private System.Windows.Forms.CheckBox uxThursday;
        private System.Windows.Forms.CheckBox uxSunday;
        private System.Windows.Forms.CheckBox uxSaturday;
    }
}
