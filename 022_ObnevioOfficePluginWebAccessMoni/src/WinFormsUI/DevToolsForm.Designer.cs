namespace Obnevio.OfficePlugin.WebAccess.Monitor.WinFormsUI
{
    partial class DevToolsForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.TextBox textBoxOutput;
        private System.Windows.Forms.Button buttonExit;
        private System.Windows.Forms.Button buttonNotifyWarn;
        private System.Windows.Forms.Button buttonNotifyInfo;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.Button buttonClearLog;
        private System.Windows.Forms.Button button_CheckOutForm;
        private System.Windows.Forms.Button buttonWcAuthenticate;
        private System.Windows.Forms.Button buttonGetEntry1;
        private System.Windows.Forms.Button buttonOpenLocalDocumentsForm;
        private System.Windows.Forms.Button buttonMsgBoxFormYesNo;
        private System.Windows.Forms.Button buttonMsgBoxFormOk;
        private System.Windows.Forms.NotifyIcon notifyIcon1;
        private System.Windows.Forms.Button buttonDisposeSoapClient;
        private System.Windows.Forms.Button buttonAbout;
        private System.Windows.Forms.Button button_CheckInForm;
        private System.Windows.Forms.GroupBox groupBoxCheckOutById;
        private System.Windows.Forms.TextBox textBoxEntryID;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button buttonDownloadAndCheckOut;
        private System.Windows.Forms.CheckBox checkBoxPreviewFeatures;
        private System.Windows.Forms.Button buttonRefreshDocState;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.checkBoxPreviewFeatures = new System.Windows.Forms.CheckBox();
            this.groupBoxCheckOutById = new System.Windows.Forms.GroupBox();
            this.buttonDownloadAndCheckOut = new System.Windows.Forms.Button();
            this.textBoxEntryID = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.button_CheckInForm = new System.Windows.Forms.Button();
            this.buttonAbout = new System.Windows.Forms.Button();
            this.buttonDisposeSoapClient = new System.Windows.Forms.Button();
            this.buttonMsgBoxFormOk = new System.Windows.Forms.Button();
            this.buttonMsgBoxFormYesNo = new System.Windows.Forms.Button();
            this.buttonOpenLocalDocumentsForm = new System.Windows.Forms.Button();
            this.buttonGetEntry1 = new System.Windows.Forms.Button();
            this.buttonWcAuthenticate = new System.Windows.Forms.Button();
            this.button_CheckOutForm = new System.Windows.Forms.Button();
            this.buttonClearLog = new System.Windows.Forms.Button();
            this.buttonNotifyWarn = new System.Windows.Forms.Button();
            this.buttonNotifyInfo = new System.Windows.Forms.Button();
            this.buttonExit = new System.Windows.Forms.Button();
            this.textBoxOutput = new System.Windows.Forms.TextBox();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.notifyIcon1 = new System.Windows.Forms.NotifyIcon(this.components);
            this.buttonRefreshDocState = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.groupBoxCheckOutById.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer1.IsSplitterFixed = true;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.buttonRefreshDocState);
            this.splitContainer1.Panel1.Controls.Add(this.checkBoxPreviewFeatures);
            this.splitContainer1.Panel1.Controls.Add(this.groupBoxCheckOutById);
            this.splitContainer1.Panel1.Controls.Add(this.button_CheckInForm);
            this.splitContainer1.Panel1.Controls.Add(this.buttonAbout);
            this.splitContainer1.Panel1.Controls.Add(this.buttonDisposeSoapClient);
            this.splitContainer1.Panel1.Controls.Add(this.buttonMsgBoxFormOk);
            this.splitContainer1.Panel1.Controls.Add(this.buttonMsgBoxFormYesNo);
            this.splitContainer1.Panel1.Controls.Add(this.buttonOpenLocalDocumentsForm);
            this.splitContainer1.Panel1.Controls.Add(this.buttonGetEntry1);
            this.splitContainer1.Panel1.Controls.Add(this.buttonWcAuthenticate);
            this.splitContainer1.Panel1.Controls.Add(this.button_CheckOutForm);
            this.splitContainer1.Panel1.Controls.Add(this.buttonClearLog);
            this.splitContainer1.Panel1.Controls.Add(this.buttonNotifyWarn);
            this.splitContainer1.Panel1.Controls.Add(this.buttonNotifyInfo);
            this.splitContainer1.Panel1.Controls.Add(this.buttonExit);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.AutoScroll = true;
            this.splitContainer1.Panel2.Controls.Add(this.textBoxOutput);
            this.splitContainer1.Size = new System.Drawing.Size(1043, 310);
            this.splitContainer1.SplitterDistance = 153;
            this.splitContainer1.SplitterWidth = 8;
            this.splitContainer1.TabIndex = 0;
            // 
            // checkBoxPreviewFeatures
            // 
            this.checkBoxPreviewFeatures.AutoSize = true;
            this.checkBoxPreviewFeatures.Location = new System.Drawing.Point(393, 123);
            this.checkBoxPreviewFeatures.Name = "checkBoxPreviewFeatures";
            this.checkBoxPreviewFeatures.Size = new System.Drawing.Size(161, 18);
            this.checkBoxPreviewFeatures.TabIndex = 14;
            this.checkBoxPreviewFeatures.Text = "Preview Fetures Enabled";
            this.checkBoxPreviewFeatures.UseVisualStyleBackColor = true;
            this.checkBoxPreviewFeatures.CheckedChanged += new System.EventHandler(this.checkBoxPreviewFeatures_CheckedChanged);
            // 
            // groupBoxCheckOutById
            // 
            this.groupBoxCheckOutById.Controls.Add(this.buttonDownloadAndCheckOut);
            this.groupBoxCheckOutById.Controls.Add(this.textBoxEntryID);
            this.groupBoxCheckOutById.Controls.Add(this.label1);
            this.groupBoxCheckOutById.Location = new System.Drawing.Point(12, 81);
            this.groupBoxCheckOutById.Name = "groupBoxCheckOutById";
            this.groupBoxCheckOutById.Size = new System.Drawing.Size(199, 54);
            this.groupBoxCheckOutById.TabIndex = 13;
            this.groupBoxCheckOutById.TabStop = false;
            this.groupBoxCheckOutById.Text = "Download and Check Out";
            // 
            // buttonDownloadAndCheckOut
            // 
            this.buttonDownloadAndCheckOut.Location = new System.Drawing.Point(155, 21);
            this.buttonDownloadAndCheckOut.Name = "buttonDownloadAndCheckOut";
            this.buttonDownloadAndCheckOut.Size = new System.Drawing.Size(24, 22);
            this.buttonDownloadAndCheckOut.TabIndex = 15;
            this.buttonDownloadAndCheckOut.Tag = "";
            this.buttonDownloadAndCheckOut.Text = ">";
            this.buttonDownloadAndCheckOut.UseVisualStyleBackColor = true;
            this.buttonDownloadAndCheckOut.Click += new System.EventHandler(this.buttonDownloadAndCheckOut_Click);
            this.buttonDownloadAndCheckOut.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.buttonDownloadAndCheckOut_KeyPress);
            // 
            // textBoxEntryID
            // 
            this.textBoxEntryID.Location = new System.Drawing.Point(61, 21);
            this.textBoxEntryID.Name = "textBoxEntryID";
            this.textBoxEntryID.Size = new System.Drawing.Size(88, 22);
            this.textBoxEntryID.TabIndex = 1;
            this.textBoxEntryID.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxEntryID_KeyPress);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 24);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(52, 14);
            this.label1.TabIndex = 0;
            this.label1.Text = "EntryID:";
            // 
            // button_CheckInForm
            // 
            this.button_CheckInForm.Location = new System.Drawing.Point(421, 81);
            this.button_CheckInForm.Name = "button_CheckInForm";
            this.button_CheckInForm.Size = new System.Drawing.Size(200, 28);
            this.button_CheckInForm.TabIndex = 7;
            this.button_CheckInForm.Text = "Open Check In Form";
            this.button_CheckInForm.UseVisualStyleBackColor = true;
            this.button_CheckInForm.Click += new System.EventHandler(this.button_CheckInForm_Click);
            // 
            // buttonAbout
            // 
            this.buttonAbout.Location = new System.Drawing.Point(831, 9);
            this.buttonAbout.Name = "buttonAbout";
            this.buttonAbout.Size = new System.Drawing.Size(200, 28);
            this.buttonAbout.TabIndex = 11;
            this.buttonAbout.Text = "Open About Form";
            this.buttonAbout.UseVisualStyleBackColor = true;
            this.buttonAbout.Click += new System.EventHandler(this.buttonAbout_Click);
            // 
            // buttonDisposeSoapClient
            // 
            this.buttonDisposeSoapClient.Location = new System.Drawing.Point(626, 81);
            this.buttonDisposeSoapClient.Name = "buttonDisposeSoapClient";
            this.buttonDisposeSoapClient.Size = new System.Drawing.Size(200, 28);
            this.buttonDisposeSoapClient.TabIndex = 10;
            this.buttonDisposeSoapClient.Text = "Dispose SOAP client";
            this.buttonDisposeSoapClient.UseVisualStyleBackColor = true;
            this.buttonDisposeSoapClient.Click += new System.EventHandler(this.buttonDisposeSoapClient_Click);
            // 
            // buttonMsgBoxFormOk
            // 
            this.buttonMsgBoxFormOk.Location = new System.Drawing.Point(216, 45);
            this.buttonMsgBoxFormOk.Name = "buttonMsgBoxFormOk";
            this.buttonMsgBoxFormOk.Size = new System.Drawing.Size(200, 28);
            this.buttonMsgBoxFormOk.TabIndex = 4;
            this.buttonMsgBoxFormOk.Text = "Open MsgBox OK Form";
            this.buttonMsgBoxFormOk.UseVisualStyleBackColor = true;
            this.buttonMsgBoxFormOk.Click += new System.EventHandler(this.buttonMsgBoxFormOk_Click);
            // 
            // buttonMsgBoxFormYesNo
            // 
            this.buttonMsgBoxFormYesNo.Location = new System.Drawing.Point(216, 9);
            this.buttonMsgBoxFormYesNo.Name = "buttonMsgBoxFormYesNo";
            this.buttonMsgBoxFormYesNo.Size = new System.Drawing.Size(200, 28);
            this.buttonMsgBoxFormYesNo.TabIndex = 3;
            this.buttonMsgBoxFormYesNo.Text = "Open MsgBox Yes No Form";
            this.buttonMsgBoxFormYesNo.UseVisualStyleBackColor = true;
            this.buttonMsgBoxFormYesNo.Click += new System.EventHandler(this.buttonMsgBoxFormYesNo_Click);
            // 
            // buttonOpenLocalDocumentsForm
            // 
            this.buttonOpenLocalDocumentsForm.Location = new System.Drawing.Point(421, 9);
            this.buttonOpenLocalDocumentsForm.Name = "buttonOpenLocalDocumentsForm";
            this.buttonOpenLocalDocumentsForm.Size = new System.Drawing.Size(200, 28);
            this.buttonOpenLocalDocumentsForm.TabIndex = 5;
            this.buttonOpenLocalDocumentsForm.Text = "Open Local Documents Form";
            this.buttonOpenLocalDocumentsForm.UseVisualStyleBackColor = true;
            this.buttonOpenLocalDocumentsForm.Click += new System.EventHandler(this.buttonOpenLocalDocumentsForm_Click);
            // 
            // buttonGetEntry1
            // 
            this.buttonGetEntry1.Location = new System.Drawing.Point(626, 45);
            this.buttonGetEntry1.Name = "buttonGetEntry1";
            this.buttonGetEntry1.Size = new System.Drawing.Size(200, 28);
            this.buttonGetEntry1.TabIndex = 9;
            this.buttonGetEntry1.Text = "SOAP GetEntry 1";
            this.buttonGetEntry1.UseVisualStyleBackColor = true;
            this.buttonGetEntry1.Click += new System.EventHandler(this.buttonGetEntry1_Click);
            // 
            // buttonWcAuthenticate
            // 
            this.buttonWcAuthenticate.Location = new System.Drawing.Point(626, 9);
            this.buttonWcAuthenticate.Name = "buttonWcAuthenticate";
            this.buttonWcAuthenticate.Size = new System.Drawing.Size(200, 28);
            this.buttonWcAuthenticate.TabIndex = 8;
            this.buttonWcAuthenticate.Text = "SOAP Authenticate";
            this.buttonWcAuthenticate.UseVisualStyleBackColor = true;
            this.buttonWcAuthenticate.Click += new System.EventHandler(this.buttonWcAuthenticate_Click);
            // 
            // button_CheckOutForm
            // 
            this.button_CheckOutForm.Location = new System.Drawing.Point(421, 45);
            this.button_CheckOutForm.Name = "button_CheckOutForm";
            this.button_CheckOutForm.Size = new System.Drawing.Size(200, 28);
            this.button_CheckOutForm.TabIndex = 6;
            this.button_CheckOutForm.Text = "Open Check Out Form";
            this.button_CheckOutForm.UseVisualStyleBackColor = true;
            this.button_CheckOutForm.Click += new System.EventHandler(this.button_CheckOutForm_Click);
            // 
            // buttonClearLog
            // 
            this.buttonClearLog.Location = new System.Drawing.Point(577, 117);
            this.buttonClearLog.Name = "buttonClearLog";
            this.buttonClearLog.Size = new System.Drawing.Size(200, 28);
            this.buttonClearLog.TabIndex = 0;
            this.buttonClearLog.Text = "Clear Log";
            this.buttonClearLog.UseVisualStyleBackColor = true;
            this.buttonClearLog.Click += new System.EventHandler(this.buttonClearLog_Click);
            // 
            // buttonNotifyWarn
            // 
            this.buttonNotifyWarn.Location = new System.Drawing.Point(11, 45);
            this.buttonNotifyWarn.Name = "buttonNotifyWarn";
            this.buttonNotifyWarn.Size = new System.Drawing.Size(200, 28);
            this.buttonNotifyWarn.TabIndex = 2;
            this.buttonNotifyWarn.Text = "Test Toast WARN";
            this.buttonNotifyWarn.UseVisualStyleBackColor = true;
            this.buttonNotifyWarn.Click += new System.EventHandler(this.buttonNotifyWarn_Click);
            // 
            // buttonNotifyInfo
            // 
            this.buttonNotifyInfo.Location = new System.Drawing.Point(11, 9);
            this.buttonNotifyInfo.Name = "buttonNotifyInfo";
            this.buttonNotifyInfo.Size = new System.Drawing.Size(200, 28);
            this.buttonNotifyInfo.TabIndex = 1;
            this.buttonNotifyInfo.Text = "Test Toast INFO";
            this.buttonNotifyInfo.UseVisualStyleBackColor = true;
            this.buttonNotifyInfo.Click += new System.EventHandler(this.buttonNotifyInfo_Click);
            // 
            // buttonExit
            // 
            this.buttonExit.Location = new System.Drawing.Point(798, 117);
            this.buttonExit.Name = "buttonExit";
            this.buttonExit.Size = new System.Drawing.Size(200, 28);
            this.buttonExit.TabIndex = 12;
            this.buttonExit.Text = "Close App";
            this.buttonExit.UseVisualStyleBackColor = true;
            this.buttonExit.Click += new System.EventHandler(this.buttonExit_Click);
            // 
            // textBoxOutput
            // 
            this.textBoxOutput.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBoxOutput.Location = new System.Drawing.Point(0, 0);
            this.textBoxOutput.Multiline = true;
            this.textBoxOutput.Name = "textBoxOutput";
            this.textBoxOutput.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.textBoxOutput.Size = new System.Drawing.Size(1043, 149);
            this.textBoxOutput.TabIndex = 0;
            // 
            // imageList1
            // 
            this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // notifyIcon1
            // 
            this.notifyIcon1.Text = "notifyIcon1";
            this.notifyIcon1.Visible = true;
            // 
            // buttonRefreshDocState
            // 
            this.buttonRefreshDocState.Location = new System.Drawing.Point(216, 81);
            this.buttonRefreshDocState.Name = "buttonRefreshDocState";
            this.buttonRefreshDocState.Size = new System.Drawing.Size(200, 28);
            this.buttonRefreshDocState.TabIndex = 15;
            this.buttonRefreshDocState.Text = "Refresh DocState";
            this.buttonRefreshDocState.UseVisualStyleBackColor = true;
            this.buttonRefreshDocState.Click += new System.EventHandler(this.buttonRefreshDocState_Click);
            // 
            // DevToolsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.ClientSize = new System.Drawing.Size(1043, 310);
            this.Controls.Add(this.splitContainer1);
            this.Name = "DevToolsForm";
            this.Text = "Dev Tools";
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.groupBoxCheckOutById.ResumeLayout(false);
            this.groupBoxCheckOutById.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
