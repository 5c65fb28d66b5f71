/*
 * Collects a password in a fixed-size form that shows a prompt and a session path, and then hands
 * the typed text back through Password. The OK and Cancel buttons carry DialogResult values, so
 * ShowDialog returns OK or Cancel; OK is enabled only while the password box holds text. Help
 * requests open a help topic instead of the system's help handling. PathLabel is the label that
 * shows the path: it draws its own text with TextRenderer, and when AutoEllipsis is on it shortens
 * the middle of a long path.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Obnevio.QuickFields.Agent.UI
{
	public class PasswordDialog : System.Windows.Forms.Form
	{
        private IContainer components;
        private Button uxOK;
        private Button uxCancel;
        private Label uxPrompt;
        private Label uxPasswordLabel;
        private TextBox uxPassword;
        private Label uxSessionLabel;
        private PathLabel uxSession;

        public PasswordDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Prompt and path are assigned after InitializeComponent because that is where the
        /// controls are created.
        /// </summary>
        public PasswordDialog(string prompt, string path)
        {
            InitializeComponent();
            uxPrompt.Text = prompt;
            uxSession.Text = path;
        }

        public string Password
        {
            // The text box masks its input through UseSystemPasswordChar, but this returns the
            // text as typed.
            get { return uxPassword.Text; }
        }

        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            ShowHelp();

            // suppress help button handling by the operating system by setting the
            // HelpEventArgs.Handled property to true.
            hevent.Handled = true;

            // The base call still runs after Handled is set, so HelpRequested subscribers on this
            // form are raised.
            base.OnHelpRequested(hevent);
        }

        private void ShowHelp()
        {
            // Passes this form as the parent and names one help page as the topic.
            DordaRio.ShowHelp(this, HelpNavigator.Topic, "Session Files.htm");
        }

        private void HandlePasswordTextChanged(object sender, EventArgs e)
        {
            // Clearing the box disables OK, and a disabled AcceptButton cannot close the dialog
            // with OK from the Enter key.
            this.uxOK.Enabled = !String.IsNullOrEmpty(this.uxPassword.Text);
        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// InitializeComponent never assigns components, so this check keeps Dispose from
				// dereferencing null.
				if(components != null)
				{
					components.Dispose();
				}
            }
			base.Dispose( disposing );
        }

		/// <summary>
		/// Sizes, positions and texts come from the form's resources through ApplyResources;
		/// AcceptButton and CancelButton tie Enter and Escape to OK and Cancel.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PasswordDialog));
            this.uxOK = new System.Windows.Forms.Button();
            this.uxCancel = new System.Windows.Forms.Button();
            this.uxPrompt = new System.Windows.Forms.Label();
            this.uxPasswordLabel = new System.Windows.Forms.Label();
            this.uxPassword = new System.Windows.Forms.TextBox();
            this.uxSessionLabel = new System.Windows.Forms.Label();
            this.uxSession = new PathLabel();
            this.SuspendLayout();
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
            // uxPrompt
            // 
            resources.ApplyResources(this.uxPrompt, "uxPrompt");
            this.uxPrompt.AutoEllipsis = true;
            this.uxPrompt.Name = "uxPrompt";
            // 
            // uxPasswordLabel
            // 
            resources.ApplyResources(this.uxPasswordLabel, "uxPasswordLabel");
            this.uxPasswordLabel.Name = "uxPasswordLabel";
            // 
            // uxPassword
            // 
            resources.ApplyResources(this.uxPassword, "uxPassword");
            this.uxPassword.Name = "uxPassword";
            this.uxPassword.UseSystemPasswordChar = true;
            this.uxPassword.TextChanged += new System.EventHandler(this.HandlePasswordTextChanged);
            // 
            // uxSessionLabel
            // 
            resources.ApplyResources(this.uxSessionLabel, "uxSessionLabel");
            this.uxSessionLabel.Name = "uxSessionLabel";
            // 
            // uxSession
            // 
            resources.ApplyResources(this.uxSession, "uxSession");
            this.uxSession.AutoEllipsis = true;
            this.uxSession.Name = "uxSession";
            // 
            // PasswordDialog
            // 
            this.AcceptButton = this.uxOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.uxCancel;
            this.Controls.Add(this.uxSession);
            this.Controls.Add(this.uxPrompt);
            this.Controls.Add(this.uxSessionLabel);
            this.Controls.Add(this.uxPassword);
            this.Controls.Add(this.uxPasswordLabel);
            this.Controls.Add(this.uxCancel);
            this.Controls.Add(this.uxOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PasswordDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();

        }

    }

    public class PathLabel : Label
    {
        public PathLabel()
        {
            // Auto-sizing is off so the label keeps the fixed size from layout; GetFormatFlags
            // chooses wrapping by comparing that Height with the font.
            this.AutoSize = false;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // The base OnPaint is not called, so this replaces Label's own text drawing and fills
            // the whole client rectangle with BackColor.
            TextRenderer.DrawText(
                e.Graphics,
                this.Text,
                this.Font,
                new Rectangle(Point.Empty, this.Size),
                this.ForeColor,
                this.BackColor,
                this.GetFormatFlags());
        }

        protected virtual TextFormatFlags GetFormatFlags()
        {
            var textFormatFlags = TextFormatFlags.NoClipping
                | TextFormatFlags.NoPrefix
                | TextFormatFlags.NoPadding;

            // With Font.Height 15, a Height of 30 gives WordBreak and a Height of 20 gives
            // SingleLine.
            if (this.Height >= this.Font.Height * 2)
            {
                textFormatFlags |= TextFormatFlags.WordBreak;
            }
            else
            {
                textFormatFlags |= TextFormatFlags.SingleLine;
            }

            if (this.AutoEllipsis)
            {
                // PathEllipsis keeps the end of the text and replaces its middle with an ellipsis
                // when the text is too wide.
                textFormatFlags |= TextFormatFlags.PathEllipsis;
            }

            if (this.RightToLeft == RightToLeft.Yes)
            {
                textFormatFlags |= TextFormatFlags.RightToLeft;
            }

            if (this.TextAlign == ContentAlignment.BottomCenter
                || this.TextAlign == ContentAlignment.BottomLeft
                || this.TextAlign == ContentAlignment.BottomRight)
            {
                textFormatFlags |= TextFormatFlags.Bottom;
            }
            else if (this.TextAlign == ContentAlignment.TopCenter
                || this.TextAlign == ContentAlignment.TopLeft
                || this.TextAlign == ContentAlignment.TopRight)
            {
                // Default is zero, so top alignment adds no vertical flag.
                textFormatFlags |= TextFormatFlags.Default;
            }
            else
            {
                textFormatFlags |= TextFormatFlags.VerticalCenter;
            }

            if (this.TextAlign == ContentAlignment.BottomLeft
                || this.TextAlign == ContentAlignment.MiddleLeft
                || this.TextAlign == ContentAlignment.TopLeft)
            {
                // Under right-to-left, left alignment becomes the Right flag, which together with
                // the RightToLeft flag keeps the text at the reading start.
                textFormatFlags |= this.RightToLeft == RightToLeft.No ? TextFormatFlags.Default : TextFormatFlags.Right;
            }
            else if (this.TextAlign == ContentAlignment.BottomRight
                || this.TextAlign == ContentAlignment.MiddleRight
                || this.TextAlign == ContentAlignment.TopRight)
            {
                textFormatFlags |= this.RightToLeft == RightToLeft.No ? TextFormatFlags.Right : TextFormatFlags.Default;
            }
            else
            {
                textFormatFlags |= TextFormatFlags.HorizontalCenter;
            }

            return textFormatFlags;
        }

        /// <summary>
        /// Hides AutoSize from the designer, IntelliSense and serialization so the fixed-size
        /// behavior is not switched back on.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override bool AutoSize
        {
            get { return base.AutoSize; }
            set { base.AutoSize = value; }
        }
    }
}
