namespace Obnevio.QuickFields.Processes.Proxies
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using BatchProcessorNamespace = Obnevio.BatchProcessor.ComponentModel.SELDEVEX;
  using Obnevio.BatchProcessor.UI;
  using Obnevio.Collections;
  using Obnevio.UI;

  /// <summary>
  /// Represents the view that the user interacts with to set up a Move.
  /// </summary>
  public partial class MoveControl : ProcessingBaseControl
  {
    /// <summary>
    /// The token menu item that lists the available fields.
    /// </summary>
    private Obnevio.UI.ControlWithTokens.TokenListMenuItem fieldsItem;

    /// <summary>
    /// Gets the <see cref="BatchProcessorNamespace.SELDEVEXPostProcessBase"/> for this action.
    /// </summary>
    public override BatchProcessorNamespace.SELDEVEXPostProcessBase Action
    {
      get
      {
        // Every read builds a new MoveAction from the current path, so changes to the returned
        // object do not reach the control.
        return new BatchProcessorNamespace.MoveAction
        {
          Path = this.uxMoveTo.Value,
        };
      }

      set
      {
        // The cast throws if any other action type is assigned.
        var action = (BatchProcessorNamespace.MoveAction)value;
        this.uxMoveTo.Value = action.Path;
      }
    }

    #region Initialization

    /// <summary>
    /// Initializes a new instance of the <see cref="MoveControl"/> class.
    /// </summary>
    /// <param name="parentDialog">The dialog that contains this control.</param>
    public MoveControl(SELDEVEXSetupDialog parentDialog)
      : base(parentDialog)
    {
      this.InitializeComponent();

      this.SetImage(this.uxMoveToLabel);

      // TextChanged, SelectedIndexChanged and ValueChanged all revalidate, so the error tracks
      // typing, picking a suggestion and setting Value in code.
      this.uxMoveTo.TextChanged += new System.EventHandler(this.HandleMoveTo_TextChanged);
      this.uxMoveTo.SelectedIndexChanged += new System.EventHandler(this.HandleMoveTo_SelectedIndexChanged);
      this.uxMoveTo.ValueChanged += new EventHandler<Obnevio.ChangedEventArgs<string>>(this.HandleMoveToWhere_ValueChanged);

      // Caching is turned on here, after the designer left it off on the combo box, so the token
      // list is built once and later rebuilt only by the toggle in OnMetadataRefreshed.
      this.uxMoveToContainer.CacheTokens = true;
      this.uxMoveToContainer.GetAvailableTokens += new System.EventHandler<Obnevio.RequestEventArgs<ControlWithTokens.TokenListMenuItem[]>>(this.HandleMoveToContainer_GetAvailableTokens);
      this.uxMoveToContainer.UnknownToken += new System.EventHandler<Obnevio.RequestEventArgs<ControlWithTokens.TokenListMenuItem, Obnevio.TokenParserMatch>>(this.HandleMoveToContainer_UnknownToken);
      this.uxMoveToContainer.BeforeShowDefaultTokenDialog += this.HandleMoveToContainer_BeforeShowDefaultTokenDialog;

      // The suspend/resume pair forces a layout pass now that the handlers and caching are set.
      this.uxMoveToContainer.SuspendLayout();
      this.uxMoveToContainer.ResumeLayout(true);

      // Validating at construction shows the empty-path error at once, before the user types
      // anything.
      this.Validate();
    }
    #endregion

    #region Runtime Events

    /// <summary>
    /// Populated the <see cref="ControlWithTokens.TokenListMenuItem"/> with the current fields.
    /// </summary>
    /// <returns>The <see cref="ControlWithTokens.TokenListMenuItem"/>.</returns>
    private List<ControlWithTokens.TokenListMenuItem> PopulateFieldsTokenItem()
    {
      var dialog = this.ParentDialog;
      // With no dialog or no loaded fields the user is asked to wait for metadata; if that fails,
      // null is returned and no field list is shown.
      if (dialog == null || !dialog.AreFieldsLoaded)
      {
        var configuredSuccessfully = this.ShowWaitingForMetadataDialog(false);
        if (!configuredSuccessfully)
          return null;
      }

      // This line is reached with a null dialog only when the wait dialog reports success.
      var fields = dialog.Fields;
      var tokenItems = new System.Collections.Generic.List<ControlWithTokens.TokenListMenuItem>();
      // An empty or null field list yields one "no fields" entry with no token, so the menu is
      // never blank.
      if (fields == null || fields.Count == 0)
      {
        tokenItems.Add(new ControlWithTokens.TokenListMenuItem(Resources.SELDEVEX_NoFields, null));
      }
      else
      {
        foreach (var field in fields)
          tokenItems.Add(
              new ControlWithTokens.TokenListMenuItem(
                  field.Name,
                  string.Format("Field.{0}", field.Name),
                  field.IsMultiValued));
      }

      return tokenItems;
    }
    #endregion

    #region Event Handlers

    /// <summary>
    /// Shows the folder browser to allow the user to select the folder to move an object to.
    /// </summary>
    /// <param name="sender">The sender of the event.</param>
    /// <param name="e">The event data.</param>
    void HandleMoveToPicker_Click(object sender, EventArgs e)
    {
      var parentDialog = this.ParentDialog;
      if (parentDialog == null)
        return;

      // An empty or null result means the browser was cancelled, and the current path is kept.
      var selectedPath = parentDialog.ShowLFFolderBrowser(this.uxMoveTo.Value, null);
      if (!string.IsNullOrEmpty(selectedPath))
        this.uxMoveTo.Value = selectedPath;
    }

    /// <summary>
    /// Handle the tokens for moving files with quickfields
    /// </summary>
    /// <param name="sender">The sender of this event.</param>
    /// <param name="e">The <see cref="Obnevio.UI.TokenTextBox.ResolveTokensEventArgs"/> for this event.</param>
    void HandleMoveToWhere_ResolveTokens(object sender, Obnevio.UI.TokenTextBox.ResolveTokensEventArgs e)
    {
      e.Tokens = this.uxMoveToContainer.AllTokens;
    }

    /// <summary>
    /// Handle the event of a token not being resolved.
    /// </summary>
    /// <param name="sender">The sender of this event.</param>
    /// <param name="e">The <see cref="Obnevio.RequestEventArgs{T, U}"/> for this event.</param>
    private void HandleMoveToContainer_UnknownToken(object sender, Obnevio.RequestEventArgs<ControlWithTokens.TokenListMenuItem, Obnevio.TokenParserMatch> e)
    {
      // Tokens typed by hand as "Field.Name" that are not in the current list are still accepted
      // as field tokens and marked multi-valued, so a path survives a connection whose field list
      // differs or is not loaded yet.
      if (e.UserData.TokenName.StartsWith("Field."))
      {
        e.Value = new ControlWithTokens.TokenListMenuItem(
          e.UserData.TokenName,
          e.UserData.TokenName,
          true);
      }
    }

    /// <summary>
    /// Handle the BeforeShowDefaultTokenDialog event
    /// </summary>
    /// <param name="sender">The sender of this event.</param>
    /// <param name="e">The <see cref="Obnevio.UI.ControlWithTokens.DefaultTokenDialogEventArgs"/> for this event.</param>
    private void HandleMoveToContainer_BeforeShowDefaultTokenDialog(object sender, Obnevio.UI.ControlWithTokens.DefaultTokenDialogEventArgs e)
    {
      // The prebuilt fields item is swapped for a delay-loaded copy with the same label and image,
      // so the dialog gets its field list only when the user opens that entry.
      e.AllTokens.Remove(this.fieldsItem);

      var callbackItem = new Obnevio.UI.ControlWithTokens.DelayLoadedTokenListMenuItem()
      {
        Display = this.fieldsItem.Display,
        Callback = this.PopulateFieldsTokenItem,
        ImageKey = this.fieldsItem.ImageKey,
      };
      e.AllTokens.Add(callbackItem);
    }

    /// <summary>
    /// Gets the tokens known to the parent dialog.
    /// </summary>
    /// <param name="sender">The sender of this event.</param>
    /// <param name="e">The <see cref="RequestEventArgs{T}"/> for this event.</param>
    void HandleMoveToContainer_GetAvailableTokens(object sender, RequestEventArgs<ControlWithTokens.TokenListMenuItem[]> e)
    {
      System.Collections.Generic.List<ControlWithTokens.TokenListMenuItem> tokens = new System.Collections.Generic.List<ControlWithTokens.TokenListMenuItem>();
      tokens.AddRange(ProcessingBaseControl.BaseTokens);
      // The fields item is built lazily the first time tokens are requested, so the Insert below
      // never adds a null entry.
      if (this.fieldsItem == null)
        this.OnMetadataRefreshed(SELDEVEXConnectionControl.MetadataType.Fields);

      // Fields are placed first, ahead of the shared base tokens.
      tokens.Insert(0, this.fieldsItem);

      e.Value = tokens.ToArray();
    }

    #region Simple Event Handlers

    /// <summary>
    /// Occurs after the move to path has been changed.
    /// </summary>
    /// <param name="sender">The object setting this.</param>
    /// <param name="e">The <see cref="ChangedEventArgs{T}"/> for this event.</param>
    private void HandleMoveToWhere_ValueChanged(object sender, ChangedEventArgs<string> e)
    {
      // Only a change to Value marks the step modified; text edits and selection changes only
      // revalidate.
      this.Validate();
      this.MarkModified();
    }

    /// <summary>
    /// Occurs when the move to picker selected index is changed.
    /// </summary>
    /// <param name="sender">The object that triggered this event.</param>
    /// <param name="e">The event data.</param>
    void HandleMoveTo_SelectedIndexChanged(object sender, EventArgs e)
    {
        this.Validate();
    }

    /// <summary>
    /// Occurs when the move to picker value is changed.
    /// </summary>
    /// <param name="sender">The object that triggered this event.</param>
    /// <param name="e">The event data.</param>
    void HandleMoveTo_TextChanged(object sender, EventArgs e)
    {
        this.Validate();
    }
    #endregion

    #endregion

    #region Runtime Functions

    /// <summary>
    /// Refreshes the field tokens after the connection has changed.
    /// </summary>
    public override void OnConnectionChanged()
    {
      base.OnConnectionChanged();

      this.OnMetadataRefreshed(Obnevio.BatchProcessor.UI.SELDEVEXConnectionControl.MetadataType.Fields);
    }

    /// <summary>
    /// Called when fields and templates have been refreshed.
    /// </summary>
    /// <param name="type">The type of <see cref="SELDEVEXConnectionControl.MetadataType" /> that has been refreshed.</param>
    public override void OnMetadataRefreshed(SELDEVEXConnectionControl.MetadataType type)
    {
      base.OnMetadataRefreshed(type);

      if (type == SELDEVEXConnectionControl.MetadataType.Fields)
      {
        var dialog = this.ParentDialog;

        // The fields item is created once and reused, because the default token dialog looks it up
        // by reference and removes that same instance.
        if (this.fieldsItem == null)
        {
          this.fieldsItem = new ControlWithTokens.TokenListMenuItem(
            Resources.SELDEVEX_Fields,
            null,
            "Fields")
          {
            SubMenu = new System.Collections.Generic.List<ControlWithTokens.TokenListMenuItem>(),
          };
        }

        // The submenu is cleared on every refresh, so fields from an earlier connection never stay
        // in the menu next to the new ones.
        this.fieldsItem.SubMenu.Clear();
        // When the dialog has no fields yet, a single placeholder entry stands in for the list; it
        // is replaced on the next Fields refresh.
        if (dialog == null || !dialog.AreFieldsLoaded)
        {
          this.fieldsItem.SubMenu.Add(
            new ControlWithTokens.TokenListMenuItem(Resources.SELDEVEX_StillLoadingFields, null));
        }
        else
        {
          var fields = dialog.Fields;
          if (fields == null || fields.Count == 0)
          {
            this.fieldsItem.SubMenu.Add(
              new ControlWithTokens.TokenListMenuItem(Resources.SELDEVEX_NoFields, null, false));
          }
          else
          {
            var fieldTokenItems = new List<ControlWithTokens.TokenListMenuItem>();
            foreach (var field in fields)
            {
              fieldTokenItems.Add(
                new ControlWithTokens.TokenListMenuItem(
                    field.Name,
                    string.Format("Field.{0}", field.Name),
                    field.IsMultiValued));
            }

            // With more than 40 fields the list is split into alphabetical submenus of at most 40
            // entries each, so 95 fields become three or more lettered groups instead of one long
            // menu.
            if (fieldTokenItems.Count > 40)
            {
              // Categorize the fields alphabetically if there are more than 40 fields.
              foreach (var submenuField in fieldTokenItems.CategorizeAlphabetically(40))
              {
                var alphaSubmenu = new ControlWithTokens.TokenListMenuItem(submenuField.Key, null);
                alphaSubmenu.SubMenu = submenuField.Value;
                this.fieldsItem.SubMenu.Add(alphaSubmenu);
              }
            }
            else
            {
              this.fieldsItem.SubMenu.AddRange(fieldTokenItems.ToArray());
            }
          }
        }

        // Switching caching off and back on makes the container drop its cached token list, so the
        // next request rebuilds it from the refreshed fields item instead of serving the old menu.
        this.uxMoveToContainer.CacheTokens = false;
        this.uxMoveToContainer.CacheTokens = true;
        // The text box keeps its own token cache; it is cleared and the current path reparsed so
        // field tokens already typed are matched against the new field list.
        this.uxMoveTo.ResetTokenCache();
        this.uxMoveTo.ReparseTokens();
      }
    }

    /// <summary>
    /// Set the suggestions for the <see cref="uxMoveTo"/> text box
    /// </summary>
    /// <param name="suggestedFolderPaths">The suggestions</param>
    public void SetFolderPathSuggestions(string[] suggestedFolderPaths)
    {
      // Suggestions are appended, so calling this more than once adds duplicates rather than
      // replacing the list.
      this.uxMoveTo.Items.AddRange(suggestedFolderPaths);
    }

    #endregion

    #region Control Functions

    /// <summary>
    /// Activates this and brings the main control on the form with focus.
    /// </summary>
    /// <returns><c>true</c> if the controls configuration is valid.</returns>
    public override bool Activate()
    {
      // The text is selected before focus is set, so typing replaces the whole path; this always
      // returns true whether or not the path is valid.
      this.uxMoveTo.SelectAll();
      this.uxMoveTo.Focus();
      return true;
    }

    #region Validation

    /// <summary>
    /// Validates the options for this control.
    /// </summary>
    protected override void Validate()
    {
      // A null or empty path is the only error checked here; a path made of tokens alone counts as
      // valid.
      string errorMessage = string.IsNullOrEmpty(this.uxMoveTo.Value) ? Resources.SELDEVEXMovePathEmpty : null;
      this.uxMoveToValidation.ErrorMessage = errorMessage;
      this.IsValid = string.IsNullOrEmpty(errorMessage);
    }

    #endregion
    #endregion
  }
}
