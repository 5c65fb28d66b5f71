namespace Obnevio.OfficePlugin.UI
{
    partial class LogOutAcsDialog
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LogOutAcsDialog));
            this.lfLoginControl1 = new Obnevio.LoginWinFormsUserControl.LFLoginControl();
            this.SuspendLayout();
            // 
            // lfLoginControl1
            // 
            this.lfLoginControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lfLoginControl1.Location = new System.Drawing.Point(0, 0);
            this.lfLoginControl1.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.lfLoginControl1.Name = "lfLoginControl1";
            this.lfLoginControl1.Size = new System.Drawing.Size(654, 982);
            this.lfLoginControl1.TabIndex = 0;
            this.lfLoginControl1.OnSignout += new Obnevio.LoginWinFormsUserControl.OnSignoutEventHandler(this.lfLoginControl1_OnSignout);
            // 
            // LogOutAcsDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(545, 818);
            this.Controls.Add(this.lfLoginControl1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "LogOutAcsDialog";
            this.Text = "LogOutDialog";
            this.Load += new System.EventHandler(this.LogOutAcsDialog_Load);
            this.ResumeLayout(false);
        }

        private Obnevio.LoginWinFormsUserControl.LFLoginControl lfLoginControl1;
    }
}
