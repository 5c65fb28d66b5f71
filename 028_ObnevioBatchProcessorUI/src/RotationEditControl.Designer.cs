namespace Obnevio.BatchProcessor.UI
{
    partial class RotationEditControl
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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RotationEditControl));
            this.rbAutomatic = new System.Windows.Forms.RadioButton();
            this.rbSpecified = new Obnevio.UI.AutoSizingRadioButton();
            this.rb90 = new System.Windows.Forms.RadioButton();
            this.rb180 = new System.Windows.Forms.RadioButton();
            this.rb270 = new System.Windows.Forms.RadioButton();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // rbAutomatic
            // 
            resources.ApplyResources(this.rbAutomatic, "rbAutomatic");
            this.rbAutomatic.Checked = true;
            this.rbAutomatic.Name = "rbAutomatic";
            this.rbAutomatic.TabStop = true;
            this.rbAutomatic.UseVisualStyleBackColor = true;
            this.rbAutomatic.CheckedChanged += new System.EventHandler(this.rbAutomatic_CheckedChanged);
            // 
            // rbSpecified
            // 
            resources.ApplyResources(this.rbSpecified, "rbSpecified");
            this.rbSpecified.Name = "rbSpecified";
            this.rbSpecified.UseVisualStyleBackColor = true;
            this.rbSpecified.CheckedChanged += new System.EventHandler(this.rbSpecified_CheckedChanged_1);
            // 
            // rb90
            // 
            resources.ApplyResources(this.rb90, "rb90");
            this.rb90.Checked = true;
            this.rb90.Name = "rb90";
            this.rb90.TabStop = true;
            this.rb90.UseVisualStyleBackColor = true;
            this.rb90.CheckedChanged += new System.EventHandler(this.rb90_CheckedChanged);
            // 
            // rb180
            // 
            resources.ApplyResources(this.rb180, "rb180");
            this.rb180.Name = "rb180";
            this.rb180.UseVisualStyleBackColor = true;
            this.rb180.CheckedChanged += new System.EventHandler(this.rb180_CheckedChanged);
            // 
            // rb270
            // 
            resources.ApplyResources(this.rb270, "rb270");
            this.rb270.Name = "rb270";
            this.rb270.UseVisualStyleBackColor = true;
            this.rb270.CheckedChanged += new System.EventHandler(this.rb270_CheckedChanged);
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Controls.Add(this.rb90);
            this.panel1.Controls.Add(this.rb270);
            this.panel1.Controls.Add(this.rb180);
            this.panel1.Name = "panel1";
            // 
            // RotationEditControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.rbSpecified);
            this.Controls.Add(this.rbAutomatic);
            this.MinimumSize = new System.Drawing.Size(94, 104);
            this.Name = "RotationEditControl";
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.RadioButton rbAutomatic;
        private Obnevio.UI.AutoSizingRadioButton rbSpecified;
        private System.Windows.Forms.RadioButton rb90;
        private System.Windows.Forms.RadioButton rb180;
        private System.Windows.Forms.RadioButton rb270;
        private System.Windows.Forms.Panel panel1;
    }
}
