/*
 * Collects a password in a modal form, optionally with a second box that must match the first
 * before OK is enabled. The constructor fixes the mode once: without confirmation it hides the
 * second box and its label and shrinks the form to fit. Enter is handled twice, in
 * ProcessDialogKey and in each box's KeyUp handler. Either path moves focus from the first box to
 * the confirm box, or clicks OK. The KeyUp handlers act only after a KeyDown has reached one of
 * the boxes.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using Obnevio.Project;

namespace Obnevio.UI
{
    /// <summary>
    /// Form lets the user enter a password, and confirm it.
    /// </summary>
    public class PasswordDialog : Form
    {
        #region Private Fields

        /// <summary>
        /// Set only in the constructor. UpdateUI, ProcessDialogKey and the KeyUp handlers read it
        /// to choose the one-box or two-box behaviour.
        /// </summary>
        bool confirmStepVisible = false;

        // Keep track of whether the keyboard enter
        // key has been pressed in this form, because
        // if it has, we can start to let it to
        // dismiss the dialog.  Until the user presses
        // enter, we don't want to let enter they may have
        // pressed in other parts of the app close this window.
        bool keyHasBeenPressed = false;

        #endregion

        #region Constructors

        /// <summary>
        /// Initialize the dialog, configuring whether the form
        /// asks the user to confirm the password.
        /// </summary>
        /// <param name="showConfirmStep">True to present the user with one text
        /// box for confirmation (passwords must be typed the same for
        /// both text boxes to pass validation).  False to 
        /// ask the user to enter a password once without confirmation.</param>
        public PasswordDialog(bool showConfirmStep)
        {
            InitializeComponent();

            confirmStepVisible = showConfirmStep;

            if (!confirmStepVisible)
            {
                uxConfirmLabel.Visible = false;
                uxConfirmPassword.Visible = false;
                // Shrinks the form by the vertical gap between the two boxes' bottoms. For
                // example, bottoms at 60 and 90 on a 180-pixel form give 150.
                int newHeight = this.Height - (uxConfirmPassword.Bottom - uxPassword.Bottom);
                // The minimum is lowered before Height is set so the smaller height is not
                // clamped, and the maximum is set afterwards so the form cannot be stretched back.
                this.MinimumSize = new Size(this.MinimumSize.Width, newHeight);
                this.Height = newHeight;
                this.MaximumSize = new Size(this.MaximumSize.Width, newHeight);
            }
        }

        #endregion

        #region Properties


        /// <summary>
        /// Gets and sets the text of the password prompt label.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string PasswordLabel
        {
            get { return this.uxEnterPasswordLabel.Text; }
            set { this.uxEnterPasswordLabel.Text = value; }
        }


        #endregion

        #region Overridden methods

        /// <summary>
        /// Update the state of the OK button, then raise the
        /// <see cref="Form.Load"/> event.
        /// </summary>
        /// <param name="e">Form event args</param>
        protected override void OnLoad(EventArgs e)
        {
            // Sets OK's state before Load handlers run. With both boxes empty the texts match, so
            // OK starts enabled.
            UpdateUI();
            base.OnLoad(e);
        }

        /// <summary>
        /// In the first box, Enter is consumed by returning true after moving focus or clicking OK.
        /// In the confirm box it clicks OK and still passes the key on to the base.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (keyData == Keys.Enter)
            {
                if (uxPassword.Focused)
                {
                    if (confirmStepVisible)
                    {
                        uxConfirmPassword.SelectAll();
                        uxConfirmPassword.Focus();
                    }
                    else
                    {
                        uxOK.PerformClick();
                    }                  
                    return true;
                }
                else if (uxConfirmPassword.Focused)
                {
                    uxOK.PerformClick();
                }
            }

            return base.ProcessDialogKey(keyData);
        }

        #endregion

        private void UpdateUI()
        {
            if (confirmStepVisible)
            {
                // Outside confirm mode, OK keeps the enabled state set at design time.
                uxOK.Enabled = uxPassword.Text == uxConfirmPassword.Text;
            }

        }

        /// <summary>
        /// Both boxes' TextChanged events are wired to this handler, so editing either one
        /// re-checks the match.
        /// </summary>
        private void uxPassword_TextChanged(object sender, EventArgs e)
        {
            UpdateUI();
        }

        #region Public methods

        /// <summary>
        /// The password that the user entered for the form
        /// </summary>
        public SecureString Password
        {
            // Built from the first box only. The confirm box affects nothing but OK's enabled
            // state.
            get { return new SecureString(uxPassword.Text); }
        }


        #endregion

        private string helpKeyword = String.Empty;

        public string HelpKeyword
        {
            get { return helpKeyword; }
            set { helpKeyword = value; }
        }

        private void uxHelp_Click(object sender, EventArgs e)
        {
            if (String.IsNullOrEmpty(HelpKeyword) == false)
            {
                DordaRio.ShowHelp(this, HelpNavigator.Topic, HelpKeyword, false, HelpEventSource.HelpButton, null);
            }
        }

        /// <summary>
        /// Overrides the help handling to use the local help-button HelpKeyword, when defined.
        /// </summary>
        /// <param name="hevent"></param>
        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            // With no keyword, the request is not marked handled and no help is shown.
            if (helpKeyword != String.Empty)
            {
                DordaRio.ShowHelp(this, HelpNavigator.Topic, helpKeyword, false, HelpEventSource.HelpButton, null);
                hevent.Handled = true;
            }
        }

        private void uxPassword_KeyUp(object sender, KeyEventArgs e)
        {
            // Ignores an Enter whose key-down never reached either box, such as one pressed before
            // the dialog had focus.
            if (keyHasBeenPressed && e.KeyData == Keys.Enter)
            {
                if (confirmStepVisible)
                {
                    uxConfirmPassword.SelectAll();
                    uxConfirmPassword.Focus();
                }
                else
                {
                    uxOK.PerformClick();
                }
                e.Handled = true;
            }
        }

        private void uxConfirmPassword_KeyUp(object sender, KeyEventArgs e)
        {
            if (keyHasBeenPressed && e.KeyData == Keys.Enter)
            {
                uxOK.PerformClick();
                e.Handled = true;
            }
        }

        private void uxPassword_KeyDown(object sender, KeyEventArgs e)
        {
            // Once set by either box, it stays true for the life of the dialog.
            keyHasBeenPressed = true;
        }

        private void uxConfirmPassword_KeyDown(object sender, KeyEventArgs e)
        {
            keyHasBeenPressed = true;
        }

        #region Designer

        private IContainer components = null;
        private Label uxEnterPasswordLabel;
        private Button uxOK;
        private Button uxCancel;
        private Button uxHelp;
        private SelneDorBox uxPassword;
        private Label uxConfirmLabel;
        private SelneDorBox uxConfirmPassword;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// OK and Cancel carry DialogResult values, so clicking either closes a modal ShowDialog
        /// with that result.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(PasswordDialog));
            this.uxEnterPasswordLabel = new Label();
            this.uxOK = new Button();
            this.uxCancel = new Button();
            this.uxHelp = new Button();
            this.uxPassword = new SelneDorBox();
            this.uxConfirmLabel = new Label();
            this.uxConfirmPassword = new SelneDorBox();
            this.SuspendLayout();
            // 
            // uxEnterPasswordLabel
            // 
            resources.ApplyResources(this.uxEnterPasswordLabel, "uxEnterPasswordLabel");
            this.uxEnterPasswordLabel.AutoEllipsis = true;
            this.uxEnterPasswordLabel.Name = "uxEnterPasswordLabel";
            // 
            // uxOK
            // 
            resources.ApplyResources(this.uxOK, "uxOK");
            this.uxOK.DialogResult = DialogResult.OK;
            this.uxOK.Name = "uxOK";
            this.uxOK.UseVisualStyleBackColor = true;
            // 
            // uxCancel
            // 
            resources.ApplyResources(this.uxCancel, "uxCancel");
            this.uxCancel.DialogResult = DialogResult.Cancel;
            this.uxCancel.Name = "uxCancel";
            this.uxCancel.UseVisualStyleBackColor = true;
            // 
            // uxHelp
            // 
            resources.ApplyResources(this.uxHelp, "uxHelp");
            this.uxHelp.Name = "uxHelp";
            this.uxHelp.UseVisualStyleBackColor = true;
            this.uxHelp.Click += new EventHandler(this.uxHelp_Click);
            // 
            // uxPassword
            // 
            resources.ApplyResources(this.uxPassword, "uxPassword");
            this.uxPassword.Name = "uxPassword";
            this.uxPassword.UseInternalContextMenu = true;
            this.uxPassword.UseSystemPasswordChar = true;
            this.uxPassword.TextChanged += new EventHandler(this.uxPassword_TextChanged);
            this.uxPassword.KeyDown += new KeyEventHandler(this.uxPassword_KeyDown);
            this.uxPassword.KeyUp += new KeyEventHandler(this.uxPassword_KeyUp);
            // 
            // uxConfirmLabel
            // 
            this.uxConfirmLabel.AutoEllipsis = true;
            resources.ApplyResources(this.uxConfirmLabel, "uxConfirmLabel");
            this.uxConfirmLabel.Name = "uxConfirmLabel";
            // 
            // uxConfirmPassword
            // 
            resources.ApplyResources(this.uxConfirmPassword, "uxConfirmPassword");
            this.uxConfirmPassword.Name = "uxConfirmPassword";
            this.uxConfirmPassword.UseInternalContextMenu = true;
            this.uxConfirmPassword.UseSystemPasswordChar = true;
            this.uxConfirmPassword.TextChanged += new EventHandler(this.uxPassword_TextChanged);
            this.uxConfirmPassword.KeyDown += new KeyEventHandler(this.uxConfirmPassword_KeyDown);
            this.uxConfirmPassword.KeyUp += new KeyEventHandler(this.uxConfirmPassword_KeyUp);
            // 
            // PasswordDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.uxCancel;
            this.Controls.Add(this.uxConfirmPassword);
            this.Controls.Add(this.uxConfirmLabel);
            this.Controls.Add(this.uxPassword);
            this.Controls.Add(this.uxCancel);
            this.Controls.Add(this.uxOK);
            this.Controls.Add(this.uxEnterPasswordLabel);
            this.Controls.Add(this.uxHelp);
            this.DoubleBuffered = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PasswordDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
