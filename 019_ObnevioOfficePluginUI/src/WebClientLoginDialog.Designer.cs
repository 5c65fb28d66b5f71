namespace Obnevio.OfficePlugin.UI
{
    partial class WebClientLoginDialog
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WebClientLoginDialog));
            this.webClientLoginControl1 = new Obnevio.LoginWinFormsUserControl.WebClientLoginControl();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // webClientLoginControl1
            // 
            resources.ApplyResources(this.webClientLoginControl1, "webClientLoginControl1");
            this.webClientLoginControl1.Name = "webClientLoginControl1";
            this.webClientLoginControl1.OnLogin += new Obnevio.LoginWinFormsUserControl.OnWebClientLoginEventHandler(this.webClientLoginControl1_OnSignin);
            this.webClientLoginControl1.Load += new System.EventHandler(this.webClientLoginControl1_Load);
            // 
            // timer1
            // 
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // WebClientLoginDialog
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.webClientLoginControl1);
            this.Name = "WebClientLoginDialog";
            this.ResumeLayout(false);
        }
        #endregion

        private Obnevio.LoginWinFormsUserControl.WebClientLoginControl webClientLoginControl1;
        private System.Windows.Forms.Timer timer1;
    }
}
