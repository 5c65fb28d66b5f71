using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using Obnevio.Project;
using Obnevio.ComponentModel;
using Obnevio.UI;

namespace Obnevio.QuickFields.Processes.UI
{
  /// <summary>
  /// Represents the annotation dialog.
  /// </summary>
  /// <threadsafety static="true" instance="false"/>
  [HelpTopic(Keyword = "Auto Annotation")]
  public partial class AnnotationDialog : System.Windows.Forms.Form
  {
    private ITypeDescriptorContext context;

    private IServiceProvider provider;

    private List<string> existingNames;

    /// <summary>
    /// Starts false, matching the designer's ReadOnly state of the controls. The setter only
    /// touches the controls when the value actually changes.
    /// </summary>
    private bool readOnly = false;

    /// <summary>
    /// Initializes a new instance of the <see cref="AnnotationDialog" /> class.
    /// </summary>
    /// <param name="context"></param>
    /// <param name="provider"></param>
    public AnnotationDialog(ITypeDescriptorContext context, IServiceProvider provider)
    {
      this.context = context;
      this.provider = provider;

      InitializeComponent();

      uxPatternOptions.HideMatchType();

      // Pattern edits run the same check as name edits, which the designer wires through
      // TextChanged, so OK follows both fields.
      uxPatternOptions.RegularExpressionChanged += ValueChanged;

      DordaRio.RegisterControl(this);
    }

    /// <summary>
    /// Gets or sets the annotation name.
    /// </summary>
    public string AnnotationName
    {
      get { return this.uxName.Text; }
      set { this.uxName.Text = value; }
    }

    /// <summary>
    /// Gets or sets the description.
    /// </summary>
    public string Description
    {
      get { return this.uxDescription.Text; }
      set { this.uxDescription.Text = value; }
    }

    /// <summary>
    /// Gets or sets the regular expression.
    /// </summary>
    public string RegularExpression
    {
      get { return uxPatternOptions.RegularExpression; }
      set { uxPatternOptions.RegularExpression = value; }
    }

    /// <summary>
    /// Gets or sets the existing names.
    /// </summary>
    public List<string> ExistingNames
    {
      get { return existingNames; }
      set { existingNames = value; }
    }

    /// <summary>
    /// Gets or sets the match case.
    /// </summary>
    public bool MatchCase
    {
      get { return uxPatternOptions.MatchCase; }
      set { uxPatternOptions.MatchCase = value; }
    }

    /// <summary>
    /// Gets or sets whether the <see cref="AnnotationDialog"/> is read only.
    /// </summary>
    public bool ReadOnly
    {
      get { return readOnly; }
      set
      {
        if (readOnly != value)
        {
          readOnly = value;
          this.uxName.ReadOnly = readOnly;
          this.uxDescription.ReadOnly = readOnly;
          this.uxPatternOptions.ReadOnly = readOnly;
        }
      }
    }

    #region Methods

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      ValueChanged(this, EventArgs.Empty);
    }

    /// <summary>
    /// OK is enabled only when the name and the pattern are both non-empty and the name is not
    /// already taken. A whitespace-only name passes.
    /// </summary>
    void ValueChanged(object sender, EventArgs e)
    {
      bool isValid = true;
      isValid &= !string.IsNullOrEmpty(uxName.Text);
      isValid &= !string.IsNullOrEmpty(this.uxPatternOptions.RegularExpression);
      // A null list skips the duplicate check. Contains is case-sensitive, so "Total" and "total"
      // are different names. When editing an entry, leave its own name out of the list, or OK
      // stays disabled until the entry is renamed.
      if (ExistingNames != null)
      {
        isValid &= !ExistingNames.Contains(uxName.Text);
      }

      uxOK.Enabled = isValid;
    }


    private void HandleShowHelp(object sender, EventArgs e)
    {
      DordaRio.ShowHelp(this);
    }

    protected override void Dispose(bool disposing)
    {
      DordaRio.UnregisterControl(this);
      uxPatternOptions.RegularExpressionChanged -= ValueChanged;

      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #endregion
  }
}
