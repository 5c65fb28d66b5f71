/*
 * A date/time input made of a masked text field with a FlatButton beside it that drops down a
 * calendar inside a context menu. Clicking the button runs ShowCalendar, which seeds the calendar
 * from the current text, tags the menu with the text field and subscribes a handler for the menu's
 * Closed event. When the menu closes, that handler merges the picked day with the time already in
 * the field and writes the result back as a short date followed by a short time. Field value,
 * token insertion, mask generation and select-all are all forwarded to the inner field. For field
 * types other than Date and DateTime the button is hidden and the text field fills the whole
 * control.
 */
using Obnevio.Metadata.ComponentModel;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Obnevio.Metadata.UI
{
    public class LfDateTimeField : RtlUserControl ,IInsertToken, IFieldControl
    {
        private ContextMenuStrip calendarMenu;
        private ToolStripCalendar calendarMenuItem;
        private IContainer components;
        private LfMaskedField uxDate;
        private FlatButton uxDateCalendar;

        private ToolStripCalendar CalendarMenuItem
        {
            get
            {
                if (calendarMenuItem == null)
                {
                    calendarMenuItem = new ToolStripCalendar();
                }
                return calendarMenuItem;
            }
        }

        /// <summary>
        /// Built once, on first use, with the calendar item as its only entry and no image margin.
        /// </summary>
        private ContextMenuStrip CalendarMenu
        {
            get
            {
                if (calendarMenu == null)
                {
                    calendarMenu = new ContextMenuStrip();
                    calendarMenu.ShowImageMargin = false;
                    calendarMenu.Items.Add(CalendarMenuItem);
                }
                return calendarMenu;
            }
        }

        public TextBox InnerTextBox => uxDate;

        public LfDateTimeField(ObnevioFieldType fieldType, ObnevioFieldFormat fieldFormat, string formatPattern)
        {
            InitializeComponent();

            uxDate.AllowGenerateMask = true;
            uxDate.FieldFormat = fieldFormat;
            uxDate.FieldFormatPattern = formatPattern;
            uxDate.FieldSize = 0;
            uxDate.FieldType = fieldType;
            uxDate.FieldValue = string.Empty;
            uxDate.RegEx = string.Empty;
            // Only Date and DateTime keep the calendar button; any other type hides it and docks
            // the text field so it fills the control.
            switch (fieldType)
            {
                case ObnevioFieldType.Date:
                case ObnevioFieldType.DateTime:
                    break;
                default:
                    uxDateCalendar.Visible = false;
                    uxDate.Dock = DockStyle.Fill;
                    break;
            }
        }

        /// <summary>
        /// Raises this control's TextChanged for every edit in the inner field, so listeners on the
        /// composite control see the change.
        /// </summary>
        private void uxDate_TextChanged(object sender, EventArgs e)
        {
            OnTextChanged(EventArgs.Empty);
        }

        private void uxDateCalendar_Click(object sender, EventArgs e)
        {
            ShowCalendar(uxDateCalendar, uxDate);
        }

        private void CalendarMenu_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            // ShowCalendar subscribes this handler each time the calendar opens, so it must
            // unsubscribe here; otherwise the merge would run once for every earlier opening.
            CalendarMenu.Closed -= CalendarMenu_Closed;

            // The Tag was set by ShowCalendar; if it does not hold an LfMaskedField, nothing is
            // written and focus does not move.
            if (CalendarMenu.Tag is LfMaskedField textbox)
            {
                DateTime? date = CalendarMenuItem.DateSelected;
                if (date != null)
                {
                    var newDatePart = CalendarMenuItem.DateSelected.Value;
                    // Keeps the field's existing time of day, or uses the current time if nothing
                    // parses. For example, if the field holds 14:30 and the user picks a day, the
                    // result is that day at 14:30.
                    var oldTimePart = GetDateTime(textbox) ?? DateTime.Now;
                    var newValue = newDatePart.Date.Add(oldTimePart.TimeOfDay);
                    SetDateTime(textbox, newValue);
                }
                // Selects the text and returns focus to the field whether or not a date was
                // picked.
                textbox.SelectAll();
                textbox.Focus();
            }
        }

        private void ShowCalendar(FlatButton button, LfMaskedField textbox)
        {
            CalendarMenuItem.ResetDateSelected(textbox.Text);
            CalendarMenu.Tag = textbox;
            CalendarMenu.Closed += CalendarMenu_Closed;
            // Opens below the button, aligned with the button's left edge, or at x equal to the
            // button's width when RightToLeft is on.
            CalendarMenu.Show(button, RightToLeft == RightToLeft.No ? 0 : button.Width, button.Height);
        }

        /// <summary>
        /// Gets the datetime from the textbox, taking into account if it's only a date or time string
        /// is entered, if it is a date and time string, the result is returned, if it's only a date,
        /// then time part of the return value is 12:00 AM. if it's only time, the date of the return
        /// value is now. Return null if no valid date time pattern is found.
        /// </summary>
        /// <param name="textbox"></param>
        /// <returns></returns>
        private DateTime? GetDateTime(LfMaskedField textbox)
        {
            // Expects FieldValue to hold a string. The three parse attempts run in order, and the
            // first one that succeeds wins.
            string text = (string)textbox.FieldValue;
            DateTime d;

            if (DateTime.TryParse(text, out d))
            {
                return d;
            }

            var datePart = Metadata.DateTimeUtility.ExtractDatePart(text);
            if (DateTime.TryParse(datePart, out d))
            {
                return d;
            }
            var timePart = Metadata.DateTimeUtility.ExtractTimePart(text);
            if (DateTime.TryParse(timePart, out d))
            {
                // Only the time of day from the parsed value is kept; the date is replaced with
                // today's date.
                return DateTime.Now.Date + d.TimeOfDay;
            }

            return null;
        }

        private void SetDateTime(LfMaskedField textbox, DateTime value)
        {
            // Uses the current culture's short date and short time patterns, so any detail those
            // patterns omit (such as seconds) is lost on write-back.
            textbox.FieldValue = $"{value.ToShortDateString()} {value.ToShortTimeString()}";
        }

        #region IFieldControl Members

        public void GenerateMask()
        {
            // Repeats the mask settings that the constructor applies, then regenerates the mask.
            uxDate.AllowGenerateMask = true;
            uxDate.RegEx = string.Empty;
            uxDate.GenerateMask();
        }

        public void SelectAll()
        {
            uxDate.SelectAll();
        }

        #endregion

        #region IInsertToken Members

        /// <summary>
        /// Always reports that token insertion is handled; InsertToken passes the token to the
        /// inner field.
        /// </summary>
        [Browsable(false)]
        public bool HandleTokenInsert => true;

        public void InsertToken(string token)
        {
            uxDate.InsertToken(token);
        }

        #endregion

        public event EventHandler UserEnteredData;

        public event EventHandler ValidateData;

        /// <inherit/>
        [Browsable(false)]
        public bool SupportsTokens => uxDate.SupportsTokens;

        /// <summary>
        /// This is the same value that GetDateTime parses and SetDateTime writes, so values set
        /// here are what the calendar merge starts from.
        /// </summary>
        public object FieldValue
        {
            get { return uxDate.FieldValue; }
            set { uxDate.FieldValue = value; }
        }

        #region Designer Generated Code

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

        /// <summary>
        /// The 150-wide field and the 20x20 button at x=156 sit inside a 176-wide control. The
        /// field is anchored left and right and the button right, so resizing stretches the field
        /// and keeps the button at the right edge.
        /// </summary>
        private void InitializeComponent()
        {
            this.uxDate = new LfMaskedField();
            this.uxDateCalendar = new FlatButton();
            this.SuspendLayout();
            // 
            // uxDate
            // 
            this.uxDate.AllowDrop = true;
            this.uxDate.AllowGenerateMask = true;
            this.uxDate.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.uxDate.CaptionText = null;
            this.uxDate.FieldValue = "";
            this.uxDate.Location = new Point(0, 0);
            this.uxDate.Name = "uxDate";
            this.uxDate.OnlyCopyDragDropFromOle = true;
            this.uxDate.ResetAllowGenerateMaskOnEmpty = true;
            this.uxDate.Size = new Size(150, 20);
            this.uxDate.TabIndex = 0;
            this.uxDate.UseInternalContextMenu = true;
            this.uxDate.TextChanged += new EventHandler(this.uxDate_TextChanged);
            // 
            // uxDateCalendar
            // 
            this.uxDateCalendar.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.uxDateCalendar.BorderColor = Color.Black;
            this.uxDateCalendar.DisabledAlpha = 200;
            this.uxDateCalendar.DisabledImage = null;
            this.uxDateCalendar.DisabledStyle = FlatButton.DisabledDrawStyle.Fade;
            this.uxDateCalendar.DrawBorder = true;
            this.uxDateCalendar.HotColor = SystemColors.ControlDark;
            this.uxDateCalendar.Image = Properties.Resources.DatePicker;
            this.uxDateCalendar.Location = new Point(156, 0);
            this.uxDateCalendar.Name = "uxDateCalendar";
            this.uxDateCalendar.AccessibleName = Properties.Resources.Date_Picker_Str;
            this.uxDateCalendar.PressedColor = SystemColors.ControlDarkDark;
            this.uxDateCalendar.RightToLeftLayout = false;
            this.uxDateCalendar.Size = new Size(20, 20);
            this.uxDateCalendar.StretchImage = false;
            this.uxDateCalendar.TabIndex = 1;
            this.uxDateCalendar.TreatDoubleClicksAsTwoSingleClicks = true;
            this.uxDateCalendar.Click += new EventHandler(this.uxDateCalendar_Click);
            // 
            // LfDateTimeField
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.uxDate);
            this.Controls.Add(this.uxDateCalendar);
            this.Name = "LfDateTimeField";
            this.Size = new Size(176, 20);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
