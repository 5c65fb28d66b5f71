namespace Obnevio.OfficePlugin.UI
{
    partial class EditArchiveEmailProfileDialog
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditArchiveEmailProfileDialog));
            this.gbRepository = new System.Windows.Forms.GroupBox();
            this.bnBrowseObnevioPath = new System.Windows.Forms.Button();
            this.tbFolderPath = new System.Windows.Forms.TextBox();
            this.lbLFFolderPath = new System.Windows.Forms.Label();
            this.lbPassword = new System.Windows.Forms.Label();
            this.lbUserName = new System.Windows.Forms.Label();
            this.tbPassword = new System.Windows.Forms.TextBox();
            this.tbUserName = new System.Windows.Forms.TextBox();
            this.rbPassword = new System.Windows.Forms.RadioButton();
            this.rbWindowsAuth = new System.Windows.Forms.RadioButton();
            this.lbAuthentication = new System.Windows.Forms.Label();
            this.bnNewRepository = new System.Windows.Forms.Button();
            this.lbRepository = new System.Windows.Forms.Label();
            this.comboBoxRepository = new System.Windows.Forms.ComboBox();
            this.lbName = new System.Windows.Forms.Label();
            this.tbName = new System.Windows.Forms.TextBox();
            this.lbMonitorFolder = new System.Windows.Forms.Label();
            this.tbMonitor = new System.Windows.Forms.TextBox();
            this.bnMonitor = new System.Windows.Forms.Button();
            this.gbOutlookFolder = new System.Windows.Forms.GroupBox();
            this.checkBoxAttachments = new System.Windows.Forms.CheckBox();
            this.checkBoxSubFolders = new System.Windows.Forms.CheckBox();
            this.label4 = new System.Windows.Forms.Label();
            this.bnErrorFolder = new System.Windows.Forms.Button();
            this.tbErrorFolder = new System.Windows.Forms.TextBox();
            this.lbErrorFolder = new System.Windows.Forms.Label();
            this.bnProcessed = new System.Windows.Forms.Button();
            this.tbProcessed = new System.Windows.Forms.TextBox();
            this.lbProcessedFolder = new System.Windows.Forms.Label();
            this.bnOK = new System.Windows.Forms.Button();
            this.bnCancel = new System.Windows.Forms.Button();
            this.gbRepository.SuspendLayout();
            this.gbOutlookFolder.SuspendLayout();
            this.SuspendLayout();
            // 
            // gbRepository
            // 
            resources.ApplyResources(this.gbRepository, "gbRepository");
            this.gbRepository.Controls.Add(this.bnBrowseObnevioPath);
            this.gbRepository.Controls.Add(this.tbFolderPath);
            this.gbRepository.Controls.Add(this.lbLFFolderPath);
            this.gbRepository.Controls.Add(this.lbPassword);
            this.gbRepository.Controls.Add(this.lbUserName);
            this.gbRepository.Controls.Add(this.tbPassword);
            this.gbRepository.Controls.Add(this.tbUserName);
            this.gbRepository.Controls.Add(this.rbPassword);
            this.gbRepository.Controls.Add(this.rbWindowsAuth);
            this.gbRepository.Controls.Add(this.lbAuthentication);
            this.gbRepository.Controls.Add(this.bnNewRepository);
            this.gbRepository.Controls.Add(this.lbRepository);
            this.gbRepository.Controls.Add(this.comboBoxRepository);
            this.gbRepository.Name = "gbRepository";
            this.gbRepository.TabStop = false;
            // 
            // bnBrowseObnevioPath
            // 
            resources.ApplyResources(this.bnBrowseObnevioPath, "bnBrowseObnevioPath");
            this.bnBrowseObnevioPath.Name = "bnBrowseObnevioPath";
            this.bnBrowseObnevioPath.UseVisualStyleBackColor = true;
            // 
            // tbFolderPath
            // 
            resources.ApplyResources(this.tbFolderPath, "tbFolderPath");
            this.tbFolderPath.Name = "tbFolderPath";
            // 
            // lbLFFolderPath
            // 
            resources.ApplyResources(this.lbLFFolderPath, "lbLFFolderPath");
            this.lbLFFolderPath.Name = "lbLFFolderPath";
            // 
            // lbPassword
            // 
            resources.ApplyResources(this.lbPassword, "lbPassword");
            this.lbPassword.Name = "lbPassword";
            // 
            // lbUserName
            // 
            resources.ApplyResources(this.lbUserName, "lbUserName");
            this.lbUserName.Name = "lbUserName";
            // 
            // tbPassword
            // 
            resources.ApplyResources(this.tbPassword, "tbPassword");
            this.tbPassword.Name = "tbPassword";
            this.tbPassword.TextChanged += new System.EventHandler(this.tbPassword_TextChanged);
            this.tbPassword.Validated += new System.EventHandler(this.tbPassword_Validated);
            // 
            // tbUserName
            // 
            resources.ApplyResources(this.tbUserName, "tbUserName");
            this.tbUserName.Name = "tbUserName";
            this.tbUserName.TextChanged += new System.EventHandler(this.tbUserName_TextChanged);
            // 
            // rbPassword
            // 
            resources.ApplyResources(this.rbPassword, "rbPassword");
            this.rbPassword.Name = "rbPassword";
            this.rbPassword.TabStop = true;
            this.rbPassword.UseVisualStyleBackColor = true;
            this.rbPassword.CheckedChanged += new System.EventHandler(this.CredentialChanged);
            // 
            // rbWindowsAuth
            // 
            resources.ApplyResources(this.rbWindowsAuth, "rbWindowsAuth");
            this.rbWindowsAuth.Name = "rbWindowsAuth";
            this.rbWindowsAuth.TabStop = true;
            this.rbWindowsAuth.UseVisualStyleBackColor = true;
            this.rbWindowsAuth.CheckedChanged += new System.EventHandler(this.CredentialChanged);
            // 
            // lbAuthentication
            // 
            resources.ApplyResources(this.lbAuthentication, "lbAuthentication");
            this.lbAuthentication.Name = "lbAuthentication";
            // 
            // bnNewRepository
            // 
            resources.ApplyResources(this.bnNewRepository, "bnNewRepository");
            this.bnNewRepository.Name = "bnNewRepository";
            this.bnNewRepository.UseVisualStyleBackColor = true;
            this.bnNewRepository.Click += new System.EventHandler(this.bnNewRepository_Click);
            // 
            // lbRepository
            // 
            resources.ApplyResources(this.lbRepository, "lbRepository");
            this.lbRepository.Name = "lbRepository";
            // 
            // comboBoxRepository
            // 
            resources.ApplyResources(this.comboBoxRepository, "comboBoxRepository");
            this.comboBoxRepository.FormattingEnabled = true;
            this.comboBoxRepository.Name = "comboBoxRepository";
            // 
            // lbName
            // 
            resources.ApplyResources(this.lbName, "lbName");
            this.lbName.Name = "lbName";
            // 
            // tbName
            // 
            resources.ApplyResources(this.tbName, "tbName");
            this.tbName.Name = "tbName";
            // 
            // lbMonitorFolder
            // 
            resources.ApplyResources(this.lbMonitorFolder, "lbMonitorFolder");
            this.lbMonitorFolder.Name = "lbMonitorFolder";
            // 
            // tbMonitor
            // 
            resources.ApplyResources(this.tbMonitor, "tbMonitor");
            this.tbMonitor.Name = "tbMonitor";
            // 
            // bnMonitor
            // 
            resources.ApplyResources(this.bnMonitor, "bnMonitor");
            this.bnMonitor.Name = "bnMonitor";
            this.bnMonitor.UseVisualStyleBackColor = true;
            this.bnMonitor.Click += new System.EventHandler(this.bnMonitor_Click);
            // 
            // gbOutlookFolder
            // 
            resources.ApplyResources(this.gbOutlookFolder, "gbOutlookFolder");
            this.gbOutlookFolder.Controls.Add(this.checkBoxAttachments);
            this.gbOutlookFolder.Controls.Add(this.checkBoxSubFolders);
            this.gbOutlookFolder.Controls.Add(this.label4);
            this.gbOutlookFolder.Controls.Add(this.bnErrorFolder);
            this.gbOutlookFolder.Controls.Add(this.tbErrorFolder);
            this.gbOutlookFolder.Controls.Add(this.lbErrorFolder);
            this.gbOutlookFolder.Controls.Add(this.bnProcessed);
            this.gbOutlookFolder.Controls.Add(this.tbProcessed);
            this.gbOutlookFolder.Controls.Add(this.lbProcessedFolder);
            this.gbOutlookFolder.Controls.Add(this.bnMonitor);
            this.gbOutlookFolder.Controls.Add(this.tbMonitor);
            this.gbOutlookFolder.Controls.Add(this.lbMonitorFolder);
            this.gbOutlookFolder.Name = "gbOutlookFolder";
            this.gbOutlookFolder.TabStop = false;
            // 
            // checkBoxAttachments
            // 
            resources.ApplyResources(this.checkBoxAttachments, "checkBoxAttachments");
            this.checkBoxAttachments.Name = "checkBoxAttachments";
            this.checkBoxAttachments.UseVisualStyleBackColor = true;
            // 
            // checkBoxSubFolders
            // 
            resources.ApplyResources(this.checkBoxSubFolders, "checkBoxSubFolders");
            this.checkBoxSubFolders.Name = "checkBoxSubFolders";
            this.checkBoxSubFolders.UseVisualStyleBackColor = true;
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // bnErrorFolder
            // 
            resources.ApplyResources(this.bnErrorFolder, "bnErrorFolder");
            this.bnErrorFolder.Name = "bnErrorFolder";
            this.bnErrorFolder.UseVisualStyleBackColor = true;
            this.bnErrorFolder.Click += new System.EventHandler(this.bnErrorFolder_Click);
            // 
            // tbErrorFolder
            // 
            resources.ApplyResources(this.tbErrorFolder, "tbErrorFolder");
            this.tbErrorFolder.Name = "tbErrorFolder";
            // 
            // lbErrorFolder
            // 
            resources.ApplyResources(this.lbErrorFolder, "lbErrorFolder");
            this.lbErrorFolder.Name = "lbErrorFolder";
            // 
            // bnProcessed
            // 
            resources.ApplyResources(this.bnProcessed, "bnProcessed");
            this.bnProcessed.Name = "bnProcessed";
            this.bnProcessed.UseVisualStyleBackColor = true;
            this.bnProcessed.Click += new System.EventHandler(this.bnProcessed_Click);
            // 
            // tbProcessed
            // 
            resources.ApplyResources(this.tbProcessed, "tbProcessed");
            this.tbProcessed.Name = "tbProcessed";
            // 
            // lbProcessedFolder
            // 
            resources.ApplyResources(this.lbProcessedFolder, "lbProcessedFolder");
            this.lbProcessedFolder.Name = "lbProcessedFolder";
            // 
            // bnOK
            // 
            resources.ApplyResources(this.bnOK, "bnOK");
            this.bnOK.Name = "bnOK";
            this.bnOK.UseVisualStyleBackColor = true;
            this.bnOK.Click += new System.EventHandler(this.okButton_Click);
            // 
            // bnCancel
            // 
            resources.ApplyResources(this.bnCancel, "bnCancel");
            this.bnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bnCancel.Name = "bnCancel";
            this.bnCancel.UseVisualStyleBackColor = true;
            // 
            // EditArchiveEmailProfileDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.bnCancel;
            this.Controls.Add(this.bnCancel);
            this.Controls.Add(this.bnOK);
            this.Controls.Add(this.gbOutlookFolder);
            this.Controls.Add(this.tbName);
            this.Controls.Add(this.lbName);
            this.Controls.Add(this.gbRepository);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EditArchiveEmailProfileDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.EditArchiveEmailProfileDialog_Load);
            this.gbRepository.ResumeLayout(false);
            this.gbRepository.PerformLayout();
            this.gbOutlookFolder.ResumeLayout(false);
            this.gbOutlookFolder.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.GroupBox gbRepository;
        private System.Windows.Forms.Label lbName;
        private System.Windows.Forms.TextBox tbName;
        private System.Windows.Forms.ComboBox comboBoxRepository;
        private System.Windows.Forms.Label lbMonitorFolder;
        private System.Windows.Forms.TextBox tbMonitor;
        private System.Windows.Forms.Button bnMonitor;
        private System.Windows.Forms.GroupBox gbOutlookFolder;
        private System.Windows.Forms.Button bnProcessed;
        private System.Windows.Forms.TextBox tbProcessed;
        private System.Windows.Forms.Label lbProcessedFolder;
        private System.Windows.Forms.Button bnErrorFolder;
        private System.Windows.Forms.TextBox tbErrorFolder;
        private System.Windows.Forms.Label lbErrorFolder;
        private System.Windows.Forms.Label lbRepository;
        private System.Windows.Forms.Button bnNewRepository;
        private System.Windows.Forms.Label lbAuthentication;
        private System.Windows.Forms.Label lbPassword;
        private System.Windows.Forms.Label lbUserName;
        private System.Windows.Forms.TextBox tbPassword;
        private System.Windows.Forms.TextBox tbUserName;
        private System.Windows.Forms.RadioButton rbPassword;
        private System.Windows.Forms.RadioButton rbWindowsAuth;
        private System.Windows.Forms.Label lbLFFolderPath;
        private System.Windows.Forms.Button bnBrowseObnevioPath;
        private System.Windows.Forms.TextBox tbFolderPath;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.CheckBox checkBoxSubFolders;
        private System.Windows.Forms.CheckBox checkBoxAttachments;
        private System.Windows.Forms.Button bnOK;
        private System.Windows.Forms.Button bnCancel;
    }
}
