namespace Obnevio.UI
{
    partial class PopupForm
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PopupForm));
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.uxMessage = new AutoSizingLinkLabel();
            this.uxMessage2 = new AutoSizingLabel();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // timer1
            // 
            this.timer1.Interval = 150;
            this.timer1.Tick += new System.EventHandler(this.HandleTimerTick);
            // 
            // pictureBox1
            // 
            this.pictureBox1.ErrorImage = Obnevio.Resource.DetailsImage;
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // uxMessage
            // 
            resources.ApplyResources(this.uxMessage, "uxMessage");
            this.uxMessage.AutoEllipsis = true;
            this.uxMessage.LookStupidLikeStandardLinkLabel = true;
            this.uxMessage.Name = "uxMessage";
            this.uxMessage.TabStop = true;
            this.uxMessage.UseSystemPainting = true;
            this.uxMessage.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.HandleMessageLinkClicked);
            // 
            // uxMessage2
            // 
            resources.ApplyResources(this.uxMessage2, "uxMessage2");
            this.uxMessage2.AutoEllipsis = true;
            this.uxMessage2.MaximumHeight = 0;
            this.uxMessage2.Name = "uxMessage2";
            // 
            // PopupForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxMessage2);
            this.Controls.Add(this.uxMessage);
            this.Controls.Add(this.pictureBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "PopupForm";
            this.Opacity = 0.1;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.PictureBox pictureBox1;
        private AutoSizingLinkLabel uxMessage;
        private AutoSizingLabel uxMessage2;
    }
}
