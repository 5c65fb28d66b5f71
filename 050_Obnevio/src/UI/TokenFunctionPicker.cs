/*
 * Lets the user build an ordered list of token functions by copying entries from an available list
 * into a used list, reordering and removing them, and editing one argument string for the selected
 * used function. The FunctionMatches setter rebuilds the available list from the TokenFunction
 * enum and loads the given matches as used items. The getter reads back the Value of each used
 * item, and uxArgument_TextChanged edits those Values directly, so the getter reflects them.
 * Button clicks, keys, double clicks and selection changes all lead to RefreshUI, which sets
 * button states, shows or hides the argument box and updates the description label. Tokens and
 * AllTokens are passed on to the argument token control, and AllTokens also answers the text box's
 * ResolveTokens request.
 */
namespace Obnevio.UI
{

  public partial class TokenFunctionPicker : AbstractDialogForm
  {

    private bool tokenIsMultiValued;
    private System.Collections.ObjectModel.ReadOnlyCollection<ControlWithTokens.TokenListMenuItem> tokens;
    private System.Collections.ObjectModel.ReadOnlyCollection<ControlWithTokens.TokenListMenuItem> allTokens;

    public TokenFunctionPicker()
    {
      this.InitializeComponent();
      // Each icon is loaded at 16x16 and turned into a bitmap inside a using block, so the Icon is
      // disposed while the bitmap stays on the button.
      using (System.Drawing.Icon addIcon = new System.Drawing.Icon(Resource.NextFindResult, 16, 16))
      {
        this.uxInsert.Image = addIcon.ToBitmap();
      }
      using (System.Drawing.Icon moveUpIcon = new System.Drawing.Icon(Resource.UpArrowIcon, 16, 16))
      {
        this.uxMoveUp.Image = moveUpIcon.ToBitmap();
      }
      using (System.Drawing.Icon moveDownIcon = new System.Drawing.Icon(Resource.DownArrowIcon, 16, 16))
      {
        this.uxMoveDown.Image = moveDownIcon.ToBitmap();
      }
      using (System.Drawing.Icon previousIcon = new System.Drawing.Icon(Resource.PreviousFindResult, 16, 16))
      {
        this.uxRemove.Image = previousIcon.ToBitmap();
      }
      // The designer gives these buttons a Gray back colour; this replaces it with the parent's
      // colour, which needs InitializeComponent to have run first so Parent is set.
      this.uxInsert.BackColor = this.uxInsert.Parent.BackColor;
      this.uxRemove.BackColor = this.uxRemove.Parent.BackColor;
      this.uxMoveUp.BackColor = this.uxMoveUp.Parent.BackColor;
      this.uxMoveDown.BackColor = this.uxMoveDown.Parent.BackColor;
      this.uxArgumentTokenControl.InputControl = this.uxArgument;
      this.uxArgument.TextChanged += this.uxArgument_TextChanged;
      this.uxArgument.ResolveTokens += this.uxArgument_ResolveTokens;
      this.uxArgumentTokenControl.ShowTokenDialogItem = false;
    }

    public bool TokenIsMultiValued
    {
      get { return this.tokenIsMultiValued; }
      set { this.tokenIsMultiValued = value; }
    }

    /// <summary>
    /// The setter also forwards the list to the argument token control, so the two are kept in step
    /// only through this property.
    /// </summary>
    public System.Collections.ObjectModel.ReadOnlyCollection<ControlWithTokens.TokenListMenuItem> Tokens
    {
      get
      {
        return tokens;
      }
      set
      {
        tokens = value;
        this.uxArgumentTokenControl.Tokens = value;
      }
    }

    public System.Collections.ObjectModel.ReadOnlyCollection<ControlWithTokens.TokenListMenuItem> AllTokens
    {
      get
      {
        return allTokens;
      }
      set
      {
        allTokens = value;
        this.uxArgumentTokenControl.AllTokens = value;
      }
    }

    /// <summary>
    /// Gets or sets the list of function matches to display in the list.
    /// </summary>
    public System.Collections.Generic.List<Obnevio.TokenFunctionMatch> FunctionMatches
    {
      get
      {
        // Each call builds a new list, but the matches in it are the objects held by the used list
        // items, not copies made here.
        System.Collections.Generic.List<Obnevio.TokenFunctionMatch> ret = new System.Collections.Generic.List<Obnevio.TokenFunctionMatch>();
        // use raw items so we get values that haven't been committed
        foreach (Obnevio.Collections.Display<Obnevio.TokenFunctionMatch> used in this.uxUsedFunctions.Items)
        {
          ret.Add(used.Value);
        }

        return ret;
      }
      set
      {
        // The available list is rebuilt first because display names are looked up in it below;
        // this also drops any fallback entries added by an earlier assignment.
        this.PopulateAvailableFunctions();
        this.uxUsedFunctions.Items.Clear();
        if (value != null)
        {
          foreach (Obnevio.TokenFunctionMatch tokenFunctionMatch in value)
          {
            Obnevio.Collections.Display<Obnevio.TokenFunctionMatch> displayMatch = null;

            // Find the matching display in available functions and use the display name from that
            foreach (Obnevio.Collections.Display<Obnevio.TokenFunctionMatch> display in this.uxAvailableFunctions.Items)
            {
              // Matching is by Function only, and a found entry stays in the available list, so
              // duplicate functions in value each get their own used entry.
              if (display.Value.Function == tokenFunctionMatch.Function)
              {
                displayMatch = display;
                break;
              }
            }

            if (displayMatch != null)
            {
              // The used item holds the result of Clone() rather than the caller's object, and the
              // display text comes from the available entry.
              this.uxUsedFunctions.Items.Add(new Obnevio.Collections.Display<Obnevio.TokenFunctionMatch>(tokenFunctionMatch.Clone(), displayMatch.DisplayValue));
            }
            else
            {
              // If match not found, use the function enum name as the displayed text and add to available list too
              // (this is an unexpected state but is a better experience than removing matches)
              this.uxUsedFunctions.Items.Add(new Obnevio.Collections.Display<Obnevio.TokenFunctionMatch>(tokenFunctionMatch.Clone(), tokenFunctionMatch.FunctionName));
              // uxAvailableFunctions is Sorted, so this fallback entry takes its place in the sort
              // order rather than landing at the end.
              this.uxAvailableFunctions.Items.Add(new Obnevio.Collections.Display<Obnevio.TokenFunctionMatch>(tokenFunctionMatch.Clone(), tokenFunctionMatch.FunctionName));
            }
          }
        }

        // Select and focus first item in list
        if (this.uxUsedFunctions.Items.Count > 0)
        {
          // The available selection is cleared because UpdateItemDescription checks that list
          // first; otherwise the description would not describe the selected used item.
          this.uxAvailableFunctions.SelectedItem = null;
          this.uxUsedFunctions.SelectedIndex = 0;
          this.uxUsedFunctions.Focus();
        }

        this.RefreshUI();
      }
    }

    /// <summary>
    /// An enum value is listed when it has no Browsable attribute or one set to true; each entry
    /// pairs a new match built from the value and its name with the text from GetDisplayName.
    /// </summary>
    private void PopulateAvailableFunctions()
    {
      this.uxAvailableFunctions.Items.Clear();
      foreach (Obnevio.TokenFunction f in System.Enum.GetValues(typeof(Obnevio.TokenFunction)))
      {
        System.ComponentModel.BrowsableAttribute browsable = Obnevio.AttributeHelper.GetEnumValueAttribute<System.ComponentModel.BrowsableAttribute>(f);
        if (browsable == null || browsable.Browsable)
        {
          Obnevio.Collections.Display<Obnevio.TokenFunctionMatch> tokenFunction = new Obnevio.Collections.Display<Obnevio.TokenFunctionMatch>(new Obnevio.TokenFunctionMatch(f, f.ToString()), Obnevio.AttributeHelper.GetDisplayName(f));
          this.uxAvailableFunctions.Items.Add(tokenFunction);
        }
      }

      // Setting index 0 on an empty ListBox throws, so this needs at least one listed enum value.
      this.uxAvailableFunctions.SelectedIndex = 0;
    }

    /// <summary>
    /// The available entry stays where it is, so the same function can be added more than once;
    /// only the first selected entry is used, and the new used item wraps the result of Clone()
    /// rather than the entry's own match.
    /// </summary>
    private void MoveSelectedItemToUsedFunctions()
    {
      if (this.uxAvailableFunctions.SelectedItems is object && this.uxAvailableFunctions.SelectedItems.Count > 0)
      {
        Obnevio.Collections.Display<Obnevio.TokenFunctionMatch> selectedItem = this.uxAvailableFunctions.SelectedItems[0] as Obnevio.Collections.Display<Obnevio.TokenFunctionMatch>;
        Obnevio.Collections.Display<Obnevio.TokenFunctionMatch> toAdd = new Obnevio.Collections.Display<Obnevio.TokenFunctionMatch>(selectedItem.Value.Clone(), selectedItem.DisplayValue);
        this.uxUsedFunctions.Items.Add(toAdd);
        // Clearing first leaves exactly one used item selected, which RefreshUI needs to show the
        // argument box and enable the move buttons.
        this.uxUsedFunctions.ClearSelected();
        this.uxUsedFunctions.SelectedItem = toAdd;
        this.uxAvailableFunctions.SelectedItem = null;
      }
      this.RefreshUI();
    }

    private void MoveSelectedItemsToAvailableFunctions()
    {
      if (this.uxUsedFunctions.SelectedItems is object && this.uxUsedFunctions.SelectedItems.Count > 0)
      {

        // The selected items are copied first because removing from Items while looping over
        // SelectedItems would change the collection being looped over.
        System.Collections.Generic.List<object> items = new System.Collections.Generic.List<object>();
        // SelectedIndices is in ascending order, so this is the lowest selected index; e.g.
        // removing indexes 2 and 3 of five items leaves three, and selection goes to index 1,
        // while removing from index 0 keeps selection at 0.
        int originalIndex = this.uxUsedFunctions.SelectedIndices[0];

        foreach (object selectedItem in this.uxUsedFunctions.SelectedItems)
        {
          items.Add(selectedItem);
        }

        foreach (object o in items)
        {
          this.uxAvailableFunctions.SelectedItems.Add(o);
          this.uxUsedFunctions.Items.Remove(o);
        }

        if (this.uxUsedFunctions.Items.Count > 0)
        {
          this.uxUsedFunctions.SelectedIndex = System.Math.Max(originalIndex - 1, 0);
        }
      }
      this.RefreshUI();
    }

    /// <summary>
    /// Move up needs exactly one selected item that is not first and move down exactly one that is
    /// not last; Remove needs any used selection and Insert any available selection.
    /// </summary>
    private void RefreshUI()
    {
      this.uxMoveUp.Enabled = (this.uxUsedFunctions.SelectedItems != null && this.uxUsedFunctions.SelectedItems.Count == 1 && this.uxUsedFunctions.SelectedIndex != 0);
      this.uxMoveDown.Enabled = (this.uxUsedFunctions.SelectedItems != null && this.uxUsedFunctions.SelectedItems.Count == 1 && this.uxUsedFunctions.SelectedIndex != this.uxUsedFunctions.Items.Count - 1);
      this.uxRemove.Enabled = (this.uxUsedFunctions.SelectedItems != null && this.uxUsedFunctions.SelectedItems.Count > 0);
      this.uxInsert.Enabled = (this.uxAvailableFunctions.SelectedItems != null && this.uxAvailableFunctions.SelectedItems.Count > 0);
      this.UpdateArgumentBoxEnabled();
      this.UpdateItemDescription();
    }

    /// <summary>
    /// The argument box is shown only for a single selected used item whose match UsesArguments,
    /// and only Arguments[0] is shown or edited.
    /// </summary>
    private void UpdateArgumentBoxEnabled()
    {
      bool wasEnabled = false;
      if (this.uxUsedFunctions.SelectedItems is object && this.uxUsedFunctions.SelectedItems.Count == 1)
      {
        Obnevio.Collections.Display<Obnevio.TokenFunctionMatch> selectedItem = this.uxUsedFunctions.SelectedItem as Obnevio.Collections.Display<Obnevio.TokenFunctionMatch>;
        if (selectedItem is object && selectedItem.Value.UsesArguments)
        {
          Obnevio.HasTokenFunctionArguments arg = Obnevio.AttributeHelper.GetEnumValueAttribute<Obnevio.HasTokenFunctionArguments>(selectedItem.Value.Function);
          this.uxArgumentsLabel.Visible = true;
          // The label uses the enum value's HasTokenFunctionArguments description when present,
          // else the generic Resource.Arguments text, followed by a colon.
          this.uxArgumentsLabel.Text = string.Format("{0}:", (arg is object && arg.ArgumentDescription is object) ? arg.ArgumentDescription : Resource.Arguments);
          this.uxArgumentTokenControl.Visible = true;
          this.uxArgument.Visible = true;
          wasEnabled = true;
          // Visible is set before Text, so if this assignment raises TextChanged the handler
          // writes the same string back into Arguments[0], adding a parameter if the list was
          // empty.
          this.uxArgument.Text = (selectedItem.Value.Arguments.Count > 0 ? selectedItem.Value.Arguments[0].ParameterString : string.Empty);
        }
      }

      if (!wasEnabled)
      {
        this.uxArgumentsLabel.Visible = false;
        this.uxArgument.Visible = false;
        this.uxArgumentTokenControl.Visible = false;
        // The box is hidden before it is cleared, so the TextChanged handler ignores the clear and
        // the previous item's argument is not overwritten with an empty string.
        this.uxArgument.Clear();
      }
    }

    private void UpdateItemDescription()
    {
      // An available selection takes priority; the Click handlers normally leave only one list
      // with a selection.
      if (this.uxAvailableFunctions.SelectedItems.Count == 1)
      {
        Obnevio.TokenFunction selected = (this.uxAvailableFunctions.SelectedItem as Obnevio.Collections.Display<Obnevio.TokenFunctionMatch>).Value.Function;
        this.uxFunctionDescription.Text = Obnevio.AttributeHelper.GetDescription<Obnevio.TokenFunction>(selected);
      }
      else if (this.uxUsedFunctions.SelectedItems.Count == 1)
      {
        Obnevio.TokenFunction selected = (this.uxUsedFunctions.SelectedItem as Obnevio.Collections.Display<Obnevio.TokenFunctionMatch>).Value.Function;
        this.uxFunctionDescription.Text = Obnevio.AttributeHelper.GetDescription<Obnevio.TokenFunction>(selected);
      }
      else
      {
        this.uxFunctionDescription.Text = string.Empty;
      }
    }

    private void uxAvailableFunctions_SelectedIndexChanged(object sender, System.EventArgs e)
    {
      this.RefreshUI();
    }

    private void uxUsedFunctions_SelectedIndexChanged(object sender, System.EventArgs e)
    {
      this.RefreshUI();
    }

    private void uxAvailableFunctions_DoubleClick(object sender, System.EventArgs e)
    {
      // The cast relies on the ListBox passing MouseEventArgs for DoubleClick; IndexFromPoint
      // gives -1 for empty space below the last item, so double clicking there does nothing.
      if (this.uxAvailableFunctions.IndexFromPoint(((System.Windows.Forms.MouseEventArgs)e).Location) != -1)
      {
        // Item was clicked in a valid area.
        this.MoveSelectedItemToUsedFunctions();
      }
    }

    private void uxUsedFunctions_DoubleClick(object sender, System.EventArgs e)
    {
      if (this.uxUsedFunctions.IndexFromPoint(((System.Windows.Forms.MouseEventArgs)e).Location) != -1)
      {
        // Item was clicked in a valid area.
        this.MoveSelectedItemsToAvailableFunctions();
      }
    }

    /// <summary>
    /// Returning true stops Return in either list from reaching the AcceptButton (OK); Return
    /// anywhere else, and Delete outside the used list, go to the base form as usual.
    /// </summary>
    protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, System.Windows.Forms.Keys keyData)
    {
      if (keyData == System.Windows.Forms.Keys.Return)
      {
        if (this.uxAvailableFunctions.Focused)
        {
          this.MoveSelectedItemToUsedFunctions();
          return true;
        }
        else if (this.uxUsedFunctions.Focused)
        {
          this.MoveSelectedItemsToAvailableFunctions();
          return true;
        }
      }
      else if (keyData == System.Windows.Forms.Keys.Delete && this.uxUsedFunctions.Focused)
      {
        this.MoveSelectedItemsToAvailableFunctions();
        return true;
      }

      return base.ProcessCmdKey(ref msg, keyData);
    }

    private void uxInsertButton_Click(object sender, System.EventArgs e)
    {
      this.MoveSelectedItemToUsedFunctions();
    }

    private void uxRemoveButton_Click(object sender, System.EventArgs e)
    {
      this.MoveSelectedItemsToAvailableFunctions();
    }

    /// <summary>
    /// RefreshUI enables this only for a single selection that is not last; e.g. index 1 of four
    /// items is removed, reinserted at 2 and reselected, which raises SelectedIndexChanged and
    /// refreshes the buttons.
    /// </summary>
    private void uxDownButton_Click(object sender, System.EventArgs e)
    {
      object selectedItem = this.uxUsedFunctions.SelectedItem;
      int newIndex = this.uxUsedFunctions.SelectedIndex + 1;
      this.uxUsedFunctions.Items.Remove(selectedItem);
      this.uxUsedFunctions.Items.Insert(newIndex, selectedItem);
      this.uxUsedFunctions.SelectedIndex = this.uxUsedFunctions.Items.IndexOf(selectedItem);
    }

    /// <summary>
    /// Mirrors the down move; RefreshUI disables this button for index 0, so newIndex is never
    /// below zero here.
    /// </summary>
    private void uxUpButton_Click(object sender, System.EventArgs e)
    {
      object selectedItem = this.uxUsedFunctions.SelectedItem;
      int newIndex = this.uxUsedFunctions.SelectedIndex - 1;
      this.uxUsedFunctions.Items.Remove(selectedItem);
      this.uxUsedFunctions.Items.Insert(newIndex, selectedItem);
      this.uxUsedFunctions.SelectedIndex = this.uxUsedFunctions.Items.IndexOf(selectedItem);
    }

    private void uxAvailableFunctions_Resize(object sender, System.EventArgs e)
    {
      // Centres the button panel on the list vertically; e.g. list Top 10 and Height 200 with a
      // panel Height of 60 gives 10 + 70 = 80.
      int top = this.uxAvailableFunctions.Top + (this.uxAvailableFunctions.Height - this.uxButtonContainer.Height) / 2;
      this.uxButtonContainer.Top = top;
    }

    private void uxArgument_TextChanged(object sender, System.EventArgs e)
    {
      // Edits go straight into the selected used match, so no separate commit step is needed
      // before FunctionMatches is read.
      if (this.uxArgument.Visible)
      {
        Obnevio.Collections.Display<Obnevio.TokenFunctionMatch> selected = this.uxUsedFunctions.SelectedItem as Obnevio.Collections.Display<Obnevio.TokenFunctionMatch>;
        if (selected is object)
        {
          if (selected.Value.Arguments.Count == 0)
          {
            selected.Value.Arguments.Add(new Obnevio.TokenFunctionParameter());
          }

          selected.Value.Arguments[0].ParameterString = this.uxArgument.Text;
        }
      }
    }

    private void uxAvailableFunctions_Click(object sender, System.EventArgs e)
    {
      // Clicking one list clears the other so that Insert, Remove and the description each refer
      // to only one list.
      this.uxUsedFunctions.ClearSelected();
    }

    private void uxUsedFunctions_Click(object sender, System.EventArgs e)
    {
      this.uxAvailableFunctions.ClearSelected();
    }

    private void uxArgument_ResolveTokens(object sender, TokenTextBox.ResolveTokensEventArgs e)
    {
      // The text box resolves against AllTokens, not the Tokens list shown in the token control.
      e.Tokens = this.AllTokens;
    }


  }
}
