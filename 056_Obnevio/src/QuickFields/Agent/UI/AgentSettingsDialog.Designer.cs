namespace Obnevio.QuickFields.Agent.UI
{
    using System.Drawing;
    using System;
    using System.Windows.Forms;
    using System.ComponentModel;
    using Obnevio.UI;

    partial class AgentSettingsDialog : Form
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AgentSettingsDialog));
            this.uxOk = new System.Windows.Forms.Button();
            this.uxCancel = new System.Windows.Forms.Button();
            this.uxHelpButton = new System.Windows.Forms.Button();
            this.uxDialogIcon = new System.Windows.Forms.PictureBox();
            this.uxTitleLabel = new System.Windows.Forms.Label();
            this.uxTabs = new AgentTabControl();
            this.uxGeneralSettings = new Obnevio.UI.RtlTabPage();
            this.uxLogRetentionUnit = new System.Windows.Forms.Label();
            this.uxLogRetentionDays = new System.Windows.Forms.NumericUpDown();
            this.uxLogRetentionAfterNDays = new System.Windows.Forms.CheckBox();
            this.label9 = new System.Windows.Forms.Label();
            this.uxLoggingLevel = new System.Windows.Forms.ComboBox();
            this.uxLoggingLevelLabel = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.uxLanguageChoices = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.uxProcessingTab = new Obnevio.UI.RtlTabPage();
            this.uxInactivityUnit = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.uxInactivity = new System.Windows.Forms.NumericUpDown();
            this.uxAgents = new System.Windows.Forms.NumericUpDown();
            this.label7 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.uxRemoteAccessSettings = new Obnevio.UI.RtlTabPage();
            this.uxAllowRemoteConfiguration = new System.Windows.Forms.CheckBox();
            this.uxRemoteAccessLabel = new System.Windows.Forms.Label();
            this.uxRemoteAccessWindowsAuthentication = new System.Windows.Forms.CheckBox();
            this.uxRemoteAccessPort = new System.Windows.Forms.TextBox();
            this.uxRemoteAccessPortLabel = new System.Windows.Forms.Label();
            this.uxRemoteAccess = new System.Windows.Forms.CheckBox();
            this.label10 = new System.Windows.Forms.Label();
            this.uxConfigureEmail = new System.Windows.Forms.Button();
            this.label11 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.uxDialogIcon)).BeginInit();
            this.uxTabs.SuspendLayout();
            this.uxGeneralSettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uxLogRetentionDays)).BeginInit();
            this.uxProcessingTab.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uxInactivity)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uxAgents)).BeginInit();
            this.uxRemoteAccessSettings.SuspendLayout();
            this.SuspendLayout();
            // 
            // uxOk
            // 
            resources.ApplyResources(this.uxOk, "uxOk");
            this.uxOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.uxOk.Name = "uxOk";
            this.uxOk.UseVisualStyleBackColor = true;
            // 
            // uxCancel
            // 
            resources.ApplyResources(this.uxCancel, "uxCancel");
            this.uxCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.uxCancel.Name = "uxCancel";
            this.uxCancel.UseVisualStyleBackColor = true;
            // 
            // uxHelpButton
            // 
            resources.ApplyResources(this.uxHelpButton, "uxHelpButton");
            this.uxHelpButton.Name = "uxHelpButton";
            this.uxHelpButton.UseVisualStyleBackColor = true;
            this.uxHelpButton.Click += new System.EventHandler(this.HandleHelpButtonClicked);
            // 
            // uxDialogIcon
            // 
            resources.ApplyResources(this.uxDialogIcon, "uxDialogIcon");
            this.uxDialogIcon.Name = "uxDialogIcon";
            this.uxDialogIcon.TabStop = false;
            // 
            // uxTitleLabel
            // 
            resources.ApplyResources(this.uxTitleLabel, "uxTitleLabel");
            this.uxTitleLabel.Name = "uxTitleLabel";
            // 
            // uxTabs
            // 
            resources.ApplyResources(this.uxTabs, "uxTabs");
            this.uxTabs.Controls.Add(this.uxGeneralSettings);
            this.uxTabs.Controls.Add(this.uxProcessingTab);
            this.uxTabs.Controls.Add(this.uxRemoteAccessSettings);
            this.uxTabs.Name = "uxTabs";
            this.uxTabs.SelectedIndex = 0;
            // 
            // uxGeneralSettings
            // 
            this.uxGeneralSettings.Controls.Add(this.label11);
            this.uxGeneralSettings.Controls.Add(this.uxConfigureEmail);
            this.uxGeneralSettings.Controls.Add(this.uxLogRetentionUnit);
            this.uxGeneralSettings.Controls.Add(this.uxLogRetentionDays);
            this.uxGeneralSettings.Controls.Add(this.uxLogRetentionAfterNDays);
            this.uxGeneralSettings.Controls.Add(this.label9);
            this.uxGeneralSettings.Controls.Add(this.uxLoggingLevel);
            this.uxGeneralSettings.Controls.Add(this.uxLoggingLevelLabel);
            this.uxGeneralSettings.Controls.Add(this.label2);
            this.uxGeneralSettings.Controls.Add(this.uxLanguageChoices);
            this.uxGeneralSettings.Controls.Add(this.label1);
            resources.ApplyResources(this.uxGeneralSettings, "uxGeneralSettings");
            this.uxGeneralSettings.Name = "uxGeneralSettings";
            this.uxGeneralSettings.RightToLeftLayout = false;
            this.uxGeneralSettings.UseVisualStyleBackColor = true;
            // 
            // uxLogRetentionUnit
            // 
            resources.ApplyResources(this.uxLogRetentionUnit, "uxLogRetentionUnit");
            this.uxLogRetentionUnit.Name = "uxLogRetentionUnit";
            // 
            // uxLogRetentionDays
            // 
            resources.ApplyResources(this.uxLogRetentionDays, "uxLogRetentionDays");
            this.uxLogRetentionDays.Maximum = new decimal(new int[] {
            99999,
            0,
            0,
            0});
            this.uxLogRetentionDays.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.uxLogRetentionDays.Name = "uxLogRetentionDays";
            this.uxLogRetentionDays.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // uxLogRetentionAfterNDays
            // 
            resources.ApplyResources(this.uxLogRetentionAfterNDays, "uxLogRetentionAfterNDays");
            this.uxLogRetentionAfterNDays.Name = "uxLogRetentionAfterNDays";
            this.uxLogRetentionAfterNDays.UseVisualStyleBackColor = true;
            this.uxLogRetentionAfterNDays.CheckedChanged += new System.EventHandler(this.HandleLogRetentionCheckChanged);
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // uxLoggingLevel
            // 
            this.uxLoggingLevel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uxLoggingLevel.FormattingEnabled = true;
            resources.ApplyResources(this.uxLoggingLevel, "uxLoggingLevel");
            this.uxLoggingLevel.Name = "uxLoggingLevel";
            // 
            // uxLoggingLevelLabel
            // 
            resources.ApplyResources(this.uxLoggingLevelLabel, "uxLoggingLevelLabel");
            this.uxLoggingLevelLabel.Name = "uxLoggingLevelLabel";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // uxLanguageChoices
            // 
            this.uxLanguageChoices.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uxLanguageChoices.FormattingEnabled = true;
            resources.ApplyResources(this.uxLanguageChoices, "uxLanguageChoices");
            this.uxLanguageChoices.Name = "uxLanguageChoices";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // uxProcessingTab
            // 
            this.uxProcessingTab.Controls.Add(this.uxInactivityUnit);
            this.uxProcessingTab.Controls.Add(this.label3);
            this.uxProcessingTab.Controls.Add(this.label4);
            this.uxProcessingTab.Controls.Add(this.uxInactivity);
            this.uxProcessingTab.Controls.Add(this.uxAgents);
            this.uxProcessingTab.Controls.Add(this.label7);
            this.uxProcessingTab.Controls.Add(this.label8);
            this.uxProcessingTab.Controls.Add(this.label5);
            this.uxProcessingTab.Controls.Add(this.label6);
            resources.ApplyResources(this.uxProcessingTab, "uxProcessingTab");
            this.uxProcessingTab.Name = "uxProcessingTab";
            this.uxProcessingTab.RightToLeftLayout = false;
            this.uxProcessingTab.UseVisualStyleBackColor = true;
            // 
            // uxInactivityUnit
            // 
            resources.ApplyResources(this.uxInactivityUnit, "uxInactivityUnit");
            this.uxInactivityUnit.Name = "uxInactivityUnit";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // uxInactivity
            // 
            resources.ApplyResources(this.uxInactivity, "uxInactivity");
            this.uxInactivity.Maximum = new decimal(new int[] {
            99999,
            0,
            0,
            0});
            this.uxInactivity.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.uxInactivity.Name = "uxInactivity";
            this.uxInactivity.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // uxAgents
            // 
            resources.ApplyResources(this.uxAgents, "uxAgents");
            this.uxAgents.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.uxAgents.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.uxAgents.Name = "uxAgents";
            this.uxAgents.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // uxRemoteAccessSettings
            // 
            this.uxRemoteAccessSettings.Controls.Add(this.uxAllowRemoteConfiguration);
            this.uxRemoteAccessSettings.Controls.Add(this.uxRemoteAccessLabel);
            this.uxRemoteAccessSettings.Controls.Add(this.uxRemoteAccessWindowsAuthentication);
            this.uxRemoteAccessSettings.Controls.Add(this.uxRemoteAccessPort);
            this.uxRemoteAccessSettings.Controls.Add(this.uxRemoteAccessPortLabel);
            this.uxRemoteAccessSettings.Controls.Add(this.uxRemoteAccess);
            this.uxRemoteAccessSettings.Controls.Add(this.label10);
            resources.ApplyResources(this.uxRemoteAccessSettings, "uxRemoteAccessSettings");
            this.uxRemoteAccessSettings.Name = "uxRemoteAccessSettings";
            this.uxRemoteAccessSettings.RightToLeftLayout = false;
            this.uxRemoteAccessSettings.UseVisualStyleBackColor = true;
            // 
            // uxAllowRemoteConfiguration
            // 
            resources.ApplyResources(this.uxAllowRemoteConfiguration, "uxAllowRemoteConfiguration");
            this.uxAllowRemoteConfiguration.Name = "uxAllowRemoteConfiguration";
            this.uxAllowRemoteConfiguration.UseVisualStyleBackColor = true;
            // 
            // uxRemoteAccessLabel
            // 
            resources.ApplyResources(this.uxRemoteAccessLabel, "uxRemoteAccessLabel");
            this.uxRemoteAccessLabel.Name = "uxRemoteAccessLabel";
            // 
            // uxRemoteAccessWindowsAuthentication
            // 
            resources.ApplyResources(this.uxRemoteAccessWindowsAuthentication, "uxRemoteAccessWindowsAuthentication");
            this.uxRemoteAccessWindowsAuthentication.Name = "uxRemoteAccessWindowsAuthentication";
            this.uxRemoteAccessWindowsAuthentication.UseVisualStyleBackColor = true;
            // 
            // uxRemoteAccessPort
            // 
            resources.ApplyResources(this.uxRemoteAccessPort, "uxRemoteAccessPort");
            this.uxRemoteAccessPort.Name = "uxRemoteAccessPort";
            this.uxRemoteAccessPort.TextChanged += new System.EventHandler(this.HandleValidatePortNumber);
            // 
            // uxRemoteAccessPortLabel
            // 
            resources.ApplyResources(this.uxRemoteAccessPortLabel, "uxRemoteAccessPortLabel");
            this.uxRemoteAccessPortLabel.Name = "uxRemoteAccessPortLabel";
            // 
            // uxRemoteAccess
            // 
            resources.ApplyResources(this.uxRemoteAccess, "uxRemoteAccess");
            this.uxRemoteAccess.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.uxRemoteAccess.Name = "uxRemoteAccess";
            this.uxRemoteAccess.UseVisualStyleBackColor = false;
            this.uxRemoteAccess.CheckedChanged += new System.EventHandler(this.HandleRemoteAccessCheckChanged);
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // uxConfigureEmail
            // 
            resources.ApplyResources(this.uxConfigureEmail, "uxConfigureEmail");
            this.uxConfigureEmail.Name = "uxConfigureEmail";
            this.uxConfigureEmail.UseVisualStyleBackColor = true;
            this.uxConfigureEmail.Click += new System.EventHandler(this.uxConfigureEmail_Click);
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.Name = "label11";
            // 
            // AgentSettingsDialog
            // 
            this.AcceptButton = this.uxOk;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.uxCancel;
            this.Controls.Add(this.uxDialogIcon);
            this.Controls.Add(this.uxHelpButton);
            this.Controls.Add(this.uxCancel);
            this.Controls.Add(this.uxOk);
            this.Controls.Add(this.uxTabs);
            this.Controls.Add(this.uxTitleLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AgentSettingsDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this.uxDialogIcon)).EndInit();
            this.uxTabs.ResumeLayout(false);
            this.uxGeneralSettings.ResumeLayout(false);
            this.uxGeneralSettings.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uxLogRetentionDays)).EndInit();
            this.uxProcessingTab.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.uxInactivity)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uxAgents)).EndInit();
            this.uxRemoteAccessSettings.ResumeLayout(false);
            this.uxRemoteAccessSettings.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private AgentTabControl uxTabs;
        private Button uxOk;
        private Button uxCancel;
        private Button uxHelpButton;
        private PictureBox uxDialogIcon;
        private RtlTabPage uxGeneralSettings;
        private Label uxTitleLabel;
        private RtlTabPage uxRemoteAccessSettings;
        private RtlTabPage uxProcessingTab;
        private CheckBox uxLogRetentionAfterNDays;
        private Label label9;
        private ComboBox uxLoggingLevel;
        private System.Windows.Forms.Label uxLoggingLevelLabel;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox uxLanguageChoices;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label uxLogRetentionUnit;
        private System.Windows.Forms.NumericUpDown uxLogRetentionDays;
        private System.Windows.Forms.Label uxRemoteAccessLabel;
        private System.Windows.Forms.CheckBox uxRemoteAccessWindowsAuthentication;
        private System.Windows.Forms.TextBox uxRemoteAccessPort;
        private System.Windows.Forms.Label uxRemoteAccessPortLabel;
        private System.Windows.Forms.CheckBox uxRemoteAccess;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.CheckBox uxAllowRemoteConfiguration;
        private System.Windows.Forms.Label uxInactivityUnit;
        private Label label3;
        private Label label4;
        private NumericUpDown uxInactivity;
        private NumericUpDown uxAgents;
        private Label label7;
        private Label label8;
        private Label label5;
        private Label label6;
        private Label label11;
        private Button uxConfigureEmail;
    }
}
