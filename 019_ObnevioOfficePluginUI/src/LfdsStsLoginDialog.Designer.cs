namespace Obnevio.OfficePlugin.UI
{
    partial class LfdsStsLoginDialog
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LfdsStsLoginDialog));
            this.lfdsLoginControl1 = new Obnevio.LoginWinFormsUserControl.LfdsLoginControl();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // lfdsLoginControl1
            // 
            resources.ApplyResources(this.lfdsLoginControl1, "lfdsLoginControl1");
            this.lfdsLoginControl1.Name = "lfdsLoginControl1";
            this.lfdsLoginControl1.OnSignin += new Obnevio.LoginWinFormsUserControl.OnLfdsSigninEventHandler(this.lfdsLoginControl1_OnSignin);
            this.lfdsLoginControl1.Load += new System.EventHandler(this.lfdsLoginControl1_Load);
            // 
            // timer1
            // 
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // LfdsStsLoginDialog
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.lfdsLoginControl1);
            this.Name = "LfdsStsLoginDialog";
            this.ResumeLayout(false);
        }
        #endregion

        private Obnevio.LoginWinFormsUserControl.LfdsLoginControl lfdsLoginControl1;
        private System.Windows.Forms.Timer timer1;
    }
}
