namespace Obnevio.QuickFields.Agent.UI
{
    partial class ConnectDialog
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConnectDialog));
            this.ConnectToPrompt = new System.Windows.Forms.Label();
            this.uxServer = new System.Windows.Forms.TextBox();
            this.uxConnect = new System.Windows.Forms.Button();
            this.uxCancel = new System.Windows.Forms.Button();
            this.uxConnectHelp = new System.Windows.Forms.Button();
            this.uxLocal = new System.Windows.Forms.RadioButton();
            this.uxRemote = new System.Windows.Forms.RadioButton();
            this.uxPort = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // ConnectToPrompt
            // 
            resources.ApplyResources(this.ConnectToPrompt, "ConnectToPrompt");
            this.ConnectToPrompt.Name = "ConnectToPrompt";
            // 
            // uxServer
            // 
            resources.ApplyResources(this.uxServer, "uxServer");
            this.uxServer.Name = "uxServer";
            // 
            // uxConnect
            // 
            resources.ApplyResources(this.uxConnect, "uxConnect");
            this.uxConnect.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.uxConnect.Name = "uxConnect";
            // 
            // uxCancel
            // 
            resources.ApplyResources(this.uxCancel, "uxCancel");
            this.uxCancel.CausesValidation = false;
            this.uxCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.uxCancel.Name = "uxCancel";
            // 
            // uxConnectHelp
            // 
            resources.ApplyResources(this.uxConnectHelp, "uxConnectHelp");
            this.uxConnectHelp.Name = "uxConnectHelp";
            this.uxConnectHelp.UseVisualStyleBackColor = true;
            this.uxConnectHelp.Click += new System.EventHandler(this.HandleHelpRequested);
            // 
            // uxLocal
            // 
            resources.ApplyResources(this.uxLocal, "uxLocal");
            this.uxLocal.Name = "uxLocal";
            this.uxLocal.TabStop = true;
            this.uxLocal.UseVisualStyleBackColor = true;
            this.uxLocal.CheckedChanged += new System.EventHandler(this.HandleCheckChanged);
            // 
            // uxRemote
            // 
            resources.ApplyResources(this.uxRemote, "uxRemote");
            this.uxRemote.Name = "uxRemote";
            this.uxRemote.TabStop = true;
            this.uxRemote.UseVisualStyleBackColor = true;
            this.uxRemote.CheckedChanged += new System.EventHandler(this.HandleCheckChanged);
            // 
            // uxPort
            // 
            resources.ApplyResources(this.uxPort, "uxPort");
            this.uxPort.Name = "uxPort";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // ConnectDialog
            // 
            this.AcceptButton = this.uxConnect;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.uxCancel;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.uxPort);
            this.Controls.Add(this.uxRemote);
            this.Controls.Add(this.uxLocal);
            this.Controls.Add(this.uxConnectHelp);
            this.Controls.Add(this.uxCancel);
            this.Controls.Add(this.uxConnect);
            this.Controls.Add(this.uxServer);
            this.Controls.Add(this.ConnectToPrompt);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ConnectDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label ConnectToPrompt;
        private System.Windows.Forms.Button uxConnect;
        private System.Windows.Forms.Button uxCancel;
        public System.Windows.Forms.TextBox uxServer;
        private System.Windows.Forms.Button uxConnectHelp;
        private System.Windows.Forms.RadioButton uxLocal;
        private System.Windows.Forms.RadioButton uxRemote;
        private System.Windows.Forms.TextBox uxPort;
        private System.Windows.Forms.Label label1;
    }
}
