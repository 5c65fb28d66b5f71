/*
 * Lets the user pick one of five date-specification styles from a drop-down, and shows only the
 * inputs that style needs: a token expression box, a weekday plus a reference date, a month plus a
 * reference date, or separate month/day/year spin boxes. The nested Date class holds the inputs of
 * every panel at once, so hidden panels keep their values across style switches. Value builds a
 * Date from the controls, and its setter pushes one back and then revalidates. A style change
 * resizes the control to the bottom of the shown panel, and OnResize turns that into
 * HeightChanged. Text edits in the visible panel rerun Revalidate, which raises IsValidChanged
 * only when the result flips, and each token box gets its container's AllTokens, filled by
 * SetDateTimeTokens and SetNumericTokens.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using Obnevio.Collections;
using Obnevio.ComponentModel;

namespace Obnevio.UI
{
  /// <summary>
  /// Provides user input and display for dates and date calculations.
  /// </summary>
  public class SpecifyDateControl : RtlUserControl, IValidatable, IReadOnly
  {
    /// <summary>
    /// Provides data for the <see cref="SpecifyDateControl"/>.
    /// </summary>
    [Serializable]
    [MemberwiseSerializable]
    [PrimitiveSerializable]
    public class Date
    {
      /// <summary>
      /// Chooses which of the fields below is meaningful; the others are still stored, so a Date
      /// carries the contents of every panel through a round trip.
      /// </summary>
      private DateSpecificationStyle style;
      /// <summary>
      /// Defaults to a token built by TokenParser.CreateToken from a resource string, so the token
      /// panel starts with a ready expression.
      /// </summary>
      private string tokenDate;
      /// <summary>
      /// One-based month number; the control maps it to a list index by subtracting one, so 0
      /// stands for no month chosen.
      /// </summary>
      private int monthOfYear;
      private string monthOfYearDate;
      private DayOfWeek dayOfWeek;
      private string dayOfWeekDate;
      /// <summary>
      /// The custom parts are strings rather than numbers because each box may hold a token as well
      /// as digits; IsValidForNumeric accepts either.
      /// </summary>
      private string customMonth;
      private string customDay;
      private string customYear;

      /// <summary>
      /// Initializes a new <see cref="Date"/> using default values.
      /// </summary>
      public Date()
      {
        // Today is read once so all the date defaults agree with each other.
        DateTime dateTime = DateTime.Today;
        this.style = DateSpecificationStyle.Token;
        this.tokenDate = TokenParser.CreateToken(Resource.DateToken);
        this.monthOfYear = 1;
        // Both reference dates use the current culture's short date pattern, so the text later
        // parsed by DateTime.TryParse depends on that culture.
        this.monthOfYearDate = dateTime.ToShortDateString();
        this.dayOfWeek = DayOfWeek.Sunday;
        this.dayOfWeekDate = dateTime.ToShortDateString();
        // Plain ToString with no padding: on 5 March 2024 these give "3", "5" and "2024".
        this.customMonth = dateTime.Month.ToString();
        this.customDay = dateTime.Day.ToString();
        this.customYear = dateTime.Year.ToString();
      }

      /// <summary>
      /// Initializes a new <see cref="Date"/> using the given values.
      /// </summary>
      /// <param name="style">Specifies how to interpret the rest of the data.</param>
      /// <param name="tokenDate">
      /// Indicates a point in time.  Tokens should begin and end with the '[' and ']' characters, respectively, 
      /// and date words should be enclosed in quotation marks. <br/>
      /// Example: [Today]+5 <br/>
      /// Example: (["21/11/2004"] + [LastDateModified]) - "10-5-90"
      /// </param>
      /// <param name="monthOfYear">Specifies the month of the year to produce.</param>
      /// <param name="monthOfYearDate">Specifies the point in time whose year should be adjusted.</param>
      /// <param name="dayOfWeek">Specifies the day of the week to produce.</param>
      /// <param name="dayOfWeekDate">Specifies the point in time whose date should be adjusted.</param>
      /// <param name="customMonth">Specifies the numeric month of the date.</param>
      /// <param name="customDay">Specifies the numeric day of the date.</param>
      /// <param name="customYear">Specifies the numeric year of the date.</param>
      public Date(DateSpecificationStyle style, string tokenDate, int monthOfYear, string monthOfYearDate, DayOfWeek dayOfWeek, string dayOfWeekDate, string customMonth, string customDay, string customYear)
      {
        // Values are stored as given with no range checks; the control's Value setter turns
        // monthOfYear into SelectedIndex monthOfYear - 1, so 1 to 12 selects a month and 0 clears
        // the selection.
        this.style = style;
        this.tokenDate = tokenDate;
        this.monthOfYear = monthOfYear;
        this.monthOfYearDate = monthOfYearDate;
        this.dayOfWeek = dayOfWeek;
        this.dayOfWeekDate = dayOfWeekDate;
        this.customMonth = customMonth;
        this.customDay = customDay;
        this.customYear = customYear;
      }


      /// <summary>
      /// Gets and sets how to interpret the other data in this <see cref="Date"/>.
      /// </summary>
      public DateSpecificationStyle Style
      {
        get { return this.style; }
        set { this.style = value; }
      }

      /// <summary>
      /// Indicates a point in time.  Tokens begin and end with the '[' and ']' characters, respectively, 
      /// and date words are enclosed in quotation marks. <br/>
      /// Example: [Today]+5 <br/>
      /// Example: (["21/11/2004"] + [LastDateModified]) - "10-5-90"
      /// </summary>
      public string TokenDate
      {
        get { return this.tokenDate; }
        set { this.tokenDate = value; }
      }

      /// <summary>
      /// Specifies the month of the year to produce.
      /// </summary>
      public int MonthOfYear
      {
        // When read back from the control, 0 means no month was selected in the list.
        get { return this.monthOfYear; }
        set { this.monthOfYear = value; }
      }

      /// <summary>
      /// Specifies the point in time whose year should be adjusted. 
      /// See <see cref="TokenDate"/> for formatting information.
      /// </summary>
      public string MonthOfYearDate
      {
        get { return this.monthOfYearDate; }
        set { this.monthOfYearDate = value; }
      }

      /// <summary>
      /// Specifies the day of the week to produce.
      /// </summary>
      public DayOfWeek DayOfWeek
      {
        get { return this.dayOfWeek; }
        set { this.dayOfWeek = value; }
      }

      /// <summary>
      /// Specifies the point in time whose date should be adjusted. 
      /// See <see cref="TokenDate"/> for formatting information.
      /// </summary>
      public string DayOfWeekDate
      {
        get { return this.dayOfWeekDate; }
        set { this.dayOfWeekDate = value; }
      }

      /// <summary>
      /// Specifies the numeric month of the date.
      /// </summary>
      public string CustomMonth
      {
        // Holds whatever text the month box showed, tokens included, not a parsed number.
        get { return this.customMonth; }
        set { this.customMonth = value; }
      }

      /// <summary>
      /// Specifies the numeric day of the date.
      /// </summary>
      public string CustomDay
      {
        get { return this.customDay; }
        set { this.customDay = value; }
      }

      /// <summary>
      /// Specifies the numeric year of the date.
      /// </summary>
      public string CustomYear
      {
        get { return this.customYear; }
        set { this.customYear = value; }
      }
    }


    /// <summary>
    /// The four uxSpecify panels are moved to the same Top in the constructor; at most one of them
    /// is visible at a time, as chosen by uxDateType.
    /// </summary>
    private RtlPanel uxSpecifyToken;
    /// <summary>
    /// Each ControlWithTokens wraps one input box and carries its Tokens and AllTokens lists and
    /// its token-dialog request.
    /// </summary>
    private ControlWithTokens uxTokenContainer;
    private TokenTextBox uxToken;
    private FlowPanelWithLabels uxSpecifyCustom;
    private ControlWithTokens uxMonthContainer;
    /// <summary>
    /// The spin boxes get ranges in InitializeComponent: month 1 to 12, day 1 to 31, year 1 to
    /// 9999.
    /// </summary>
    private TextBoxWithSpinControl uxMonth;
    private ControlWithTokens uxDayContainer;
    private TextBoxWithSpinControl uxDay;
    private ControlWithTokens uxYearContainer;
    private TextBoxWithSpinControl uxYear;
    private Label uxMonthLabel;
    private Label uxDayLabel;
    private Label uxYearLabel;
    private FlowPanelWithLabels uxSpecifyDayOfWeek;
    private ControlWithTokens uxDayOfWeekDateContainer;
    private TokenTextBox uxDayOfWeekDate;
    private Label uxDayOfWeekLabel;
    private Label uxDayOfWeekDateLabel;
    /// <summary>
    /// Items are ordered from the culture's first day of week, so an item's index is not its
    /// DayOfWeek value; lookups compare Display.Value instead.
    /// </summary>
    private ComboBox uxDayOfWeek;
    private FlowPanelWithLabels uxSpecifyMonth;
    /// <summary>
    /// Items are plain month names in calendar order, so SelectedIndex + 1 is the month number.
    /// </summary>
    private ComboBox uxMonthOfYear;
    private ControlWithTokens uxMonthOfYearDateContainer;
    private TokenTextBox uxMonthOfYearDate;
    private Label uxMonthOfYearLabel;
    private Label uxMonthOfYearDateLabel;

    private bool readOnly;
    /// <summary>
    /// Starts true; with no panel visible Revalidate also yields true, so an unselected style
    /// counts as valid.
    /// </summary>
    private bool isValid = true;
    /// <summary>
    /// Last height seen by OnResize; HeightChanged is raised only when the height differs from
    /// this.
    /// </summary>
    private int previousHeight;

    /// <summary>
    /// Initializes a new <see cref="SpecifyDateControl"/> with default settings.
    /// </summary>
    public SpecifyDateControl()
    {
      // Must run first: every later line uses controls that InitializeComponent creates.
      this.InitializeComponent();

      // Order matters: DateType_SelectedIndexChanged switches on index, expecting 0 Token, 1
      // NextDayOfWeek, 2 NextMonth, 3 Components and 4 None. Reordering these lines shows the
      // wrong panel for a style.
      this.uxDateType.Items.Add(new Display<DateSpecificationStyle>(DateSpecificationStyle.Token, Resource.SpecifyDate_Token));
      this.uxDateType.Items.Add(new Display<DateSpecificationStyle>(DateSpecificationStyle.NextDayOfWeek, Resource.SpecifyDate_NextDayOfWeek));
      this.uxDateType.Items.Add(new Display<DateSpecificationStyle>(DateSpecificationStyle.NextMonth, Resource.SpecifyDate_NextMonth));
      this.uxDateType.Items.Add(new Display<DateSpecificationStyle>(DateSpecificationStyle.Components, Resource.SpecifyDate_Components));
      this.uxDateType.Items.Add(new Display<DateSpecificationStyle>(DateSpecificationStyle.None, Resource.SpecifyDate_None));
      // Starts with no style chosen, which DateStyle reports as NotSpecified.
      this.uxDateType.SelectedIndex = -1;
      this.uxDateType.Instructions = Resource.SpecifyDate_Instructions;

      // Stacks the other three panels at the custom panel's position and collapses the control to
      // the drop-down's bottom edge, so only the selector shows until a style is picked.
      if (!this.DesignMode)
      {
        this.uxSpecifyDayOfWeek.Top = this.uxSpecifyCustom.Top;
        this.uxSpecifyMonth.Top = this.uxSpecifyCustom.Top;
        this.uxSpecifyToken.Top = this.uxSpecifyCustom.Top;
        this.Height = this.uxDateType.Bottom;
      }

      // Day names, month names and the first day of week all come from the UI culture, not the
      // formatting culture.
      DateTimeFormatInfo dateTimeFormat = CultureInfo.CurrentUICulture.DateTimeFormat;

      // add day of the week options to list
      for (int i = 0; i < 7; i++)
      {
        // Rotates the week to start at the culture's first day: with Monday (1) first, i = 0 gives
        // Monday and i = 6 gives (6 + 1) % 7 = 0, Sunday.
        DayOfWeek dayOfWeek = (DayOfWeek)((i + (int)dateTimeFormat.FirstDayOfWeek) % 7);
        string name = dateTimeFormat.GetDayName(dayOfWeek);
        this.uxDayOfWeek.Items.Add(new Display<DayOfWeek>(dayOfWeek, name));
      }

      // add month options to the list
      for (int i = 0; i < 12; i++)
      {
        // GetMonthName takes a one-based month, so i = 0 yields January's name.
        string month = dateTimeFormat.GetMonthName(i + 1);
        this.uxMonthOfYear.Items.Add(month);
      }

      // register for events
      this.uxMonth.TextBox.TextChanged += new EventHandler(TextBox_TextChanged);
      // Month, day and year share one handler because Revalidate checks all three together.
      this.uxDay.TextBox.TextChanged += new EventHandler(TextBox_TextChanged);
      this.uxYear.TextBox.TextChanged += new EventHandler(TextBox_TextChanged);
      this.uxDayOfWeekDate.TextChanged += new EventHandler(DayOfWeekDate_TextChanged);
      this.uxMonthOfYearDate.TextChanged += new EventHandler(MonthOfYearDate_TextChanged);
      // Each ResolveTokens handler answers with the AllTokens list of the box's own container.
      this.uxMonth.TextBox.ResolveTokens += new EventHandler<TokenTextBox.ResolveTokensEventArgs>(MonthTextBox_ResolveTokens);
      this.uxDay.TextBox.ResolveTokens += new EventHandler<TokenTextBox.ResolveTokensEventArgs>(DayTextBox_ResolveTokens);
      this.uxYear.TextBox.ResolveTokens += new EventHandler<TokenTextBox.ResolveTokensEventArgs>(YearTextBox_ResolveTokens);
      this.uxDayOfWeekDate.ResolveTokens += new EventHandler<TokenTextBox.ResolveTokensEventArgs>(DayOfWeekDate_ResolveTokens);
      this.uxMonthOfYearDate.ResolveTokens += new EventHandler<TokenTextBox.ResolveTokensEventArgs>(MonthOfYearDate_ResolveTokens);
      this.uxToken.ResolveTokens += new EventHandler<TokenTextBox.ResolveTokensEventArgs>(Token_ResolveTokens);

      // configure the text boxes
      this.uxMonth.DisplayFormat = "00";
      // "00" pads to two digits, so March shows as 03; the year box gets no format.
      this.uxDay.DisplayFormat = "00";

      // All six containers forward their dialog request through one handler, which re-raises
      // ShowTokenDialog with the container as sender.
      this.uxTokenContainer.ShowTokenDialog += ControlWithTokens_ShowTokenDialog;
      this.uxDayOfWeekDateContainer.ShowTokenDialog += ControlWithTokens_ShowTokenDialog;
      this.uxMonthOfYearDateContainer.ShowTokenDialog += ControlWithTokens_ShowTokenDialog;
      this.uxMonthContainer.ShowTokenDialog += ControlWithTokens_ShowTokenDialog;
      this.uxDayContainer.ShowTokenDialog += ControlWithTokens_ShowTokenDialog;
      this.uxYearContainer.ShowTokenDialog += ControlWithTokens_ShowTokenDialog;

      // With ReplaceBlank off and Text emptied, the boxes start blank, so the custom panel is
      // invalid until filled; Default is set from today, and DateTime.Now is read separately for
      // each part.
      this.uxMonth.ReplaceBlank = false;
      this.uxMonth.Default = DateTime.Now.Month;
      this.uxMonth.Text = string.Empty;
      this.uxDay.ReplaceBlank = false;
      this.uxDay.Default = DateTime.Now.Day;
      this.uxDay.Text = string.Empty;
      this.uxYear.ReplaceBlank = false;
      this.uxYear.Default = DateTime.Now.Year;
      this.uxYear.Text = string.Empty;

      // Recorded after the constructor's height change, so the first OnResize compares against the
      // collapsed height.
      this.previousHeight = this.Height;
    }


    /// <summary>
    /// Raised when the <see cref="SpecifyDateControl"/> needs to invoke a "show token dialog" event.
    /// </summary>
    public event HandledEventHandler ShowTokenDialog;

    /// <summary>
    /// Raised when the <see cref="IsValid"/> property has changed.
    /// </summary>
    public event EventHandler IsValidChanged;

    /// <summary>
    /// Raised when the <see cref="Control.Height"/> property has changed.
    /// </summary>
    public event EventHandler HeightChanged;

    /// <summary>
    /// Raised when the date components have changed.
    /// </summary>
    public event EventHandler StyleChanged;


    /// <summary>
    /// Gets whether the current setting (date type and date components) make sense and are value.
    /// </summary>
    public bool IsValid
    {
      get { return this.isValid; }

      private set
      {
        // IsValidChanged fires only on a real flip; setting the same value twice raises nothing.
        if (this.isValid != value)
        {
          this.isValid = value;
          if (this.IsValidChanged != null)
            this.IsValidChanged(this, EventArgs.Empty);
        }
      }
    }

    /// <summary>
    /// Gets and sets whether no modifications can be made.
    /// </summary>
    public bool ReadOnly
    {
      get { return readOnly; }
      set
      {
        // The guard skips work when the value is unchanged.
        if (readOnly != value)
        {
          readOnly = value;
          // Drop-downs are disabled outright, while the text boxes set DisableFeatures and their
          // containers go ReadOnly.
          this.uxDateType.Enabled = !value;
          this.uxMonth.TextBox.DisableFeatures = value;
          this.uxMonthContainer.ReadOnly = value;
          this.uxDay.TextBox.DisableFeatures = value;
          this.uxDayContainer.ReadOnly = value;
          this.uxYear.TextBox.DisableFeatures = value;
          this.uxYearContainer.ReadOnly = value;
          this.uxDayOfWeek.Enabled = !value;
          this.uxDayOfWeekDate.DisableFeatures = value;
          this.uxDayOfWeekDateContainer.ReadOnly = value;
          this.uxMonthOfYear.Enabled = !value;
          this.uxMonthOfYearDate.DisableFeatures = value;
          this.uxMonthOfYearDateContainer.ReadOnly = value;
          this.uxToken.DisableFeatures = value;
          this.uxTokenContainer.ReadOnly = value;
        }
      }
    }


    /// <summary>
    /// Gets and sets the date configuration for this control.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Date Value
    {
      get
      {
        // No selection reads as None here, whereas DateStyle reports NotSpecified for the same
        // state.
        Display<DateSpecificationStyle> displayDateType = (Display<DateSpecificationStyle>)this.uxDateType.SelectedItem;
        DateSpecificationStyle style = (displayDateType != null) ? displayDateType.Value : DateSpecificationStyle.None;
        string tokenDate = this.uxToken.Text;
        // With no month selected SelectedIndex is -1, so this becomes 0.
        int monthOfYear = this.uxMonthOfYear.SelectedIndex + 1;
        string monthOfYearDate = this.uxMonthOfYearDate.Text;
        // This list starts with no selection; no selection reads as Sunday, the Date default.
        Display<DayOfWeek> displayDayOfWeek = (Display<DayOfWeek>)this.uxDayOfWeek.SelectedItem;
        DayOfWeek dayOfWeek = (displayDayOfWeek != null) ? displayDayOfWeek.Value : DayOfWeek.Sunday;
        string dayOfWeekDate = this.uxDayOfWeekDate.Text;
        string customMonth = this.uxMonth.Text;
        string customDay = this.uxDay.Text;
        string customYear = this.uxYear.Text;

        // A fresh Date is built on each read; editing it does not touch the control until it is
        // assigned back through this property.
        return new Date(style, tokenDate, monthOfYear, monthOfYearDate, dayOfWeek, dayOfWeekDate, customMonth, customDay, customYear);
      }

      set
      {
        // A null Date is rejected before any control is changed.
        if (value == null)
          throw new ArgumentNullException("value");

        // Setting SelectedItem raises DateType_SelectedIndexChanged, which shows the panel and
        // validates against the text still in the boxes. A style missing from the list, such as
        // NotSpecified, leaves the previous selection in place.
        for (int i = 0; i < this.uxDateType.Items.Count; i++)
        {
          Display<DateSpecificationStyle> displayDateType = (Display<DateSpecificationStyle>)this.uxDateType.Items[i];
          if (displayDateType.Value == value.Style)
          {
            this.uxDateType.SelectedItem = displayDateType;
            break;
          }
        }

        this.uxToken.Text = value.TokenDate;
        // MonthOfYear 1 to 12 selects that month; 0 gives -1 and clears the selection.
        this.uxMonthOfYear.SelectedIndex = value.MonthOfYear - 1;
        this.uxMonthOfYearDate.Text = value.MonthOfYearDate;

        // Searched by value rather than index because the list order follows the culture's first
        // day of week; no match leaves the old selection.
        for (int i = 0; i < this.uxDayOfWeek.Items.Count; i++)
        {
          Display<DayOfWeek> displayDayOfWeek = (Display<DayOfWeek>)this.uxDayOfWeek.Items[i];
          if (displayDayOfWeek.Value == value.DayOfWeek)
          {
            this.uxDayOfWeek.SelectedItem = displayDayOfWeek;
            break;
          }
        }

        this.uxDayOfWeekDate.Text = value.DayOfWeekDate;
        this.uxMonth.Text = value.CustomMonth;
        this.uxDay.Text = value.CustomDay;
        this.uxYear.Text = value.CustomYear;
        this.uxToken.SelectAll();
        this.uxMonth.SelectAll();
        this.uxDay.SelectAll();
        this.uxYear.SelectAll();
        this.uxMonthOfYearDate.SelectAll();
        this.uxDayOfWeekDate.SelectAll();

        // Needed even though the selection change above already validated, because the text boxes
        // were filled only after it.
        this.Revalidate();
      }
    }

    /// <summary>
    /// Gets and sets the user specified date type. <see cref="DateSpecificationStyle.NotSpecified"/> indicates that 
    /// no type is specified.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public DateSpecificationStyle DateStyle
    {
      get
      {
        // -1 maps to NotSpecified, unlike the Value getter, which reports None for the same state.
        if (this.uxDateType.SelectedIndex == -1)
          return DateSpecificationStyle.NotSpecified;

        return ((Display<DateSpecificationStyle>)this.uxDateType.SelectedItem).Value;
      }

      set
      {
        // Clearing the selection raises SelectedIndexChanged, which hides every panel and
        // revalidates as true.
        if (value == DateSpecificationStyle.NotSpecified)
        {
          this.uxDateType.SelectedIndex = -1;
          return;
        }

        // A value not in the list is ignored and the selection is kept.
        for (int i = 0; i < this.uxDateType.Items.Count; i++)
        {
          Display<DateSpecificationStyle> displayDateType = (Display<DateSpecificationStyle>)this.uxDateType.Items[i];
          if (displayDateType.Value == value)
          {
            this.uxDateType.SelectedItem = displayDateType;
            return;
          }
        }
      }
    }

    /// <summary>
    /// Gets or sets the text displayed in this control as instructions to the user.
    /// </summary>
    [Localizable(true)]
    public string Instructions
    {
      get
      {
        return this.uxDateType.Instructions;
      }
      
      set
      {
        this.uxDateType.Instructions = value;
      }
    }

    /// <summary>
    /// Sets the tokens to display for <see cref="DateTime"/> input.
    /// </summary>
    /// <param name="tokenList">The tokens to display.</param>
    /// <param name="allTokens">All the tokens.</param>
    public void SetDateTimeTokens(List<ControlWithTokens.TokenListMenuItem> tokenList, List<ControlWithTokens.TokenListMenuItem> allTokens)
    {
      // AsReadOnly wraps the caller's list rather than copying it, so later changes to tokenList
      // are seen by all three containers.
      this.uxTokenContainer.Tokens = tokenList.AsReadOnly();
      this.uxDayOfWeekDateContainer.Tokens = tokenList.AsReadOnly();
      this.uxMonthOfYearDateContainer.Tokens = tokenList.AsReadOnly();

      // AllTokens is what the ResolveTokens handlers hand to each box.
      this.uxTokenContainer.AllTokens = allTokens.AsReadOnly();
      this.uxDayOfWeekDateContainer.AllTokens = allTokens.AsReadOnly();
      this.uxMonthOfYearDateContainer.AllTokens = allTokens.AsReadOnly();
    }

    /// <summary>
    /// Sets the tokens to display for <see cref="int"/> and <see cref="long"/> input.
    /// </summary>
    /// <param name="tokenList">The tokens to display.</param>
    /// <param name="allTokens">All the tokens.</param>
    public void SetNumericTokens(List<ControlWithTokens.TokenListMenuItem> tokenList, List<ControlWithTokens.TokenListMenuItem> allTokens)
    {
      // Only the three numeric containers are changed; the date containers keep their lists from
      // SetDateTimeTokens.
      this.uxMonthContainer.Tokens = tokenList.AsReadOnly();
      this.uxDayContainer.Tokens = tokenList.AsReadOnly();
      this.uxYearContainer.Tokens = tokenList.AsReadOnly();

      this.uxMonthContainer.AllTokens = allTokens.AsReadOnly();
      this.uxDayContainer.AllTokens = allTokens.AsReadOnly();
      this.uxYearContainer.AllTokens = allTokens.AsReadOnly();
    }

    /// <summary>
    /// Determines whether a given <see cref="Control"/> owned by <see cref="SpecifyDateControl"/> works 
    /// with numeric tokens.
    /// </summary>
    /// <param name="control">The <see cref="Control"/> to test.</param>
    /// <returns>Whether the <see cref="Control"/> has numeric input.</returns>
    public bool DoesControlUseNumericTokens(Control control)
    {
      // Compares against the containers, not the inner spin boxes, so passing uxMonth itself
      // returns false; it matches the sender that ShowTokenDialog passes on.
      return control == this.uxMonthContainer || control == this.uxDayContainer || control == this.uxYearContainer;
    }


    /// <summary>
    /// Called when the size of the control has changed.
    /// </summary>
    /// <param name="e">Event data.</param>
    protected override void OnResize(EventArgs e)
    {
      base.OnResize (e);

      // The Height assignments in DateType_SelectedIndexChanged end up here; a resize that keeps
      // the height, such as a width change, raises nothing.
      if (this.previousHeight != this.Height)
      {
        this.OnHeightChanged();
        this.previousHeight = this.Height;
      }
    }

    /// <summary>
    /// Called when the <see cref="Control.Height"/> property has changed.
    /// </summary>
    protected virtual void OnHeightChanged()
    {
      if (this.HeightChanged != null)
        this.HeightChanged(this, EventArgs.Empty);
    }

    /// <summary>
    /// Called when the date components have changed.
    /// </summary>
    protected virtual void OnStyleChanged()
    {
      if (this.StyleChanged != null)
        this.StyleChanged(this, EventArgs.Empty);
    }

    private void DateType_SelectedIndexChanged(object sender, EventArgs e)
    {
      // Index -1 is no selection and 4 is None; both hide every panel and shrink the control to
      // the selector.
      if (this.uxDateType.SelectedIndex == -1 || this.uxDateType.SelectedIndex == 4)
      {
        this.uxSpecifyToken.Visible = false;
        this.uxSpecifyDayOfWeek.Visible = false;
        this.uxSpecifyMonth.Visible = false;
        this.uxSpecifyCustom.Visible = false;
        this.Height = this.uxDateType.Bottom;
      }
      else if (this.uxDateType.SelectedIndex == 0)
      {
        this.uxSpecifyDayOfWeek.Visible = false;
        this.uxSpecifyMonth.Visible = false;
        this.uxSpecifyCustom.Visible = false;
        // Height is set from the target panel's Bottom; since all panels share one Top, the
        // control's height differs only by the panel's own height.
        this.Height = this.uxSpecifyToken.Bottom;
        this.uxSpecifyToken.Visible = true;
      }
      else if (this.uxDateType.SelectedIndex == 1)
      {
        this.uxSpecifyToken.Visible = false;
        this.uxSpecifyMonth.Visible = false;
        this.uxSpecifyCustom.Visible = false;
        this.Height = this.uxSpecifyDayOfWeek.Bottom;
        this.uxSpecifyDayOfWeek.Visible = true;
      }
      else if (this.uxDateType.SelectedIndex == 2)
      {
        this.uxSpecifyToken.Visible = false;
        this.uxSpecifyDayOfWeek.Visible = false;
        this.uxSpecifyCustom.Visible = false;
        this.Height = this.uxSpecifyMonth.Bottom;
        this.uxSpecifyMonth.Visible = true;
      }
      else if (this.uxDateType.SelectedIndex == 3)
      {
        this.uxSpecifyToken.Visible = false;
        this.uxSpecifyDayOfWeek.Visible = false;
        this.uxSpecifyMonth.Visible = false;
        this.Height = this.uxSpecifyCustom.Bottom;
        this.uxSpecifyCustom.Visible = true;
      }

      // Raised on every selection change, including clearing it, and before validation runs.
      this.OnStyleChanged();
      this.Revalidate();
    }

    /// <summary>
    /// Checks only the visible panel, testing token, weekday, month and custom in that order; with
    /// none visible the result is true.
    /// </summary>
    private void Revalidate()
    {
      bool isValid = true;
      if (this.uxSpecifyToken.Visible)
      {
        isValid &= this.IsValidForDate(this.uxToken.Text);
      }
      else if (this.uxSpecifyDayOfWeek.Visible)
      {
        isValid &= this.IsValidForDate(this.uxDayOfWeekDate.Text);
      }
      else if (this.uxSpecifyMonth.Visible)
      {
        isValid &= this.IsValidForDate(this.uxMonthOfYearDate.Text);
      }
      else if (this.uxSpecifyCustom.Visible)
      {
        // Uses &= so all three boxes are checked: "3", "" and "2024" give false because the day is
        // blank.
        isValid &= this.IsValidForNumeric(this.uxMonth.Text);
        isValid &= this.IsValidForNumeric(this.uxDay.Text);
        isValid &= this.IsValidForNumeric(this.uxYear.Text);
      }

      this.IsValid = isValid;
    }

    private bool IsValidForDate(string text)
    {
      DateTime date;
      // Text with tokens passes without parsing; other text must parse with DateTime.TryParse in
      // the current culture, so "31/12/2024" passes under a day-first culture but fails under a
      // month-first one.
      return !string.IsNullOrEmpty(text) && (TokenParser.HasTokens(text) || DateTime.TryParse(text, out date));
    }

    private bool IsValidForNumeric(string text)
    {
      int numeric;
      // No range check: "45" passes for a month here although the spin box range is 1 to 12.
      return !string.IsNullOrEmpty(text) && (TokenParser.HasTokens(text) || int.TryParse(text, out numeric));
    }

    /// <summary>
    /// Edits to a hidden panel, such as those made by the Value setter, do not touch IsValid.
    /// </summary>
    private void DayOfWeekDate_TextChanged(object sender, EventArgs e)
    {
      if (this.uxSpecifyDayOfWeek.Visible)
        this.Revalidate();
    }

    private void MonthOfYearDate_TextChanged(object sender, EventArgs e)
    {
      if (this.uxSpecifyMonth.Visible)
        this.Revalidate();
    }

    /// <summary>
    /// Wired up in InitializeComponent rather than in the constructor like the other text handlers.
    /// </summary>
    private void Token_TextChanged(object sender, EventArgs e)
    {
      if (this.uxSpecifyToken.Visible)
        this.Revalidate();
    }
    
    private void TextBox_TextChanged(object sender, EventArgs e)
    {
      if (this.uxSpecifyCustom.Visible)
        this.Revalidate();
    }

    /// <summary>
    /// The spin box itself raises the event, so the list is fetched from its surrounding container.
    /// </summary>
    private void MonthTextBox_ResolveTokens(object sender, TokenTextBox.ResolveTokensEventArgs e)
    {
      e.Tokens = this.uxMonthContainer.AllTokens;
    }

    private void DayTextBox_ResolveTokens(object sender, TokenTextBox.ResolveTokensEventArgs e)
    {
      e.Tokens = this.uxDayContainer.AllTokens;
    }

    private void YearTextBox_ResolveTokens(object sender, TokenTextBox.ResolveTokensEventArgs e)
    {
      e.Tokens = this.uxYearContainer.AllTokens;
    }

    private void DayOfWeekDate_ResolveTokens(object sender, TokenTextBox.ResolveTokensEventArgs e)
    {
      e.Tokens = this.uxDayOfWeekDateContainer.AllTokens;
    }

    private void MonthOfYearDate_ResolveTokens(object sender, TokenTextBox.ResolveTokensEventArgs e)
    {
      e.Tokens = this.uxMonthOfYearDateContainer.AllTokens;
    }

    private void Token_ResolveTokens(object sender, TokenTextBox.ResolveTokensEventArgs e)
    {
      e.Tokens = this.uxTokenContainer.AllTokens;
    }

    /// <summary>
    /// The sender stays the original container, so a listener can pass it to
    /// DoesControlUseNumericTokens to pick the numeric or date token list.
    /// </summary>
    private void ControlWithTokens_ShowTokenDialog(object sender, HandledEventArgs e)
    {
      if (this.ShowTokenDialog != null)
        this.ShowTokenDialog(sender, e);
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      // Managed children are released only on an explicit dispose; components can still be null,
      // since nothing shown assigns it.
      if (disposing)
      {
        if (this.components != null)
        {
          this.components.Dispose();
        }
      }
      base.Dispose(disposing);
    }


    #region Component Designer generated code
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.Container components = null;
    /// <summary>
    /// The style selector; its SelectedIndex drives panel visibility, height and validation.
    /// </summary>
    private ComboBoxWithInstructions uxDateType;

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SpecifyDateControl));
      this.uxSpecifyToken = new Obnevio.UI.RtlPanel();
      this.uxSpecifyMonth = new Obnevio.UI.FlowPanelWithLabels();
      this.uxMonthOfYear = new System.Windows.Forms.ComboBox();
      this.uxMonthOfYearDateContainer = new Obnevio.UI.ControlWithTokens();
      this.uxMonthOfYearDate = new Obnevio.UI.TokenTextBox();
      this.uxMonthOfYearLabel = new System.Windows.Forms.Label();
      this.uxMonthOfYearDateLabel = new System.Windows.Forms.Label();
      this.uxSpecifyDayOfWeek = new Obnevio.UI.FlowPanelWithLabels();
      this.uxDayOfWeek = new System.Windows.Forms.ComboBox();
      this.uxDayOfWeekDateContainer = new Obnevio.UI.ControlWithTokens();
      this.uxDayOfWeekDate = new Obnevio.UI.TokenTextBox();
      this.uxDayOfWeekLabel = new System.Windows.Forms.Label();
      this.uxDayOfWeekDateLabel = new System.Windows.Forms.Label();
      this.uxSpecifyCustom = new Obnevio.UI.FlowPanelWithLabels();
      this.uxMonthContainer = new Obnevio.UI.ControlWithTokens();
      this.uxMonth = new Obnevio.UI.TextBoxWithSpinControl();
      this.uxDayContainer = new Obnevio.UI.ControlWithTokens();
      this.uxDay = new Obnevio.UI.TextBoxWithSpinControl();
      this.uxYearContainer = new Obnevio.UI.ControlWithTokens();
      this.uxYear = new Obnevio.UI.TextBoxWithSpinControl();
      this.uxMonthLabel = new System.Windows.Forms.Label();
      this.uxDayLabel = new System.Windows.Forms.Label();
      this.uxYearLabel = new System.Windows.Forms.Label();
      this.uxTokenContainer = new Obnevio.UI.ControlWithTokens();
      this.uxToken = new Obnevio.UI.TokenTextBox();
      this.uxDateType = new Obnevio.UI.ComboBoxWithInstructions();
      this.uxSpecifyToken.SuspendLayout();
      this.uxSpecifyMonth.SuspendLayout();
      this.uxMonthOfYearDateContainer.SuspendLayout();
      this.uxSpecifyDayOfWeek.SuspendLayout();
      this.uxDayOfWeekDateContainer.SuspendLayout();
      this.uxSpecifyCustom.SuspendLayout();
      this.uxMonthContainer.SuspendLayout();
      this.uxDayContainer.SuspendLayout();
      this.uxYearContainer.SuspendLayout();
      this.uxTokenContainer.SuspendLayout();
      this.SuspendLayout();
      // 
      // uxSpecifyToken
      // 
      resources.ApplyResources(this.uxSpecifyToken, "uxSpecifyToken");
      this.uxSpecifyToken.Controls.Add(this.uxTokenContainer);
      this.uxSpecifyToken.Name = "uxSpecifyToken";
      this.uxSpecifyToken.RightToLeftLayout = false;
      // 
      // uxSpecifyMonth
      // 
      resources.ApplyResources(this.uxSpecifyMonth, "uxSpecifyMonth");
      this.uxSpecifyMonth.Control1 = this.uxMonthOfYear;
      this.uxSpecifyMonth.Control2 = this.uxMonthOfYearDateContainer;
      this.uxSpecifyMonth.Controls.Add(this.uxMonthOfYear);
      this.uxSpecifyMonth.Controls.Add(this.uxMonthOfYearDateContainer);
      this.uxSpecifyMonth.Controls.Add(this.uxMonthOfYearLabel);
      this.uxSpecifyMonth.Controls.Add(this.uxMonthOfYearDateLabel);
      this.uxSpecifyMonth.Label1 = this.uxMonthOfYearLabel;
      this.uxSpecifyMonth.Label2 = this.uxMonthOfYearDateLabel;
      this.uxSpecifyMonth.MinimumControlWidth = 0;
      this.uxSpecifyMonth.Name = "uxSpecifyMonth";
      // 
      // uxMonthOfYear
      // 
      this.uxMonthOfYear.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.uxMonthOfYear.FormattingEnabled = true;
      resources.ApplyResources(this.uxMonthOfYear, "uxMonthOfYear");
      this.uxMonthOfYear.Name = "uxMonthOfYear";
      // 
      // uxMonthOfYearDateContainer
      // 
      resources.ApplyResources(this.uxMonthOfYearDateContainer, "uxMonthOfYearDateContainer");
      this.uxMonthOfYearDateContainer.BackColor = System.Drawing.Color.Transparent;
      this.uxMonthOfYearDateContainer.Controls.Add(this.uxMonthOfYearDate);
      this.uxMonthOfYearDateContainer.InputControl = this.uxMonthOfYearDate;
      this.uxMonthOfYearDateContainer.Name = "uxMonthOfYearDateContainer";
      this.uxMonthOfYearDateContainer.RightToLeftLayout = false;
      this.uxMonthOfYearDateContainer.ShowTokenDialogItem = true;
      // 
      // uxMonthOfYearDate
      // 
      this.uxMonthOfYearDate.AllowDrop = true;
      this.uxMonthOfYearDate.AllowGenerateMask = false;
      resources.ApplyResources(this.uxMonthOfYearDate, "uxMonthOfYearDate");
      this.uxMonthOfYearDate.CaptionText = null;
      this.uxMonthOfYearDate.FieldType = Obnevio.ComponentModel.FieldType.Date;
      this.uxMonthOfYearDate.Name = "uxMonthOfYearDate";
      this.uxMonthOfYearDate.RegEx = "##/##/####";
      this.uxMonthOfYearDate.SupportsGoToDefinition = false;
      this.uxMonthOfYearDate.SupportsTokenEditor = true;
      this.uxMonthOfYearDate.UseInternalContextMenu = true;
      // 
      // uxMonthOfYearLabel
      // 
      resources.ApplyResources(this.uxMonthOfYearLabel, "uxMonthOfYearLabel");
      this.uxMonthOfYearLabel.Name = "uxMonthOfYearLabel";
      // 
      // uxMonthOfYearDateLabel
      // 
      resources.ApplyResources(this.uxMonthOfYearDateLabel, "uxMonthOfYearDateLabel");
      this.uxMonthOfYearDateLabel.Name = "uxMonthOfYearDateLabel";
      // 
      // uxSpecifyDayOfWeek
      // 
      resources.ApplyResources(this.uxSpecifyDayOfWeek, "uxSpecifyDayOfWeek");
      this.uxSpecifyDayOfWeek.Control1 = this.uxDayOfWeek;
      this.uxSpecifyDayOfWeek.Control2 = this.uxDayOfWeekDateContainer;
      this.uxSpecifyDayOfWeek.Controls.Add(this.uxDayOfWeek);
      this.uxSpecifyDayOfWeek.Controls.Add(this.uxDayOfWeekDateContainer);
      this.uxSpecifyDayOfWeek.Controls.Add(this.uxDayOfWeekLabel);
      this.uxSpecifyDayOfWeek.Controls.Add(this.uxDayOfWeekDateLabel);
      this.uxSpecifyDayOfWeek.Label1 = this.uxDayOfWeekLabel;
      this.uxSpecifyDayOfWeek.Label2 = this.uxDayOfWeekDateLabel;
      this.uxSpecifyDayOfWeek.MinimumControlWidth = 0;
      this.uxSpecifyDayOfWeek.Name = "uxSpecifyDayOfWeek";
      // 
      // uxDayOfWeek
      // 
      this.uxDayOfWeek.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.uxDayOfWeek.FormattingEnabled = true;
      resources.ApplyResources(this.uxDayOfWeek, "uxDayOfWeek");
      this.uxDayOfWeek.Name = "uxDayOfWeek";
      // 
      // uxDayOfWeekDateContainer
      // 
      resources.ApplyResources(this.uxDayOfWeekDateContainer, "uxDayOfWeekDateContainer");
      this.uxDayOfWeekDateContainer.BackColor = System.Drawing.Color.Transparent;
      this.uxDayOfWeekDateContainer.Controls.Add(this.uxDayOfWeekDate);
      this.uxDayOfWeekDateContainer.InputControl = this.uxDayOfWeekDate;
      this.uxDayOfWeekDateContainer.Name = "uxDayOfWeekDateContainer";
      this.uxDayOfWeekDateContainer.RightToLeftLayout = false;
      this.uxDayOfWeekDateContainer.ShowTokenDialogItem = true;
      // 
      // uxDayOfWeekDate
      // 
      this.uxDayOfWeekDate.AllowDrop = true;
      this.uxDayOfWeekDate.AllowGenerateMask = false;
      resources.ApplyResources(this.uxDayOfWeekDate, "uxDayOfWeekDate");
      this.uxDayOfWeekDate.CaptionText = null;
      this.uxDayOfWeekDate.FieldType = Obnevio.ComponentModel.FieldType.Date;
      this.uxDayOfWeekDate.Name = "uxDayOfWeekDate";
      this.uxDayOfWeekDate.RegEx = "##/##/####";
      this.uxDayOfWeekDate.SupportsGoToDefinition = false;
      this.uxDayOfWeekDate.SupportsTokenEditor = true;
      this.uxDayOfWeekDate.UseInternalContextMenu = true;
      // 
      // uxDayOfWeekLabel
      // 
      resources.ApplyResources(this.uxDayOfWeekLabel, "uxDayOfWeekLabel");
      this.uxDayOfWeekLabel.Name = "uxDayOfWeekLabel";
      // 
      // uxDayOfWeekDateLabel
      // 
      resources.ApplyResources(this.uxDayOfWeekDateLabel, "uxDayOfWeekDateLabel");
      this.uxDayOfWeekDateLabel.Name = "uxDayOfWeekDateLabel";
      // 
      // uxSpecifyCustom
      // 
      resources.ApplyResources(this.uxSpecifyCustom, "uxSpecifyCustom");
      this.uxSpecifyCustom.Control1 = this.uxMonthContainer;
      this.uxSpecifyCustom.Control2 = this.uxDayContainer;
      this.uxSpecifyCustom.Control3 = this.uxYearContainer;
      this.uxSpecifyCustom.Controls.Add(this.uxMonthContainer);
      this.uxSpecifyCustom.Controls.Add(this.uxDayContainer);
      this.uxSpecifyCustom.Controls.Add(this.uxYearContainer);
      this.uxSpecifyCustom.Controls.Add(this.uxMonthLabel);
      this.uxSpecifyCustom.Controls.Add(this.uxDayLabel);
      this.uxSpecifyCustom.Controls.Add(this.uxYearLabel);
      this.uxSpecifyCustom.Label1 = this.uxMonthLabel;
      this.uxSpecifyCustom.Label2 = this.uxDayLabel;
      this.uxSpecifyCustom.Label3 = this.uxYearLabel;
      this.uxSpecifyCustom.MinimumControlWidth = 0;
      this.uxSpecifyCustom.Name = "uxSpecifyCustom";
      // 
      // uxMonthContainer
      // 
      resources.ApplyResources(this.uxMonthContainer, "uxMonthContainer");
      this.uxMonthContainer.BackColor = System.Drawing.Color.Transparent;
      this.uxMonthContainer.Controls.Add(this.uxMonth);
      this.uxMonthContainer.InputControl = this.uxMonth;
      this.uxMonthContainer.Name = "uxMonthContainer";
      this.uxMonthContainer.RightToLeftLayout = false;
      this.uxMonthContainer.ShowTokenDialogItem = true;
      // 
      // uxMonth
      // 
      this.uxMonth.AllowDrop = true;
      resources.ApplyResources(this.uxMonth, "uxMonth");
      this.uxMonth.BackColor = System.Drawing.SystemColors.Window;
      this.uxMonth.DisplayFormat = null;
      this.uxMonth.Maximum = new decimal(new int[] {
            12,
            0,
            0,
            0});
      this.uxMonth.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
      this.uxMonth.MinimumSize = new System.Drawing.Size(30, 20);
      this.uxMonth.Name = "uxMonth";
      this.uxMonth.ReplaceBlank = false;
      this.uxMonth.RightToLeftLayout = false;
      this.uxMonth.SupportsGoToDefinition = false;
      this.uxMonth.SupportsTokenEditor = true;
      this.uxMonth.WarningTokenColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(100)))), ((int)(((byte)(0)))));
      // 
      // uxDayContainer
      // 
      resources.ApplyResources(this.uxDayContainer, "uxDayContainer");
      this.uxDayContainer.BackColor = System.Drawing.Color.Transparent;
      this.uxDayContainer.Controls.Add(this.uxDay);
      this.uxDayContainer.InputControl = this.uxDay;
      this.uxDayContainer.Name = "uxDayContainer";
      this.uxDayContainer.RightToLeftLayout = false;
      this.uxDayContainer.ShowTokenDialogItem = true;
      // 
      // uxDay
      // 
      this.uxDay.AllowDrop = true;
      resources.ApplyResources(this.uxDay, "uxDay");
      this.uxDay.BackColor = System.Drawing.SystemColors.Window;
      this.uxDay.DisplayFormat = null;
      this.uxDay.Maximum = new decimal(new int[] {
            31,
            0,
            0,
            0});
      this.uxDay.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
      this.uxDay.MinimumSize = new System.Drawing.Size(30, 20);
      this.uxDay.Name = "uxDay";
      this.uxDay.ReplaceBlank = false;
      this.uxDay.RightToLeftLayout = false;
      this.uxDay.SupportsGoToDefinition = false;
      this.uxDay.SupportsTokenEditor = true;
      this.uxDay.WarningTokenColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(100)))), ((int)(((byte)(0)))));
      // 
      // uxYearContainer
      // 
      resources.ApplyResources(this.uxYearContainer, "uxYearContainer");
      this.uxYearContainer.BackColor = System.Drawing.Color.Transparent;
      this.uxYearContainer.Controls.Add(this.uxYear);
      this.uxYearContainer.InputControl = this.uxYear;
      this.uxYearContainer.Name = "uxYearContainer";
      this.uxYearContainer.RightToLeftLayout = false;
      this.uxYearContainer.ShowTokenDialogItem = true;
      // 
      // uxYear
      // 
      this.uxYear.AllowDrop = true;
      resources.ApplyResources(this.uxYear, "uxYear");
      this.uxYear.BackColor = System.Drawing.SystemColors.Window;
      this.uxYear.DisplayFormat = null;
      this.uxYear.Maximum = new decimal(new int[] {
            9999,
            0,
            0,
            0});
      this.uxYear.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
      this.uxYear.MinimumSize = new System.Drawing.Size(30, 20);
      this.uxYear.Name = "uxYear";
      this.uxYear.ReplaceBlank = false;
      this.uxYear.RightToLeftLayout = false;
      this.uxYear.SupportsGoToDefinition = false;
      this.uxYear.SupportsTokenEditor = true;
      this.uxYear.WarningTokenColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(100)))), ((int)(((byte)(0)))));
      // 
      // uxMonthLabel
      // 
      resources.ApplyResources(this.uxMonthLabel, "uxMonthLabel");
      this.uxMonthLabel.Name = "uxMonthLabel";
      // 
      // uxDayLabel
      // 
      resources.ApplyResources(this.uxDayLabel, "uxDayLabel");
      this.uxDayLabel.Name = "uxDayLabel";
      // 
      // uxYearLabel
      // 
      resources.ApplyResources(this.uxYearLabel, "uxYearLabel");
      this.uxYearLabel.Name = "uxYearLabel";
      // 
      // uxTokenContainer
      // 
      resources.ApplyResources(this.uxTokenContainer, "uxTokenContainer");
      this.uxTokenContainer.BackColor = System.Drawing.Color.Transparent;
      this.uxTokenContainer.Controls.Add(this.uxToken);
      this.uxTokenContainer.InputControl = this.uxToken;
      this.uxTokenContainer.Name = "uxTokenContainer";
      this.uxTokenContainer.RightToLeftLayout = false;
      this.uxTokenContainer.ShowTokenDialogItem = true;
      // 
      // uxToken
      // 
      this.uxToken.AllowDrop = true;
      this.uxToken.AllowGenerateMask = false;
      resources.ApplyResources(this.uxToken, "uxToken");
      this.uxToken.CaptionText = null;
      this.uxToken.FieldType = Obnevio.ComponentModel.FieldType.Date;
      this.uxToken.Name = "uxToken";
      this.uxToken.RegEx = "##/##/####";
      this.uxToken.SupportsGoToDefinition = false;
      this.uxToken.SupportsTokenEditor = true;
      this.uxToken.UseInternalContextMenu = true;
      this.uxToken.TextChanged += new System.EventHandler(this.Token_TextChanged);
      // 
      // uxDateType
      // 
      this.uxDateType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.uxDateType.FormattingEnabled = true;
      resources.ApplyResources(this.uxDateType, "uxDateType");
      this.uxDateType.Name = "uxDateType";
      this.uxDateType.SelectedIndexChanged += new System.EventHandler(this.DateType_SelectedIndexChanged);
      // 
      // SpecifyDateControl
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.uxSpecifyMonth);
      this.Controls.Add(this.uxSpecifyDayOfWeek);
      this.Controls.Add(this.uxSpecifyCustom);
      this.Controls.Add(this.uxSpecifyToken);
      this.Controls.Add(this.uxDateType);
      this.DoubleBuffered = true;
      this.Name = "SpecifyDateControl";
      this.uxSpecifyToken.ResumeLayout(false);
      this.uxSpecifyMonth.ResumeLayout(false);
      this.uxSpecifyMonth.PerformLayout();
      this.uxMonthOfYearDateContainer.ResumeLayout(false);
      this.uxMonthOfYearDateContainer.PerformLayout();
      this.uxSpecifyDayOfWeek.ResumeLayout(false);
      this.uxSpecifyDayOfWeek.PerformLayout();
      this.uxDayOfWeekDateContainer.ResumeLayout(false);
      this.uxDayOfWeekDateContainer.PerformLayout();
      this.uxSpecifyCustom.ResumeLayout(false);
      this.uxSpecifyCustom.PerformLayout();
      this.uxMonthContainer.ResumeLayout(false);
      this.uxDayContainer.ResumeLayout(false);
      this.uxYearContainer.ResumeLayout(false);
      this.uxTokenContainer.ResumeLayout(false);
      this.uxTokenContainer.PerformLayout();
      this.ResumeLayout(false);

    }
    #endregion
  }
}
