/*
 * Lets the user describe a time in one of three ways, picked from a drop-down: as a single time or
 * token text, as separate hour, minute, second and hour-style fields, or as none. The nested Time
 * class carries these settings in and out through Value. The Value setter pushes a Time into the
 * child controls, and the getter builds a new Time from whatever they currently hold. Choosing a
 * style shows the matching panel, resizes the control, raises StyleChanged and revalidates. Edits
 * in the visible panel also revalidate, and IsValidChanged fires only when the result flips. Token
 * lists come in through SetDateTimeTokens and SetNumericTokens and are handed back to each box
 * when it resolves tokens.
 */
using Obnevio.ComponentModel;
using Obnevio.Collections;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace Obnevio.UI
{
  public class SpecifyTimeControl : RtlUserControl, IValidatable, ComponentModel.IReadOnly
  {
    #region Serializable



    /// <summary>
    /// Holds the token text and all custom fields side by side with the chosen style, so a Time
    /// keeps both the token and component settings whichever style is selected.
    /// </summary>
    [Serializable()]
    [MemberwiseSerializable()]
    [PrimitiveSerializable()]
    public class Time
    {
      /// <summary>
      /// Defaults to Token style with the resource time token. The custom fields come from a
      /// default DateTime, which is midnight, so "hh" gives "12", while "mm" and "ss" give "00",
      /// paired with AM.
      /// </summary>
      public Time()
      {
        DateTime d = new DateTime();
        this.style = TimeSpecificationStyle.Token;
        this.tokenTime = TokenParser.CreateToken(Resource.TimeToken);
        this.customHours = d.ToString("hh");
        this.customMinutes = d.ToString("mm");
        this.customSeconds = d.ToString("ss");
        this.customHourStyle = HourStyle.AM;

      }

      /// <summary>
      /// Stores each argument as given, with no checks, so nulls pass straight through to the
      /// control's text boxes when applied via Value.
      /// </summary>
      public Time(TimeSpecificationStyle style, string tokenTime, string customHours, string customMinutes, string customSeconds, HourStyle customHourStyle, string customHourStyleText)
      {
        this.style = style;
        this.tokenTime = tokenTime;
        this.customHours = customHours;
        this.customMinutes = customMinutes;
        this.customSeconds = customSeconds;
        this.customHourStyle = customHourStyle;
        this.customHourStyleText = customHourStyleText;
      }
      TimeSpecificationStyle style;
      public TimeSpecificationStyle Style
      {
        get { return style; }
        set { style = value; }
      }

      string tokenTime;
      public string TokenTime
      {
        get { return tokenTime; }
        set { tokenTime = value; }
      }

      string customHours;
      public string CustomHours
      {
        get { return customHours; }
        set { customHours = value; }
      }

      string customMinutes;
      public string CustomMinutes
      {
        get { return customMinutes; }
        set { customMinutes = value; }
      }

      string customSeconds;
      public string CustomSeconds
      {
        get { return customSeconds; }
        set { customSeconds = value; }
      }

      private HourStyle customHourStyle;
      public HourStyle CustomHourStyle
      {
        get { return customHourStyle; }
        set { customHourStyle = value; }
      }

      /// <summary>
      /// The Value setter reads this only when CustomHourStyle is Custom; the getter leaves it
      /// empty for every other style.
      /// </summary>
      private string customHourStyleText = string.Empty;
      public string CustomHourStyleText
      {
        get { return customHourStyleText; }
        set { customHourStyleText = value; }
      }


    }
    #endregion
    #region Member Variables
    private bool readOnly = false;
    private bool isValid = true;
    /// <summary>
    /// Last height seen by OnResize, so HeightChanged is raised for real height changes but not for
    /// width-only resizes.
    /// </summary>
    private int previousHeight;

    private System.ComponentModel.IContainer components = null;
    private ComboBoxWithInstructions uxTimeType;
    private RtlPanel uxSpecifyToken;
    private ControlWithTokens uxTokenContainer;
    private TokenTextBox uxToken;
    private FlowPanelWithLabels uxSpecifyCustom;
    private ControlWithTokens uxHoursContainer;
    private TextBoxWithSpinControl uxHours;
    private ControlWithTokens uxMinutesContainer;
    private TextBoxWithSpinControl uxMinutes;
    private ControlWithTokens uxSecondsContainer;
    private TextBoxWithSpinControl uxSeconds;
    private ControlWithTokens uxHourTypeContainer;
    private TokenComboBoxControl uxHourType;
    private System.Windows.Forms.Label uxHoursLabel;
    private System.Windows.Forms.Label uxMinutesLabel;
    private System.Windows.Forms.Label uxSecondsLabel;

    #endregion
    #region C'Tor

    public SpecifyTimeControl()
    {
      InitializeComponent();

      // The order of these items matters: index 0 is Token, 1 is Components and 2 is None, and
      // TimeType_SelectedIndexChanged switches panels by these indexes.
      uxTimeType.Items.Add(new Display<TimeSpecificationStyle>(TimeSpecificationStyle.Token, Resource.SpecifyTime_Token));
      uxTimeType.Items.Add(new Display<TimeSpecificationStyle>(TimeSpecificationStyle.Components, Resource.SpecifyTime_Components));
      uxTimeType.Items.Add(new Display<TimeSpecificationStyle>(TimeSpecificationStyle.None, Resource.SpecifyTime_None));
      // Starts with no choice, so TimeStyle reports NotSpecified until the user or a caller picks
      // a style.
      uxTimeType.SelectedIndex = -1;
      uxTimeType.Instructions = Resource.SpecifyTime_Instructions;
      uxToken.IncludeSecondsIfTimeField = true;

      if (!this.DesignMode)
      {
        // Because of datetime control containter previously created
        // This control doesn't autosize right
        uxSpecifyToken.Top = uxSpecifyCustom.Top;
        // Collapses the control to just the drop-down until a style is chosen.
        this.Height = uxTimeType.Bottom;
      }

      DateTimeFormatInfo dtfi = CultureInfo.CurrentUICulture.DateTimeFormat;
      // Display names use the current UI culture's designators, the same ones the Value getter and
      // Revalidate compare typed text against. Index 2 is the 24-hour entry that
      // HourType_SelectedIndexChanged tests for.
      uxHourType.Items.Add(new Display<HourStyle>(HourStyle.AM, dtfi.AMDesignator));
      uxHourType.Items.Add(new Display<HourStyle>(HourStyle.PM, dtfi.PMDesignator));
      uxHourType.Items.Add(new Display<HourStyle>(HourStyle.Military, Resource.SpecifyTime_24Hour));
      uxHourType.SelectedIndex = 0;

      // All custom-field edits go through TextBox_TextChanged, which revalidates only while the
      // custom panel is visible.
      uxHours.TextBox.TextChanged += new EventHandler(TextBox_TextChanged);
      uxMinutes.TextBox.TextChanged += new EventHandler(TextBox_TextChanged);
      uxSeconds.TextBox.TextChanged += new EventHandler(TextBox_TextChanged);
      uxHourType.TextChanged += new EventHandler(TextBox_TextChanged);
      uxHourType.ValueChanged += new EventHandler<ChangedEventArgs<string>>(HourType_ValueChanged);


      // Each box resolves tokens against its own container's AllTokens, filled by
      // SetDateTimeTokens or SetNumericTokens.
      uxHours.TextBox.ResolveTokens += new EventHandler<TokenTextBox.ResolveTokensEventArgs>(HoursTextBox_ResolveTokens);
      uxMinutes.TextBox.ResolveTokens += new EventHandler<TokenTextBox.ResolveTokensEventArgs>(MinutesTextBox_ResolveTokens);
      uxSeconds.TextBox.ResolveTokens += new EventHandler<TokenTextBox.ResolveTokensEventArgs>(SecondsTextBox_ResolveTokens);
      uxHourType.ResolveTokens += new EventHandler<TokenTextBox.ResolveTokensEventArgs>(HourType_ResolveTokens);
      uxToken.ResolveTokens += new EventHandler<TokenTextBox.ResolveTokensEventArgs>(Token_ResolveTokens);

      uxMinutes.DisplayFormat = "00";
      uxSeconds.DisplayFormat = "00";

      // Token dialog requests from every container are forwarded through this control's
      // ShowTokenDialog.
      uxTokenContainer.ShowTokenDialog += new HandledEventHandler(ControlWithTokens_ShowTokenDialog);
      uxHoursContainer.ShowTokenDialog += new HandledEventHandler(ControlWithTokens_ShowTokenDialog);
      uxMinutesContainer.ShowTokenDialog += new HandledEventHandler(ControlWithTokens_ShowTokenDialog);
      uxSecondsContainer.ShowTokenDialog += new HandledEventHandler(ControlWithTokens_ShowTokenDialog);
      uxHourTypeContainer.ShowTokenDialog += new HandledEventHandler(ControlWithTokens_ShowTokenDialog);

      // Fields start blank with ReplaceBlank off, so Components style stays invalid until each
      // field is filled, since IsValidForNumeric rejects empty text.
      uxHours.ReplaceBlank = false;
      uxHours.Default = 0;
      uxHours.Text = string.Empty;
      uxMinutes.ReplaceBlank = false;
      uxMinutes.Default = 0;
      uxMinutes.Text = string.Empty;
      uxSeconds.ReplaceBlank = false;
      uxSeconds.Default = 0;
      uxSeconds.Text = string.Empty;
      // Baseline taken after the constructor's own height change, so the first real resize is
      // compared against the final height.
      previousHeight = Height;
    }

    #endregion
    #region Properties


    public event HandledEventHandler ShowTokenDialog;

    public event EventHandler IsValidChanged;

    /// <summary>
    /// Revalidate is the only writer, and the private setter raises IsValidChanged only when the
    /// value actually changes.
    /// </summary>
    public bool IsValid
    {
      get { return isValid; }
      private set
      {
        if (isValid != value)
        {
          isValid = value;
          if (IsValidChanged != null)
          {
            IsValidChanged(this, EventArgs.Empty);
          }
        }
      }
    }

    public event EventHandler HeightChanged;


    /// <summary>
    /// Disables the style drop-down and turns off features on every input and its container, and
    /// does nothing when the value is unchanged.
    /// </summary>
    public bool ReadOnly
    {
      get { return readOnly; }
      set
      {
        if (readOnly != value)
        {
          readOnly = value;
          uxTimeType.Enabled = !value;

          uxHours.TextBox.DisableFeatures = value;
          uxHoursContainer.ReadOnly = value;

          uxMinutes.TextBox.DisableFeatures = value;
          uxMinutesContainer.ReadOnly = value;

          uxSeconds.TextBox.DisableFeatures = value;
          uxSecondsContainer.ReadOnly = value;

          uxHourType.DisableFeatures = value;
          uxHourTypeContainer.ReadOnly = value;

          uxToken.DisableFeatures = value;
          uxTokenContainer.ReadOnly = value;
        }
      }
    }

    /// <summary>
    /// The getter returns a new Time on every call and copies token and numeric text as typed,
    /// whichever panel is showing. With no style chosen it reports None, whereas TimeStyle reports
    /// NotSpecified for the same state.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Time Value
    {
      get
      {
        Display<TimeSpecificationStyle> timeType = uxTimeType.SelectedItem as Display<TimeSpecificationStyle>;
        TimeSpecificationStyle timeStyle = timeType == null ? TimeSpecificationStyle.None : timeType.Value;
        string token = uxToken.Text;
        string hours = uxHours.Text;
        string minutes = uxMinutes.Text;
        string seconds = uxSeconds.Text;
        HourStyle hourStyle;
        string hourStyleText = string.Empty;

        // Hour style is resolved in this order: the selected item, then typed text exactly
        // matching an item, then a case-insensitive match with the culture's AM or PM designator.
        // Anything else becomes Custom, and the raw text is kept in CustomHourStyleText.
        if (uxHourType.SelectedIndex != -1)
        {
          hourStyle = ((Display<HourStyle>)uxHourType.SelectedItem).Value;
        }
        else
        {
          if (uxHourType.FindStringExact(uxHourType.Value) != -1)
          {
            int i = uxHourType.FindStringExact(uxHourType.Value);
            hourStyle = ((Display<HourStyle>)uxHourType.Items[i]).Value;
          }
          else
          {
            DateTimeFormatInfo dtfi = CultureInfo.CurrentUICulture.DateTimeFormat;
            if (String.Equals(uxHourType.Value, dtfi.AMDesignator, StringComparison.InvariantCultureIgnoreCase))
            {
              hourStyle = HourStyle.AM;
            }
            else if (String.Equals(uxHourType.Value, dtfi.PMDesignator, StringComparison.InvariantCultureIgnoreCase))
            {
              hourStyle = HourStyle.PM;
            }
            else
            {
              hourStyle = HourStyle.Custom;
              hourStyleText = uxHourType.Value;
            }
          }

        }
        return new Time(timeStyle, token, hours, minutes, seconds, hourStyle, hourStyleText);
      }
      set
      {
        // Null is rejected up front. A style with no matching item, such as NotSpecified, leaves
        // the current selection unchanged.
        if (value == null)
        {
          throw new System.ArgumentNullException("value");
        }

        foreach (Display<TimeSpecificationStyle> timeStyle in uxTimeType.Items)
        {
          if (timeStyle.Value == value.Style)
          {
            // The style is selected before the texts are set, so panel visibility is already
            // decided when their change events arrive.
            uxTimeType.SelectedItem = timeStyle;
            break;
          }
        }

        uxToken.Text = value.TokenTime;
        uxHours.Text = value.CustomHours;
        uxMinutes.Text = value.CustomMinutes;
        uxSeconds.Text = value.CustomSeconds;

        // Custom text goes into the combo's Value as free text, while the named styles select the
        // matching item.
        if (value.CustomHourStyle == HourStyle.Custom)
        {
          uxHourType.Value = value.CustomHourStyleText;
        }
        else
        {
          foreach (Display<HourStyle> hourStyle in uxHourType.Items)
          {
            if (hourStyle.Value == value.CustomHourStyle)
            {
              uxHourType.SelectedItem = hourStyle;
              break;
            }
          }
        }

        uxToken.SelectAll();
        uxHours.SelectAll();
        uxMinutes.SelectAll();
        uxSeconds.SelectAll();
        uxHourType.SelectAll();

        // Called explicitly because text changes only revalidate for the visible panel, so IsValid
        // might otherwise miss some of the new values.
        Revalidate();
      }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public TimeSpecificationStyle TimeStyle
    {
      // NotSpecified means nothing is selected, which is distinct from the None item at index 2.
      get
      {
        if (uxTimeType.SelectedIndex == -1)
        {
          return TimeSpecificationStyle.NotSpecified;
        }
        else
        {
          return ((Display<TimeSpecificationStyle>)uxTimeType.SelectedItem).Value;
        }
      }
      set
      {
        // NotSpecified clears the selection. Any other value selects its item, and a value with no
        // item leaves the selection as it is.
        if (value == TimeSpecificationStyle.NotSpecified)
        {
          uxTimeType.SelectedIndex = -1;
          return;
        }

        foreach (Display<TimeSpecificationStyle> timeStyle in uxTimeType.Items)
        {
          if (timeStyle.Value == value)
          {
            uxTimeType.SelectedItem = timeStyle;
            break;
          }
        }
      }

    }

    /// <summary>
    /// Reads and writes the drop-down's instruction text directly.
    /// </summary>
    [Localizable(true)]
    public string Instructions
    {
      get
      {
        return uxTimeType.Instructions;
      }
      set
      {
        uxTimeType.Instructions = value;
      }
    }



    #endregion
    #region Public Methods
    /// <summary>
    /// The token box and the hour-style container share the date/time lists. The read-only wrappers
    /// still reflect later changes the caller makes to these lists.
    /// </summary>
    public void SetDateTimeTokens(List<ControlWithTokens.TokenListMenuItem> tokenList, List<ControlWithTokens.TokenListMenuItem> allTokens)
    {
      uxTokenContainer.Tokens = tokenList.AsReadOnly();
      uxHourTypeContainer.Tokens = tokenList.AsReadOnly();
      uxTokenContainer.AllTokens = allTokens.AsReadOnly();
      uxHourTypeContainer.AllTokens = allTokens.AsReadOnly();
    }

    /// <summary>
    /// The hour, minute and second containers all share one numeric token list and one full list.
    /// </summary>
    public void SetNumericTokens(List<ControlWithTokens.TokenListMenuItem> tokenList, List<ControlWithTokens.TokenListMenuItem> allTokens)
    {
      uxHoursContainer.Tokens = tokenList.AsReadOnly();
      uxMinutesContainer.Tokens = tokenList.AsReadOnly();
      uxSecondsContainer.Tokens = tokenList.AsReadOnly();
      uxHoursContainer.AllTokens = allTokens.AsReadOnly();
      uxMinutesContainer.AllTokens = allTokens.AsReadOnly();
      uxSecondsContainer.AllTokens = allTokens.AsReadOnly();
    }

    /// <summary>
    /// True only for the three numeric containers; the token and hour-style containers return
    /// false.
    /// </summary>
    public bool DoesControlUseNumericTokens(Control control)
    {
      return control == uxHoursContainer ||
          control == uxMinutesContainer ||
          control == uxSecondsContainer;
    }
    #endregion

    #region Protected / Private Methods

    /// <summary>
    /// Raises HeightChanged only when the height differs from the last one seen, then updates the
    /// baseline.
    /// </summary>
    protected override void OnResize(EventArgs e)
    {
      base.OnResize(e);
      if (previousHeight != this.Height)
      {
        OnHeightChanged();
        previousHeight = this.Height;
      }
    }

    protected virtual void OnHeightChanged()
    {
      if (HeightChanged != null)
      {
        HeightChanged(this, EventArgs.Empty);
      }
    }

    public event EventHandler StyleChanged;

    protected virtual void OnStyleChanged()
    {
      if (StyleChanged != null)
      {
        StyleChanged(this, EventArgs.Empty);
      }
    }

    /// <summary>
    /// Index 2, the 24-hour entry, allows hours 0 to 23, and any other index allows 1 to 12. For
    /// example, AM gives a minimum of 1 and a maximum of 12.
    /// </summary>
    private void HourType_SelectedIndexChanged(object sender, EventArgs e)
    {
      uxHours.Minimum = (uxHourType.SelectedIndex == 2 ? 0 : 1);
      uxHours.Maximum = (uxHourType.SelectedIndex == 2 ? 23 : 12);
    }

    /// <summary>
    /// Index -1 or 2 (None) hides both panels and shrinks the control to the drop-down. Index 0
    /// shows the token panel and index 1 the component panel, with the height set from that panel's
    /// bottom. Revalidate runs last because it decides what to check from panel visibility.
    /// </summary>
    private void TimeType_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (uxTimeType.SelectedIndex == -1 || uxTimeType.SelectedIndex == 2)
      {
        uxSpecifyToken.Visible = false;
        uxSpecifyCustom.Visible = false;
        this.Height = uxTimeType.Bottom;
      }
      else if (uxTimeType.SelectedIndex == 0)
      {
        uxSpecifyCustom.Visible = false;
        this.Height = uxSpecifyToken.Bottom;
        uxSpecifyToken.Visible = true;
      }
      else if (uxTimeType.SelectedIndex == 1)
      {
        uxSpecifyToken.Visible = false;
        this.Height = uxSpecifyCustom.Bottom;
        uxSpecifyCustom.Visible = true;
      }

      OnStyleChanged();
      Revalidate();
    }

    /// <summary>
    /// With neither panel visible the result is valid. The token panel needs a parseable time or
    /// tokens. The component panel needs all three numbers. The hour style is checked only when
    /// nothing is selected and the typed text is not among the items; then AM and PM designators
    /// pass and any other text must contain tokens.
    /// </summary>
    private void Revalidate()
    {
      bool valid = true;

      if (uxSpecifyToken.Visible)
      {
        valid &= IsValidForTime(uxToken.Text);
      }
      else if (uxSpecifyCustom.Visible)
      {
        valid &= IsValidForNumeric(uxHours.Text);
        valid &= IsValidForNumeric(uxMinutes.Text);
        valid &= IsValidForNumeric(uxSeconds.Text);
        if (uxHourType.SelectedIndex == -1 && !uxHourType.Items.Contains(uxHourType.Value))
        {
          DateTimeFormatInfo dtfi = CultureInfo.CurrentUICulture.DateTimeFormat;
          if (!String.Equals(uxHourType.Value, dtfi.AMDesignator, StringComparison.InvariantCultureIgnoreCase) &&
              !String.Equals(uxHourType.Value, dtfi.PMDesignator, StringComparison.InvariantCultureIgnoreCase))
          {
            valid &= TokenParser.HasTokens(uxHourType.Value);
          }
        }
      }

      IsValid = valid;
    }

    /// <summary>
    /// Accepts non-empty text that holds tokens or parses with DateTime.TryParse under the current
    /// culture. For example, "14:30" passes and an empty string fails.
    /// </summary>
    private bool IsValidForTime(string text)
    {
      DateTime time;
      return !string.IsNullOrEmpty(text) && (TokenParser.HasTokens(text) || DateTime.TryParse(text, out time));
    }

    /// <summary>
    /// Only the format is checked, not the range: "99" passes through int.TryParse, while "7.5" and
    /// "abc" fail unless they contain tokens.
    /// </summary>
    private bool IsValidForNumeric(string text)
    {
      int wholeNumber;
      return !string.IsNullOrEmpty(text) && (TokenParser.HasTokens(text) || int.TryParse(text, out wholeNumber));
    }

    /// <summary>
    /// Edits to the hidden token box, such as those made by the Value setter, leave IsValid alone.
    /// </summary>
    private void Token_TextChanged(object sender, EventArgs e)
    {
      if (uxSpecifyToken.Visible)
      {
        Revalidate();
      }
    }
    private void TextBox_TextChanged(object sender, EventArgs e)
    {
      if (uxSpecifyCustom.Visible)
      {
        Revalidate();
      }
    }

    private void HourType_ValueChanged(object sender, ChangedEventArgs<string> e)
    {
      if (uxSpecifyCustom.Visible)
      {
        Revalidate();
      }
    }

    /// <summary>
    /// Each resolver hands back the full token list of the container that wraps the asking box.
    /// </summary>
    private void HoursTextBox_ResolveTokens(object sender, TokenTextBox.ResolveTokensEventArgs e)
    {
      e.Tokens = uxHoursContainer.AllTokens;
    }
    private void MinutesTextBox_ResolveTokens(object sender, TokenTextBox.ResolveTokensEventArgs e)
    {
      e.Tokens = uxMinutesContainer.AllTokens;
    }
    private void SecondsTextBox_ResolveTokens(object sender, TokenTextBox.ResolveTokensEventArgs e)
    {
      e.Tokens = uxSecondsContainer.AllTokens;
    }

    private void Token_ResolveTokens(object sender, TokenTextBox.ResolveTokensEventArgs e)
    {
      e.Tokens = uxTokenContainer.AllTokens;
    }
    private void HourType_ResolveTokens(object sender, TokenTextBox.ResolveTokensEventArgs e)
    {
      e.Tokens = uxHourTypeContainer.AllTokens;
    }

    /// <summary>
    /// Passes the same args object on, so a Handled flag set by a subscriber is seen by the
    /// container that raised the request.
    /// </summary>
    private void ControlWithTokens_ShowTokenDialog(object sender, HandledEventArgs e)
    {
      if (ShowTokenDialog != null)
      {
        ShowTokenDialog(sender, e);
      }
    }

    /// <summary>
    /// Disposes the designer container when disposing, then lets the base class release the child
    /// controls.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }
    #endregion

    #region Component Designer generated code

    /// <summary>
    /// Builds the child controls, their layout and localized resources, and wires only
    /// Token_TextChanged and TimeType_SelectedIndexChanged. The constructor adds the remaining
    /// handlers and items after this returns. Hours start with a maximum of 23.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SpecifyTimeControl));
      this.uxSpecifyToken = new RtlPanel();
      this.uxSpecifyCustom = new FlowPanelWithLabels();
      this.uxHoursContainer = new ControlWithTokens();
      this.uxHours = new TextBoxWithSpinControl();
      this.uxMinutesContainer = new ControlWithTokens();
      this.uxMinutes = new TextBoxWithSpinControl();
      this.uxSecondsContainer = new ControlWithTokens();
      this.uxSeconds = new TextBoxWithSpinControl();
      this.uxHourTypeContainer = new ControlWithTokens();
      this.uxHourType = new TokenComboBoxControl();
      this.uxHoursLabel = new System.Windows.Forms.Label();
      this.uxMinutesLabel = new System.Windows.Forms.Label();
      this.uxSecondsLabel = new System.Windows.Forms.Label();
      this.uxTokenContainer = new ControlWithTokens();
      this.uxToken = new TokenTextBox();
      this.uxTimeType = new ComboBoxWithInstructions();
      this.uxSpecifyToken.SuspendLayout();
      this.uxSpecifyCustom.SuspendLayout();
      this.uxHoursContainer.SuspendLayout();
      this.uxMinutesContainer.SuspendLayout();
      this.uxSecondsContainer.SuspendLayout();
      this.uxHourTypeContainer.SuspendLayout();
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
      // uxSpecifyCustom
      // 
      resources.ApplyResources(this.uxSpecifyCustom, "uxSpecifyCustom");
      this.uxSpecifyCustom.Control1 = this.uxHoursContainer;
      this.uxSpecifyCustom.Control2 = this.uxMinutesContainer;
      this.uxSpecifyCustom.Control3 = this.uxSecondsContainer;
      this.uxSpecifyCustom.Control4 = this.uxHourTypeContainer;
      this.uxSpecifyCustom.Controls.Add(this.uxHoursContainer);
      this.uxSpecifyCustom.Controls.Add(this.uxMinutesContainer);
      this.uxSpecifyCustom.Controls.Add(this.uxSecondsContainer);
      this.uxSpecifyCustom.Controls.Add(this.uxHourTypeContainer);
      this.uxSpecifyCustom.Controls.Add(this.uxHoursLabel);
      this.uxSpecifyCustom.Controls.Add(this.uxMinutesLabel);
      this.uxSpecifyCustom.Controls.Add(this.uxSecondsLabel);
      this.uxSpecifyCustom.Label1 = this.uxHoursLabel;
      this.uxSpecifyCustom.Label2 = this.uxMinutesLabel;
      this.uxSpecifyCustom.Label3 = this.uxSecondsLabel;
      this.uxSpecifyCustom.MinimumControlWidth = 0;
      this.uxSpecifyCustom.Name = "uxSpecifyCustom";
      // 
      // uxHoursContainer
      // 
      resources.ApplyResources(this.uxHoursContainer, "uxHoursContainer");
      this.uxHoursContainer.BackColor = System.Drawing.Color.Transparent;
      this.uxHoursContainer.Controls.Add(this.uxHours);
      this.uxHoursContainer.InputControl = this.uxHours;
      this.uxHoursContainer.Name = "uxHoursContainer";
      this.uxHoursContainer.RightToLeftLayout = false;
      this.uxHoursContainer.ShowTokenDialogItem = true;
      // 
      // uxHours
      // 
      this.uxHours.AllowDrop = true;
      resources.ApplyResources(this.uxHours, "uxHours");
      this.uxHours.BackColor = System.Drawing.SystemColors.Window;
      this.uxHours.DisplayFormat = null;
      this.uxHours.Maximum = new decimal(new int[] { 23, 0, 0, 0 });
      this.uxHours.MinimumSize = new System.Drawing.Size(30, 20);
      this.uxHours.Name = "uxHours";
      this.uxHours.ReplaceBlank = false;
      this.uxHours.RightToLeftLayout = false;
      this.uxHours.SupportsGoToDefinition = false;
      this.uxHours.SupportsTokenEditor = true;
      this.uxHours.WarningTokenColor = System.Drawing.Color.FromArgb(255, 100, 0);
      // 
      // uxMinutesContainer
      // 
      resources.ApplyResources(this.uxMinutesContainer, "uxMinutesContainer");
      this.uxMinutesContainer.BackColor = System.Drawing.Color.Transparent;
      this.uxMinutesContainer.Controls.Add(this.uxMinutes);
      this.uxMinutesContainer.InputControl = this.uxMinutes;
      this.uxMinutesContainer.Name = "uxMinutesContainer";
      this.uxMinutesContainer.RightToLeftLayout = false;
      this.uxMinutesContainer.ShowTokenDialogItem = true;
      // 
      // uxMinutes
      // 
      this.uxMinutes.AllowDrop = true;
      resources.ApplyResources(this.uxMinutes, "uxMinutes");
      this.uxMinutes.BackColor = System.Drawing.SystemColors.Window;
      this.uxMinutes.DisplayFormat = null;
      this.uxMinutes.Maximum = new decimal(new int[] { 59, 0, 0, 0 });
      this.uxMinutes.MinimumSize = new System.Drawing.Size(30, 20);
      this.uxMinutes.Name = "uxMinutes";
      this.uxMinutes.ReplaceBlank = false;
      this.uxMinutes.RightToLeftLayout = false;
      this.uxMinutes.SupportsGoToDefinition = false;
      this.uxMinutes.SupportsTokenEditor = true;
      this.uxMinutes.WarningTokenColor = System.Drawing.Color.FromArgb(255, 100, 0);
      // 
      // uxSecondsContainer
      // 
      resources.ApplyResources(this.uxSecondsContainer, "uxSecondsContainer");
      this.uxSecondsContainer.BackColor = System.Drawing.Color.Transparent;
      this.uxSecondsContainer.Controls.Add(this.uxSeconds);
      this.uxSecondsContainer.InputControl = this.uxSeconds;
      this.uxSecondsContainer.Name = "uxSecondsContainer";
      this.uxSecondsContainer.RightToLeftLayout = false;
      this.uxSecondsContainer.ShowTokenDialogItem = true;
      // 
      // uxSeconds
      // 
      this.uxSeconds.AllowDrop = true;
      resources.ApplyResources(this.uxSeconds, "uxSeconds");
      this.uxSeconds.BackColor = System.Drawing.SystemColors.Window;
      this.uxSeconds.DisplayFormat = null;
      this.uxSeconds.Maximum = new decimal(new int[] { 59, 0, 0, 0 });
      this.uxSeconds.MinimumSize = new System.Drawing.Size(30, 20);
      this.uxSeconds.Name = "uxSeconds";
      this.uxSeconds.ReplaceBlank = false;
      this.uxSeconds.RightToLeftLayout = false;
      this.uxSeconds.SupportsGoToDefinition = false;
      this.uxSeconds.SupportsTokenEditor = true;
      this.uxSeconds.WarningTokenColor = System.Drawing.Color.FromArgb(255, 100, 0);
      // 
      // uxHourTypeContainer
      // 
      resources.ApplyResources(this.uxHourTypeContainer, "uxHourTypeContainer");
      this.uxHourTypeContainer.AutoSizeHeight = true;
      this.uxHourTypeContainer.BackColor = System.Drawing.Color.Transparent;
      this.uxHourTypeContainer.Controls.Add(this.uxHourType);
      this.uxHourTypeContainer.InputControl = this.uxHourType;
      this.uxHourTypeContainer.Name = "uxHourTypeContainer";
      this.uxHourTypeContainer.RightToLeftLayout = false;
      this.uxHourTypeContainer.ShowTokenDialogItem = true;
      // 
      // uxHourType
      // 
      resources.ApplyResources(this.uxHourType, "uxHourType");
      this.uxHourType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
      this.uxHourType.IsDataLoaded = false;
      this.uxHourType.Name = "uxHourType";
      this.uxHourType.ReadOnly = false;
      this.uxHourType.RightToLeftLayout = false;
      this.uxHourType.SelectedIndex = -1;
      this.uxHourType.SelectedItem = null;
      this.uxHourType.SelectionLength = 0;
      this.uxHourType.SelectionStart = 0;
      this.uxHourType.ShouldDelayLoad = true;
      this.uxHourType.SupportsGoToDefinition = false;
      this.uxHourType.SupportsTokenEditor = true;
      this.uxHourType.Value = "";
      // 
      // uxHoursLabel
      // 
      resources.ApplyResources(this.uxHoursLabel, "uxHoursLabel");
      this.uxHoursLabel.Name = "uxHoursLabel";
      // 
      // uxMinutesLabel
      // 
      resources.ApplyResources(this.uxMinutesLabel, "uxMinutesLabel");
      this.uxMinutesLabel.Name = "uxMinutesLabel";
      // 
      // uxSecondsLabel
      // 
      resources.ApplyResources(this.uxSecondsLabel, "uxSecondsLabel");
      this.uxSecondsLabel.Name = "uxSecondsLabel";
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
      this.uxToken.FieldType = FieldType.Time;
      this.uxToken.Name = "uxToken";
      this.uxToken.RegEx = "##:##:## ??";
      this.uxToken.SupportsGoToDefinition = false;
      this.uxToken.SupportsTokenEditor = true;
      this.uxToken.UseInternalContextMenu = true;
      this.uxToken.TextChanged += new System.EventHandler(this.Token_TextChanged);
      // 
      // uxTimeType
      // 
      this.uxTimeType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.uxTimeType.FormattingEnabled = true;
      resources.ApplyResources(this.uxTimeType, "uxTimeType");
      this.uxTimeType.Name = "uxTimeType";
      this.uxTimeType.SelectedIndexChanged += new System.EventHandler(this.TimeType_SelectedIndexChanged);
      // 
      // SpecifyTimeControl
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.uxSpecifyCustom);
      this.Controls.Add(this.uxSpecifyToken);
      this.Controls.Add(this.uxTimeType);
      this.DoubleBuffered = true;
      this.Name = "SpecifyTimeControl";
      this.uxSpecifyToken.ResumeLayout(false);
      this.uxSpecifyCustom.ResumeLayout(false);
      this.uxSpecifyCustom.PerformLayout();
      this.uxHoursContainer.ResumeLayout(false);
      this.uxMinutesContainer.ResumeLayout(false);
      this.uxSecondsContainer.ResumeLayout(false);
      this.uxHourTypeContainer.ResumeLayout(false);
      this.uxTokenContainer.ResumeLayout(false);
      this.uxTokenContainer.PerformLayout();
      this.ResumeLayout(false);
    }

    #endregion


  }
}
