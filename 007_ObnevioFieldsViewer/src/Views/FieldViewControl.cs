/*
 * Wraps one field view in a panel that stacks three rows: the field's name, a strip of label
 * icons, and a value row holding a validation icon beside the field's own input control. The
 * constructor builds these rows once and subscribes to the field view's change, key-down and focus
 * events. Each change or key press is re-raised as FieldValueChanged with this panel as sender,
 * then re-validated through the field's presenter to show or hide the validation icon. OnLayout
 * places the visible rows top to bottom at full width, and later code finds the value row by its
 * child position, so the order in which rows are added matters.
 */
using Obnevio.FieldsViewer.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;

namespace Obnevio.FieldsViewer.Views
{
    class FieldViewControl : Panel, IFieldControl, IFieldControlValueChanged, IFieldControlNavigation, IFieldValidation, IFieldControlFocus
    {
        /// <summary>
        /// Also added as a child of the value row, so it must be a Control; all validation and
        /// navigation work is delegated to it.
        /// </summary>
        private readonly IFieldView fieldView;
        private readonly ToolTip validationTooltip;
        /// <summary>
        /// Shown only while validationMessage is non-empty; its tooltip carries that message.
        /// </summary>
        private readonly PictureBox validationError;

        // Validation state
        private string validationMessage;

        // Validation constants
        private const int IMAGELABELHEIGHT = 16;
        private const int IMAGELABELWIDTH = 16;

        private IContainer components;

        /// <summary>
        /// Each of these re-raises the matching field view event with this panel, not the field
        /// view, as sender.
        /// </summary>
        public event EventHandler<FieldChangeEventArgs> FieldValueChanged;
        public event EventHandler<FieldEventArgs> FieldGotFocus;
        public event EventHandler<FieldEventArgs> FieldLostFocus;

        /// <summary>
        /// Hidden or read-only fields are skipped when the parent moves focus with Enter or
        /// Shift+Enter.
        /// </summary>
        public bool IsNavigable
        {
            get { return this.fieldView.IsHidden == false && this.fieldView.IsReadOnly == false; }
        }

        /// <summary>
        /// Copied once at construction; ContainsField compares against this copy.
        /// </summary>
        public string FieldName { get; private set; }

        public FieldViewControl(IFieldView fieldView, IFieldViewerTheme theme)
        {
            // Paired with ResumeLayout(false) in the outer finally, so no layout runs while
            // children are added.
            SuspendLayout();

            AutoSize = true;
            // Keeping the modifier set to NONE so that the parent controls will 
            // handle positioning.
            Dock = DockStyle.None;
            DoubleBuffered = true;

            // used for automation testing
            Helper.SetControlText(this, "FieldViewControl");

            this.fieldView = fieldView;
            Visible = !this.fieldView.IsHidden;
            this.FieldName = this.fieldView.FieldName;

            // Key presses and value changes both end in HandleFieldValueChanged, so validation
            // re-runs on every key-down as well as on committed changes.
            fieldView.FieldValueChanged += HandleFieldValueChanged;
            fieldView.KeyDownEvent += HandleKeyDownEvent;
            fieldView.FieldGotFocus += FieldViewControl_GotFocus;
            fieldView.FieldLostFocus += FieldViewControl_LostFocus;
            try
            {
                FieldValueLayoutPanel fvLayout = new FieldValueLayoutPanel();
                fvLayout.Dock = DockStyle.None;

                Helper.SetControlText(fvLayout, "FieldValueLayoutPanel");
                try
                {
                    fvLayout.SuspendLayout();
                    // removing margin since parent controls will control the margin,
                    // otherwise margin is cumulative.
                    fvLayout.Margin = new Padding(0);
                    fvLayout.AutoSize = false;
                    fvLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
                    fvLayout.Anchor = AnchorStyles.None;
                    // Only string fields longer than 40 grow with their content; a string of size
                    // 41 auto-sizes, while size 40 or any other type gets the fixed 26-pixel
                    // height.
                    if (this.fieldView.FieldType == FieldType.String 
                        && this.fieldView.FieldSize > 40)
                    {
                        fvLayout.AutoSize = true;
                    }
                    else
                    {
                        // Size 26 - same size as current datepicker, base height on font size?
                        fvLayout.Height = 26;
                    }
                    // ShowAlways lets the tooltip appear even when the form is not the active
                    // window.
                    validationTooltip = new ToolTip() { ShowAlways = true };

                    validationError = new PictureBox() { Image = Properties.Resources.miniInvalid };
    validationError.Visible = false;
                    validationError.Size = Properties.Resources.miniInvalid.Size;
                    validationError.Margin = new Padding(0, 10, 0, 0);
                    validationError.Top = 8;
                    validationError.Click += ValidationError_Click;

                    // Added before the field view, so the icon sits ahead of the input inside the
                    // value row.
                    fvLayout.Controls.Add(validationError);
                    fvLayout.Controls.Add(this.fieldView as Control);
                }
                finally {
                    fvLayout.ResumeLayout();
                }


                Control fieldName = new Label();
                fieldName.SuspendLayout();
                fieldName.Text = fieldView.FieldName;
                fieldName.Font = theme.FieldNameFont;
                fieldName.AutoSize = true;

                FieldViewLayoutPanel imageLabelLayout = new FieldViewLayoutPanel(true, false);
                imageLabelLayout.SuspendLayout();
                imageLabelLayout.AutoSize = false;          // Calculated from the labels.
                imageLabelLayout.Visible = false;           // Visibility is set once the images are set.
                imageLabelLayout.Anchor = AnchorStyles.None;
                imageLabelLayout.Margin = new Padding(0);
                // Matches the 16x16 size given to each label picture below.
                imageLabelLayout.Height = FieldViewControl.IMAGELABELHEIGHT;

                // used for automation testing
                Helper.SetControlText(imageLabelLayout, "ImageLabelLayoutPanel");

                // A null or empty Labels array leaves the strip hidden, so OnLayout skips it and
                // the row takes no height.
                if (this.fieldView.Labels != null && this.fieldView.Labels.Length > 0)
                {
                    imageLabelLayout.Visible = true;

                    foreach (string labelName in this.fieldView.Labels)
                    {
                        PictureBox picture = new PictureBox();
                        // Both the image and the tooltip text for each label come from the
                        // presenter, keyed by the label name.
                        picture.Image = this.fieldView.Presenter.GetLabelImage(labelName);

                        picture.Margin = new Padding(0);
                        picture.Size = new Size(IMAGELABELWIDTH,IMAGELABELHEIGHT);
                        ToolTip labelTooltip = new ToolTip() { ShowAlways = true };


                        var description = this.fieldView.Presenter.GetLabelDescription(this.fieldView.FieldName, labelName);
                        labelTooltip.SetToolTip(picture, description);

                        imageLabelLayout.Controls.Add(picture);
                    }
                }

                // Order is relied on: index 0 is the name label (used for the description
                // tooltip), index 1 the icon strip, index 2 the value row (returned by
                // FieldValueControl), and OnLayout stacks them in this order.
                Controls.AddRange(new[] { fieldName, imageLabelLayout, fvLayout });

                // Hidden fields and fields with no description get no tooltip on their name.
                if (fieldView.IsHidden == false && System.String.IsNullOrEmpty(fieldView.Description) == false)
                {
                    ToolTip descriptionTooltip = new ToolTip() { ShowAlways = true };
                    descriptionTooltip.SetToolTip(this.Controls[0], fieldView.Description);
                }

                fieldName.ResumeLayout(false);
                imageLabelLayout.ResumeLayout(false);
                fvLayout.ResumeLayout(false);
            }
            finally
            {
                ResumeLayout(false);
            }
        }

        /// <summary>
        /// Multivalued views move focus among their own entries; otherwise a FieldViewBase focuses
        /// its input control if it has one, else itself, and returns whether focus was taken. Any
        /// other view returns false.
        /// </summary>
        public bool NavigateToControl(bool isSkipForward)
        {
            if (fieldView.IsMultivalued)
            {
                return ((IFieldControlNavigation)fieldView).NavigateToControl(isSkipForward);
            }
            
            if(fieldView is FieldViewBase)
            {
                FieldViewBase fb = fieldView as FieldViewBase;
                if (fb.InputControl != null)
                {
                    return fb.InputControl.Focus();
                }
                return fb.Focus();
            }
            return false;
        }

        /// <summary>
        /// Acts like a key press: raises FieldValueChanged with the current values and refreshes
        /// the validation icon. Any exception is swallowed.
        /// </summary>
        public void Validate()
        {
            try
            {
                HandleKeyDownEvent(this, EventArgs.Empty);
            }
            catch { }
        }

        /// <summary>
        /// Asks the presenter to validate the current values. Multivalued views get the whole error
        /// list to show per entry; otherwise only the first error's message is kept, e.g. errors
        /// "Required" then "Too long" give "Required". Exceptions, including a null error list, are
        /// swallowed and leave the old message.
        /// </summary>
        public void UpdateValidationMessage()
        {
            try
            {
                var validationErrors = fieldView.Presenter.ValidateField(fieldView.FieldName, fieldView.Values);

                if (fieldView.IsMultivalued)
                {
                    IMultiValueValidation mvfvBase = fieldView as IMultiValueValidation;
                    if (mvfvBase != null)
                    {
                        mvfvBase.UpdateValidationMessages(validationErrors);
                    }
                }
                else
                {
                    string oldMessage = this.validationMessage;
                    if (validationErrors.Count() > 0)
                        validationMessage = validationErrors.ElementAt(0).Message;
                    else
                        validationMessage = string.Empty;

                    // Skips the tooltip update when the message is unchanged.
                    if (oldMessage != validationMessage)
                        UpdateValidationTooltip();
                }
            }
            catch
            { }
        }


        /// <summary>
        /// Uses string equality, which is exact and case-sensitive.
        /// </summary>
        public bool ContainsField(string fieldName)
        {
            return FieldName == fieldName;
        }

        /// <summary>
        /// Calls for another field name are ignored, so the parent can pass the same call to every
        /// child.
        /// </summary>
        public void RefreshField(string fieldName, int index, object fieldValue)
        {
            if (ContainsField(fieldName))
            {
                fieldView.RefreshFieldValue(index, fieldValue);
            }
        }

        public void UpdateFieldValue(string fieldName, object fieldValue)
        {
            if (ContainsField(fieldName))
            {
                fieldView.UpdateFieldValue(fieldValue);
            }
        }

        /// <summary>
        /// Base is not called, so this control does not raise its own VisibleChanged from here.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
        }

        /// <summary>
        /// Stacks visible children vertically: each top is the previous bottom plus margins, and
        /// each width is this width minus the child's horizontal margins and padding. For example,
        /// width 300, child margins 3 and 3, no padding gives a child width of 294.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs levent)
        {
            int y = 0;

            Helper.Trace("Begin FVC: Bounds: {0}, New Left: {1}", Bounds.ToString(), Margin.Left);
            // Pins this panel's left edge to its own left margin.
            if(Left != Margin.Left)
            {
                Left = Margin.Left;
            }
            bool resetHeight = false;
            foreach (Control control in Controls)
            {
                if (control.Visible == false)
                    continue;

                int topPos = y + control.Margin.Top;
                int leftPos = control.Margin.Left + this.Padding.Left;

                int controlWidth = Width - control.Margin.Size.Width - this.Padding.Size.Width;
                if (control.Width != controlWidth || control.Top != topPos || control.Left != leftPos)
                {
                    Helper.Trace("Child FVC: {0}, Old Bounds: {1}, New Bounds: {2}", control.Text, control.Bounds.ToString(),  new Rectangle(leftPos, topPos, controlWidth, control.Height).ToString());
                    // Height is not in BoundsSpecified, so the 0 is ignored and each child keeps
                    // its height.
                    control.SetBounds(leftPos, topPos, controlWidth, 0,
                        BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);

                        resetHeight = true;
                }

                y = topPos + control.Height + control.Margin.Bottom;
            }

            // Own height is only reset when a child moved or was resized; two rows of height 20
            // and 26 with no margins give 46.
            if(resetHeight == true && Height != y)
            {
                Height = y;
            }
            Helper.Trace("End FVC: Bounds: {0}", Bounds.ToString());

            // called again because sometimes control is updated again externally and it can lose the
            // validation icon, this will not adjust any positions as the validationError was already adjusted before.
            if (validationTooltip != null)
            {
                // Reapplies when the icon shows a stale tooltip, or is hidden although a message
                // exists.
                if ((validationError.Visible && validationMessage != validationTooltip.GetToolTip(validationError))
                    || (!validationError.Visible && !string.IsNullOrEmpty(validationMessage)))

                    UpdateValidationTooltip();
            }
        }

        /// <summary>
        /// In a multivalued field, Enter moves forward and Shift+Enter backward among its entries.
        /// If that move fails, the key goes to base handling so a parent can move to the next
        /// field.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (fieldView.IsMultivalued)
            {
                if (keyData == Keys.Return || keyData == (Keys.Shift | Keys.Return))
                {
                    if(((IFieldControlNavigation)fieldView).NavigateToControl(keyData == Keys.Return ? true : false))
                    {
                        return true;
                    }
                }
            }
            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// Index 2 is the value row added last in the constructor, not the field view itself.
        /// </summary>
        internal Control FieldValueControl
        {
            get { return Controls[2] as Control; }
        }

        /// <summary>
        /// Raised with index -1 and the view's full current values, since no single entry is known.
        /// </summary>
        private void HandleKeyDownEvent(object sender, EventArgs e)
        {
            if (fieldView != null)
            {
                IFieldView view = fieldView;

                HandleFieldValueChanged(this, new FieldChangeEventArgs(view.FieldName, view.Values, -1));
            }
        }

        /// <summary>
        /// Listeners are notified before validation runs, so they see the new value while the icon
        /// still shows the previous state.
        /// </summary>
        private void HandleFieldValueChanged(object sender, FieldChangeEventArgs e)
        {
            if (FieldValueChanged != null)
            {
                FieldValueChanged(this, e);
            }
            UpdateValidationMessage();
            UpdateValidationTooltip();
        }

        /// <summary>
        /// Updates the validation icon tooltip if the mouse hovers over the field.
        /// </summary>
        private void UpdateValidationTooltip()
        {
            try
            {
                // An empty message hides the icon but leaves its old tooltip text in place;
                // OnLayout compares against that text.
                if (!String.IsNullOrEmpty(validationMessage))
                {
                    validationError.Visible = true;
                    validationTooltip.SetToolTip(validationError, validationMessage);
                }
                else
                {
                    validationError.Visible = false;
                }
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// Clicking the icon reapplies the current message to its tooltip.
        /// </summary>
        private void ValidationError_Click(object sender, EventArgs e)
        {
            this.UpdateValidationTooltip();
        }

        private void FieldViewControl_LostFocus(object sender, FieldEventArgs e)
        {
            if(FieldLostFocus != null)
            {
                FieldLostFocus(this, e);
            }
        }

        private void FieldViewControl_GotFocus(object sender, FieldEventArgs e)
        {
            if(FieldGotFocus != null)
            {
                FieldGotFocus(this, e);
            }
        }

        /// <summary>
        /// Child controls, including the field view, are disposed by the base Panel.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
        }
    }
}
