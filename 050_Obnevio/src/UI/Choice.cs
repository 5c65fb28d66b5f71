/*
 * Shows a message-box style prompt that asks the user to pick one value of an enum type alongside
 * the usual buttons and icon, plus a separate fixed dialog that asks whether help should come from
 * online or local sources. For the prompt, the constructor fills the designer-built controls: it
 * picks button texts and results, loads an icon, and sets the message and the enum control's type
 * and starting value. OnLoad then measures the message against the current screen and resizes the
 * form around the message, the enum control and the icon. After the dialog closes, callers read
 * Value and ShowAgain. The help prompt returns Yes for online, No for local and Cancel on Escape.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using Obnevio.UI.EditPanel;
using Microsoft.Win32;

namespace Obnevio.UI
{
    /// <summary>
    /// Modal prompt that combines a message, an optional icon, up to three buttons mapped to
    /// standard dialog results, a do-not-show-again check box and an enum picker.
    /// </summary>
    internal class ChoicePromptDialog : Form
    {
        /// <summary>
        /// Set by InitializeButtons from the requested default and focused at the end of OnLoad;
        /// OnLoad skips focusing when it is null.
        /// </summary>
        private System.Windows.Forms.Button defaultButton;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.PictureBox uxIcon;
        private System.Windows.Forms.CheckBox uxDoNotShow;
        private Button uxButton1;
        private Button uxButton2;
        private Button uxButton3;
        private AutoSizingLabel uxMessage;
        private EditRadioEnumControl uxEnumControl;

        /// <summary>
        /// InitializeComponent must run first because every later step writes to controls that it
        /// creates.
        /// </summary>
        public ChoicePromptDialog(
            string message,
            MessageBoxButtons buttons,
            MessageBoxDefaultButton defaultButton,
            MessageBoxIcon icon,
            Type enumType,
            Object enumValue)
        {
            InitializeComponent();

            this.InitializeButtons(buttons, defaultButton);
            this.InitializeIcon(icon);

            this.uxMessage.Text = message;
            
            this.uxEnumControl.SetEnumType(enumType);
            this.uxEnumControl.SetValue(enumValue);
        }

        /// <summary>
        /// Inverse of the check box state: true while the box is left clear.
        /// </summary>
        public bool ShowAgain
        {
            get { return !this.uxDoNotShow.Checked; }
        }

        /// <summary>
        /// Reads the enum control's current selection as an object, so after the dialog closes it
        /// holds the user's choice.
        /// </summary>
        public object Value
        {
            get { return this.uxEnumControl.GetValue(); }
        }

        /// <summary>
        /// Sizing runs here rather than in the constructor because it needs the screen the form is
        /// on. The form is first capped at half the working area's width and its full height. The
        /// message is then measured within that budget, the enum control is stacked under it, and
        /// the form is sized to wrap the content plus the band from the check box down to the
        /// bottom edge.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            Screen currentScreen = Screen.FromControl(this);
            // Example: a 1920x1040 working area gives a maximum of 960 by 1040 pixels.
            int scaleFactor = 2;
            int maxWidth = currentScreen.WorkingArea.Width / scaleFactor;
            int maxHeight = currentScreen.WorkingArea.Height;
            this.MaximumSize = new Size(maxWidth, maxHeight);

            // Gap between icon and message as laid out by the designer; it is reused as spacing
            // whether or not the icon is visible.
            int iconMessageMargin = this.uxMessage.Left - this.uxIcon.Right;

            // The width budget starts as the capped form width less horizontal padding; with
            // Padding.Left and Padding.Right of 10 each, 960 becomes 940.
            int initialMsgWidth = maxWidth
                - (this.Padding.Left + this.Padding.Right);

            // The height budget removes the band from the check box's top to the form's bottom
            // edge, and the space above the message.
            int initialMsgHeight = maxHeight
                - (this.Height - this.uxDoNotShow.Top)
                - this.uxMessage.Top;

            int measuredMessageLeft = this.Padding.Left + iconMessageMargin;
            // With an icon, its column and the gaps on both sides of the message also come out of
            // the width. Example: Padding.Left 10, icon right edge 44 and margin 8 give 62, so 940
            // shrinks by 62 + 16 to 862.
            if (this.uxIcon.Visible)
            {
                // Calculate the padding width if the icon is visible
                measuredMessageLeft = this.Padding.Left + this.uxIcon.Right + iconMessageMargin;

                // Deduct the width of any objects on the left of message from its available width
                initialMsgWidth -= measuredMessageLeft + (iconMessageMargin * 2); // with right margin
            }
            
            Size initialMsgBounds = new Size(initialMsgWidth, initialMsgHeight);
            // WordBreak makes the text wrap within the budgeted width, so the result is the size
            // of the wrapped block; a long message grows taller rather than wider.
            Size realMsgBounds = TextRenderer.MeasureText(this.uxMessage.Text, this.Font, initialMsgBounds, TextFormatFlags.WordBreak | TextFormatFlags.LeftAndRightPadding);

            // AutoSize is turned off so the label keeps the measured size instead of sizing
            // itself; MaximumSize limits that size to the budget.
            this.uxMessage.AutoSize = false;
            this.uxMessage.MaximumSize = new Size(initialMsgWidth, initialMsgHeight);
            this.uxMessage.Size = realMsgBounds;

            int messageEnumMargin = 5;

            /*
                Align Enum control under the message
                [ ][ msg ]
                      [ enum ]
            */
            this.uxEnumControl.Width = this.uxMessage.Width;
            // The enum control matches the message width and sits 5 pixels below it, so its height
            // adds directly to the content height computed next.
            this.uxEnumControl.Top = this.uxMessage.Bottom + messageEnumMargin;

            // Content height
            int contentHeight = 0;
            // With an icon, content ends at whichever is lower: the icon's bottom or the enum
            // control's bottom. A one-line message beside a 32-pixel icon can make the icon the
            // taller column.
            if (this.uxIcon.Visible)
            {
                contentHeight = Math.Max(this.uxIcon.Top + this.uxIcon.Height,
                    this.uxMessage.Top + this.uxMessage.Height + messageEnumMargin + this.uxEnumControl.Height);
            }
            else
            {
                contentHeight = this.uxMessage.Top + this.uxMessage.Height + messageEnumMargin + this.uxEnumControl.Height;
            }

            // Content width
            int contentWidth = 0;
            // Width is the message plus the icon, plus the icon's left offset counted twice as
            // outer margins, plus padding. Without an icon, the icon's offset still serves as the
            // outer margin.
            if (this.uxIcon.Visible)
            {
                contentWidth = this.uxMessage.Width + this.uxIcon.Width + (this.uxIcon.Left * 2) + this.Padding.Horizontal + messageEnumMargin;
            }
            else
            {
                contentWidth = this.uxMessage.Width + (this.uxIcon.Left * 2) + this.Padding.Horizontal;
            }

            // Adds 10 pixels of spacing, the check box band and the vertical padding. Because
            // this.Height is read before Size changes, the band keeps its designer height.
            int totalHeight = contentHeight + (messageEnumMargin * 2) + (this.Height - this.uxDoNotShow.Top) + this.Padding.Vertical;

            // The resulting size is limited by the MaximumSize set above, so width stays within
            // half the working area.
            this.Size = new Size(contentWidth, totalHeight);

            // Select and Focus make the chosen default the focused control when the dialog
            // appears, so pressing Enter activates it.
            if (defaultButton != null)
            {
                defaultButton.Select();
                defaultButton.Focus();
            }
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// Maps the standard message-box icon to an application resource icon. Information, Error,
        /// Stop and Warning share values with Asterisk and Hand, so these five cases cover every
        /// MessageBoxIcon member. None hides the picture box.
        /// </summary>
        private void InitializeIcon(MessageBoxIcon icon)
        {
            Icon systemIcon = null;
            switch (icon)
            {
                case MessageBoxIcon.Asterisk:
                    systemIcon = Obnevio.Resource.MessageBoxInformation;
                    break;
                case MessageBoxIcon.Hand:
                    systemIcon = Obnevio.Resource.MessageBoxError;
                    break;
                case MessageBoxIcon.Exclamation:
                    systemIcon = Obnevio.Resource.MessageBoxWarning;
                    break;
                case MessageBoxIcon.None:
                    systemIcon = null;
                    break;
                case MessageBoxIcon.Question:
                    systemIcon = Obnevio.Resource.MessageBoxQuestion;
                    break;
            }

            this.uxIcon.Visible = systemIcon != null;

            if (systemIcon != null)
            {
                // A 32x32 image is taken from the resource icon and converted to a bitmap. The
                // using block disposes the temporary Icon, while the bitmap stays with the picture
                // box until Dispose releases it.
                using (Icon icn = new Icon(systemIcon, 32, 32))
                {
                    this.uxIcon.Image = icn.ToBitmap();
                }
            }
        }

        /// <summary>
        /// Only the buttons needed for the requested set get a text, a DialogResult and visibility.
        /// For example, YesNoCancel uses all three, while OK and any unlisted value use only
        /// uxButton1. Each button's DialogResult lets a click close the modal dialog with that
        /// result without a handler.
        /// </summary>
        private void InitializeButtons(MessageBoxButtons buttons, MessageBoxDefaultButton defaultButton)
        {
            List<Button> visibleButtons = new List<Button>();
            switch (buttons)
            {
                case MessageBoxButtons.AbortRetryIgnore:
                    visibleButtons.Add(this.uxButton1);
                    visibleButtons.Add(this.uxButton2);
                    visibleButtons.Add(this.uxButton3);

                    this.uxButton1.Text = Obnevio.Resource.LfMessageBox_Abort;
                    this.uxButton2.Text = Obnevio.Resource.LfMessageBox_Retry;
                    this.uxButton3.Text = Obnevio.Resource.LfMessageBox_Ignore;

                    this.uxButton1.DialogResult = DialogResult.Abort;
                    this.uxButton2.DialogResult = DialogResult.Retry;
                    this.uxButton3.DialogResult = DialogResult.Ignore;
                    break;
                case MessageBoxButtons.OKCancel:
                    visibleButtons.Add(this.uxButton1);
                    visibleButtons.Add(this.uxButton2);

                    this.uxButton1.Text = Obnevio.Resource.LfMessageBox_OK;
                    this.uxButton2.Text = Obnevio.Resource.LfMessageBox_Cancel;

                    this.uxButton1.DialogResult = DialogResult.OK;
                    this.uxButton2.DialogResult = DialogResult.Cancel;
                    break;
                case MessageBoxButtons.RetryCancel:
                    visibleButtons.Add(this.uxButton1);
                    visibleButtons.Add(this.uxButton2);

                    this.uxButton1.Text = Obnevio.Resource.LfMessageBox_Retry;
                    this.uxButton2.Text = Obnevio.Resource.LfMessageBox_Cancel;

                    this.uxButton1.DialogResult = DialogResult.Retry;
                    this.uxButton2.DialogResult = DialogResult.Cancel;
                    break;
                case MessageBoxButtons.YesNo:
                    visibleButtons.Add(this.uxButton1);
                    visibleButtons.Add(this.uxButton2);

                    this.uxButton1.Text = Obnevio.Resource.LfMessageBox_Yes;
                    this.uxButton2.Text = Obnevio.Resource.LfMessageBox_No;

                    this.uxButton1.DialogResult = DialogResult.Yes;
                    this.uxButton2.DialogResult = DialogResult.No;
                    break;
                case MessageBoxButtons.YesNoCancel:
                    visibleButtons.Add(this.uxButton1);
                    visibleButtons.Add(this.uxButton2);
                    visibleButtons.Add(this.uxButton3);

                    this.uxButton1.Text = Obnevio.Resource.LfMessageBox_Yes;
                    this.uxButton2.Text = Obnevio.Resource.LfMessageBox_No;
                    this.uxButton3.Text = Obnevio.Resource.LfMessageBox_Cancel;

                    this.uxButton1.DialogResult = DialogResult.Yes;
                    this.uxButton2.DialogResult = DialogResult.No;
                    this.uxButton3.DialogResult = DialogResult.Cancel;
                    break;
                case MessageBoxButtons.OK:
                default:
                    visibleButtons.Add(this.uxButton1);

                    this.uxButton1.Text = Obnevio.Resource.LfMessageBox_OK;

                    this.uxButton1.DialogResult = DialogResult.OK;
                    break;
            }

            // Only the listed buttons are made visible here; the others keep the visibility the
            // designer resources gave them.
            foreach (Button btn in visibleButtons)
            {
                btn.Visible = true;
            }

            // The default follows button position, not result: Button2 of OKCancel is Cancel. Any
            // unrecognised value falls back to the first button.
            switch (defaultButton)
            {
                case MessageBoxDefaultButton.Button1:
                    this.defaultButton = this.uxButton1;
                    break;
                case MessageBoxDefaultButton.Button2:
                    this.defaultButton = this.uxButton2;
                    break;
                case MessageBoxDefaultButton.Button3:
                    this.defaultButton = this.uxButton3;
                    break;
                default:
                    this.defaultButton = this.uxButton1;
                    break;
            }

            // Falls back to the first visible button if the switch left no default.
            if (this.defaultButton == null && visibleButtons.Count > 0)
            {
                this.defaultButton = visibleButtons[0];
            }

            // Visible buttons are centred as a group within the form width as it stands during
            // construction, and the designer's gaps between them are kept.
            if (visibleButtons.Count == 1)
            {
                this.uxButton1.Left = (Width - this.uxButton1.Width) / 2;
            }
            else if (visibleButtons.Count == 2)
            {
                // Example: two 75-wide buttons with a 6-pixel gap make a 156-wide group; on a
                // 300-wide form the first starts at 72 and the second at 153.
                int margin = this.uxButton2.Left - this.uxButton1.Right;
                int totalWidth = this.uxButton1.Width + this.uxButton2.Width + margin;

                this.uxButton1.Left = (Width - totalWidth) / 2;
                this.uxButton2.Left = this.uxButton1.Right + margin;
            }
            else if (visibleButtons.Count == 3)
            {
                int margin1 = this.uxButton2.Left - this.uxButton1.Right;
                int margin2 = this.uxButton3.Left - this.uxButton2.Right;
                int totalWidth = this.uxButton1.Width + this.uxButton2.Width + this.uxButton3.Width + margin1 + margin2;
                
                this.uxButton1.Left = (Width - totalWidth) / 2;
                this.uxButton2.Left = this.uxButton1.Right + margin1;
                this.uxButton3.Left = this.uxButton2.Right + margin2;
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            // The bitmap created in InitializeIcon belongs to this dialog, so it is disposed and
            // cleared before the base class disposes the controls.
            if (disposing && this.uxIcon.Image != null)
            {
                this.uxIcon.Image.Dispose();
                this.uxIcon.Image = null;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the controls and applies positions, sizes and texts from the form's resources;
        /// the layout code in InitializeButtons and OnLoad reads these designer values.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChoicePromptDialog));
            this.uxIcon = new System.Windows.Forms.PictureBox();
            this.uxDoNotShow = new System.Windows.Forms.CheckBox();
            this.uxButton1 = new System.Windows.Forms.Button();
            this.uxButton2 = new System.Windows.Forms.Button();
            this.uxButton3 = new System.Windows.Forms.Button();
            this.uxMessage = new AutoSizingLabel();
            this.uxEnumControl = new Obnevio.UI.EditPanel.EditRadioEnumControl();
            ((System.ComponentModel.ISupportInitialize)(this.uxIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // uxIcon
            // 
            resources.ApplyResources(this.uxIcon, "uxIcon");
            this.uxIcon.Name = "uxIcon";
            this.uxIcon.TabStop = false;
            // 
            // uxDoNotShow
            // 
            resources.ApplyResources(this.uxDoNotShow, "uxDoNotShow");
            this.uxDoNotShow.Name = "uxDoNotShow";
            this.uxDoNotShow.UseVisualStyleBackColor = true;
            // 
            // uxButton1
            // 
            resources.ApplyResources(this.uxButton1, "uxButton1");
            this.uxButton1.Name = "uxButton1";
            this.uxButton1.UseVisualStyleBackColor = true;
            // 
            // uxButton2
            // 
            resources.ApplyResources(this.uxButton2, "uxButton2");
            this.uxButton2.Name = "uxButton2";
            this.uxButton2.UseVisualStyleBackColor = true;
            // 
            // uxButton3
            // 
            resources.ApplyResources(this.uxButton3, "uxButton3");
            this.uxButton3.Name = "uxButton3";
            this.uxButton3.UseVisualStyleBackColor = true;
            // 
            // uxMessage
            // 
            resources.ApplyResources(this.uxMessage, "uxMessage");
            this.uxMessage.Name = "uxMessage";
            //
            // uxEnumControl
            //
            this.uxEnumControl.Context = null;
            this.uxEnumControl.IsValid = true;
            resources.ApplyResources(this.uxEnumControl, "uxEnumControl");
            this.uxEnumControl.Name = "uxEnumControl";
            this.uxEnumControl.Provider = null;
            this.uxEnumControl.ReadOnly = false;
            this.uxEnumControl.RightToLeftLayout = false;
            this.uxEnumControl.Theme = null;
            this.uxEnumControl.TypeConverter = null;
            this.uxEnumControl.UITypeEditor = null;
            this.uxEnumControl.ValidationMessage = null;
            this.uxEnumControl.Value = null;

            // 
            // ChoicePromptDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxEnumControl);
            this.Controls.Add(this.uxButton3);
            this.Controls.Add(this.uxButton2);
            this.Controls.Add(this.uxButton1);
            this.Controls.Add(this.uxDoNotShow);
            this.Controls.Add(this.uxIcon);
            this.Controls.Add(this.uxMessage);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ChoicePromptDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this.uxIcon)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }

    /// <summary>
    /// Dialog provides a choice of where to load on line help from.
    /// </summary>
    public class HelpChoicePrompt : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button uxOnlineHelp;
        private System.Windows.Forms.Button uxLocalHelp;

        /// <summary>
        /// Constructor for the help choice prompt.
        /// </summary>
        public HelpChoicePrompt() : base()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        /// <summary>
        /// Escape is caught here before the base class sees it, so it closes the dialog with Cancel
        /// rather than triggering the CancelButton, whose result is No. Returning true marks the
        /// key as handled. Enter still reaches the AcceptButton through the base class and returns
        /// Yes.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Masking with KeyCode drops modifier bits, so Shift+Escape also cancels.
            if ((keyData & Keys.KeyCode) == Keys.Escape)
            {
                DialogResult = DialogResult.Cancel;
                this.Close();
                return true;
            }

            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HelpChoicePrompt));			this.label1 = new System.Windows.Forms.Label();
            this.uxOnlineHelp = new System.Windows.Forms.Button();
            this.uxLocalHelp = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // uxOnlineHelp
            // 
            this.uxOnlineHelp.DialogResult = System.Windows.Forms.DialogResult.Yes;
            resources.ApplyResources(this.uxOnlineHelp, "uxOnlineHelp");
            this.uxOnlineHelp.Name = "uxOnlineHelp";
            this.uxOnlineHelp.UseVisualStyleBackColor = true;
            // 
            // uxLocalHelp
            // 
            this.uxLocalHelp.DialogResult = System.Windows.Forms.DialogResult.No;
            resources.ApplyResources(this.uxLocalHelp, "uxLocalHelp");
            this.uxLocalHelp.Name = "uxLocalHelp";
            this.uxLocalHelp.UseVisualStyleBackColor = true;
            // 
            // HelpChoicePrompt
            // 
            this.AcceptButton = this.uxOnlineHelp;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.uxLocalHelp;
            this.Controls.Add(this.uxLocalHelp);
            this.Controls.Add(this.uxOnlineHelp);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "HelpChoicePrompt";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
        }

        #endregion
    }
}
