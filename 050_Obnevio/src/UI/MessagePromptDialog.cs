/*
 * Builds a message dialog modelled on MessageBox from a message, a button set, a default button
 * and an icon. The constructor labels and centres up to three buttons, picks the icon image, sets
 * the text and hooks the message label's HeightChanged event. UpdateHeight then keeps the form
 * just tall enough for message, icon, check box and button row, with the width limited to half the
 * screen. After construction, callers can turn on the Help button, which re-aligns the buttons to
 * the right, change keyboard cancelling, or hide the 'do not show again' box; OnLoad re-runs the
 * sizing before display. Checking that box disables the buttons listed at construction, and Ctrl+C
 * copies the message.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace Obnevio.UI
{
    /// <summary>
    /// The primary means of communicating information to the user, similar to the <see cref="MessageBox"/> dialog.
    /// Includes additional flexibility like adding a Help button and a 'Never show this alert again' box.
    /// </summary>
    public class MessagePromptDialog : Form
    {
        private Button defaultButton;
        /// <summary>
        /// Only echoed by AllowDoNotShowAgain; the check box's own visibility is what layout and
        /// sizing read.
        /// </summary>
        private bool allowDoNotShowAgain = true;
        /// <summary>
        /// The button set passed to InitializeButtons, kept so AllowKeyboardCancel can choose which
        /// button Escape should press.
        /// </summary>
        MessageBoxButtons promptType;
        private bool showHelpButton;
        /// <summary>
        /// Buttons shown for the chosen set, in left-to-right order; filled once by
        /// InitializeButtons and read by the help-button layout.
        /// </summary>
        List<Button> visibleButtons = new List<Button>();
        /// <summary>
        /// Button positions whose Enabled state follows the inverse of the 'do not show again' box.
        /// </summary>
        private List<MessageBoxDefaultButton> buttonsToDisableWhenNotShownAgain = new List<MessageBoxDefaultButton>();
        /// <summary>
        /// Gap in pixels between right-aligned buttons and between the right-most button and the
        /// client edge; also the message's side margin when no icon is shown.
        /// </summary>
        const int ButtonPadding = 12;

        #region Properties

        /// <summary>
        /// Buttons and icon are set up before the text and the first UpdateHeight, because the
        /// height calculation reads the icon's visibility and the button height.
        /// </summary>
        public MessagePromptDialog(string message, MessageBoxButtons buttons, MessageBoxDefaultButton defaultButton, MessageBoxIcon icon)
        {
            InitializeComponent();
            InitializeButtons(buttons, defaultButton);
            InitializeIcon(icon);

            uxMessage.Text = message;
            // Whenever the label changes height, the form height is recomputed.
            uxMessage.HeightChanged += new EventHandler<ChangedEventArgs<int>>(uxMessage_HeightChanged);
            UpdateHeight();
        }

        /// <summary>
        /// Runs the four-argument constructor first, then records which buttons checking the box
        /// disables; a null list makes AddRange throw ArgumentNullException.
        /// </summary>
        public MessagePromptDialog(string message, MessageBoxButtons buttons, MessageBoxDefaultButton defaultButton, MessageBoxIcon icon, List<MessageBoxDefaultButton> buttonsToDisableOnNotShowAgain)
            : this(message, buttons, defaultButton, icon)
        {
            buttonsToDisableWhenNotShownAgain.AddRange(buttonsToDisableOnNotShowAgain);
        }

        /// <summary>
        /// Same as the list overload; an empty array adds nothing, so no button is disabled by the
        /// box.
        /// </summary>
        public MessagePromptDialog(string message, MessageBoxButtons buttons, MessageBoxDefaultButton defaultButton, MessageBoxIcon icon, params MessageBoxDefaultButton[] buttonsToDisableOnNotShowAgain)
            : this(message, buttons, defaultButton, icon)
        {
            buttonsToDisableWhenNotShownAgain.AddRange(buttonsToDisableOnNotShowAgain);
        }

        /// <summary>
        /// Gets or sets if the 'Never show this alert again' box is checked.
        /// </summary>
        public bool ShowAgain
        {
            // True when the box is unchecked. Writing false checks the box, which raises
            // CheckedChanged and so disables the listed buttons.
            get
            {
                return !uxDoNotShow.Checked;
            }
            set
            {
                uxDoNotShow.Checked = !value;
            }
        }

        /// <summary>
        /// Changes only the box's visibility, unlike AllowDoNotShowAgain, which also records the
        /// value; the height change is picked up when OnLoad calls UpdateHeight.
        /// </summary>
        public bool ShowAgainVisible
        {
            get { return uxDoNotShow.Visible; }
            set { uxDoNotShow.Visible = value; }
        }

        /// <summary>
        /// Indicates the topic to launch when Help is clicked from this Message Prompt.
        /// </summary>
        public string HelpTopic { get; set; }

        /// <summary>
        /// Indicates whether to show the Help button.
        /// </summary>
        public bool ShowHelpButton
        {
            get
            {
                return showHelpButton;
            }
            set
            {
                // Only a change from false to true does anything; setting it back to false leaves
                // uxHelp visible and the buttons where they were.
                if (showHelpButton != value)
                {
                    showHelpButton = value;
                    if (showHelpButton)
                    {
                        AdjustButtonsForHelpButtonSetup();
                    }
                }
            }
        }

        /// <summary>
        /// Shows the Help button and moves the visible buttons to the right edge; the Bottom|Right
        /// anchors keep them there if the form is resized. The form first widens, if needed, to fit
        /// all four buttons plus 60 pixels. Alignment walks right to left from the client edge with
        /// ButtonPadding between buttons: with a 400-pixel client width and three 75-pixel buttons,
        /// button 3 goes to 313, button 2 to 226 and button 1 to 139.
        /// </summary>
        private void AdjustButtonsForHelpButtonSetup()
        {
            uxHelp.Visible = true;
            uxButton1.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            uxButton2.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            uxButton3.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

            Size = new System.Drawing.Size(Math.Max(uxHelp.Width + uxButton1.Width + uxButton2.Width + uxButton3.Width + 15 + 15 + 15 + 15,
                Width), Height);

            // If there are 3 buttons, align the third one to the right
            if (visibleButtons.Contains(uxButton3))
            {

                uxButton3.Location = new System.Drawing.Point(ClientSize.Width - ButtonPadding - uxButton3.Width, uxButton3.Location.Y);
                uxButton2.Location = new System.Drawing.Point(uxButton3.Location.X - ButtonPadding - uxButton2.Width, uxButton2.Location.Y);
                uxButton1.Location = new System.Drawing.Point(uxButton2.Location.X - ButtonPadding - uxButton1.Width, uxButton1.Location.Y);
                return;
            }

            if (visibleButtons.Contains(uxButton2))
            {
                // If there are 2 buttons, align button 2 to the right
                uxButton2.Location = new System.Drawing.Point(ClientSize.Width - ButtonPadding - uxButton2.Width, uxButton2.Location.Y);
                uxButton1.Location = new System.Drawing.Point(uxButton2.Location.X - ButtonPadding - uxButton1.Width, uxButton1.Location.Y);
                return;
            }

            uxButton1.Location = new System.Drawing.Point(ClientSize.Width - ButtonPadding - uxButton1.Width, uxButton1.Location.Y);

            return;
        }

        /// <summary>
        /// Gets or sets if the 'Never show this alert again' box is visible.  True, by default
        /// </summary>
        public bool AllowDoNotShowAgain
        {
            get
            {
                return allowDoNotShowAgain;
            }
            set
            {
                allowDoNotShowAgain = value;
                uxDoNotShow.Visible = value;
            }
        }

        /// <summary>
        /// Reports whether any CancelButton is set. Setting true picks the button from the stored
        /// set: the second for OKCancel, YesNo and RetryCancel, the third for YesNoCancel; for OK
        /// and AbortRetryIgnore the current CancelButton is left as it is. Setting false clears
        /// CancelButton so Escape no longer presses a button.
        /// </summary>
        public bool AllowKeyboardCancel
        {
            get
            {
                return CancelButton != null;
            }
            set
            {
                if (value)
                {
                    // Set CancelButton
                    switch (promptType)
                    {
                        case MessageBoxButtons.OKCancel:
                        case MessageBoxButtons.YesNo:
                        case MessageBoxButtons.RetryCancel:
                            CancelButton = uxButton2;
                            break;
                        case MessageBoxButtons.YesNoCancel:
                            CancelButton = uxButton3;
                            break;
                    }
                }
                else
                {
                    CancelButton = null;
                }
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// Re-applies the enabled state of every listed button each time the box changes. Listing a
        /// button twice has no extra effect, and a listed position that is not shown still changes
        /// its hidden button.
        /// </summary>
        private void HandleDoNotShow_CheckedChanged(object sender, EventArgs e)
        {
            foreach (MessageBoxDefaultButton buttonToDisable in buttonsToDisableWhenNotShownAgain)
            {
                switch (buttonToDisable)
                {
                    case MessageBoxDefaultButton.Button1:
                        uxButton1.Enabled = !uxDoNotShow.Checked;
                        break;
                    case MessageBoxDefaultButton.Button2:
                        uxButton2.Enabled = !uxDoNotShow.Checked;
                        break;
                    case MessageBoxDefaultButton.Button3:
                        uxButton3.Enabled = !uxDoNotShow.Checked;
                        break;
                }
            }
        }

        /// <summary>
        /// Runs after the caller has set the optional properties. Without an icon, the message
        /// spans the client width less 12 pixels on each side. The height is then recomputed so
        /// icon, check box and width changes made since construction are counted.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (uxIcon.Visible == false)
            {
                uxMessage.Left = MessagePromptDialog.ButtonPadding;
                uxMessage.Width = this.ClientSize.Width - (ButtonPadding * 2);
            }

            UpdateHeight();
        }

        /// <summary>
        /// Copies the whole message text to the clipboard when the key is Ctrl+C or any key bound
        /// to the application's Edit.Copy command; if that command is not found, only Ctrl+C
        /// counts. The key is always passed on to the base class, so the other dialog keys keep
        /// working.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            Keys copyShortcutKeyCombo = Keys.C | Keys.Control;
            bool isCopyShortcutKeyPressed = false;
            Project.Command copyCommandObject = Project.BaseProject.CommandManager["Edit.Copy"];
            isCopyShortcutKeyPressed = (copyCommandObject != null)
               && Project.BaseProject.CommandManager.IsAssignedKey(copyCommandObject, keyData);

            if (((keyData & copyShortcutKeyCombo) == copyShortcutKeyCombo)
                || isCopyShortcutKeyPressed)
            {
                Clipboard.SetText(uxMessage.Text);
            }
            return base.ProcessDialogKey(keyData);
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Maps the icon kind to a bundled icon. MessageBoxIcon's Information, Error/Stop and
        /// Warning share values with Asterisk, Hand and Exclamation, so those map too. None, and
        /// any value not listed, leaves no image and hides the PictureBox, which tells UpdateHeight
        /// and OnLoad to skip the icon's space.
        /// </summary>
        private void InitializeIcon(MessageBoxIcon icon)
        {
            System.Drawing.Icon iconResource = null;

            switch (icon)
            {
                case MessageBoxIcon.Asterisk:
                    iconResource = Resource.MessageBoxInformation;
                    break;
                case MessageBoxIcon.Hand:
                    iconResource = Resource.MessageBoxError;
                    break;
                case MessageBoxIcon.Exclamation:
                    iconResource = Resource.MessageBoxWarning;
                    break;
                case MessageBoxIcon.None:
                    iconResource = null;
                    break;
                case MessageBoxIcon.Question:
                    iconResource = Resource.MessageBoxQuestion;
                    break;
            }

            uxIcon.Visible = (iconResource != null);

            if (iconResource != null)
            {
                // Takes the 32×32 image from the icon resource and turns it into a bitmap; the
                // temporary Icon is disposed here, while the bitmap stays with uxIcon until
                // Dispose.
                using (System.Drawing.Icon icn = new System.Drawing.Icon(iconResource, 32, 32))
                {
                    uxIcon.Image = icn.ToBitmap();
                }
            }
        }

        /// <summary>
        /// Shows and labels the buttons for the given button set and picks the default button.
        /// </summary>
        private void InitializeButtons(MessageBoxButtons buttons, MessageBoxDefaultButton defaultButton)
        {
            promptType = buttons;
            // Each set fixes the buttons' text and DialogResult. AcceptButton and CancelButton are
            // set only where shown: RetryCancel has no accept button, YesNo no cancel button and
            // AbortRetryIgnore neither. Plain OK uses its one button for both, so Enter and Escape
            // both close with OK.
            switch (buttons)
            {
                case MessageBoxButtons.AbortRetryIgnore:
                    visibleButtons.Add(uxButton1);
                    visibleButtons.Add(uxButton2);
                    visibleButtons.Add(uxButton3);

                    uxButton1.Text = Resource.LfMessageBox_Abort;
                    uxButton2.Text = Resource.LfMessageBox_Retry;
                    uxButton3.Text = Resource.LfMessageBox_Ignore;
                    uxButton1.DialogResult = DialogResult.Abort;
                    uxButton2.DialogResult = DialogResult.Retry;
                    uxButton3.DialogResult = DialogResult.Ignore;
                    break;
                case MessageBoxButtons.OKCancel:
                    visibleButtons.Add(uxButton1);
                    visibleButtons.Add(uxButton2);
                    uxButton1.Text = Resource.LfMessageBox_OK;
                    uxButton2.Text = Resource.LfMessageBox_Cancel;
                    uxButton1.DialogResult = DialogResult.OK;
                    uxButton2.DialogResult = DialogResult.Cancel;
                    AcceptButton = uxButton1;
                    CancelButton = uxButton2;
                    break;
                case MessageBoxButtons.RetryCancel:
                    visibleButtons.Add(uxButton1);
                    visibleButtons.Add(uxButton2);
                    uxButton1.Text = Resource.LfMessageBox_Retry;
                    uxButton2.Text = Resource.LfMessageBox_Cancel;
                    uxButton1.DialogResult = DialogResult.Retry;
                    uxButton2.DialogResult = DialogResult.Cancel;
                    CancelButton = uxButton2;
                    break;
                case MessageBoxButtons.YesNo:
                    visibleButtons.Add(uxButton1);
                    visibleButtons.Add(uxButton2);
                    uxButton1.Text = Resource.LfMessageBox_Yes;
                    uxButton2.Text = Resource.LfMessageBox_No;
                    uxButton1.DialogResult = DialogResult.Yes;
                    uxButton2.DialogResult = DialogResult.No;
                    AcceptButton = uxButton1;
                    break;
                case MessageBoxButtons.YesNoCancel:
                    visibleButtons.Add(uxButton1);
                    visibleButtons.Add(uxButton2);
                    visibleButtons.Add(uxButton3);
                    uxButton1.Text = Resource.LfMessageBox_Yes;
                    uxButton2.Text = Resource.LfMessageBox_No;
                    uxButton3.Text = Resource.LfMessageBox_Cancel;
                    uxButton1.DialogResult = DialogResult.Yes;
                    uxButton2.DialogResult = DialogResult.No;
                    uxButton3.DialogResult = DialogResult.Cancel;
                    AcceptButton = uxButton1;
                    CancelButton = uxButton3;
                    break;
                // Unknown values fall through to the OK layout.
                default:
                case MessageBoxButtons.OK:
                    visibleButtons.Add(uxButton1);
                    uxButton1.Text = Resource.LfMessageBox_OK;
                    uxButton1.DialogResult = DialogResult.OK;
                    AcceptButton = uxButton1;
                    CancelButton = uxButton1;
                    break;
            }

            foreach (Button but in visibleButtons)
            {
                but.Visible = true;
            }

            switch (defaultButton)
            {
                case MessageBoxDefaultButton.Button1:
                    this.defaultButton = uxButton1;
                    break;
                case MessageBoxDefaultButton.Button2:
                    this.defaultButton = uxButton2;
                    break;
                case MessageBoxDefaultButton.Button3:
                    this.defaultButton = uxButton3;
                    break;
                default:
                    this.defaultButton = uxButton1;
                    break;
            }

            if (this.defaultButton == null && visibleButtons.Count > 0)
            {
                this.defaultButton = visibleButtons[0];
            }

            // Centres the visible buttons within the form's outer Width while keeping the
            // designer's gaps between them. Example: Width 400 with 75-pixel buttons at 200 and
            // 281 gives a gap of 6 and a total of 156, so button 1 moves to 122 and button 2 to
            // 203.
            if (visibleButtons.Count == 1)
            {
                uxButton1.Left = (this.Width - uxButton1.Width) / 2;
            }
            else if (visibleButtons.Count == 2)
            {
                int horizontalGap = uxButton2.Left - uxButton1.Right;
                int totalWidth = uxButton1.Width + uxButton2.Width + horizontalGap;

                uxButton1.Left = (this.Width - totalWidth) / 2;
                uxButton2.Left = uxButton1.Right + horizontalGap;
            }
            else if (visibleButtons.Count == 3)
            {
                int horizontalGap12 = uxButton2.Left - uxButton1.Right;
                int horizontalGap23 = uxButton3.Left - uxButton2.Right;
                int totalWidth = uxButton1.Width + uxButton2.Width + uxButton3.Width + horizontalGap12 + horizontalGap23;

                uxButton1.Left = (this.Width - totalWidth) / 2;
                uxButton2.Left = uxButton1.Right + horizontalGap12;
                uxButton3.Left = uxButton2.Right + horizontalGap23;
            }
        }

        #endregion

        /// <summary>
        /// F1 opens HelpTopic and marks the event handled so it goes no further; with no topic the
        /// event is left unhandled.
        /// </summary>
        private void MessagePromptDialog_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            if (!string.IsNullOrEmpty(HelpTopic))
            {
                Obnevio.Project.DordaRio.ShowHelp(this, HelpNavigator.Topic, HelpTopic, true, Project.HelpEventSource.Keyboard, null);
                hlpevent.Handled = true;
            }
        }

        /// <summary>
        /// Same help call as F1 but reported as a mouse action; nothing happens when there is no
        /// topic.
        /// </summary>
        private void uxHelp_Click(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(HelpTopic))
            {
                Obnevio.Project.DordaRio.ShowHelp(this, HelpNavigator.Topic, HelpTopic, true, Project.HelpEventSource.Mouse, null);
            }
        }

        private void uxMessage_HeightChanged(object sender, ChangedEventArgs<int> e)
        {
            UpdateHeight();
        }

        /// <summary>
        /// Sums the vertical layout into a client height. It starts from whichever of the message
        /// and icon bottoms, with margins, is further down, adds the check box if visible, then the
        /// button row and a 9-pixel gap. Example: a message at 12, 40 high with bottom margin 3
        /// gives 55; a 32-pixel icon at 12 with margin 3 reaches 47, so 55 stays; with no box,
        /// buttons 23 high with vertical margin 6 give 93.
        /// </summary>
        private void UpdateHeight()
        {
            int newClientHeight = uxMessage.Top + uxMessage.Height + uxMessage.Margin.Bottom;

            if (uxIcon.Visible)
                newClientHeight = Math.Max(newClientHeight, uxIcon.Top + uxIcon.Height + uxIcon.Margin.Bottom);

            if (uxDoNotShow.Visible)
                newClientHeight += uxDoNotShow.Margin.Vertical + uxDoNotShow.Height;

            newClientHeight += uxButton1.Margin.Vertical + uxButton1.Height + 9; // bottom gap

            // Half the working-area width of the screen holding the form becomes the maximum
            // width, e.g. 960 on a 1920-pixel screen.
            int width = (int)Screen.FromControl(this).WorkingArea.Width * 50 / 100;

            // Resize
            MinimumSize = Size.Empty;
            MaximumSize = Size.Empty;

            // The old limits are cleared just above, since the earlier height lock would otherwise
            // clamp this new height.
            ClientSize = new Size(ClientSize.Width, newClientHeight);

            // Minimum and maximum share the new outer Height, so the user can resize only
            // horizontally, between 275 pixels and half the screen width.
            MinimumSize = new Size(275, Height);
            MaximumSize = new Size(width, Height);
        }
        #region Form Methods
        /// <summary>
        /// Also disposes the icon bitmap made in InitializeIcon, clearing the reference so the
        /// PictureBox does not keep a disposed image.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            if (disposing && uxIcon.Image != null)
            {
                uxIcon.Image.Dispose();
                uxIcon.Image = null;
            }

            base.Dispose(disposing);
        }
        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Its HeightChanged event drives UpdateHeight; its Top, Height and Margin set where the
        /// button row begins.
        /// </summary>
        private AutoSizingLabel uxMessage;
        private System.Windows.Forms.PictureBox uxIcon;
        private System.Windows.Forms.CheckBox uxDoNotShow;
        private System.Windows.Forms.Button uxButton1;
        private System.Windows.Forms.Button uxButton2;
        private System.Windows.Forms.Button uxButton3;
        private System.Windows.Forms.Button uxHelp;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MessagePromptDialog));
            this.uxIcon = new System.Windows.Forms.PictureBox();
            this.uxDoNotShow = new System.Windows.Forms.CheckBox();
            this.uxButton1 = new System.Windows.Forms.Button();
            this.uxButton2 = new System.Windows.Forms.Button();
            this.uxButton3 = new System.Windows.Forms.Button();
            this.uxHelp = new System.Windows.Forms.Button();
            this.uxMessage = new Obnevio.UI.AutoSizingLabel();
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
            this.uxDoNotShow.CheckedChanged += new System.EventHandler(this.HandleDoNotShow_CheckedChanged);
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
            // uxHelp
            // 
            resources.ApplyResources(this.uxHelp, "uxHelp");
            this.uxHelp.Name = "uxHelp";
            this.uxHelp.UseVisualStyleBackColor = true;
            this.uxHelp.Click += new System.EventHandler(this.uxHelp_Click);
            // 
            // uxMessage
            // 
            resources.ApplyResources(this.uxMessage, "uxMessage");
            this.uxMessage.MaximumHeight = 0;
            this.uxMessage.Name = "uxMessage";
            this.uxMessage.UseMnemonic = false;
            // 
            // MessagePromptDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.uxHelp);
            this.Controls.Add(this.uxButton3);
            this.Controls.Add(this.uxButton2);
            this.Controls.Add(this.uxButton1);
            this.Controls.Add(this.uxDoNotShow);
            this.Controls.Add(this.uxIcon);
            this.Controls.Add(this.uxMessage);
            this.ForeColor = System.Drawing.SystemColors.ControlText;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MessagePromptDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.MessagePromptDialog_HelpRequested);
            ((System.ComponentModel.ISupportInitialize)(this.uxIcon)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
