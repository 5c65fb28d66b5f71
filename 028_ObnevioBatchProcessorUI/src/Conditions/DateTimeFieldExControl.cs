/*
 * Edits a date, a time or token text through a token-aware text box, with a drop-down calendar for
 * picking dates, and reports edits through ValueChanged. Initialize reads a token condition
 * definition and from it chooses the field type, the text format that calendar picks are written
 * in, and whether the calendar button shows. The value is kept as a string and synced both ways:
 * the Value setter pushes it into the text box, and HandleTextChanged pulls typed edits back out.
 * One calendar menu and its item are static, created on first use and shared by every instance, so
 * each instance attaches its Closed handler only while its own drop-down is open.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Obnevio.UI;
using System.Drawing;
using Obnevio;
using TokenListMenuItem = Obnevio.UI.ControlWithTokens.TokenListMenuItem;
using C = Obnevio.BatchProcessor.ComponentModel;
using System.Globalization;
using Obnevio.ComponentModel;
using LC = Obnevio.BatchProcessor.ComponentModel.Conditions;

namespace Obnevio.BatchProcessor.UI.Conditions
{
    /// <summary>
    /// Represents a Windows control that provides support for viewing and editing dates and times. 
    /// </summary>
    public class DateTimeFieldExControl : RtlUserControl, IValued, IInitialize, IOwnControls
    {
        /// <summary>
        /// Current value as a string. The Value setter and HandleTextChanged both write it, and
        /// each raises ValueChanged only when the string actually differs.
        /// </summary>
        private string value;

        /// <summary>
        /// Static, so every instance in the process opens this same menu; see the Closed handling
        /// in ShowCalendar_Click.
        /// </summary>
        private static ContextMenuStrip calendarMenu;
        private static ToolStripCalendar calendarMenuItem;

        private List<TokenListMenuItem> tokens;

        /// <summary>
        /// Set only by Initialize when given a token definition; until then it is null.
        /// </summary>
        private string format;

        /// <summary>
        /// Occurs when the value of the DateTimeFieldExControl has changed.
        /// </summary>
        public event EventHandler<ChangedEventArgs<object>> ValueChanged;

        #region properties
        /// <summary>
        /// Gets or sets the value for the DateTimeFieldExControl.
        /// </summary>
        public object Value
        {
            get { return this.value; }
            set
            {
                // Null becomes an empty string on both sides, so setting null on an empty field
                // raises nothing. The event still carries the raw assigned object as its new
                // value, not the converted string.
                string v = value == null ? string.Empty : value.ToString();
                string oldValue = this.value == null ? string.Empty : this.value;
                // The field is stored before FieldValue is written, so if that write raises
                // TextChanged, HandleTextChanged finds the same string and raises no second event.
                this.value = v;

                this.uxDateTime.IsGenerated = false;
                this.uxDateTime.FieldValue = v;

                // Raise event.
                if (oldValue != v && this.ValueChanged != null)
                    this.ValueChanged(this, new ChangedEventArgs<object>(oldValue, value));
            }
        }

        /// <summary>
        /// Gets an expected System.Type value in Value Expected format.
        /// </summary>
        public virtual Type ExpectedValueType
        {
            get { return typeof(string); }
        }

        /// <summary>
        /// Gets or sets the expected date timie type in Token Type.
        /// </summary>
        public FieldType DateTimeType
        {
            get { return this.uxDateTime.FieldType; }
            set { this.uxDateTime.FieldType = value; }
        }

        /// <summary>
        /// Every instance returns the same shared menu here.
        /// </summary>
        public Control[] OwnedControls
        {
            get
            {
                return new Control[] { CalendarMenu };
            }
        }
        #endregion

        #region Helper Static Member Accessors
        private static ToolStripCalendar CalendarMenuItem
        {
            get
            {
                // Created lazily on first access and then reused for the lifetime of the process.
                if (DateTimeFieldExControl.calendarMenuItem == null)
                    DateTimeFieldExControl.calendarMenuItem = new ToolStripCalendar();

                return DateTimeFieldExControl.calendarMenuItem;
            }
        }

        private static ContextMenuStrip CalendarMenu
        {
            get
            {
                if (DateTimeFieldExControl.calendarMenu == null)
                {
                    DateTimeFieldExControl.calendarMenu = new ContextMenuStrip();
                    DateTimeFieldExControl.calendarMenu.ShowImageMargin = false;
                    DateTimeFieldExControl.calendarMenu.Items.Add(CalendarMenuItem);
                }

                return DateTimeFieldExControl.calendarMenu;
            }
        }
        #endregion
        #region constructor
        /// <summary>
        /// Instantiates a DateTimeFieldExControl object.
        /// </summary>
        public DateTimeFieldExControl()
        {
            this.InitializeComponent();

            this.uxDateTime.StrictTokenHandling = true;
            this.uxDateTime.ResolveTokens += new EventHandler<TokenTextBox.ResolveTokensEventArgs>(this.uxDateTime_ResolveTokens);

            this.uxDateTimeContainer.GetAvailableTokens += new EventHandler<RequestEventArgs<TokenListMenuItem[]>>(this.HandleGetTokens);
            this.uxDateTimeContainer.ShowTokenDialogItem = true;

            using (Icon pickerIcon = new Icon(Resources.DatePicker, 16, 16))
                this.uxShowCalendar.Image = pickerIcon.ToBitmap();
        }

        #endregion
        #region IInitialize Members
        /// <summary>
        /// Initializes the DateTimeFieldExControl control with a variety of contextual information.
        /// </summary>
        public void Initialize(IServiceProvider provider, object value)
        {
            // Values that are not an ITokenConditionDefinition leave the control untouched. A
            // definition whose Definition is null keeps the current field type but still rebuilds
            // the format and mask below.
            LC.ITokenConditionDefinition conditionDefinition = value as LC.ITokenConditionDefinition;
            if (conditionDefinition != null)
            {
                LC.TokenConditionDefinition tokenDefinition = conditionDefinition.Definition;
                if (tokenDefinition != null)
                {
                    // DateTime maps to DateTimeNonLocalized, Time to TimeNonLocalized, and String
                    // or any other type to DateTimeField.
                    switch (tokenDefinition.TokenType)
                    {
                        case C.TokenType.DateTime:
                            this.DateTimeType = FieldType.DateTimeNonLocalized;
                            break;
                        case C.TokenType.Time:
                            this.DateTimeType = FieldType.TimeNonLocalized;
                            break;
                        case C.TokenType.String:
                        default:
                            this.DateTimeType = FieldType.DateTimeField;
                            break;
                    }
                }

                // A calendar cannot pick a time of day, so the button is hidden for time-only
                // fields.
                this.uxShowCalendar.Visible = this.DateTimeType != FieldType.TimeNonLocalized;
                // DateTimeField gets the short date pattern only, while the other types append a
                // space and the long time pattern. Under en-US that is "M/d/yyyy" versus "M/d/yyyy
                // h:mm:ss tt".
                this.format = ((this.DateTimeType == FieldType.DateTimeField) ? DateTimeFormatInfo.CurrentInfo.ShortDatePattern : DateTimeFormatInfo.CurrentInfo.ShortDatePattern + " " + DateTimeFormatInfo.CurrentInfo.LongTimePattern);
                this.uxDateTime.IsGenerated = false;
                this.uxDateTime.IncludeSecondsIfTimeField = true;
                this.uxDateTime.GenerateMask();
                // Assigning FieldValue to itself passes the current text through the field again
                // after the mask has been regenerated.
                this.uxDateTime.FieldValue = this.uxDateTime.FieldValue;
            }
        }
        #endregion
        #region tokens
        private List<TokenListMenuItem> Tokens
        {
            get
            {
                // Built once per instance and then cached. An empty list is cached too, so the
                // tokens are not rebuilt if the current item changes later.
                if (this.tokens == null)
                    this.tokens = this.GetTokenMenu();

                return this.tokens;
            }
        }

        private List<TokenListMenuItem> GetTokenMenu()
        {
            List<TokenListMenuItem> items = new List<TokenListMenuItem>();
            ISessionItem currentItem = BPManager.Instance.CurrentItem;
            ComponentModel.Session session = BPManager.Instance.CurrentSession as ComponentModel.Session;

            if (currentItem != null)
            {
                // Runs only when a current item exists. The tokens the item owns are removed next;
                // the loop walks a ToArray copy, so removing from the list during the loop is
                // allowed.
                List<ComponentModel.Token> itemTokens = new List<ComponentModel.Token>(session.GetItemAvailableTokens(currentItem));

                // Remove Tokens already owned by the item
                foreach (ComponentModel.Token titem in itemTokens.ToArray())
                    if (titem.Parent == currentItem) itemTokens.Remove(titem);

                C.Design.TokenHelper.AddTokensToMenu(itemTokens, items);
                return items;
            }
            return new List<TokenListMenuItem>();
        }

        private void uxDateTime_ResolveTokens(object sender, TokenTextBox.ResolveTokensEventArgs e)
        {
            e.Tokens = this.Tokens;
        }

        private void HandleGetTokens(object sender, RequestEventArgs<TokenListMenuItem[]> e)
        {
            e.Value = this.Tokens.ToArray();
        }
        #endregion

        private void HandleTextChanged(object sender, EventArgs e)
        {
            // Converts the text box value to a string and compares it with the stored one, so only
            // real changes raise ValueChanged, with the previous string as the old value.
            string v = Convert.ToString((object)this.uxDateTime.FieldValue);
            if (this.value != v)
            {
                string oldValue = this.value;
                this.value = v;

                if (this.ValueChanged != null)
                    this.ValueChanged(this, new ChangedEventArgs<object>(oldValue, this.value));
            }
        }

        private void ShowCalendar_Click(object sender, EventArgs e)
        {
            DateTime today = DateTime.Today;
            string datetimetext = Convert.ToString((object)this.uxDateTime.FieldValue);
            // TryParse resets its out value on failure, so today is assigned again whenever the
            // text is empty or does not parse in the current culture.
            if (string.IsNullOrEmpty(datetimetext) || DateTime.TryParse(datetimetext, CultureInfo.CurrentCulture, DateTimeStyles.AssumeLocal, out today) == false)
                today = DateTime.Today;

            CalendarMenuItem.Calendar.SetDate(today);
            // The handler is attached on every show and detached when the menu closes, so only the
            // instance that opened the shared menu receives the picked date.
            CalendarMenu.Closed += new ToolStripDropDownClosedEventHandler(this.CalendarMenu_Closed);
            // Opens below the button, aligned to its left edge, or to its right edge when
            // RightToLeft is on.
            CalendarMenu.Show(this.uxShowCalendar, this.RightToLeft == RightToLeft.No ? 0 : this.uxShowCalendar.Width, this.uxShowCalendar.Height);
        }

        private void CalendarMenu_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            // Detached first, so later shows of the shared menu from other instances do not call
            // back into this one.
            CalendarMenu.Closed -= new ToolStripDropDownClosedEventHandler(this.CalendarMenu_Closed);
            if (CalendarMenuItem.DateSelected.HasValue)
            {
                DateTime selectedDate = CalendarMenuItem.DateSelected.Value; //date has only day-month-year
                // The picked date has no time part, so a date-and-time format writes midnight. If
                // Initialize never set the format, the null format falls back to the general "G"
                // pattern.
                this.uxDateTime.FieldValue = selectedDate.ToString(this.format); //date and time
            }

            // Runs even when the menu is dismissed without a pick, returning focus to the text box
            // with its text selected.
            this.uxDateTime.SelectAll();
            this.uxDateTime.Focus();
        }

        #region Control Related
        private System.ComponentModel.IContainer components = null;
        private Obnevio.UI.ControlWithTokens uxDateTimeContainer;
        private Obnevio.UI.TokenTextBox uxDateTime;
        private Obnevio.UI.FlatButton uxShowCalendar;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DateTimeFieldExControl));
            this.uxShowCalendar = new Obnevio.UI.FlatButton();
            this.uxDateTimeContainer = new Obnevio.UI.ControlWithTokens();
            this.uxDateTime = new Obnevio.UI.TokenTextBox();
            this.uxDateTimeContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // uxShowCalendar
            // 
            resources.ApplyResources(this.uxShowCalendar, "uxShowCalendar");
            this.uxShowCalendar.DisabledAlpha = ((byte)(200));
            this.uxShowCalendar.Name = "uxShowCalendar";
            this.uxShowCalendar.RightToLeftLayout = false;
            this.uxShowCalendar.Click += new System.EventHandler(this.ShowCalendar_Click);
            // 
            // uxDateTimeContainer
            // 
            resources.ApplyResources(this.uxDateTimeContainer, "uxDateTimeContainer");
            this.uxDateTimeContainer.BackColor = System.Drawing.Color.Transparent;
            this.uxDateTimeContainer.CacheTokens = true;
            this.uxDateTimeContainer.Controls.Add(this.uxDateTime);
            this.uxDateTimeContainer.InputControl = this.uxDateTime;
            this.uxDateTimeContainer.Name = "uxDateTimeContainer";
            this.uxDateTimeContainer.RightToLeftLayout = false;
            this.uxDateTimeContainer.ShowTokenDialogItem = true;
            // 
            // uxDateTime
            // 
            this.uxDateTime.AllowDrop = true;
            resources.ApplyResources(this.uxDateTime, "uxDateTime");
            this.uxDateTime.CaptionText = null;
            this.uxDateTime.Name = "uxDateTime";
            this.uxDateTime.SupportsGoToDefinition = false;
            this.uxDateTime.SupportsTokenEditor = true;
            this.uxDateTime.UseInternalContextMenu = true;
            this.uxDateTime.ResolveTokens += new System.EventHandler<Obnevio.UI.TokenTextBox.ResolveTokensEventArgs>(this.uxDateTime_ResolveTokens);
            this.uxDateTime.TextChanged += new System.EventHandler(this.HandleTextChanged);
            // 
            // DateTimeFieldExControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxShowCalendar);
            this.Controls.Add(this.uxDateTimeContainer);
            this.Name = "DateTimeFieldExControl";
            this.uxDateTimeContainer.ResumeLayout(false);
            this.uxDateTimeContainer.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
