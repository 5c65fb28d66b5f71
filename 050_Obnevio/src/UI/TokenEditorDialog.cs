/*
 * Hosts a token editor beside a collapsible test panel in a dialog, and resizes the form as the
 * test panel and the action link are shown or hidden. Each token edit, each new test input and
 * each TokenValue change reruns the test. The test registers the input values under the edited
 * token's name in a TokenResolver and shows the resolved output or an error message. The
 * constructor collapses both the test panel and the action link, so SetTestInputValues or the
 * show-testing link must open the panel before any results are visible. Size limits are changed in
 * an order that keeps Height between MinimumSize and MaximumSize at each step.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Resource = Obnevio.Resource;

namespace Obnevio.UI
{
  /// <summary>
  /// Displays a <see cref="Obnevio.UI.TokenEditorControl"/> to the user in a dialog form.
  /// </summary>
  public class TokenEditorDialog : Form
  {
    /// <summary>
    /// Instantiates a new instance of a <see cref="Obnevio.UI.TokenEditorDialog"/>.
    /// </summary>
    public TokenEditorDialog()
      : this(null, true)
    {
    }

    /// <summary>
    /// Mirrors the editor's read-only state; the ReadOnly setter pushes it to the editor and to the
    /// action link.
    /// </summary>
    bool readOnly;

    /// <summary>
    /// Replaced in the constructor by the given resolver or a new one, so it is not null once
    /// construction finishes.
    /// </summary>
    TokenResolver tokenResolver = null;



    /// <summary>
    /// Both flags start true to match the designer layout, where the link and the test panel are
    /// visible. The setters act only on a change, so the constructor setting them to false is what
    /// collapses the dialog.
    /// </summary>
    bool actionLinkVisible = true;

    bool showTokenTesting = true;

    string helpTopic = "Token Editor";

    /// <summary>
    /// Instantiates a new instance of a <see cref="Obnevio.UI.TokenEditorDialog"/>.
    /// </summary>
    public TokenEditorDialog(TokenResolver resolver, bool isMultivalued = true)
    {
      InitializeComponent();

      // Set after InitializeComponent so it overrides the designer's value of false.
      uxTokenEditor.TokenIsMultivalued = isMultivalued;

      if (resolver == null)
      {
        resolver = new TokenResolver();
      }
      tokenResolver = resolver;

      uxTestControl.PerformTest += uxTestControl_PerformTest;

      // Collapsed before the action link is hidden, so the ActionLinkVisible setter sees testing
      // off and leaves the test control's anchors alone.
      ShowTokenTesting = false;

      ActionLinkVisible = false;
    }

    /// <summary>
    /// Answers the test control's request. With no input values, the reply is left unset. Otherwise
    /// the values are bound to the token being edited before TokenValue is resolved, and any
    /// exception becomes a one-element result holding its message.
    /// </summary>
    void uxTestControl_PerformTest(object sender, RequestEventArgs<string[], string[]> e)
    {
      string[] inputValues = e.UserData;
      if (inputValues != null)
      {
        try
        {
          // tie the InputValues to the custom token being edited
          tokenResolver.AddToken(uxTokenEditor.TokenName, inputValues);
          e.Value = tokenResolver.ResolveTokensToArray(TokenValue);
        }
        catch (Exception ex)
        {
          e.Value = new String[] { ex.Message };
        }
      }
    }

    /// <summary>
    /// Occurs when the action link is clicked
    /// </summary>
    [Category("Action")]
    public event EventHandler ActionLinkClicked;


    /// <summary>
    /// Gets or sets the value of the token value textbox
    /// </summary>
    [Category("Appearance")]
    public String TokenValue
    {
      get { return uxTokenEditor.TokenValue; }
      set
      {
        if (TokenValue != value)
        {
          uxTokenEditor.TokenValue = value;
          // The title shows the token built from the current token name.
          Text = TokenParser.CreateToken(uxTokenEditor.TokenName, true);
          uxTestControl.PerformTestWithCurrentValues();
        }
      }
    }

    /// <summary>
    /// Gets or sets whether the action link is visible
    /// </summary>
    [Category("Appearance")]
    public bool ActionLinkVisible
    {
      get
      {
        return actionLinkVisible;
      }
      set
      {
        if (actionLinkVisible != value)
        {
          actionLinkVisible = value;

          // While the height changes, the test control is anchored without Bottom so it keeps its
          // own height instead of stretching or shrinking with the form; the Bottom anchor is
          // restored afterward.
          if (showTokenTesting)
          {
            uxTestControl.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
          }
          // For example, a link 15 pixels high with 3-pixel top and bottom margins moves each
          // height limit and the height by 21.
          int desiredAdjustment = uxActionLink.Height + uxActionLink.Margin.Vertical;
          if (actionLinkVisible)
          {
            // A MaximumSize height of 0 means no limit, so the maximum is raised only when one is
            // set. It grows before Height so the new height is not clamped.
            if (MaximumSize.Height > 0)
            {
              MaximumSize = new Size(MaximumSize.Width, MaximumSize.Height + desiredAdjustment);
            }
            Height += desiredAdjustment;
            MinimumSize = new Size(MinimumSize.Width, MinimumSize.Height + desiredAdjustment);

            uxActionLink.Visible = true;
          }
          else
          {
            uxActionLink.Visible = false;

            // The minimum drops before Height so the smaller height is allowed, and the maximum
            // drops afterward so it never falls below the current height.
            MinimumSize = new Size(MinimumSize.Width, MinimumSize.Height - desiredAdjustment);
            Height -= desiredAdjustment;
            if (MaximumSize.Height > 0)
            {
              MaximumSize = new Size(MaximumSize.Width, MaximumSize.Height - desiredAdjustment);
            }
          }

          if (showTokenTesting)
          {
            uxTestControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
          }
        }
      }
    }

    /// <summary>
    /// Gets or sets the text displayed by the action link
    /// </summary>
    [Category("Appearance")]
    public String ActionLinkText
    {
      get
      {
        return uxActionLink.Text;
      }
      set
      {
        uxActionLink.Text = value;
      }
    }

    /// <summary>
    /// Gets or sets whether token testing is shown
    /// </summary>
    public bool ShowTokenTesting
    {
      get { return showTokenTesting; }
      set
      {
        if (showTokenTesting != value)
        {
          showTokenTesting = value;

          if (showTokenTesting)
          {
            //Expand Dialog
            MaximumSize = Size.Empty;
            // MaximumSize was cleared first so the taller height is not clamped, and the minimum
            // grows by the same amount.
            Height += uxTestControl.Height;
            MinimumSize = new Size(MinimumSize.Width, MinimumSize.Height + uxTestControl.Height);

            uxTestControl.Visible = true;
            uxTestControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
          }
          else
          {
            //Collapse Dialog
            uxTestControl.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            uxTestControl.Visible = false;

            // The control was anchored without Bottom so shrinking the form does not shrink it.
            // MaximumSize then pins the height to the collapsed value, leaving only the width
            // resizable, up to 1000.
            MinimumSize = new Size(MinimumSize.Width, (Height - uxTestControl.Height));
            Height -= uxTestControl.Height;
            MaximumSize = new Size(1000, Height);
          }

          // The link text offers the opposite of the current state.
          uxShowTesting.Text = showTokenTesting ? Resource.TokenEditor_HideTest : Resource.TokenEditor_ShowTest;
        }
      }
    }

    /// <summary>
    /// Gets or sets the values to use for token testing
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public String[] TokenTestValue
    {
      get { return uxTestControl.InputValues; }
      set { uxTestControl.InputValues = value; }
    }

    /// <summary>
    /// Gets or sets whether regular expressions are licensed for the token editor
    /// </summary>
    public bool RegularExpressionLicensed
    {
      get
      {
        return uxTokenEditor.RegularExpressionLicensed;
      }
      set
      {
        uxTokenEditor.RegularExpressionLicensed = value;
      }
    }

    /// <summary>
    /// Gets or sets whether the dialog is read only
    /// </summary>
    public bool ReadOnly
    {
      get
      {
        return readOnly;
      }
      set
      {
        if (readOnly != value)
        {
          readOnly = value;

          // A read-only dialog also disables the action link.
          uxTokenEditor.ReadOnly = ReadOnly;
          uxActionLink.Enabled = !ReadOnly;
        }
      }
    }

    /// <summary>
    /// Sets the tokens displayed in the dialog.
    /// </summary>
    /// <param name="tokens">List of tokens.</param>
    /// <param name="customTokens">List of custom tokens.</param>
    public void SetTokens(IEnumerable<ControlWithTokens.TokenListMenuItem> tokens, IEnumerable<ControlWithTokens.TokenListMenuItem> customTokens)
    {
      this.uxTokenEditor.SetTokens(tokens, customTokens);
    }



    /// <summary>
    /// Sets the <see cref="TokenTestValue" /> test values.
    /// </summary>
    /// <param name="inputValues">New test values.</param>
    public void SetTestInputValues(string[] inputValues)
    {
      // Make sure the test panel is showing
      ShowTokenTesting = true;
      // Opening the panel first makes the test results visible.
      this.uxTestControl.InputValues = inputValues;
      this.uxTestControl.PerformTestWithCurrentValues();
    }

    /// <summary>
    /// Method that handles when the action link is clicked
    /// </summary>
    protected virtual void OnActionLinkClicked()
    {
      // Raised only when there are subscribers.
      if (ActionLinkClicked != null)
      {
        ActionLinkClicked(this, EventArgs.Empty);
      }
    }

    private void HandleActionLink_Click(object sender, EventArgs e)
    {
      OnActionLinkClicked();
    }




    /// <inheritdoc/>
    protected override void OnHelpRequested(HelpEventArgs hevent)
    {
      // The request is marked handled and reported as a control-specific help event, unlike the
      // Help button, which reports a generic-control source.
      hevent.Handled = true;
      ShowHelp(false);
      base.OnHelpRequested(hevent);
    }

    private void uxHelp_Click(object sender, EventArgs e)
    {
      ShowHelp(true);
    }

    private void ShowHelp(bool fromButton)
    {
      Obnevio.Project.DordaRio.ShowHelp(this, HelpNavigator.Topic, helpTopic, true, fromButton ? Obnevio.Project.HelpEventSource.GenericControl : Obnevio.Project.HelpEventSource.ControlSpecific, null);
    }

    private void uxTokenEditor_TokenUpdated(object sender, EventArgs e)
    {
      // Each edit to the token reruns the test with the current input values.
      uxTestControl.PerformTestWithCurrentValues();
    }

    private void uxShowTesting_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      ShowTokenTesting = !ShowTokenTesting;
    }

    /// <inheritdoc/>
    protected override void Dispose(bool disposing)
    {
      Obnevio.Project.DordaRio.UnregisterControl(this);
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TokenEditorDialog));
      this.uxOK = new System.Windows.Forms.Button();
      this.uxCancel = new System.Windows.Forms.Button();
      this.uxHelp = new System.Windows.Forms.Button();
      this.uxShowTesting = new Obnevio.UI.EvsaTroLabel();
      this.uxActionLink = new Obnevio.UI.EvsaTroLabel();
      this.uxTokenEditor = new Obnevio.UI.TokenEditorControl();
      this.uxTestControl = new Obnevio.UI.MultivaluedTestControlDuo();
      this.SuspendLayout();
      //
      // uxOK
      //
      resources.ApplyResources(this.uxOK, "uxOK");
      this.uxOK.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.uxOK.Name = "uxOK";
      this.uxOK.UseVisualStyleBackColor = true;
      //
      // uxCancel
      //
      resources.ApplyResources(this.uxCancel, "uxCancel");
      this.uxCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.uxCancel.Name = "uxCancel";
      this.uxCancel.UseVisualStyleBackColor = true;
      //
      // uxHelp
      //
      resources.ApplyResources(this.uxHelp, "uxHelp");
      this.uxHelp.Name = "uxHelp";
      this.uxHelp.UseVisualStyleBackColor = true;
      this.uxHelp.Click += new System.EventHandler(this.uxHelp_Click);
      //
      // uxShowTesting
      //
      resources.ApplyResources(this.uxShowTesting, "uxShowTesting");
      this.uxShowTesting.Cursor = System.Windows.Forms.Cursors.Hand;
      this.uxShowTesting.LookStupidLikeStandardLinkLabel = true;
      this.uxShowTesting.Name = "uxShowTesting";
      this.uxShowTesting.TabStop = true;
      this.uxShowTesting.UseSystemPainting = true;
      this.uxShowTesting.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.uxShowTesting_LinkClicked);
      //
      // uxActionLink
      //
      resources.ApplyResources(this.uxActionLink, "uxActionLink");
      this.uxActionLink.AutoEllipsis = true;
      this.uxActionLink.Cursor = System.Windows.Forms.Cursors.Hand;
      this.uxActionLink.LookStupidLikeStandardLinkLabel = true;
      this.uxActionLink.Name = "uxActionLink";
      this.uxActionLink.TabStop = true;
      this.uxActionLink.UseSystemPainting = true;
      this.uxActionLink.Click += new System.EventHandler(this.HandleActionLink_Click);
      //
      // uxTokenEditor
      //
      resources.ApplyResources(this.uxTokenEditor, "uxTokenEditor");
      this.uxTokenEditor.Name = "uxTokenEditor";
      this.uxTokenEditor.ReadOnly = false;
      this.uxTokenEditor.RegularExpressionLicensed = true;
      this.uxTokenEditor.RightToLeftLayout = false;
      this.uxTokenEditor.TokenIsMultivalued = false;
      this.uxTokenEditor.TokenStartedAsMultivalued = null;
      this.uxTokenEditor.TokenUpdated += new System.EventHandler(this.uxTokenEditor_TokenUpdated);
      //
      // uxTestControl
      //
      resources.ApplyResources(this.uxTestControl, "uxTestControl");
      this.uxTestControl.Name = "uxTestControl";
      //
      // TokenEditorDialog
      //
      this.AcceptButton = this.uxOK;
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.uxCancel;
      this.Controls.Add(this.uxShowTesting);
      this.Controls.Add(this.uxActionLink);
      this.Controls.Add(this.uxHelp);
      this.Controls.Add(this.uxCancel);
      this.Controls.Add(this.uxOK);
      this.Controls.Add(this.uxTokenEditor);
      this.Controls.Add(this.uxTestControl);
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "TokenEditorDialog";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion

    private System.ComponentModel.IContainer components = null;
    private Button uxOK;
    private Button uxCancel;
    private Button uxHelp;
    private EvsaTroLabel uxActionLink;
    private MultivaluedTestControlDuo uxTestControl;
    private TokenEditorControl uxTokenEditor;
    private EvsaTroLabel uxShowTesting;
  }
}
