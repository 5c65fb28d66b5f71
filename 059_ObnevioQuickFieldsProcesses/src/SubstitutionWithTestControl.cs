using Obnevio.BatchProcessor;
using Obnevio.UI;
using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Obnevio.QuickFields.Processes.UI
{

  public partial class SubstitutionWithTestControl : RtlUserControl
  {
    #region Fields

    private bool readOnly;
    private int previousHeight;

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the SubstitutionWithTestControl class.
    /// </summary>
    public SubstitutionWithTestControl() : base()
    {
      this.InitializeComponent();
      // Captured after InitializeComponent so the designer size is the baseline for OnResize
      // deltas.
      this.previousHeight = this.Height;
      this.uxTestBox.HasBorderWhileExpanded = false;
      this.uxRegularExpressionHost.RegexTestUsesSingleLine = true;
      this.uxRegularExpressionHost.UseDelimiters = false;
      this.uxRegularExpression.TextChanged += this.HandleValueChanged;
      this.uxReplacement.TextChanged += this.HandleValueChanged;
    }

    #endregion // Constructors

    #region Events

    /// <summary>
    /// Raised when the ControlData properties changes.
    /// </summary>
    public event EventHandler ValueChanged;

    #endregion // Events

    #region Properties

    /// <summary>
    /// Gets or sets the regular expression.
    /// </summary>
    /// <value>The regular expression.</value>
    public string RegularExpression
    {
      set { this.uxRegularExpression.Text = value; }
      get { return this.uxRegularExpression.Text; }
    }

    /// <summary>
    /// Gets or sets the substitution string.
    /// </summary>
    /// <value>The substitution string.</value>
    public string Substitution
    {
      set { this.uxReplacement.Text = value; }
      get { return this.uxReplacement.Text; }
    }

    /// <summary>
    /// Gets or sets if the matching is case sensitive.
    /// </summary>
    /// <value>True, if the matching is case sensitive; otherwise, false.</value>
    public bool MatchCase
    {
      set { this.uxMatchCase.Checked = value; }
      get { return this.uxMatchCase.Checked; }
    }

    /// <summary>
    /// Gets or sets the ReadOnly property.
    /// </summary>
    /// <value>True, if in read only mode; otherwise, false.</value>
    public bool ReadOnly
    {
      set
      {
        // Enabled states are touched only on an actual change.
        if (this.readOnly != value)
        {
          this.readOnly = value;
          this.uxRegularExpressionHost.ReadOnly = value;
          this.uxMatchCase.Enabled = !value;
          this.uxTestBox.Enabled = !value;
          this.uxReplacement.Enabled = !value;
          this.uxInsertGroup.Enabled = !value;
        }
      }
      get
      {
        return this.readOnly;
      }
    }

    #endregion // Properties

    #region Public Methods

    /// <summary>
    /// Processes a command key.
    /// </summary>
    /// <param name="keyData">One of the System.Windows.Forms.Keys values that represents the key to process.</param>
    /// <returns>
    /// true if the character was processed by the control; otherwise, false.
    /// </returns>
    protected override bool ProcessDialogKey(Keys keyData)
    {
      if ((keyData == Keys.Return) && (this.uxTestValue.Focused))
      {
        // disable the enter key functionality if the user
        // is typing a new test value.
        return true;
      }

      return base.ProcessDialogKey(keyData);
    }

    #endregion // Public Methods

    #region Private Methods

    /// <summary>
    /// Handles the test box colappsed state changed..
    /// </summary>
    private void HandleCollapsedChanged(object sender, EventArgs e)
    {
      if (this.uxTestBox.Collapsed)
      {
        // The control grows or shrinks by exactly the difference between the test box's expanded
        // and collapsed heights, so collapsing and expanding cancel out.
        this.Height -= (this.uxTestBox.ExpandedSize.Height - this.uxTestBox.CollapsedSize.Height);
      }
      else
      {
        this.Height += (this.uxTestBox.ExpandedSize.Height - this.uxTestBox.CollapsedSize.Height);
      }
    }

    /// <summary>
    /// Handles data changed.
    /// </summary>
    private void HandleValueChanged(object sender, EventArgs e)
    {
      this.HandleTestInformationChanged(sender, e);
      if (this.ValueChanged != null)
      {
        // Listeners receive a null sender.
        this.ValueChanged(null, EventArgs.Empty);
      }
    }

    /// <summary>
    /// Handles updating the result value.
    /// </summary>
    private void HandleTestInformationChanged(object sender, EventArgs e)
    {
      // calculate the new test result value.
      string testResult = string.Empty;
      try
      {
        // need to convert to unix format since we want to behave like a unix file
        string testValue = this.uxTestValue.Text.Replace(Environment.NewLine, "\n");
        RegexOptions matchMode = this.uxMatchCase.Checked ? RegexOptions.None : RegexOptions.IgnoreCase;

        // A pattern of exactly ".*" is run as ".+" because ".*" also matches the empty string at
        // the end of the input, so Replace would insert the substitution twice. For example, "abc"
        // with replacement "X" gives "XX" under ".*" and "X" under ".+".
        Regex regex = new Regex(this.RegularExpression == ".*" ? ".+" : this.RegularExpression, matchMode);
        testResult = regex.Replace(testValue, this.Substitution);
      }
      catch (Exception exception)
      {
        // An invalid pattern or substitution is shown as its message in the result box instead of
        // propagating out of a TextChanged handler.
        testResult = exception.Message;
      }
      finally
      {
        // This runs after the catch as well. An empty result, whether from an error or a genuine
        // empty replacement, shows the placeholder text instead of a blank box.
        this.uxResultValue.Text = string.IsNullOrEmpty(testResult) ? Resources.RegexEmpty : testResult;
      }
    }

    /// <summary>
    /// Handles resizing the user control.
    /// </summary>
    protected override void OnResize(EventArgs e)
    {
      // The height delta is pushed to the parent only when one is attached. While detached,
      // previousHeight stays put, so the whole accumulated change is applied once a parent exists.
      if (this.Parent != null)
      {
        if (this.Height != this.previousHeight)
        {
          int verticalSizeChange = this.Height - this.previousHeight;
          int newParentHeight = this.Parent.Height + verticalSizeChange;

          // Minimum and maximum parent height are both pinned to the new value. A shrink is forced
          // through MaximumSize, and a growth is applied explicitly below. For example, the
          // control going from 200 to 342 moves a 400-high parent to 542.
          this.Parent.MaximumSize = new Size(99999, newParentHeight);
          this.Parent.MinimumSize = new Size(this.Parent.MinimumSize.Width, newParentHeight);

          if (verticalSizeChange > 0)
          {
            this.Parent.Height = newParentHeight;
          }
          this.previousHeight = this.Height;
        }
      }

      base.OnResize(e);
    }

    /// <summary>
    /// Handles clicking on the insert group.
    /// </summary>
    private void uxInsertGroup_Click(object sender, EventArgs e)
    {
      try
      {
        this.uxGroupsDropDown.Items.Clear();
        Regex regex = new Regex(this.RegularExpression);
        int[] groupNumbers = regex.GetGroupNumbers();
        // Index 0 is always group 0, the whole match, so only real capture groups are offered.
        for (int i = 1; i < groupNumbers.Length; i++)
        {
          ToolStripMenuItem menuItem = new ToolStripMenuItem(string.Format(Resources.MatchGroupString, groupNumbers[i]));
          // Braces keep the reference from merging with digits typed after it: "${1}0" means group
          // 1 then "0", while "$10" would mean group 10.
          menuItem.Tag = string.Format("${{{0}}}", groupNumbers[i]);
          this.uxGroupsDropDown.Items.Add(menuItem);
        }

        // No items means the pattern has no capture groups, so a disabled placeholder keeps the
        // menu from opening empty.
        if (this.uxGroupsDropDown.Items.Count == 0)
        {
          ToolStripMenuItem menuItem = new ToolStripMenuItem(Resources.MatchGroupsNone);
          menuItem.Enabled = false;
          this.uxGroupsDropDown.Items.Add(menuItem);
        }

        // In right-to-left layout the menu is anchored at the button's right edge. It always opens
        // just below the button.
        int xOffset = this.uxInsertGroup.RightToLeft == RightToLeft.Yes ? this.uxInsertGroup.Width : 0;
        this.uxGroupsDropDown.RightToLeft = this.RightToLeft;
        this.uxGroupsDropDown.Show(this.uxInsertGroup, new Point(xOffset, this.uxInsertGroup.Height));
      }
      catch (Exception ex)
      {
        // A pattern that fails to parse lands here. The menu is already cleared and is not shown.
        BPManager.ShowErrorBox(Resources.RegexError + ex.Message);
      }
    }

    /// <summary>
    /// Handles Clicking on an item in the group dropdown
    /// </summary>
    private void uxGroupsDropDown_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
    {
      ControlWithTokens.InsertTokenIntoTextBox(this.uxReplacement, (string)e.ClickedItem.Tag, string.Empty, string.Empty);
    }
    #endregion Private Methods
  }
}
