namespace Obnevio.OfficePlugin.UI
{
    partial class LogOutLfdsDialog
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LogOutLfdsDialog));
            this.lfdsLoginControl1 = new Obnevio.LoginWinFormsUserControl.LfdsLoginControl();
            this.SuspendLayout();
            // 
            // lfdsLoginControl1
            // 
            this.lfdsLoginControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lfdsLoginControl1.Location = new System.Drawing.Point(0, 0);
            this.lfdsLoginControl1.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.lfdsLoginControl1.Name = "lfdsLoginControl1";
            this.lfdsLoginControl1.Size = new System.Drawing.Size(654, 982);
            this.lfdsLoginControl1.TabIndex = 0;
            this.lfdsLoginControl1.OnSignout += new Obnevio.LoginWinFormsUserControl.OnSignoutEventHandler(this.lfdsLoginControl1_OnSignout);
            // 
            // LogOutLfdsDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(545, 818);
            this.Controls.Add(this.lfdsLoginControl1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "LogOutLfdsDialog";
            this.Text = "LogOutLfdsDialog";
            this.Load += new System.EventHandler(this.LogOutLfdsDialog_Load);
            this.ResumeLayout(false);
        }

        private Obnevio.LoginWinFormsUserControl.LfdsLoginControl lfdsLoginControl1;
    }
}
