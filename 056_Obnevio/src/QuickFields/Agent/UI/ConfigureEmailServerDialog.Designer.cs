using System;
using System.Windows.Forms;
namespace Obnevio.QuickFields.Agent.UI
{
	partial class ConfigureEmailServerDialog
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
            this.uxSMTPSettings = new System.Windows.Forms.GroupBox();
            this.uxPassword = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.uxUsername = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.uxDefaultAuthentication = new System.Windows.Forms.CheckBox();
            this.uxUseSSL = new System.Windows.Forms.CheckBox();
            this.uxPort = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.uxEmailServerName = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.uxEmailSettings = new System.Windows.Forms.GroupBox();
            this.uxRecipients = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.uxSubject = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.uxSenderAddress = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.uxValidation = new System.Windows.Forms.GroupBox();
            this.uxTestButton = new System.Windows.Forms.Button();
            this.uxTestEmailAddress = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.uxEmailEnabled = new System.Windows.Forms.CheckBox();
            this.uxOK = new System.Windows.Forms.Button();
            this.uxCancel = new System.Windows.Forms.Button();
            this.uxHelp = new System.Windows.Forms.Button();
            this.schedulingOptions = new System.Windows.Forms.GroupBox();
            this.label8 = new System.Windows.Forms.Label();
            this.uxStartTime = new System.Windows.Forms.DateTimePicker();
            this.uxSunday = new System.Windows.Forms.CheckBox();
            this.uxSaturday = new System.Windows.Forms.CheckBox();
            this.uxFriday = new System.Windows.Forms.CheckBox();
            this.uxThursday = new System.Windows.Forms.CheckBox();
            this.uxWednesday = new System.Windows.Forms.CheckBox();
            this.uxTuesday = new System.Windows.Forms.CheckBox();
            this.uxMonday = new System.Windows.Forms.CheckBox();
            this.uxScheduled = new System.Windows.Forms.RadioButton();
            this.uxSessionEnd = new System.Windows.Forms.RadioButton();
            this.uxSMTPSettings.SuspendLayout();
            this.uxEmailSettings.SuspendLayout();
            this.uxValidation.SuspendLayout();
            this.schedulingOptions.SuspendLayout();
            this.SuspendLayout();
            // 
            // uxSMTPSettings
            // 
            this.uxSMTPSettings.Controls.Add(this.uxPassword);
            this.uxSMTPSettings.Controls.Add(this.label4);
            this.uxSMTPSettings.Controls.Add(this.uxUsername);
            this.uxSMTPSettings.Controls.Add(this.label3);
            this.uxSMTPSettings.Controls.Add(this.uxDefaultAuthentication);
            this.uxSMTPSettings.Controls.Add(this.uxUseSSL);
            this.uxSMTPSettings.Controls.Add(this.uxPort);
            this.uxSMTPSettings.Controls.Add(this.label2);
            this.uxSMTPSettings.Controls.Add(this.uxEmailServerName);
            this.uxSMTPSettings.Controls.Add(this.label1);
            this.uxSMTPSettings.Location = new System.Drawing.Point(6, 35);
            this.uxSMTPSettings.Name = "uxSMTPSettings";
            this.uxSMTPSettings.Size = new System.Drawing.Size(421, 198);
            this.uxSMTPSettings.TabIndex = 0;
            this.uxSMTPSettings.TabStop = false;
            this.uxSMTPSettings.Text = "SMTP Settings";
            // 
            // uxPassword
            // 
            this.uxPassword.Location = new System.Drawing.Point(35, 169);
            this.uxPassword.Name = "uxPassword";
            this.uxPassword.Size = new System.Drawing.Size(377, 20);
            this.uxPassword.TabIndex = 9;
            this.uxPassword.UseSystemPasswordChar = true;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(32, 153);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(56, 13);
            this.label4.TabIndex = 8;
            this.label4.Text = "Password:";
            // 
            // uxUsername
            // 
            this.uxUsername.Location = new System.Drawing.Point(35, 125);
            this.uxUsername.Name = "uxUsername";
            this.uxUsername.Size = new System.Drawing.Size(380, 20);
            this.uxUsername.TabIndex = 7;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(32, 108);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(61, 13);
            this.label3.TabIndex = 6;
            this.label3.Text = "User name:";
            // 
            // uxDefaultAuthentication
            // 
            this.uxDefaultAuthentication.AutoSize = true;
            this.uxDefaultAuthentication.Location = new System.Drawing.Point(10, 88);
            this.uxDefaultAuthentication.Name = "uxDefaultAuthentication";
            this.uxDefaultAuthentication.Size = new System.Drawing.Size(150, 17);
            this.uxDefaultAuthentication.TabIndex = 5;
            this.uxDefaultAuthentication.Text = "Use default authentication";
            this.uxDefaultAuthentication.UseVisualStyleBackColor = true;
            this.uxDefaultAuthentication.CheckedChanged += new System.EventHandler(this.uxDefaultAuthentication_CheckedChanged);
            // 
            // uxUseSSL
            // 
            this.uxUseSSL.AutoSize = true;
            this.uxUseSSL.Location = new System.Drawing.Point(10, 64);
            this.uxUseSSL.Name = "uxUseSSL";
            this.uxUseSSL.Size = new System.Drawing.Size(68, 17);
            this.uxUseSSL.TabIndex = 4;
            this.uxUseSSL.Text = "Use TLS";
            this.uxUseSSL.UseVisualStyleBackColor = true;
            // 
            // uxPort
            // 
            this.uxPort.Location = new System.Drawing.Point(315, 36);
            this.uxPort.Name = "uxPort";
            this.uxPort.Size = new System.Drawing.Size(100, 20);
            this.uxPort.TabIndex = 3;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(312, 20);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(29, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Port:";
            // 
            // uxEmailServerName
            // 
            this.uxEmailServerName.Location = new System.Drawing.Point(10, 37);
            this.uxEmailServerName.Name = "uxEmailServerName";
            this.uxEmailServerName.Size = new System.Drawing.Size(299, 20);
            this.uxEmailServerName.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(7, 20);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(41, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Server:";
            // 
            // uxEmailSettings
            // 
            this.uxEmailSettings.Controls.Add(this.uxRecipients);
            this.uxEmailSettings.Controls.Add(this.label9);
            this.uxEmailSettings.Controls.Add(this.uxSubject);
            this.uxEmailSettings.Controls.Add(this.label6);
            this.uxEmailSettings.Controls.Add(this.uxSenderAddress);
            this.uxEmailSettings.Controls.Add(this.label5);
            this.uxEmailSettings.Location = new System.Drawing.Point(6, 240);
            this.uxEmailSettings.Name = "uxEmailSettings";
            this.uxEmailSettings.Size = new System.Drawing.Size(421, 155);
            this.uxEmailSettings.TabIndex = 1;
            this.uxEmailSettings.TabStop = false;
            this.uxEmailSettings.Text = "E-mail Settings";
            // 
            // uxRecipients
            // 
            this.uxRecipients.Location = new System.Drawing.Point(10, 80);
            this.uxRecipients.Name = "uxRecipients";
            this.uxRecipients.Size = new System.Drawing.Size(402, 20);
            this.uxRecipients.TabIndex = 5;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(7, 64);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(57, 13);
            this.label9.TabIndex = 4;
            this.label9.Text = "Recipients";
            // 
            // uxSubject
            // 
            this.uxSubject.Location = new System.Drawing.Point(10, 122);
            this.uxSubject.Name = "uxSubject";
            this.uxSubject.Size = new System.Drawing.Size(402, 20);
            this.uxSubject.TabIndex = 3;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(7, 105);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(81, 13);
            this.label6.TabIndex = 2;
            this.label6.Text = "Default subject:";
            // 
            // uxSenderAddress
            // 
            this.uxSenderAddress.Location = new System.Drawing.Point(10, 36);
            this.uxSenderAddress.Name = "uxSenderAddress";
            this.uxSenderAddress.Size = new System.Drawing.Size(402, 20);
            this.uxSenderAddress.TabIndex = 1;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(7, 20);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(84, 13);
            this.label5.TabIndex = 0;
            this.label5.Text = "Sender address:";
            // 
            // uxValidation
            // 
            this.uxValidation.Controls.Add(this.uxTestButton);
            this.uxValidation.Controls.Add(this.uxTestEmailAddress);
            this.uxValidation.Controls.Add(this.label7);
            this.uxValidation.Location = new System.Drawing.Point(6, 401);
            this.uxValidation.Name = "uxValidation";
            this.uxValidation.Size = new System.Drawing.Size(421, 72);
            this.uxValidation.TabIndex = 2;
            this.uxValidation.TabStop = false;
            this.uxValidation.Text = "Validation";
            // 
            // uxTestButton
            // 
            this.uxTestButton.Location = new System.Drawing.Point(340, 36);
            this.uxTestButton.Name = "uxTestButton";
            this.uxTestButton.Size = new System.Drawing.Size(75, 23);
            this.uxTestButton.TabIndex = 2;
            this.uxTestButton.Text = "Test";
            this.uxTestButton.UseVisualStyleBackColor = true;
            this.uxTestButton.Click += new System.EventHandler(this.uxTestButton_Click);
            // 
            // uxTestEmailAddress
            // 
            this.uxTestEmailAddress.Location = new System.Drawing.Point(10, 36);
            this.uxTestEmailAddress.Name = "uxTestEmailAddress";
            this.uxTestEmailAddress.Size = new System.Drawing.Size(322, 20);
            this.uxTestEmailAddress.TabIndex = 1;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(7, 20);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(263, 13);
            this.label7.TabIndex = 0;
            this.label7.Text = "Test the e-mail settings by providing an e-mail address:";
            // 
            // uxEmailEnabled
            // 
            this.uxEmailEnabled.AutoSize = true;
            this.uxEmailEnabled.Location = new System.Drawing.Point(6, 12);
            this.uxEmailEnabled.Name = "uxEmailEnabled";
            this.uxEmailEnabled.Size = new System.Drawing.Size(65, 17);
            this.uxEmailEnabled.TabIndex = 3;
            this.uxEmailEnabled.Text = "Enabled";
            this.uxEmailEnabled.UseVisualStyleBackColor = true;
            // 
            // uxOK
            // 
            this.uxOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.uxOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.uxOK.Location = new System.Drawing.Point(189, 690);
            this.uxOK.Name = "uxOK";
            this.uxOK.Size = new System.Drawing.Size(75, 23);
            this.uxOK.TabIndex = 4;
            this.uxOK.Text = "&OK";
            this.uxOK.UseVisualStyleBackColor = true;
            // 
            // uxCancel
            // 
            this.uxCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.uxCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.uxCancel.Location = new System.Drawing.Point(270, 690);
            this.uxCancel.Name = "uxCancel";
            this.uxCancel.Size = new System.Drawing.Size(75, 23);
            this.uxCancel.TabIndex = 5;
            this.uxCancel.Text = "&Cancel";
            this.uxCancel.UseVisualStyleBackColor = true;
            // 
            // uxHelp
            // 
            this.uxHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.uxHelp.Location = new System.Drawing.Point(352, 690);
            this.uxHelp.Name = "uxHelp";
            this.uxHelp.Size = new System.Drawing.Size(75, 23);
            this.uxHelp.TabIndex = 6;
            this.uxHelp.Text = "&Help";
            this.uxHelp.UseVisualStyleBackColor = true;
            this.uxHelp.Click += new System.EventHandler(this.uxHelp_Click);
            // 
            // schedulingOptions
            // 
            this.schedulingOptions.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left))));
            this.schedulingOptions.Controls.Add(this.label8);
            this.schedulingOptions.Controls.Add(this.uxStartTime);
            this.schedulingOptions.Controls.Add(this.uxSunday);
            this.schedulingOptions.Controls.Add(this.uxSaturday);
            this.schedulingOptions.Controls.Add(this.uxFriday);
            this.schedulingOptions.Controls.Add(this.uxThursday);
            this.schedulingOptions.Controls.Add(this.uxWednesday);
            this.schedulingOptions.Controls.Add(this.uxTuesday);
            this.schedulingOptions.Controls.Add(this.uxMonday);
            this.schedulingOptions.Controls.Add(this.uxScheduled);
            this.schedulingOptions.Controls.Add(this.uxSessionEnd);
            this.schedulingOptions.Location = new System.Drawing.Point(6, 480);
            this.schedulingOptions.Name = "schedulingOptions";
            this.schedulingOptions.Size = new System.Drawing.Size(421, 195);
            this.schedulingOptions.TabIndex = 8;
            this.schedulingOptions.TabStop = false;
            this.schedulingOptions.Text = "Scheduling options";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(35, 141);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(33, 13);
            this.label8.TabIndex = 10;
            this.label8.Text = "Time:";
            // 
            // uxStartTime
            // 
            this.uxStartTime.Format = System.Windows.Forms.DateTimePickerFormat.Time;
            this.uxStartTime.Location = new System.Drawing.Point(35, 160);
            this.uxStartTime.Name = "uxStartTime";
            this.uxStartTime.Size = new System.Drawing.Size(125, 20);
            this.uxStartTime.TabIndex = 9;
            // 
            // uxSunday
            // 
            this.uxSunday.AutoSize = true;
            this.uxSunday.Location = new System.Drawing.Point(238, 68);
            this.uxSunday.Name = "uxSunday";
            this.uxSunday.Size = new System.Drawing.Size(62, 17);
            this.uxSunday.TabIndex = 8;
            this.uxSunday.Text = "Sunday";
            this.uxSunday.UseVisualStyleBackColor = true;
            // 
            // uxSaturday
            // 
            this.uxSaturday.AutoSize = true;
            this.uxSaturday.Location = new System.Drawing.Point(137, 114);
            this.uxSaturday.Name = "uxSaturday";
            this.uxSaturday.Size = new System.Drawing.Size(68, 17);
            this.uxSaturday.TabIndex = 7;
            this.uxSaturday.Text = "Saturday";
            this.uxSaturday.UseVisualStyleBackColor = true;
            // 
            // uxFriday
            // 
            this.uxFriday.AutoSize = true;
            this.uxFriday.Location = new System.Drawing.Point(137, 91);
            this.uxFriday.Name = "uxFriday";
            this.uxFriday.Size = new System.Drawing.Size(54, 17);
            this.uxFriday.TabIndex = 6;
            this.uxFriday.Text = "Friday";
            this.uxFriday.UseVisualStyleBackColor = true;
            // 
            // uxThursday
            // 
            this.uxThursday.AutoSize = true;
            this.uxThursday.Location = new System.Drawing.Point(137, 68);
            this.uxThursday.Name = "uxThursday";
            this.uxThursday.Size = new System.Drawing.Size(70, 17);
            this.uxThursday.TabIndex = 5;
            this.uxThursday.Text = "Thursday";
            this.uxThursday.UseVisualStyleBackColor = true;
            // 
            // uxWednesday
            // 
            this.uxWednesday.AutoSize = true;
            this.uxWednesday.Location = new System.Drawing.Point(35, 114);
            this.uxWednesday.Name = "uxWednesday";
            this.uxWednesday.Size = new System.Drawing.Size(83, 17);
            this.uxWednesday.TabIndex = 4;
            this.uxWednesday.Text = "Wednesday";
            this.uxWednesday.UseVisualStyleBackColor = true;
            // 
            // uxTuesday
            // 
            this.uxTuesday.AutoSize = true;
            this.uxTuesday.Location = new System.Drawing.Point(35, 91);
            this.uxTuesday.Name = "uxTuesday";
            this.uxTuesday.Size = new System.Drawing.Size(67, 17);
            this.uxTuesday.TabIndex = 3;
            this.uxTuesday.Text = "Tuesday";
            this.uxTuesday.UseVisualStyleBackColor = true;
            // 
            // uxMonday
            // 
            this.uxMonday.AutoSize = true;
            this.uxMonday.Location = new System.Drawing.Point(35, 68);
            this.uxMonday.Name = "uxMonday";
            this.uxMonday.Size = new System.Drawing.Size(64, 17);
            this.uxMonday.TabIndex = 2;
            this.uxMonday.Text = "Monday";
            this.uxMonday.UseVisualStyleBackColor = true;
            // 
            // uxScheduled
            // 
            this.uxScheduled.AutoSize = true;
            this.uxScheduled.Location = new System.Drawing.Point(10, 44);
            this.uxScheduled.Name = "uxScheduled";
            this.uxScheduled.Size = new System.Drawing.Size(106, 17);
            this.uxScheduled.TabIndex = 1;
            this.uxScheduled.TabStop = true;
            this.uxScheduled.Text = "When scheduled";
            this.uxScheduled.UseVisualStyleBackColor = true;
            // 
            // uxSessionEnd
            // 
            this.uxSessionEnd.AutoSize = true;
            this.uxSessionEnd.Location = new System.Drawing.Point(10, 20);
            this.uxSessionEnd.Name = "uxSessionEnd";
            this.uxSessionEnd.Size = new System.Drawing.Size(118, 17);
            this.uxSessionEnd.TabIndex = 0;
            this.uxSessionEnd.TabStop = true;
            this.uxSessionEnd.Text = "When session ends";
            this.uxSessionEnd.UseVisualStyleBackColor = true;
            this.uxSessionEnd.CheckedChanged += new System.EventHandler(this.uxSessionEnd_CheckedChanged);
            // 
            // ConfigureEmailServerDialog
            // 
            this.AcceptButton = this.uxOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.uxCancel;
            this.ClientSize = new System.Drawing.Size(445, 725);
            this.Controls.Add(this.schedulingOptions);
            this.Controls.Add(this.uxHelp);
            this.Controls.Add(this.uxCancel);
            this.Controls.Add(this.uxOK);
            this.Controls.Add(this.uxEmailEnabled);
            this.Controls.Add(this.uxValidation);
            this.Controls.Add(this.uxEmailSettings);
            this.Controls.Add(this.uxSMTPSettings);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(461, 763);
            this.Name = "ConfigureEmailServerDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "E-mail Server Properties";
            this.uxSMTPSettings.ResumeLayout(false);
            this.uxSMTPSettings.PerformLayout();
            this.uxEmailSettings.ResumeLayout(false);
            this.uxEmailSettings.PerformLayout();
            this.uxValidation.ResumeLayout(false);
            this.uxValidation.PerformLayout();
            this.schedulingOptions.ResumeLayout(false);
            this.schedulingOptions.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		#endregion

        private GroupBox uxSMTPSettings;
        private TextBox uxPassword;
        private Label label4;
        private TextBox uxUsername;
        private Label label3;
        private CheckBox uxDefaultAuthentication;
        private CheckBox uxUseSSL;
        private TextBox uxPort;
        private Label label2;
        private TextBox uxEmailServerName;
        private Label label1;
        private GroupBox uxEmailSettings;
        private TextBox uxSubject;
        private Label label6;
        private TextBox uxSenderAddress;
        private Label label5;
        private GroupBox uxValidation;
        private Button uxTestButton;
        private TextBox uxTestEmailAddress;
        private Label label7;
        private CheckBox uxEmailEnabled;
        private Button uxOK;
        private Button uxCancel;
        private Button uxHelp;
        private GroupBox schedulingOptions;
        private CheckBox uxSunday;
        private CheckBox uxSaturday;
        private CheckBox uxFriday;
        private CheckBox uxThursday;
        private CheckBox uxWednesday;
        private CheckBox uxTuesday;
        private CheckBox uxMonday;
        private RadioButton uxScheduled;
        private RadioButton uxSessionEnd;
        private Label label8;
        private DateTimePicker uxStartTime;
        private TextBox uxRecipients;
        private Label label9;
	}
}
