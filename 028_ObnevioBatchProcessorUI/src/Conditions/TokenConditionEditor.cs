/*
 * Hosts a ConditionExEditor in a dialog so a composite condition tree can be edited, and adds
 * controls for how token-based conditions are shown and formatted. Setting Condition reads the
 * display flags from the tree into two check boxes, writes those flags back onto every token
 * definition, then gives the tree to the editor, with isLoading muting the check box handlers
 * meanwhile. Later selection, insertion and "Index" changes in the editor re-apply the check box
 * state and repaint. The format and type links defer to FormatToken or ChangeTokenType
 * subscribers; formatting alone has a built-in dialog fallback.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel;
using System.ComponentModel.Design;

using Obnevio;
using Obnevio.UI;
using Obnevio.Project;
using Obnevio.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Conditions;

namespace Obnevio.BatchProcessor.UI.Conditions
{
  [HelpTopic(Keyword = "Condition Editor")]
  public partial class TokenConditionEditor : Form
  {
    /// <summary>
    /// Shared by every instance: OnResizeEnd stores the last user size here and the constructor
    /// applies it, so the next dialog opens at that size.
    /// </summary>
    private static Size defaultSize = new Size(600, 375);

    /// <summary>
    /// Set only after InitializeComponent, so OnResizeEnd stores sizes only once construction is
    /// done.
    /// </summary>
    private bool initialized = false;
    private bool allowTokenFormatting = false;
    /// <summary>
    /// True only while the Condition setter runs, so CheckedChanged handlers fired by its check box
    /// updates do not rewrite token flags half-way through loading.
    /// </summary>
    private bool isLoading = false;
    /// <summary>
    /// -1 means no help ID; only positive values cause a registration with a help ID.
    /// </summary>
    private int helpID = -1;

    public event EventHandler ApplyChanges;
    public event EventHandler<EventArgs<IConditionNode>> FormatToken;
    public event EventHandler<EventArgs<IConditionNode>> ChangeTokenType;

    public TokenConditionEditor(IServiceProvider provider, IConditionExFactory factory)
    {
      InitializeComponent();
      initialized = true;
      Size = DefaultSize;
      conditionExEditor1.Provider = provider;
      conditionExEditor1.Factory = factory;
      conditionExEditor1.ConditionSelected += HandleConditionSelectionChanged;
      conditionExEditor1.ConditionInserted += HandleConditionInserted;
      conditionExEditor1.Modified += HandleConditionModified;
      // The icon is disposed once converted; the bitmap then belongs to pictureBox1 and is
      // disposed by ContentImage or Dispose.
      using (Icon mini = new Icon(Resources.Conditions, 32, 32))
      {
        pictureBox1.Image = mini.ToBitmap();
      }
      DordaRio.RegisterControl(this);
    }

    public IConditionExFactory Factory
    {
      get { return conditionExEditor1.Factory; }
      set { conditionExEditor1.Factory = value; }
    }

    public static Size DefaultSize
    {
      get { return defaultSize; }
      set { defaultSize = value; }
    }

    public Image ContentImage
    {
      get { return pictureBox1.Image; }
      set
      {
        // The old image is disposed before replacement, so any image assigned here is owned by the
        // form and must not be reused by the caller.
        if (pictureBox1.Image != null)
        { pictureBox1.Image.Dispose(); }
        pictureBox1.Image = value;
      }
    }

    public bool AllowTokenFormatting
    {
      get { return allowTokenFormatting; }
      set
      {
        if (allowTokenFormatting != value)
        {
          allowTokenFormatting = value;
          uxModifyTokenFormat.Visible = value;
          uxChangeTokenType.Visible = value;
          uxShowFullTokenFormat.Visible = value;
          uxShowTokenType.Visible = value;
          if (value)
          {
            // Ends the editor panel just above the token link row, keeping both margins; e.g. link
            // top 300, link margin 3, panel margin 3, panel top 50 gives height 244. When hidden,
            // the panel instead reaches down to the OK button.
            panel1.Height = uxModifyTokenFormat.Top - uxModifyTokenFormat.Margin.Top - panel1.Margin.Bottom - panel1.Top;
          }
          else
          {
            panel1.Height = uxOK.Top - uxOK.Margin.Top - panel1.Margin.Bottom - panel1.Top;
          }
        }
      }
    }

    public bool ShowCategories
    {
      get { return conditionExEditor1.ShowCategories; }
      set { conditionExEditor1.ShowCategories = value; }
    }

    public string Instructions
    {
      get { return uxInstructions.Text; }
      set { uxInstructions.Text = value; }
    }

    public CompositeConditionEx Condition
    {
      get
      {
        return conditionExEditor1.Condition;
      }
      set
      {
        isLoading = true;
        if (value != null)
        {
          // Each box is checked if any token in the tree has that flag set; UpdateTokenDisplayName
          // then pushes the result onto every token, so mixed flags become uniform.
          uxShowFullTokenFormat.Checked = GetIsShowingFullName(value);
          uxShowTokenType.Checked = GetIsShowingTokenType(value);
          UpdateTokenDisplayName(value);
        }
        else
        {
          uxShowFullTokenFormat.Checked = false;
          uxShowTokenType.Checked = false;
        }
        conditionExEditor1.Condition = value;
        isLoading = false;
      }
    }

    public bool ReadOnly
    {
      get
      {
        return conditionExEditor1.ReadOnly;
      }
      set
      {
        conditionExEditor1.ReadOnly = value;
        // Reads ReadOnly back from the editor, so the buttons match whatever the editor accepted.
        uxOK.Enabled = !this.ReadOnly;
        uxCancel.Text = this.ReadOnly ? Resources.Close : Resources.WizardCancel;
      }
    }

    public int HelpID
    {
      get { return helpID; }
      set
      {
        if (helpID != value)
        {
          // The old registration is removed before the new one is made; a new value of zero or
          // less only unregisters.
          if (helpID > 0) { DordaRio.UnregisterControl(this); }
          helpID = value;
          if (helpID > 0) { DordaRio.RegisterControl(this, helpID); }
        }
      }
    }

    protected override void OnLoad(EventArgs e)
    {
      // Sets the link enabled state before base.OnLoad raises Load to any subscribers.
      UpdateUI();
      base.OnLoad(e);
    }

    protected override void OnResizeEnd(EventArgs e)
    {
      base.OnResizeEnd(e);
      if (initialized)
      { DefaultSize = this.Size; }
    }

    private void HandleApply_Click(object sender, EventArgs e)
    {
      OnApplyChanges();
    }

    private void HandleHelp_Click(object sender, EventArgs e)
    {
      DordaRio.ShowHelp(this);
    }

    private void HandleModifyTokenFormat_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      try
      {
        // A FormatToken subscriber takes precedence; the built-in token dialog is used only when
        // no handler is attached and the selection holds a token definition.
        if (FormatToken != null)
        {
          FormatToken(this, new EventArgs<IConditionNode>(conditionExEditor1.SelectedCondition));
          conditionExEditor1.Invalidate(conditionExEditor1.SelectedCondition);
        }
        else if (conditionExEditor1.SelectedCondition is ConditionEx
          && ((ConditionEx)conditionExEditor1.SelectedCondition).IndexValue is TokenConditionDefinition)
        {
          TokenConditionDefinition indexDef = (TokenConditionDefinition)((ConditionEx)conditionExEditor1.SelectedCondition).IndexValue;

          using (Obnevio.UI.TokenEditorDialog tokenEditor = new Obnevio.UI.TokenEditorDialog(new BPTokenResolver(), true))
          {
            tokenEditor.RightToLeftLayout = true;
            tokenEditor.RightToLeft = this.RightToLeft;
            tokenEditor.ReadOnly = ReadOnly;
            tokenEditor.TokenValue = indexDef.FullTokenString;
            // The dialog also opens in read-only mode for viewing, but its result is written back
            // only on OK when the form is not read-only.
            if (tokenEditor.ShowDialog(this) == DialogResult.OK
              && !ReadOnly)
            {
              indexDef.FullTokenString = tokenEditor.TokenValue;
              conditionExEditor1.Invalidate(conditionExEditor1.SelectedCondition);
            }
          }
        }
      }
      catch (Exception ex)
      {
        // Any exception from the handler or the dialog is shown through both error displays
        // instead of escaping the link click.
        Obnevio.Project.BaseProject.ShowErrorMessage(ex, true);
        Obnevio.BatchProcessor.BPManager.ShowErrorBox(ex.Message);
      }

    }

    private void HandleChangeTokenType_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      TokenCondition tCond = conditionExEditor1.SelectedCondition as TokenCondition;
      // Does nothing unless a handler is attached and the selection is a TokenCondition.
      if (ChangeTokenType != null && tCond != null)
      {
        ChangeTokenType(this, new EventArgs<IConditionNode>(tCond));
        // The selected panel is rebuilt after the type change, and an operator the new type does
        // not support is reset to the default.
        conditionExEditor1.RegenerateSelectedPanel();
        if (!tCond.SupportsOperator((ConditionOperator)tCond.OperatorValue))
        {
          tCond.ResetOperatorValue();
        }
        conditionExEditor1.Invalidate(conditionExEditor1.SelectedCondition);
      }
    }

    private void HandleShowFullTokenFormat_CheckedChanged(object sender, EventArgs e)
    {
      if (!isLoading)
      {
        UpdateTokenDisplayName(Condition);
        conditionExEditor1.Invalidate(Condition);
      }
    }

    private void HandleShowTokenType_CheckedChanged(object sender, EventArgs e)
    {
      if (!isLoading)
      {
        UpdateTokenDisplayName(Condition);
        conditionExEditor1.Invalidate(Condition);
      }
    }

    private void HandleConditionInserted(object sender, EventArgs e)
    {
      if (!isLoading)
      {
        UpdateTokenDisplayName(Condition);
        conditionExEditor1.Invalidate(Condition);
      }
    }

    private void HandleConditionModified(object sender, EventArgs<String> e)
    {
      // Only an "Index" change is handled, since a new index may bring a token definition that
      // lacks the dialog's display flags.
      if (!isLoading && e.Value == "Index")
      {
        UpdateTokenDisplayName(Condition);
        conditionExEditor1.Invalidate(Condition);
      }
    }

    /// <summary>
    /// Recurses through the tree: a ConditionEx leaf with a token definition gets both flags; a
    /// ConditionEx without one is left alone; other nodes with children are walked; null is
    /// ignored.
    /// </summary>
    private void UpdateTokenDisplayName(IConditionNode conditionNode)
    {
      bool displayFullName = uxShowFullTokenFormat.Checked;
      bool displayTokenType = uxShowTokenType.Checked;

      ConditionEx condition = conditionNode as ConditionEx;
      if (condition != null)
      {
        TokenConditionDefinition token = condition.IndexValue as TokenConditionDefinition;
        if (token != null)
        {
          token.DisplayFullName = displayFullName;
          token.DisplayTokenType = displayTokenType;
          return;
        }
      }
      else if (conditionNode != null && conditionNode.SupportsChildren)
      {
        foreach (IConditionNode child in conditionNode.Children)
        {
          UpdateTokenDisplayName(child);
        }
      }
    }

    private void OnApplyChanges()
    {
      if (ApplyChanges != null)
      { ApplyChanges(this, EventArgs.Empty); }
    }

    private void HandleConditionSelectionChanged(object sender, EventArgs e)
    {
      // Refreshes link state, then brings the newly selected token's flags in line with the check
      // boxes, repainting only if they differed.
      UpdateUI();
      ConditionEx condition = conditionExEditor1.SelectedCondition as ConditionEx;
      if (condition != null && condition.IndexValue is TokenConditionDefinition)
      {
        TokenConditionDefinition token = (TokenConditionDefinition)condition.IndexValue;
        if (token.DisplayFullName != uxShowFullTokenFormat.Checked
            || token.DisplayTokenType != uxShowTokenType.Checked)
        {
          token.DisplayFullName = uxShowFullTokenFormat.Checked;
          token.DisplayTokenType = uxShowTokenType.Checked;
          conditionExEditor1.Invalidate(condition);
        }
      }
    }

    private void UpdateUI()
    {
      ConditionEx condition = conditionExEditor1.SelectedCondition as ConditionEx;
      // Both links need a ConditionEx whose index is a token definition, as their handlers cast to
      // those types.
      uxModifyTokenFormat.Enabled = condition != null && condition.IndexValue is TokenConditionDefinition;
      uxChangeTokenType.Enabled = condition != null && condition.IndexValue is TokenConditionDefinition;
    }

    /// <summary>
    /// True if any token definition in the subtree shows the full name; e.g. leaves with false then
    /// true give true, stopping at the first true.
    /// </summary>
    private bool GetIsShowingFullName(IConditionNode node)
    {
      ConditionEx condition = node as ConditionEx;
      if (condition != null && condition.IndexValue is TokenConditionDefinition)
      { return ((TokenConditionDefinition)condition.IndexValue).DisplayFullName; }

      if (node.SupportsChildren)
      {
        foreach (IConditionNode child in node.Children)
        {
          if (GetIsShowingFullName(child)) { return true; }
        }
      }

      return false;
    }

    /// <summary>
    /// Same search as GetIsShowingFullName, but for the token type flag.
    /// </summary>
    private bool GetIsShowingTokenType(IConditionNode node)
    {
      ConditionEx condition = node as ConditionEx;
      if (condition != null && condition.IndexValue is TokenConditionDefinition)
      { return ((TokenConditionDefinition)condition.IndexValue).DisplayTokenType; }

      if (node.SupportsChildren)
      {
        foreach (IConditionNode child in node.Children)
        {
          if (GetIsShowingTokenType(child)) { return true; }
        }
      }

      return false;
    }

    private void HandleConditionValidated(object sender, EventArgs e)
    {
      UpdateUI();
    }

    #region IDisposable Members

    protected override void Dispose(bool disposing)
    {
      // Unregistration runs even when called from the finalizer path; the image is disposed only
      // when disposing.
      DordaRio.UnregisterControl(this);
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      if (disposing && pictureBox1.Image != null)
      {
        pictureBox1.Image.Dispose();
        pictureBox1.Image = null;
      }
      base.Dispose(disposing);
    }

    #endregion
  }
}
