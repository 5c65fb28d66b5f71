/*
 * Lets the user build a date filter by choosing a style (Today, Between, WithinLast, Exactly,
 * Before or After) and shows only the inputs that style needs. Each layout change sets the
 * control's Height to the bottom of the lowest visible row, and OnResize turns that into a
 * HeightChanged event. Date fields hold text that GetDateTime parses on demand, and SetDateTime
 * writes back the short date and short time. Both calendar buttons use one static popup shared by
 * every instance: the target field is kept in the menu's Tag, and a Closed handler added for each
 * showing writes in the picked date. The loading flag mutes ValueChanged and layout work while the
 * constructor fills the lists.
 */
using System;
using Obnevio.Collections;
using Obnevio;
using Obnevio.ComponentModel;
using Obnevio.Globalization;
using Obnevio.UI;
using System.Globalization;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Obnevio.UI
{
    public partial class DateTimeDropDownControl : RtlUserControl
    {
        /// <summary>
        /// Last height reported. OnResize compares against it so HeightChanged fires only when the
        /// height really changes, not on width-only resizes.
        /// </summary>
        int previousHeight = 0;
        /// <summary>
        /// True while the constructor fills the combo boxes, so the SelectedIndexChanged events
        /// they raise neither run UpdateLayout nor raise ValueChanged.
        /// </summary>
        bool loading = false;

        /// <summary>
        /// Static, so every instance shares one popup. It is created lazily by CalendarMenu, and
        /// its Tag records which field the current showing fills.
        /// </summary>
        private static ContextMenuStrip calendarMenu = null;
        private static ToolStripCalendar calendarMenuItem = null;

        /// <summary>
        /// Carries the height before and after the change.
        /// </summary>
        public event EventHandler<ChangedEventArgs<int>> HeightChanged;
        public event EventHandler ValueChanged;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public DateTime? Date
        {
            get
            {
                // Returns null when no parse attempt in GetDateTime succeeds.
                return GetDateTime(uxDate);
            }
            set
            {
                // Assigning null writes the current date and time rather than clearing the field.
                SetDateTime(uxDate, value ?? DateTime.Now);
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public DateTime? BetweenDate
        {
            get
            {
                return GetDateTime(uxDate2);
            }
            set
            {
                SetDateTime(uxDate2, value ?? DateTime.Now);
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public int WithinLastValue
        {
            get
            {
                // The cast drops any fraction. The designer limits the spinner to 1 through 10000,
                // and NumericUpDown throws ArgumentOutOfRangeException if the setter gets a value
                // outside that range.
                return (int)uxLastValue.Value;
            }
            set
            {
                uxLastValue.Value = (decimal)value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public DateTimeUnit WithinLastUnit
        {
            get
            {
                // With no selection the getter reports Days.
                Display<DateTimeUnit> display = (Display<DateTimeUnit>)uxLastUnit.SelectedItem;

                if (display == null)
                    return DateTimeUnit.Days;
                else
                    return display.Value;
            }
            set
            {
                // A value that isn't listed, such as Default or Seconds, which the constructor
                // skips, leaves the selection unchanged.
                foreach (Display<DateTimeUnit> display in uxLastUnit.Items)
                {
                    if (display.Value == value)
                    {
                        uxLastUnit.SelectedItem = display;
                        break;
                    }
                }
            }
        }

        public DateTimeStyle Style
        {
            get
            {
                // With no selection the getter reports Today.
                Display<DateTimeStyle> display = (Display<DateTimeStyle>)uxStyle.SelectedItem;

                if (display == null)
                    return DateTimeStyle.Today;
                else
                    return display.Value;
            }
            set
            {
                // Setting Default matches no item, because the constructor leaves it out, so the
                // selection stays as it was.
                foreach (Display<DateTimeStyle> display in uxStyle.Items)
                {
                    if (display.Value == value)
                    {
                        uxStyle.SelectedItem = display;
                        break;
                    }
                }
            }
        }

        private static ToolStripCalendar CalendarMenuItem
        {
            get
            {
                if (calendarMenuItem == null)
                    calendarMenuItem = new ToolStripCalendar();
                return calendarMenuItem;
            }
        }

        private static ContextMenuStrip CalendarMenu
        {
            get
            {
                if (calendarMenu == null)
                {
                    // A single calendar item fills the menu, so the image margin is turned off.
                    calendarMenu = new ThemedContextMenuStrip();
                    calendarMenu.ShowImageMargin = false;
                    calendarMenu.Items.Add(CalendarMenuItem);
                }
                return calendarMenu;
            }
        }

        /// <summary>
        /// Creates a new instance of DateTimeDropDownControl
        /// </summary>
        public DateTimeDropDownControl()
        {
            // This call is required by the Windows Form Designer.
            InitializeComponent();

            // Seeds the comparison so the first resize is measured against the designer height.
            previousHeight = Height;

            // Each button gets its own bitmap from the same 16x16 icon. The icon is disposed once
            // both copies are made.
            using (Icon icon = new Icon(Resource.DatePicker, 16, 16))
            {
                uxDateCalendar.Image = icon.ToBitmap();
                uxDate2Calendar.Image = icon.ToBitmap();
            }

            // Must be set before the lists are filled, because adding items and choosing
            // SelectedIndex raise the handlers wired in InitializeComponent.
            loading = true;

            uxDate.FieldValue = string.Empty;
            uxDate2.FieldValue = string.Empty;

            // Lists every style except Default, in enum order, each shown by its display name.
            foreach (DateTimeStyle style in Enum.GetValues(typeof(DateTimeStyle)))
            {
                if (style == DateTimeStyle.Default)
                    continue;

                string display = AttributeHelper.GetDisplayName<DateTimeStyle>(style);
                uxStyle.Items.Add(new Display<DateTimeStyle>(style, display));
            }

            foreach (DateTimeUnit unit in Enum.GetValues(typeof(DateTimeUnit)))
            {
                if (unit == DateTimeUnit.Default || unit == DateTimeUnit.Seconds)
                    continue;

                string display = AttributeHelper.GetDisplayName<DateTimeUnit>(unit);
                uxLastUnit.Items.Add(new Display<DateTimeUnit>(unit, display));
            }

            // Selects the first listed unit, which is the first enum value other than Default and
            // Seconds.
            uxLastUnit.SelectedIndex = 0;

            loading = false;

            if (!DesignMode)
            {
                // Runs after loading is cleared, so the style handler performs the first
                // UpdateLayout and raises ValueChanged.
                this.Style = DateTimeStyle.Today;
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            if (previousHeight != Height)
            {
                // The old height is passed on before the field is updated, so listeners get both
                // values.
                OnHeightChanged(previousHeight);
                previousHeight = Height;
            }
        }

        protected virtual void OnHeightChanged(int previousHeight)
        {
            if (this.HeightChanged != null)
            {
                this.HeightChanged(this, new ChangedEventArgs<int>(previousHeight, Height));
            }
        }

        protected virtual void OnValueChanged()
        {
            // Muted during construction even when a listener is attached.
            if (!loading && this.ValueChanged != null)
            {
                this.ValueChanged(this, EventArgs.Empty);
            }
        }

        private DateTime? GetDateTime(LfMaskedField textbox)
        {
            string text = (string)textbox.FieldValue;

            DateTime result;
            if (DateTime.TryParse(text, out result))
                return result;

            // In large majority of cases, DateTime.TryParse() should
            // succeed. Although, user-entered data can be unpredictable
            // and DateTime.TryParse() may fail in weird corner cases.
            // In that case, we will remove the time part and try again.
            if (DateTime.TryParse(LfCalendar.ExtractDatePart(text), out result))
                return result;

            // As a last ditch effort, remove the date part.
            // This is to support DateTime fields with the NoDate style.
            if (DateTime.TryParse(LfCalendar.ExtractTimePart(text), out result))
                return DateTime.Now.Date.Add(result.TimeOfDay);

            // Reached only when the full text, the date part alone and the time part alone all
            // fail to parse. Callers such as CalendarMenu_Closed substitute DateTime.Now.
            return null;
        }

        private void SetDateTime(LfMaskedField textbox, DateTime value)
        {
            // Both parts use the current culture's short patterns joined by a space, the form the
            // first TryParse in GetDateTime is meant to read back. Short time usually drops
            // seconds, so they are lost on a round trip.
            textbox.FieldValue = string.Format("{0} {1}", value.ToShortDateString(), value.ToShortTimeString());
        }

        private void UpdateLayout()
        {
            // Each branch sets Height to the Bottom of the lowest visible row, which relies on the
            // designer stacking the rows top to bottom. Every Height change passes through
            // OnResize and may raise HeightChanged.
            DateTimeStyle style = Style;

            if (style == DateTimeStyle.Between)
            {
                uxLastValue.Visible = false;
                uxLastUnit.Visible = false;

                // In Between both date rows are shown, so the second date row sets the height.
                Height = uxDate2.Bottom;

                uxDate.Visible = true;
                uxDateCalendar.Visible = true;
                uxBetweenLabel.Visible = true;
                uxDate2.Visible = true;
                uxDate2Calendar.Visible = true;

            }
            else if (style == DateTimeStyle.WithinLast)
            {
                uxDate.Visible = false;
                uxDateCalendar.Visible = false;
                uxBetweenLabel.Visible = false;
                uxDate2.Visible = false;
                uxDate2Calendar.Visible = false;

                Height = uxLastValue.Bottom;

                uxLastValue.Visible = true;
                uxLastUnit.Visible = true;

            }
            else if (style == DateTimeStyle.Exactly || style == DateTimeStyle.Before || style == DateTimeStyle.After)
            {
                uxLastValue.Visible = false;
                uxLastUnit.Visible = false;
                uxBetweenLabel.Visible = false;
                uxDate2.Visible = false;
                uxDate2Calendar.Visible = false;

                Height = uxDate.Bottom;

                uxDate.Visible = true;
                uxDateCalendar.Visible = true;
            }
            else // Today
            {
                uxDate.Visible = false;
                uxDateCalendar.Visible = false;
                uxBetweenLabel.Visible = false;
                uxDate2.Visible = false;
                uxDate2Calendar.Visible = false;
                uxLastValue.Visible = false;
                uxLastUnit.Visible = false;

                Height = uxStyle.Bottom;
            }

            // Exactly gives uxDate a date-only mask and every other style a date-and-time mask.
            // FieldValue is saved first and written back after GenerateMask so the entered value
            // is kept across the mask change.
            if (style == DateTimeStyle.Exactly)
            {
                object temp = uxDate.FieldValue;
                uxDate.FieldType = FieldType.Date;
                uxDate.IsGenerated = false;
                uxDate.GenerateMask();
                uxDate.FieldValue = temp;
            }
            else
            {
                object temp = uxDate.FieldValue;
                uxDate.FieldType = FieldType.DateTime;
                uxDate.IsGenerated = false;
                uxDate.GenerateMask();
                uxDate.FieldValue = temp;
            }
        }

        private void ShowCalendar(FlatButton button, LfMaskedField textbox)
        {
            DateTime today = DateTime.Today;
            DateTime value = today;

            string text = textbox.Text;

            // Reads the visible Text, not FieldValue as GetDateTime does, and parses it in the
            // current culture as local time. Empty or unparseable text falls back to today.
            if (string.IsNullOrEmpty(text) || !DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.AssumeLocal, out value))
            {
                value = today;
            }

            // Clearing the previous selection lets the Closed handler tell whether a date was
            // picked during this showing.
            CalendarMenuItem.ResetDateSelected();

            // The calendar starts on the field's date only when that date is later than today. A
            // field holding yesterday, or an earlier time today, opens on today.
            if (value > today)
            {
                CalendarMenuItem.Calendar.SetDate(value);
            }
            else
            {
                CalendarMenuItem.Calendar.SetDate(today);
            }

            // The static menu serves every field, so Tag tells the Closed handler which field to
            // fill.
            CalendarMenu.Tag = textbox;
            // Added on every showing and removed in CalendarMenu_Closed, so handlers don't build
            // up across showings.
            CalendarMenu.Closed += new ToolStripDropDownClosedEventHandler(CalendarMenu_Closed);
            // Anchors the menu under the button: at its left edge for left-to-right layouts, or
            // offset by the button width for right-to-left ones.
            CalendarMenu.Show(button, RightToLeft == RightToLeft.No ? 0 : button.Width, button.Height);
        }

        private void CalendarMenu_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            // Detached first, so this handler runs once per showing.
            CalendarMenu.Closed -= new ToolStripDropDownClosedEventHandler(CalendarMenu_Closed);

            if (CalendarMenu.Tag is LfMaskedField)
            {
                LfMaskedField textbox = (LfMaskedField)CalendarMenu.Tag;

                if (CalendarMenuItem.DateSelected != null)
                {
                    DateTime newDate = CalendarMenuItem.DateSelected.Value;
                    // Keeps the time of day already in the field, or uses the current time if the
                    // field can't be parsed. Only the date comes from the calendar.
                    DateTime existingTime = GetDateTime(textbox) ?? DateTime.Now;

                    newDate = newDate.Date.Add(existingTime.TimeOfDay);

                    SetDateTime(textbox, newDate);
                }

                // Runs even if the menu closed without a pick, returning focus to the field with
                // its text selected.
                textbox.SelectAll();
                textbox.Focus();
            }
        }

        #region Event Handlers

        private void uxStyle_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Layout is skipped while loading. OnValueChanged checks loading itself.
            if (!loading)
                UpdateLayout();
            OnValueChanged();
        }

        private void uxLastUnit_SelectedIndexChanged(object sender, EventArgs e)
        {
            OnValueChanged();
        }

        private void uxLastValue_ValueChanged(object sender, EventArgs e)
        {
            OnValueChanged();
        }

        private void uxDate_TextChanged(object sender, EventArgs e)
        {
            OnValueChanged();
        }

        private void uxDate2_TextChanged(object sender, EventArgs e)
        {
            OnValueChanged();
        }

        private void uxDateCalendar_Click(object sender, EventArgs e)
        {
            // Each button opens the shared calendar for the field it sits beside.
            ShowCalendar(uxDateCalendar, uxDate);
        }

        private void uxDate2Calendar_Click(object sender, EventArgs e)
        {
            ShowCalendar(uxDate2Calendar, uxDate2);
        }

        #endregion
    }
}
