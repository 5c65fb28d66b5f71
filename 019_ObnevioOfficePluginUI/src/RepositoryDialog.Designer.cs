using System;

namespace Obnevio.OfficePlugin.UI
{
    partial class RepositoryDialog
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RepositoryDialog));
            this.uxServersWorker = new System.ComponentModel.BackgroundWorker();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.panel2 = new Metadata.UI.RtlPanel();
            this.groupBoxCloud = new System.Windows.Forms.GroupBox();
            this.linkUseCloud = new System.Windows.Forms.LinkLabel();
            this.groupBoxRepositoryType = new System.Windows.Forms.GroupBox();
            this.label_ObnevioServer = new System.Windows.Forms.TextBox();
            this.label_Address = new System.Windows.Forms.TextBox();
            this.textBoxWebClientUrl = new System.Windows.Forms.TextBox();
            this.uxNetworkServers = new System.Windows.Forms.ComboBox();
            this.radioNetworkRepository = new System.Windows.Forms.RadioButton();
            this.uxUseSSL = new System.Windows.Forms.CheckBox();
            this.radioWebClientRepository = new System.Windows.Forms.RadioButton();
            this.groupBox_RepositoryName = new System.Windows.Forms.GroupBox();
            this.uxRepositoriesTitle = new System.Windows.Forms.TextBox();
            this.uxRepositories = new System.Windows.Forms.ComboBox();
            this.panel1 = new Metadata.UI.RtlPanel();
            this.uxOK = new System.Windows.Forms.Button();
            this.uxCancel = new System.Windows.Forms.Button();
            this.uxHelp = new System.Windows.Forms.Button();
            this.fontDialog1 = new System.Windows.Forms.FontDialog();
            this.tableLayoutPanel1.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.groupBoxCloud.SuspendLayout();
            this.groupBoxRepositoryType.SuspendLayout();
            this.groupBox_RepositoryName.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // uxServersWorker
            // 
            this.uxServersWorker.WorkerSupportsCancellation = true;
            this.uxServersWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.uxServersWorker_DoWork);
            this.uxServersWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.uxServersWorker_RunWorkerCompleted);
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.tabControl1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPage1);
            resources.ApplyResources(this.tabControl1, "tabControl1");
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.panel2);
            resources.ApplyResources(this.tabPage1, "tabPage1");
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // panel2
            // 
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Controls.Add(this.groupBoxCloud);
            this.panel2.Controls.Add(this.groupBoxRepositoryType);
            this.panel2.Controls.Add(this.groupBox_RepositoryName);
            this.panel2.Name = "panel2";
            this.panel2.RightToLeftLayout = false;
            // 
            // groupBoxCloud
            // 
            this.groupBoxCloud.Controls.Add(this.linkUseCloud);
            resources.ApplyResources(this.groupBoxCloud, "groupBoxCloud");
            this.groupBoxCloud.Name = "groupBoxCloud";
            this.groupBoxCloud.TabStop = false;
            // 
            // linkUseCloud
            // 
            resources.ApplyResources(this.linkUseCloud, "linkUseCloud");
            this.linkUseCloud.Name = "linkUseCloud";
            this.linkUseCloud.TabStop = true;
            // 
            // groupBoxRepositoryType
            // 
            this.groupBoxRepositoryType.Controls.Add(this.label_ObnevioServer);
            this.groupBoxRepositoryType.Controls.Add(this.label_Address);
            this.groupBoxRepositoryType.Controls.Add(this.textBoxWebClientUrl);
            this.groupBoxRepositoryType.Controls.Add(this.uxNetworkServers);
            this.groupBoxRepositoryType.Controls.Add(this.radioNetworkRepository);
            this.groupBoxRepositoryType.Controls.Add(this.uxUseSSL);
            this.groupBoxRepositoryType.Controls.Add(this.radioWebClientRepository);
            resources.ApplyResources(this.groupBoxRepositoryType, "groupBoxRepositoryType");
            this.groupBoxRepositoryType.Name = "groupBoxRepositoryType";
            this.groupBoxRepositoryType.TabStop = false;
            // 
            // label_ObnevioServer
            // 
            this.label_ObnevioServer.BackColor = System.Drawing.SystemColors.Window;
            this.label_ObnevioServer.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.label_ObnevioServer, "label_ObnevioServer");
            this.label_ObnevioServer.Name = "label_ObnevioServer";
            this.label_ObnevioServer.ReadOnly = true;
            // 
            // label_Address
            // 
            this.label_Address.BackColor = System.Drawing.SystemColors.Window;
            this.label_Address.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.label_Address, "label_Address");
            this.label_Address.Name = "label_Address";
            this.label_Address.ReadOnly = true;
            // 
            // textBoxWebClientUrl
            // 
            resources.ApplyResources(this.textBoxWebClientUrl, "textBoxWebClientUrl");
            this.textBoxWebClientUrl.Name = "textBoxWebClientUrl";
            this.textBoxWebClientUrl.Enter += new System.EventHandler(this.textBoxWebClientUrl_Enter);
            this.textBoxWebClientUrl.Leave += new System.EventHandler(this.textBoxWebClientUrl_Leave);
            // 
            // uxNetworkServers
            // 
            resources.ApplyResources(this.uxNetworkServers, "uxNetworkServers");
            this.uxNetworkServers.FormattingEnabled = true;
            this.uxNetworkServers.Name = "uxNetworkServers";
            this.uxNetworkServers.Sorted = true;
            this.uxNetworkServers.SelectedIndexChanged += new System.EventHandler(this.uxNetworkServers_SelectedIndexChanged);
            this.uxNetworkServers.TextUpdate += new System.EventHandler(this.uxNetworkServers_TextUpdate);
            this.uxNetworkServers.Leave += new System.EventHandler(this.uxNetworkServers_Leave);
            // 
            // radioNetworkRepository
            // 
            this.radioNetworkRepository.Checked = true;
            resources.ApplyResources(this.radioNetworkRepository, "radioNetworkRepository");
            this.radioNetworkRepository.Name = "radioNetworkRepository";
            this.radioNetworkRepository.TabStop = true;
            this.radioNetworkRepository.UseVisualStyleBackColor = true;
            this.radioNetworkRepository.CheckedChanged += new System.EventHandler(this.radioNetworkRepository_CheckedChanged);
            // 
            // uxUseSSL
            // 
            resources.ApplyResources(this.uxUseSSL, "uxUseSSL");
            this.uxUseSSL.Name = "uxUseSSL";
            this.uxUseSSL.UseVisualStyleBackColor = true;
            this.uxUseSSL.CheckedChanged += new System.EventHandler(this.uxUseSSL_CheckedChanged);
            // 
            // radioWebClientRepository
            // 
            resources.ApplyResources(this.radioWebClientRepository, "radioWebClientRepository");
            this.radioWebClientRepository.Name = "radioWebClientRepository";
            this.radioWebClientRepository.TabStop = true;
            this.radioWebClientRepository.UseVisualStyleBackColor = true;
            this.radioWebClientRepository.CheckedChanged += new System.EventHandler(this.radioWebClientRepository_CheckedChanged);
            // 
            // groupBox_RepositoryName
            // 
            this.groupBox_RepositoryName.Controls.Add(this.uxRepositoriesTitle);
            this.groupBox_RepositoryName.Controls.Add(this.uxRepositories);
            resources.ApplyResources(this.groupBox_RepositoryName, "groupBox_RepositoryName");
            this.groupBox_RepositoryName.Name = "groupBox_RepositoryName";
            this.groupBox_RepositoryName.TabStop = false;
            // 
            // uxRepositoriesTitle
            // 
            this.uxRepositoriesTitle.BackColor = System.Drawing.SystemColors.Window;
            this.uxRepositoriesTitle.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.uxRepositoriesTitle, "uxRepositoriesTitle");
            this.uxRepositoriesTitle.Name = "uxRepositoriesTitle";
            this.uxRepositoriesTitle.ReadOnly = true;
            // 
            // uxRepositories
            // 
            resources.ApplyResources(this.uxRepositories, "uxRepositories");
            this.uxRepositories.FormattingEnabled = true;
            this.uxRepositories.Name = "uxRepositories";
            this.uxRepositories.Sorted = true;
            this.uxRepositories.DropDown += new System.EventHandler(this.uxRepositories_DropDown);
            this.uxRepositories.SelectedIndexChanged += new System.EventHandler(this.uxRepositories_SelectedIndexChanged);
            this.uxRepositories.TextUpdate += new System.EventHandler(this.uxRepositories_TextUpdate);
            this.uxRepositories.Click += new System.EventHandler(this.uxRepositories_Click);
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Controls.Add(this.uxOK);
            this.panel1.Controls.Add(this.uxCancel);
            this.panel1.Controls.Add(this.uxHelp);
            this.panel1.Name = "panel1";
            this.panel1.RightToLeftLayout = false;
            // 
            // uxOK
            // 
            resources.ApplyResources(this.uxOK, "uxOK");
            this.uxOK.Name = "uxOK";
            this.uxOK.UseVisualStyleBackColor = true;
            this.uxOK.Click += new System.EventHandler(this.uxOK_Click);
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
            this.uxHelp.Click += new System.EventHandler(this.uxHelp_Click);
            // 
            // RepositoryDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RepositoryDialog";
            this.ShowInTaskbar = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.RepositoryDialog_FormClosing);
            this.Load += new System.EventHandler(this.RepositoryDialog_Load);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.groupBoxCloud.ResumeLayout(false);
            this.groupBoxCloud.PerformLayout();
            this.groupBoxRepositoryType.ResumeLayout(false);
            this.groupBoxRepositoryType.PerformLayout();
            this.groupBox_RepositoryName.ResumeLayout(false);
            this.groupBox_RepositoryName.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.ComponentModel.BackgroundWorker uxServersWorker;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private Metadata.UI.RtlPanel panel1;
        private Metadata.UI.RtlPanel panel2;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.Button uxOK;
        private System.Windows.Forms.Button uxCancel;
        private System.Windows.Forms.Button uxHelp;
        private System.Windows.Forms.GroupBox groupBox_RepositoryName;
        private System.Windows.Forms.ComboBox uxRepositories;
        private System.Windows.Forms.GroupBox groupBoxRepositoryType;
        private System.Windows.Forms.TextBox textBoxWebClientUrl;
        private System.Windows.Forms.RadioButton radioNetworkRepository;
        private System.Windows.Forms.ComboBox uxNetworkServers;
        private System.Windows.Forms.CheckBox uxUseSSL;
        private System.Windows.Forms.RadioButton radioWebClientRepository;
        private System.Windows.Forms.FontDialog fontDialog1;
        private System.Windows.Forms.GroupBox groupBoxCloud;
        private System.Windows.Forms.LinkLabel linkUseCloud;
        private System.Windows.Forms.TextBox label_ObnevioServer;
        private System.Windows.Forms.TextBox label_Address;
        private System.Windows.Forms.TextBox uxRepositoriesTitle;
    }
}
