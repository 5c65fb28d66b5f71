/*
 * Edits an AnnotationTypeInformation value through four radio buttons, one per annotation type,
 * each paired with a colour sample and a link that opens a colour picker. Load copies the stored
 * colours into the samples and then checks the matching button. Checking a button raises its
 * CheckedChanged handler, which calls Save and shows only that type's sample. Save builds a fresh
 * AnnotationTypeInformation from the checked button and all four sample colours and assigns it to
 * Value, so the samples' BackColor values hold the colours that get saved. The highlight,
 * strikeout and underline pickers share one customColors array, so custom swatches chosen in one
 * reappear in the others.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

using Obnevio.UI.EditPanel;
using Obnevio.QuickFields.Processes;

namespace Obnevio.QuickFields.Processes.Proxies
{
    /// <summary>
    /// A type edit control for AnnotationTypeInformation.
    /// </summary>
    public class AutoAnnotationTypeEditControl : EditPanelControlBase
    {
        private IContainer components = null;
        private LinkLabel uxSetUnderline;
        private RadioButton redactionButton;
        private RadioButton highlightButton;
        private RadioButton strikeoutButton;
        private RadioButton underlineButton;
        private Panel uxSampleUnderline;
        private Panel uxSampleStrikeOut;
        private LinkLabel uxSetStrikeOut;
        private LinkLabel uxSetHighlight;
        private Label uxSampleHighlight;
        private Label label1;
        private Label label2;
        private Label uxSampleRedaction;
        private LinkLabel uxSetRedaction;
        /// <summary>
        /// Custom swatch list handed to the standard colour dialogs. It starts empty and is
        /// replaced in the constructor by SetToDefaultColors. After each accepted highlight,
        /// strikeout or underline pick it is replaced by that dialog's CustomColors, so swatches
        /// carry across those three dialogs for the life of this control. The redaction picker
        /// neither reads nor updates it.
        /// </summary>
        private int[] customColors = new int[0];

        /// <summary>
        /// Creates a new instance of the control.
        /// </summary>
        public AutoAnnotationTypeEditControl()
        {
            // InitializeComponent must run first because SetToDefaultColors and every handler use
            // the child controls it creates. It checks redactionButton before attaching that
            // button's CheckedChanged handler, so no Save happens during construction.
            this.InitializeComponent();
            this.SetToDefaultColors();
        }

        /// <summary>
        /// The type of AnnotationTypeInformation.
        /// </summary>
        public override Type ExpectedValueType
        {
            get { return typeof(AnnotationTypeInformation); }
        }

        /// <summary>
        /// Brings focus to the first control on the edit control.
        /// </summary>
        public override void EditProperty()
        {
            // Focuses whichever radio button is checked, testing highlight, strikeout and
            // underline in turn. Redaction is the fallback, so it also receives focus when no
            // button is checked.
            if (this.highlightButton.Checked)
            {
                this.highlightButton.Focus();
            }
            else if (this.strikeoutButton.Checked)
            {
                this.strikeoutButton.Focus();
            }
            else if (this.underlineButton.Checked)
            {
                this.underlineButton.Focus();
            }
            else
            {
                this.redactionButton.Focus();
            }
        }

        /// <summary>
        /// Toggles the edit control between active and inactive mode.
        /// </summary>
        public override void EditValue()
        {
            // if we already have focus, go to the next property
            if (this.ContainsFocus)
            {
                this.SelectNextProperty();
            }
            // otherwise, we don't have focus so make sure we get it
            else
            {
                EditProperty();
            }
        }

        /// <summary>
        /// Frees the active control and resets any interface changes the control made
        /// while in active mode.
        /// </summary>
        public override void Save()
        {
            // A new object is built on every save and replaces Value, rather than the current
            // Value being changed in place. If no button is checked, none of the branches runs and
            // Type keeps whatever the new object starts with.
            AnnotationTypeInformation info = new AnnotationTypeInformation();

            if (this.redactionButton.Checked)
            {
                info.Type = AnnotationTypeEnum.Redaction;
            }
            else if (this.highlightButton.Checked)
            {
                info.Type = AnnotationTypeEnum.Highlight;
            }
            else if (this.strikeoutButton.Checked)
            {
                info.Type = AnnotationTypeEnum.Strikeout;
            }
            else if (this.underlineButton.Checked)
            {
                info.Type = AnnotationTypeEnum.Underline;
            }

            // All four colours are saved, not only the checked type's, so switching types never
            // drops a colour picked for another type. For example, choosing a highlight colour and
            // then selecting strikeout still stores that highlight colour.
            info.HighlightColor = this.uxSampleHighlight.BackColor;
            info.RedactionColor = this.uxSampleRedaction.BackColor;
            info.StrikeOutColor = this.uxSampleStrikeOut.BackColor;
            info.UnderlineColor = this.uxSampleUnderline.BackColor;

            this.Value = info;
        }

        /// <summary>
        /// Enters the control into active mode.
        /// </summary>
        public override void Load()
        {
            AnnotationTypeInformation info = (AnnotationTypeInformation)Value;

            // When Value is null, the samples and the checked button are left exactly as they are.
            if (info != null)
            {
                this.uxSampleHighlight.BackColor = info.HighlightColor;
                this.uxSampleRedaction.BackColor = info.RedactionColor;
                this.uxSampleStrikeOut.BackColor = info.StrikeOutColor;
                this.uxSampleUnderline.BackColor = info.UnderlineColor;

                if (info.Type == AnnotationTypeEnum.Highlight)
                {
                    // Setting Checked raises that button's CheckedChanged handler, which calls
                    // Save using the sample colours shown at that moment. The stored colours are
                    // therefore applied first.
                    this.highlightButton.Checked = true;
                }
                else if (info.Type == AnnotationTypeEnum.Strikeout)
                {
                    this.strikeoutButton.Checked = true;
                }
                else if (info.Type == AnnotationTypeEnum.Underline)
                {
                    this.underlineButton.Checked = true;
                }
                else
                {
                    // Redaction is chosen for a Redaction type and for any Type value not matched
                    // above.
                    this.redactionButton.Checked = true;
                }
            }
        }

        /// <summary>
        /// Calls the base OnValueChanged method and triggers a re-load.
        /// </summary>
        protected override void OnValueChanged(Obnevio.ComponentModel.PropertyValueChangedEventArgs e)
        {
            base.OnValueChanged(e);
            // Reloading after every value change keeps the radio buttons and samples in step with
            // values assigned from outside the control.
            this.Load();
        }

        /// <summary>
        /// Updates the control when the ReadOnly property value changes.
        /// </summary>
        protected override void OnReadOnlyChanged()
        {
            // Disabling the whole control blocks the radio buttons and all four links together
            // while read-only.
            this.Enabled = !this.ReadOnly;
        }

        /// <summary>
        /// Sets the color selector to default redaction colors.
        /// </summary>
        private void SetToDefaultColors()
        {
            // Each hex string is parsed with NumberStyles.HexNumber into an int; for example
            // "00FFFF" becomes 65535. The eight results become the initial customColors that are
            // handed to ColorDialog.CustomColors.
            int cyan = Int32.Parse("00FFFF", System.Globalization.NumberStyles.HexNumber);
            int blue = Int32.Parse("0080FF", System.Globalization.NumberStyles.HexNumber);

            int magenta = Int32.Parse("FF80FF", System.Globalization.NumberStyles.HexNumber);
            int red = Int32.Parse("0000FF", System.Globalization.NumberStyles.HexNumber);

            int green = Int32.Parse("00FF00", System.Globalization.NumberStyles.HexNumber);
            int yellow = Int32.Parse("FFFF80", System.Globalization.NumberStyles.HexNumber);
            int orange = Int32.Parse("FF8000", System.Globalization.NumberStyles.HexNumber);
            int pink = Int32.Parse("FF4080", System.Globalization.NumberStyles.HexNumber);

            this.customColors = new int[] { cyan, blue, magenta, red, green, yellow, orange, pink };
        }

        /// <summary>
        /// Raised when the user clicks on the redaction button.
        /// </summary>
        private void HandleRedactionChecked(object sender, EventArgs e)
        {
            // Save runs only for the button that has just become checked. The button losing its
            // check also raises CheckedChanged, but it only updates visibility.
            if (this.redactionButton.Checked)
            {
                this.Save();
            }

            // Visibility follows the checked state in both directions, so only the selected type's
            // colour sample is shown.
            this.uxSampleRedaction.Visible = this.redactionButton.Checked;
        }

        /// <summary>
        /// Raised when the user clicks on the highlight button.
        /// </summary>
        private void HandleHighlightChecked(object sender, EventArgs e)
        {
            if (this.highlightButton.Checked)
            {
                this.Save();
            }

            this.uxSampleHighlight.Visible = this.highlightButton.Checked;
        }

        /// <summary>
        /// Raised when the user clicks on the strikeout button.
        /// </summary>
        private void HandleStrikeoutChecked(object sender, EventArgs e)
        {
            if (this.strikeoutButton.Checked)
            {
                this.Save();
            }

            this.uxSampleStrikeOut.Visible = this.strikeoutButton.Checked;
            // label1 is shown and hidden together with the strikeout sample.
            // HandleUnderlineChecked does the same for label2 and the underline sample.
            this.label1.Visible = this.strikeoutButton.Checked;
        }

        /// <summary>
        /// Raised when the user clicks on the underline button.
        /// </summary>
        private void HandleUnderlineChecked(object sender, EventArgs e)
        {
            if (this.underlineButton.Checked)
            {
                this.Save();
            }

            this.uxSampleUnderline.Visible = this.underlineButton.Checked;
            this.label2.Visible = this.underlineButton.Checked;
        }

        /// <summary>
        /// Raised when the user clicks the set highlight hyperlink.
        /// </summary>
        private void HandleSetHighlightClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Adjust defaults
            using (ColorDialog colorDialog = new ColorDialog())
            {
                colorDialog.AllowFullOpen = true;
                // The dialog opens on the current highlight colour, with the shared custom
                // swatches.
                colorDialog.Color = this.uxSampleHighlight.BackColor;
                colorDialog.CustomColors = this.customColors;

                if (colorDialog.ShowDialog(this) == DialogResult.OK)
                {
                    // If the button was not already checked, checking it first calls Save through
                    // HandleHighlightChecked while the old colour is still shown. The explicit
                    // Save after the new colour is applied is what stores the pick. Cancelling the
                    // dialog changes nothing.
                    this.highlightButton.Checked = true;
                    // Custom swatches edited in the dialog are kept for the next colour dialog
                    // opened from this control.
                    customColors = colorDialog.CustomColors;
                    this.uxSampleHighlight.BackColor = colorDialog.Color;
                    this.Save();
                }
            }
        }

        /// <summary>
        /// Raised when the user clicks the set redaction hyperlink.
        /// </summary>
        private void HandleSetRedactionClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Adjust defaults
            using (Obnevio.QuickFields.Processes.UI.RedactionColorDialog colorDialog = new Obnevio.QuickFields.Processes.UI.RedactionColorDialog(this.uxSampleRedaction.BackColor))
            {
                // The redaction dialog takes its starting colour through its constructor and
                // follows this control's RightToLeft setting, with mirrored layout enabled.
                colorDialog.RightToLeftLayout = true;
                colorDialog.RightToLeft = this.RightToLeft;
                if (colorDialog.ShowDialog(this) == DialogResult.OK)
                {
                    // As in the other link handlers, checking the button may save before the
                    // colour changes, so Save is called again afterwards.
                    this.redactionButton.Checked = true;
                    this.uxSampleRedaction.BackColor = colorDialog.Color;
                    this.Save();
                }
            }

        }

        /// <summary>
        /// Raised when the user clicks the set strikeout hyperlink.
        /// </summary>
        private void HandleSetStrikeoutClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Adjust defaults
            using (ColorDialog colorDialog = new ColorDialog())
            {
                colorDialog.AllowFullOpen = true;
                colorDialog.Color = this.uxSampleStrikeOut.BackColor;
                colorDialog.CustomColors = this.customColors;

                if (colorDialog.ShowDialog(this) == DialogResult.OK)
                {
                    // Same order as the highlight handler: check the button, keep the swatches,
                    // apply the colour, then save.
                    this.strikeoutButton.Checked = true;
                    customColors = colorDialog.CustomColors;
                    this.uxSampleStrikeOut.BackColor = colorDialog.Color;
                    this.Save();
                }
            }
        }

        /// <summary>
        /// Raised when the user clicks the set underline hyperlink.
        /// </summary>
        private void HandleSetUnderlineClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Adjust defaults
            using (ColorDialog colorDialog = new ColorDialog())
            {
                colorDialog.AllowFullOpen = true;
                colorDialog.Color = this.uxSampleUnderline.BackColor;
                colorDialog.CustomColors = this.customColors;

                if (colorDialog.ShowDialog(this) == DialogResult.OK)
                {
                    // Same order as the highlight handler, so the final Save includes the new
                    // underline colour.
                    this.underlineButton.Checked = true;
                    customColors = colorDialog.CustomColors;
                    this.uxSampleUnderline.BackColor = colorDialog.Color;
                    this.Save();
                }
            }
        }

        #region Code Generated by the Visual Inert Designer

        /// <summary>
        /// Releases the managed code and unmanaged resources used by this control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components is disposed only on the disposing path and not during finalization. The
            // base call then runs in both cases.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// WARNING: THE METHOD BODY IS GENERATED USING A VISUAL DESIGNER!
        /// DO NOT UPDATE THE CODE WITHIN.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AutoAnnotationTypeEditControl));
            this.uxSetUnderline = new System.Windows.Forms.LinkLabel();
            this.redactionButton = new System.Windows.Forms.RadioButton();
            this.highlightButton = new System.Windows.Forms.RadioButton();
            this.strikeoutButton = new System.Windows.Forms.RadioButton();
            this.underlineButton = new System.Windows.Forms.RadioButton();
            this.uxSampleUnderline = new System.Windows.Forms.Panel();
            this.uxSampleStrikeOut = new System.Windows.Forms.Panel();
            this.uxSetStrikeOut = new System.Windows.Forms.LinkLabel();
            this.uxSetHighlight = new System.Windows.Forms.LinkLabel();
            this.uxSampleHighlight = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.uxSampleRedaction = new System.Windows.Forms.Label();
            this.uxSetRedaction = new System.Windows.Forms.LinkLabel();
            this.SuspendLayout();
            // 
            // uxSetUnderline
            // 
            resources.ApplyResources(this.uxSetUnderline, "uxSetUnderline");
            this.uxSetUnderline.AutoEllipsis = true;
            this.uxSetUnderline.Name = "uxSetUnderline";
            this.uxSetUnderline.TabStop = true;
            this.uxSetUnderline.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.HandleSetUnderlineClicked);
            // 
            // redactionButton
            // 
            resources.ApplyResources(this.redactionButton, "redactionButton");
            this.redactionButton.Checked = true;
            this.redactionButton.Name = "redactionButton";
            this.redactionButton.TabStop = true;
            this.redactionButton.UseVisualStyleBackColor = true;
            this.redactionButton.CheckedChanged += new System.EventHandler(this.HandleRedactionChecked);
            // 
            // highlightButton
            // 
            resources.ApplyResources(this.highlightButton, "highlightButton");
            this.highlightButton.Name = "highlightButton";
            this.highlightButton.TabStop = true;
            this.highlightButton.UseVisualStyleBackColor = true;
            this.highlightButton.CheckedChanged += new System.EventHandler(this.HandleHighlightChecked);
            // 
            // strikeoutButton
            // 
            resources.ApplyResources(this.strikeoutButton, "strikeoutButton");
            this.strikeoutButton.Name = "strikeoutButton";
            this.strikeoutButton.TabStop = true;
            this.strikeoutButton.UseVisualStyleBackColor = true;
            this.strikeoutButton.CheckedChanged += new System.EventHandler(this.HandleStrikeoutChecked);
            // 
            // underlineButton
            // 
            resources.ApplyResources(this.underlineButton, "underlineButton");
            this.underlineButton.Name = "underlineButton";
            this.underlineButton.TabStop = true;
            this.underlineButton.UseVisualStyleBackColor = true;
            this.underlineButton.CheckedChanged += new System.EventHandler(this.HandleUnderlineChecked);
            // 
            // uxSampleUnderline
            // 
            this.uxSampleUnderline.BackColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.uxSampleUnderline, "uxSampleUnderline");
            this.uxSampleUnderline.Name = "uxSampleUnderline";
            // 
            // uxSampleStrikeOut
            // 
            this.uxSampleStrikeOut.BackColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.uxSampleStrikeOut, "uxSampleStrikeOut");
            this.uxSampleStrikeOut.Name = "uxSampleStrikeOut";
            // 
            // uxSetStrikeOut
            // 
            resources.ApplyResources(this.uxSetStrikeOut, "uxSetStrikeOut");
            this.uxSetStrikeOut.AutoEllipsis = true;
            this.uxSetStrikeOut.Name = "uxSetStrikeOut";
            this.uxSetStrikeOut.TabStop = true;
            this.uxSetStrikeOut.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.HandleSetStrikeoutClicked);
            // 
            // uxSetHighlight
            // 
            resources.ApplyResources(this.uxSetHighlight, "uxSetHighlight");
            this.uxSetHighlight.AutoEllipsis = true;
            this.uxSetHighlight.Name = "uxSetHighlight";
            this.uxSetHighlight.TabStop = true;
            this.uxSetHighlight.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.HandleSetHighlightClicked);
            // 
            // uxSampleHighlight
            // 
            this.uxSampleHighlight.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.uxSampleHighlight, "uxSampleHighlight");
            this.uxSampleHighlight.Name = "uxSampleHighlight";
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.White;
            this.label1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label2
            // 
            this.label2.BackColor = System.Drawing.Color.White;
            this.label2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // uxSampleRedaction
            // 
            this.uxSampleRedaction.BackColor = System.Drawing.Color.Black;
            this.uxSampleRedaction.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.uxSampleRedaction, "uxSampleRedaction");
            this.uxSampleRedaction.Name = "uxSampleRedaction";
            // 
            // uxSetRedaction
            // 
            resources.ApplyResources(this.uxSetRedaction, "uxSetRedaction");
            this.uxSetRedaction.AutoEllipsis = true;
            this.uxSetRedaction.Name = "uxSetRedaction";
            this.uxSetRedaction.TabStop = true;
            this.uxSetRedaction.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.HandleSetRedactionClicked);
            // 
            // AutoAnnotationTypeEditControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxSampleRedaction);
            this.Controls.Add(this.uxSetRedaction);
            this.Controls.Add(this.uxSampleHighlight);
            this.Controls.Add(this.uxSetHighlight);
            this.Controls.Add(this.uxSampleStrikeOut);
            this.Controls.Add(this.uxSetStrikeOut);
            this.Controls.Add(this.uxSampleUnderline);
            this.Controls.Add(this.underlineButton);
            this.Controls.Add(this.strikeoutButton);
            this.Controls.Add(this.highlightButton);
            this.Controls.Add(this.redactionButton);
            this.Controls.Add(this.uxSetUnderline);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.MinimumSize = new System.Drawing.Size(113, 33);
            this.Name = "AutoAnnotationTypeEditControl";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
		#endregion
    }
}
