/*
 * A dialog for editing a custom query's text and its list of named, typed parameters. The
 * constructor loads the icon and passes the form to the parameter list through SetHost, and
 * SetCriteria then fills the query box and builds one parameter row per stored parameter. While
 * the form is not read-only it keeps a blank row at the end: any text change in a row's name or
 * value box appends a new empty row if the last row has content. Tokens for the parameter rows
 * come from SetTokens, or on demand from the RequestTokens event through TokenList.
 * CustomParameters reads the rows back into a new collection and skips rows whose name and value
 * are both empty.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Obnevio.Collections;
using Obnevio.Project;
using Obnevio.UI;
using static Obnevio.UI.ControlWithTokens;
using static Obnevio.UI.TokenTextBox;

namespace Obnevio.Project.Data.UI
{
  public class CustomQueryEditor : Form
  {
    /// <summary>
    /// Tokens offered to the parameter rows. Null means none were set, or the last RequestTokens
    /// handler supplied none.
    /// </summary>
    List<TokenListMenuItem> tokenList;
    /// <summary>
    /// Only set through SetTokens and only passed on to the rows.
    /// </summary>
    List<TokenListMenuItem> allTokens;

    public CustomQueryEditor()
    {
      // This call is required by the Windows Form Designer.
      InitializeComponent();

      // Get dialog icon.
      using (Icon icon = new Icon(Resources.CustomQueryDialogIcon, 32, 32))
      {
        // ToBitmap makes a separate bitmap, so the icon can be disposed when the using block ends;
        // the bitmap is disposed in Dispose.
        this.uxDialogIcon.Image = icon.ToBitmap();
      }

      this.uxParameters.SetHost(this);
    }

    public CustomQueryEditor(Criteria criteria)
      : this()
    {
      // The criteria argument must not be null, because its properties are read without a check.
      this.SetCriteria(criteria);
    }

    #region Events

    public event EventHandler<EventArgs<List<TokenListMenuItem>>> RequestTokens;

    public event EventHandler<HandledEventArgs> ShowTokenDialog;

    #endregion Events

    #region Properties

    public string CustomQuery
    {
      get { return uxCustomQuery.Text; }
    }

    bool readOnly = false;

    public bool ReadOnly
    {
      get { return this.readOnly; }

      set
      {
        // Setting the same value again does nothing, so the child controls are touched only when
        // the value actually changes.
        if (readOnly != value)
        {
          readOnly = value;
          uxCustomQuery.ReadOnly = readOnly;
          // Besides disabling the rows, read-only mode also stops CheckForDefaultItem from
          // appending new blank rows.
          this.uxParameters.Enabled = !readOnly;
        }
      }
    }

    public InputParameterCollection CustomParameters
    {
      get
      {
        InputParameterCollection customParameters = new InputParameterCollection();
        List<CustomQueryEditorParameter> controls = this.uxParameters.GetValueControls();

        foreach (CustomQueryEditorParameter queryParameterTextBox in controls)
        {
          // A row is kept if either field has text. For example, name "id" with an empty value
          // gives a parameter whose value is empty. The trailing blank row is always left out.
          if (!(string.IsNullOrEmpty(queryParameterTextBox.ParameterName) && string.IsNullOrEmpty(queryParameterTextBox.ParameterValue)))
          {
            InputParameter param = new InputParameter();
            
            param.Name = queryParameterTextBox.ParameterName;
            param.Value = queryParameterTextBox.ParameterValue;
            param.DataType = queryParameterTextBox.ParameterDataType;

            customParameters.Add(param); 
          }
        }
        return customParameters;
      }
    }

    bool showTokenDialogItem = false;

    public bool ShowTokenDialogItem
    {
      get { return this.showTokenDialogItem; }
      set 
      { 
        this.showTokenDialogItem = value;
        // Rows that already exist are updated here; rows added later pick up the setting in
        // AddParameter.
        foreach (CustomQueryEditorParameter qParam in this.uxParameters.GetValueControls())
        {
          qParam.ShowTokenDialogItem = value;
        }
      }
    }

    List<TokenListMenuItem> TokenList
    {
      get
      {
        if (this.tokenList == null)
        {
          // Any read while the field is null raises the event again, so a handler that supplies no
          // tokens is called on every read.
          this.OnRequestTokens();
        }

        return this.tokenList;
      }
    }

    #endregion Properties

    #region Methods

    //Set the tokenList and all tokens
    public void SetTokens(List<TokenListMenuItem> tokenList, List<TokenListMenuItem> allTokens)
    {
      this.tokenList = tokenList;
      this.allTokens = allTokens;
      // Rows added later get the tokens in AddParameter instead.
      foreach (CustomQueryEditorParameter parameter in this.uxParameters.GetValueControls())
      {
        parameter.SetTokens(this.tokenList, this.allTokens);
      }
    }

    public virtual void SetCriteria(Criteria criteria)
    {
      this.uxCustomQuery.Text = criteria.CustomCriteriaQuery;

      PopulateParameters(criteria.CustomCriteriaParameters);
    }

    protected override void OnResizeEnd(EventArgs e)
    {
      base.OnResizeEnd(e);

      this.UpdateParameterControls();
    }

    /// <summary>
    /// Creates the controls for the query parameters and sets their values
    /// </summary>
    private void PopulateParameters(InputParameterCollection parameters)
    {
      // With no stored parameters, one empty row is added so the user has a row to type into.
      if (parameters.Count == 0)
      {
        this.AddParameter().Focus();
      }
      else
      {
        // Add a control for each parameter.
        foreach (InputParameter parameter in parameters)
        {
          // Each row takes focus as it is added, so the row added last ends up focused.
          this.AddParameter(parameter).Focus();
        }
      }

      // After the rows are loaded, this appends one empty row if the last row has content. For
      // example, two stored parameters give three rows.
      this.CheckForDefaultItem();

      this.UpdateParameterControls();
    }

    private void UpdateParameterControls()
    {
    }

    public void ParameterDeleteClicked(CustomQueryEditorParameter parameter)
    {
    }


    #endregion Methods

    #region Token methods

    public List<TokenListMenuItem> GetTokenMenuItems(CustomQueryEditorParameter parameter)
    {
      // If we don't have any tokens, no point in having a menu.
      if (this.TokenList == null)
      {
        // Returns an empty list rather than null, so callers can always enumerate the result.
        return new List<TokenListMenuItem>();
      }
      else
      {
        return this.TokenList;
      }
    }

    public void ResolveTokens(CustomQueryEditorParameter parameter, ResolveTokensEventArgs e)
    {
      // Unlike GetTokenMenuItems, this sets e.Tokens to null when no tokens are available.
      e.Tokens = (IEnumerable<TokenListMenuItem>)this.TokenList;
    }

    #endregion Token methods

    #region Event handling methods

    void OnRequestTokens()
    {
      if (this.RequestTokens != null)
      {
        List<TokenListMenuItem> tokenList = new List<TokenListMenuItem>();
        // Handlers add their tokens to the list passed in. An empty result is stored as null,
        // which means no tokens.
        this.RequestTokens(this, new EventArgs<List<TokenListMenuItem>>(tokenList));
        if (tokenList.Count > 0)
        {
          this.tokenList = tokenList;
        }
        else
        {
          this.tokenList = null;
        }
      }
    }

    protected override void OnHelpRequested(HelpEventArgs hevent)
    {
      hevent.Handled = true;

      // F1 help reports the menu as its source, and the help button reports HelpButton.
      this.ShowHelp(false);

      base.OnHelpRequested(hevent);
    }

    void uxHelp_Click(object sender, EventArgs e)
    {
      this.ShowHelp(true);
    }

    // Microsoft Help Viewer does not support context menu help, so we will use the topic
    // in this dialog for context menu help and context menu's hyperlink for dialog help.
    string helpTopic = "Custom Query Property Box";
    
    void ShowHelp(bool fromButton)
    {
      DordaRio.ShowHelp(this, HelpNavigator.Topic, this.helpTopic, true, fromButton ? HelpEventSource.HelpButton : HelpEventSource.Menu, null);
    }

    void OnValueModified(object sender, EventArgs e)
    {
      this.CheckForDefaultItem();
    }

    void CheckForDefaultItem()
    {
      List<CustomQueryEditorParameter> controls = this.uxParameters.GetValueControls();

      // With no rows nothing is added, and while the form is read-only the list never grows.
      if (controls.Count > 0 && !this.ReadOnly)
      {
        CustomQueryEditorParameter lastControl = controls[controls.Count - 1];
        if (!this.IsItemValueDefault(lastControl))
        {
          // The new empty row becomes the last row, so edits in it later trigger the next append.
          Control newItem = this.AddParameter();

          this.ScrollControlIntoView(newItem);

          this.UpdateParameterControls();
        }
      }
    }

    bool IsItemValueDefault(CustomQueryEditorParameter item)
    {
      return (string.IsNullOrEmpty(item.ParameterValue)
        && string.IsNullOrEmpty(item.ParameterName));
    }
    #endregion Event handling methods

    #region Control events

    MultivaluedItemBase<InputParameter> AddParameter(InputParameter inputParameter = null)
    {
      if (inputParameter == null)
      {
        // With no argument, the row starts from an empty parameter and counts as a default row.
        inputParameter = new InputParameter();
      }

      MultivaluedItemBase<InputParameter> valueControl = this.uxParameters.AddNew(inputParameter, -1);
      CustomQueryEditorParameter parameterBox = valueControl.ValueControl as CustomQueryEditorParameter;

      if (parameterBox != null)
      {
        // This uses the fields directly rather than TokenList, so adding a row never raises
        // RequestTokens. The tokens may still be null at this point.
        parameterBox.SetTokens(this.tokenList, this.allTokens);
        parameterBox.ShowTokenDialogItem = this.ShowTokenDialogItem;
        // This copies the handlers subscribed to the form's ShowTokenDialog at this moment.
        // Handlers added to the form later do not reach rows that already exist.
        parameterBox.ShowTokenDialog += this.ShowTokenDialog;
        // Both the value box and the name box are watched, because a row counts as filled if
        // either one has text.
        parameterBox.ValueBox.TextChanged += new EventHandler(OnValueModified);
        parameterBox.NameBox.TextChanged += new EventHandler(OnValueModified);
      }
      
      return valueControl;
    }

    #endregion Control events

    #region Dispose and private fields

    protected override void Dispose(bool disposing)
    {
      // Help registration is removed before the child components are disposed.
      DordaRio.UnregisterControl(this); // Make sure help is removed.

      if (disposing && (components != null))
      {
        components.Dispose();
      }

      // Dispose of the icon.
      if (this.uxDialogIcon.Image != null)
      {
        this.uxDialogIcon.Image.Dispose();
        this.uxDialogIcon.Image = null;
      }

      base.Dispose(disposing);
    }

    /// <summary>
    /// Required designer variable.
    /// </summary>
    private IContainer components = null;

    private SelneDorBox uxCustomQuery;
    private Label label1;
    private Label label2;
    private Button uxHelp;
    private Button uxCancel;
    private Button uxOK;
    private Label label3;
    private Label label4;
    private PictureBox uxDialogIcon;
    private Label label5;
    private Label label6;
    private CustomQueryEditorParametersControl uxParameters;

    #endregion Dispose and private fields

    #region Windows Forms Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CustomQueryEditor));
      this.uxCustomQuery = new Obnevio.UI.SelneDorBox();
      this.label1 = new System.Windows.Forms.Label();
      this.label2 = new System.Windows.Forms.Label();
      this.uxHelp = new System.Windows.Forms.Button();
      this.uxCancel = new System.Windows.Forms.Button();
      this.uxOK = new System.Windows.Forms.Button();
      this.label3 = new System.Windows.Forms.Label();
      this.label4 = new System.Windows.Forms.Label();
      this.uxDialogIcon = new System.Windows.Forms.PictureBox();
      this.label5 = new System.Windows.Forms.Label();
      this.label6 = new System.Windows.Forms.Label();
      this.uxParameters = new Obnevio.Project.Data.UI.CustomQueryEditorParametersControl();
      ((System.ComponentModel.ISupportInitialize)(this.uxDialogIcon)).BeginInit();
      this.SuspendLayout();
      // 
      // uxCustomQuery
      // 
      this.uxCustomQuery.AcceptsReturn = true;
      resources.ApplyResources(this.uxCustomQuery, "uxCustomQuery");
      this.uxCustomQuery.Name = "uxCustomQuery";
      this.uxCustomQuery.UseInternalContextMenu = true;
      // 
      // label1
      // 
      resources.ApplyResources(this.label1, "label1");
      this.label1.Name = "label1";
      // 
      // label2
      // 
      resources.ApplyResources(this.label2, "label2");
      this.label2.Name = "label2";
      // 
      // uxHelp
      // 
      resources.ApplyResources(this.uxHelp, "uxHelp");
      this.uxHelp.Name = "uxHelp";
      this.uxHelp.UseVisualStyleBackColor = true;
      this.uxHelp.Click += new System.EventHandler(this.uxHelp_Click);
      // 
      // uxCancel
      // 
      resources.ApplyResources(this.uxCancel, "uxCancel");
      this.uxCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.uxCancel.Name = "uxCancel";
      this.uxCancel.UseVisualStyleBackColor = true;
      // 
      // uxOK
      // 
      resources.ApplyResources(this.uxOK, "uxOK");
      this.uxOK.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.uxOK.Name = "uxOK";
      this.uxOK.UseVisualStyleBackColor = true;
      // 
      // label3
      // 
      resources.ApplyResources(this.label3, "label3");
      this.label3.Name = "label3";
      // 
      // label4
      // 
      resources.ApplyResources(this.label4, "label4");
      this.label4.Name = "label4";
      // 
      // uxDialogIcon
      // 
      resources.ApplyResources(this.uxDialogIcon, "uxDialogIcon");
      this.uxDialogIcon.Name = "uxDialogIcon";
      this.uxDialogIcon.TabStop = false;
      // 
      // label5
      // 
      resources.ApplyResources(this.label5, "label5");
      this.label5.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.label5.Name = "label5";
      // 
      // label6
      // 
      resources.ApplyResources(this.label6, "label6");
      this.label6.Name = "label6";
      // 
      // uxParameters
      // 
      this.uxParameters.AllowReordering = true;
      resources.ApplyResources(this.uxParameters, "uxParameters");
      this.uxParameters.AutomaticallyAddNewRow = true;
      this.uxParameters.AutoSizeHeight = false;
      this.uxParameters.HasControlLeftMargin = true;
      this.uxParameters.HideMoveButtons = false;
      this.uxParameters.IsFrozen = false;
      this.uxParameters.ItemSpacing = 4;
      this.uxParameters.LeaveSpaceForHiddenDeleteButton = false;
      this.uxParameters.Name = "uxParameters";
      this.uxParameters.ReadOnly = false;
      this.uxParameters.RightToLeftLayout = false;
      this.uxParameters.WrapEnterKeyNavigation = false;
      // 
      // CustomQueryEditor
      // 
      this.AcceptButton = this.uxOK;
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.uxCancel;
      this.Controls.Add(this.uxParameters);
      this.Controls.Add(this.label6);
      this.Controls.Add(this.label5);
      this.Controls.Add(this.uxDialogIcon);
      this.Controls.Add(this.label4);
      this.Controls.Add(this.label3);
      this.Controls.Add(this.uxOK);
      this.Controls.Add(this.uxCancel);
      this.Controls.Add(this.uxHelp);
      this.Controls.Add(this.label2);
      this.Controls.Add(this.label1);
      this.Controls.Add(this.uxCustomQuery);
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "CustomQueryEditor";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      ((System.ComponentModel.ISupportInitialize)(this.uxDialogIcon)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion Windows Forms Designer generated code
  }
}
