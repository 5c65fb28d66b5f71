using Obnevio.BatchProcessor.ComponentModel.Conditions;
using Obnevio.UI;
using System;
using System.Windows.Forms;


namespace Obnevio.BatchProcessor.UI.Conditions
{
  /// <summary>
  /// Hyper text controls that symbolize and/not choices in a composite condition.
  /// </summary>
  /// <remarks>
  /// The control manages all the event listeners to show current state.
  /// </remarks>
  public class CompositeConditionExLink : EvsaTroLabel
  {
    /// <summary>
    /// Hyper text link that shows and toggles one flag of a composite condition.
    /// </summary>
    private CompositeConditionEx condition;
    private CompositeConditionExLinkPanel host;
    private CompositionConditionExLinkType type;

    /// <summary>
    /// Serialization only constructor.
    /// </summary>
    public CompositeConditionExLink()
    {
    }


    /// <summary>
    /// The type of this link; either conjunction (all/one) or negation (true/false).
    /// </summary>
    public CompositionConditionExLinkType Type
    {
      get { return type; }
      set
      {
        // The type can be set only once; later assignments are ignored so event subscriptions stay
        // matched to the type.
        if (type == CompositionConditionExLinkType.NotSet)
          type = value;
      }
    }

    /// <summary>
    /// True if this link cannot change the associated condition.
    /// </summary>
    /// <remarks>
    /// The host panel determines when links are readonly.
    /// </remarks>
    public bool ReadOnly
    {
      // With no host panel the link is editable.
      get { return (host != null && host.ReadOnly); }
    }

    /// <summary>
    /// The composite condition whose state is being managed by this control.
    /// </summary>
    public CompositeConditionEx Condition
    {
      get { return condition; }
      set
      {
        if (condition == value)
          return;

        // Remove the listener from the old condition value.
        if (condition != null)
        {
          // Unsubscribes from the same event that was subscribed for this type; a changed type
          // would leave the old handler attached.
          if (type == CompositionConditionExLinkType.Negation)
            condition.IsNegatedChanged -= this.Condition_IsNegatedChanged;
          else
            condition.IsConjunctionChanged -= this.Condition_IsConjunctionChanged;
        }

        // Save the new condition.
        condition = value;

        // Add a listener for the new condition.
        if (condition != null)
        {
          if (type == CompositionConditionExLinkType.Negation)
            condition.IsNegatedChanged += this.Condition_IsNegatedChanged;
          else
            condition.IsConjunctionChanged += this.Condition_IsConjunctionChanged;
        }

        // Refreshes the text at once, since the new condition's state may differ and no change
        // event will arrive for it.
        UpdateText();
      }
    }

    private void Condition_IsNegatedChanged(object sender, EventArgs e)
    {
      UpdateText();
    }

    private void Condition_IsConjunctionChanged(object sender, EventArgs e)
    {
      UpdateText();
    }

    private void UpdateText()
    {
      if (condition == null)
      {
        // Without a condition the link shows no text.
        Text = Resources.Empty;
        return;
      }

      if (type == CompositionConditionExLinkType.Negation)
        Text = (condition.IsNegated) ? Resources.False : Resources.True;
      else
        Text = (condition.IsConjunction) ? Resources.All : Resources.One;
    }

    /// <summary>
    /// Changes the state of the control when the user presses the
    /// Enter or space bar.
    /// </summary>
    /// <param name="keyData">the key that was pressed</param>
    /// <returns>true when the key was Enter or space, since it has been consumed</returns>
    /// <remarks>This function consumes the enter and space events.</remarks>
    protected override bool ProcessDialogKey(Keys keyData)
    {
      if (keyData == Keys.Return || keyData == Keys.Space)
      {
        // The key is consumed even when read-only, so Enter or space never reach the dialog.
        if (!ReadOnly)
        {
          // Assumes a condition is set; with none the toggle throws.
          if (type == CompositionConditionExLinkType.Negation)
            condition.IsNegated = !condition.IsNegated;
          else
            condition.IsConjunction = !condition.IsConjunction;
        }
        return true;
      }
      return base.ProcessDialogKey(keyData);
    }

    /// <summary>
    /// Changes the state of the control when the user clicks it.
    /// </summary>
    /// <param name="e">the mouse event</param>
    protected override void OnMouseDown(MouseEventArgs e)
    {
      base.OnMouseDown(e);

      // Only a left click toggles; other buttons still get the base mouse handling first.
      if (e.Button != MouseButtons.Left || ReadOnly)
        return;

      if (type == CompositionConditionExLinkType.Negation)
        condition.IsNegated = !condition.IsNegated;
      else
        condition.IsConjunction = !condition.IsConjunction;
    }

    /// <summary>
    /// Called when this control is added to its parent.  It should be added
    /// to a <see cref="CompositeConditionExLinkPanel"/>.
    /// </summary>
    /// <param name="e">unused</param>
    protected override void OnParentChanged(EventArgs e)
    {
      base.OnParentChanged(e);

      if (base.Parent is CompositeConditionExLinkPanel)
      {
        // The host is kept for later ReadOnly checks; moving to any other parent leaves the
        // previous host in place.
        this.host = (CompositeConditionExLinkPanel)base.Parent;

        // Shares the panel's menus so right-clicking a link offers the same choices as the panel.
        this.ContextMenu = host.ContextMenu;
        this.ContextMenuStrip = host.ContextMenuStrip;
      }
    }

    #region IComponent Members

    private void InitializeComponent()
    {
      this.SuspendLayout();

      this.ResumeLayout(false);
    }

    #endregion
  }
}
