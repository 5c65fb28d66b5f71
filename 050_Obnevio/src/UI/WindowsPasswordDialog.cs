/*
 * Asks for a user name and a password typed twice. Both password boxes share one TextChanged
 * handler that enables OK only while their texts match, and the same check runs on load. No
 * AcceptButton is set, so ProcessDialogKey turns Enter in either password box into a click on OK.
 * Help, from the button or F1, is shown only when HelpKeyword is not empty.
 */
namespace Obnevio.UI
{
    using System;
    using System.Windows.Forms;
    using System.ComponentModel;
    using Obnevio.Project;

    public class WindowsPasswordDialog : Form
    {
        private IContainer components;
        private Label label1;
        private Button uxOK;
        private Button uxCancel;
        private Button uxHelp;
        private SelneDorBox uxPassword;
        private Label uxConfirmLabel;
        private SelneDorBox uxConfirmPassword;
        private Label label3;
        private SelneDorBox uxUserName;
        private Label label2;
        /// <summary>
        /// Empty means the Help button and F1 show nothing.
        /// </summary>
        private string helpKeyword = string.Empty;

        public WindowsPasswordDialog()
        {
            this.InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            this.UpdateUI();
            base.OnLoad(e);
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Enter in the password box clicks OK and is consumed; in the confirm box it clicks OK
            // and is still passed to the base handler.
            if (keyData == Keys.Return)
            {
                if (uxPassword.Focused)
                {
                    this.uxOK.PerformClick();
                    return true;
                }
                if (uxConfirmPassword.Focused)
                {
                    this.uxOK.PerformClick();
                }
            }
            return base.ProcessDialogKey(keyData);
        }

        private void UpdateUI()
        {
            // Two empty boxes count as matching, so OK is enabled when both are blank.
            this.uxOK.Enabled = uxPassword.Text == uxConfirmPassword.Text;
        }

        private void uxPassword_TextChanged(object sender, EventArgs e)
        {
            this.UpdateUI();
        }

        public string User
        {
            get
            {
                return uxUserName.Text;
            }
            set
            {
                uxUserName.Text = value;
            }
        }

        /// <summary>
        /// A new SecureString is built from the box text on every read.
        /// </summary>
        public SecureString Password
        {
            get
            {
                return new SecureString(uxPassword.Text);
            }
        }

        public string HelpKeyword
        {
            get
            {
                return this.helpKeyword;
            }
            set
            {
                this.helpKeyword = value;
            }
        }

        private void uxHelp_Click(object sender, EventArgs e)
        {
            if (helpKeyword != string.Empty) 
                DordaRio.ShowHelp(this, HelpNavigator.Topic, helpKeyword, false, HelpEventSource.Other);
        }

        /// <summary>
        /// The request is marked handled only when a topic is shown; the base method is not called
        /// in either case.
        /// </summary>
        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            if (helpKeyword != string.Empty) 
            {
                DordaRio.ShowHelp(this, HelpNavigator.Topic, helpKeyword, false, HelpEventSource.Other);
                hevent.Handled = true;
            }
        }
        
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WindowsPasswordDialog));
            this.label1 = new System.Windows.Forms.Label();
            this.uxOK = new System.Windows.Forms.Button();
            this.uxCancel = new System.Windows.Forms.Button();
            this.uxHelp = new System.Windows.Forms.Button();
            this.uxPassword = new SelneDorBox();
            this.uxConfirmLabel = new System.Windows.Forms.Label();
            this.uxConfirmPassword = new SelneDorBox();
            this.label3 = new System.Windows.Forms.Label();
            this.uxUserName = new SelneDorBox();
            this.label2 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // uxOK
            // 
            resources.ApplyResources(this.uxOK, "uxOK");
            this.uxOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.uxOK.Name = "uxOK";
            this.uxOK.UseVisualStyleBackColor = true;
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
            // uxPassword
            // 
            resources.ApplyResources(this.uxPassword, "uxPassword");
            this.uxPassword.Name = "uxPassword";
            this.uxPassword.UseInternalContextMenu = true;
            this.uxPassword.UseSystemPasswordChar = true;
            this.uxPassword.TextChanged += new System.EventHandler(this.uxPassword_TextChanged);
            // 
            // uxConfirmLabel
            // 
            resources.ApplyResources(this.uxConfirmLabel, "uxConfirmLabel");
            this.uxConfirmLabel.Name = "uxConfirmLabel";
            // 
            // uxConfirmPassword
            // 
            resources.ApplyResources(this.uxConfirmPassword, "uxConfirmPassword");
            this.uxConfirmPassword.Name = "uxConfirmPassword";
            this.uxConfirmPassword.UseInternalContextMenu = true;
            this.uxConfirmPassword.UseSystemPasswordChar = true;
            this.uxConfirmPassword.TextChanged += new System.EventHandler(this.uxPassword_TextChanged);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // uxUserName
            // 
            resources.ApplyResources(this.uxUserName, "uxUserName");
            this.uxUserName.Name = "uxUserName";
            this.uxUserName.UseInternalContextMenu = true;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // WindowsPasswordDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.uxCancel;
            this.Controls.Add(this.uxUserName);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.uxConfirmPassword);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.uxHelp);
            this.Controls.Add(this.uxConfirmLabel);
            this.Controls.Add(this.uxCancel);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.uxPassword);
            this.Controls.Add(this.uxOK);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WindowsPasswordDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
