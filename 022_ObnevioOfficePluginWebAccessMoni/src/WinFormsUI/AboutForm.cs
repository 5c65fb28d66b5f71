using Obnevio.OfficePlugin.WebAccess.Monitor.Properties;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;

namespace Obnevio.OfficePlugin.WebAccess.Monitor.WinFormsUI
{
    public class AboutForm : FormBase
    {

        readonly MainForm _MainForm;
        /// <summary>
        /// Start of the current ten-second click window; the default value makes the first click
        /// always open a new window.
        /// </summary>
        DateTime _firstRecentClickTime_To_OpenDevTools;
        int _recentClickCount_To_OpenDevTools;

        public AboutForm(MainForm mainForm)
        {
            _MainForm = mainForm ?? throw new ArgumentNullException(nameof(mainForm));

            InitializeComponent();

            Assembly asm = typeof(AboutForm).Assembly;
            FileVersionInfo productInfo = FileVersionInfo.GetVersionInfo(asm.Location);

            Text = AccessibleName = Resources.About + " " + NoTranslateResources.Obnevio_Office_Integration;
            buttonViewLogs.Text = buttonViewLogs.AccessibleName = Resources.Button_View_Logs;
            buttonHelp.Text = buttonHelp.AccessibleName = Resources.Button_Help;
            buttonOK.Text = buttonOK.AccessibleName = Resources.Button_OK;
            
            textBoxAbout.Text =
                NoTranslateResources.Obnevio_Office_Integration + Environment.NewLine
                + asm.GetName().Version?.ToString() + Environment.NewLine
                + Environment.NewLine
                + productInfo.LegalCopyright;

            // Centered layout: buttons are packed left to right from buttonViewLogs, and the form
            // is widened to keep equal side margins.
            AdjustButtonsPositionAndFormSize(centerAll: true, buttonViewLogs, buttonHelp, buttonOK);
        }


        private void buttonOK_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void buttonViewLogs_Click(object sender, EventArgs e)
        {
            try
            {
                // Shell execute opens the logs directory with its default handler; any failure is
                // ignored.
                Process.Start(new ProcessStartInfo() { UseShellExecute = true, FileName = Logger.LogsDirectory });
            }
            catch { }
        }
        private void buttonHelp_Click(object sender, EventArgs e)
        {
            try
            {
                // Opened through shell execute with the default handler; any failure is ignored.
                Process.Start(new ProcessStartInfo() { UseShellExecute = true, FileName = "https://docs.example/en-us/Content/Working_with_Doc_Contents.htm#WorkingwithMicrosoftOfficeDocuments" });
            }
            catch { }
        }
        private void textBoxAbout_Click(object sender, EventArgs e)
        {
            ShowDevToolsForm_If_7_calls_within_10_seconds(sender, e);
        }

        /// <summary>
        /// The window resets when more than 10 s have passed since its first click, not since the
        /// last one. Clicks at 0 to 6 s show the form on the seventh. Clicks at 0 to 5 s and then
        /// at 11 s restart the count at 1. From 7 on, each further click inside the window calls
        /// ShowDevToolsForm again.
        /// </summary>
        void ShowDevToolsForm_If_7_calls_within_10_seconds(object sender, EventArgs e)
        {
            var timeNow = DateTime.UtcNow;
            if ((timeNow - this._firstRecentClickTime_To_OpenDevTools) > TimeSpan.FromSeconds(10))
            {
                this._firstRecentClickTime_To_OpenDevTools = timeNow;
                this._recentClickCount_To_OpenDevTools = 0;
            }
            _recentClickCount_To_OpenDevTools++;

            if (this._recentClickCount_To_OpenDevTools >= 7)
            {
                this._MainForm.ShowDevToolsForm();
            }
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Designer layout; the constructor replaces the placeholder texts and button positions.
        /// buttonOK returns Cancel and is the CancelButton, so Esc closes the dialog.
        /// </summary>
        private void InitializeComponent()
        {
            this.buttonOK = new System.Windows.Forms.Button();
            this.textBoxAbout = new System.Windows.Forms.TextBox();
            this.buttonViewLogs = new System.Windows.Forms.Button();
            this.buttonHelp = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            this.buttonOK.AutoSize = true;
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonOK.Location = new System.Drawing.Point(259, 145);
            this.buttonOK.MinimumSize = new System.Drawing.Size(110, 28);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Padding = new System.Windows.Forms.Padding(12, 0, 12, 0);
            this.buttonOK.Size = new System.Drawing.Size(110, 28);
            this.buttonOK.TabIndex = 0;
            this.buttonOK.Text = "_OK_";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // textBoxAbout
            // 
            this.textBoxAbout.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxAbout.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxAbout.Location = new System.Drawing.Point(9, 9);
            this.textBoxAbout.Multiline = true;
            this.textBoxAbout.Name = "textBoxAbout";
            this.textBoxAbout.ReadOnly = true;
            this.textBoxAbout.Size = new System.Drawing.Size(365, 126);
            this.textBoxAbout.TabIndex = 3;
            this.textBoxAbout.Text = "Obnevio Office Integration\r\n0.0.0.0\r\n\r\nCopyright 2000 Obnevio";
            this.textBoxAbout.Click += new System.EventHandler(this.textBoxAbout_Click);
            // 
            // buttonViewLogs
            // 
            this.buttonViewLogs.AutoSize = true;
            this.buttonViewLogs.Location = new System.Drawing.Point(17, 145);
            this.buttonViewLogs.MinimumSize = new System.Drawing.Size(110, 28);
            this.buttonViewLogs.Name = "buttonViewLogs";
            this.buttonViewLogs.Padding = new System.Windows.Forms.Padding(12, 0, 12, 0);
            this.buttonViewLogs.Size = new System.Drawing.Size(120, 28);
            this.buttonViewLogs.TabIndex = 2;
            this.buttonViewLogs.Text = "_VIEW LOGS_";
            this.buttonViewLogs.UseVisualStyleBackColor = true;
            this.buttonViewLogs.Click += new System.EventHandler(this.buttonViewLogs_Click);
            // 
            // buttonHelp
            // 
            this.buttonHelp.AutoSize = true;
            this.buttonHelp.Location = new System.Drawing.Point(143, 145);
            this.buttonHelp.MinimumSize = new System.Drawing.Size(110, 28);
            this.buttonHelp.Name = "buttonHelp";
            this.buttonHelp.Padding = new System.Windows.Forms.Padding(12, 0, 12, 0);
            this.buttonHelp.Size = new System.Drawing.Size(110, 28);
            this.buttonHelp.TabIndex = 1;
            this.buttonHelp.Text = "_HELP_";
            this.buttonHelp.UseVisualStyleBackColor = true;
            this.buttonHelp.Click += new System.EventHandler(this.buttonHelp_Click);
            // 
            // AboutForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.CancelButton = this.buttonOK;
            this.ClientSize = new System.Drawing.Size(385, 182);
            this.Controls.Add(this.buttonHelp);
            this.Controls.Add(this.buttonViewLogs);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.textBoxAbout);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AboutForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "AboutForm";
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #region Fields
        private IContainer components;
        private Button buttonOK;
        private TextBox textBoxAbout;
        private Button buttonViewLogs;
        private Button buttonHelp;
        #endregion

    }
}
