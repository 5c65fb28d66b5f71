/*
 * Shows a condition's TargetValue as link text and, when clicked or activated with Space or
 * Return, opens a UITypeEditor to change it. ProcessCondition must run for each condition before
 * browsing. It reads the TypeConverter and UITypeEditor declared on the condition type's
 * TargetValue property. It keeps the editor only if the host panel's factory allows showing
 * targets, and then refreshes the text. BrowseTargets creates that editor and writes its result
 * into the host's Condition. It then asks the host to recheck validation.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Design;

using Obnevio.UI;
using Obnevio.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Conditions;

namespace Obnevio.BatchProcessor.UI.Conditions
{
  public class ConditionExTargetLink : DropDownLink
  {
    private IServiceProvider provider;

    private TypeConverter targetTypeConverter;
    private Type targetEditor;
    private int prevWidth;

    public ConditionExTargetLink()
    {
      InitializeComponent();
      this.Text = Resources.Empty;
    }

    public override bool ReadOnly
    {
      get { return Host != null && Host.ReadOnly; }
    }

    protected override void OnClick(EventArgs e)
    {
      // base.OnClick is not called, so Click subscribers do not run; read-only only suppresses the
      // editor.
      if (!this.ReadOnly)
        BrowseTargets();
    }

    protected override bool ProcessDialogKey(Keys keyData)
    {
      // The key is consumed even when read-only; otherwise the editor opens and focus moves on to
      // the next link.
      if (keyData == Keys.Space || keyData == Keys.Return)
      {
        if (!this.ReadOnly)
        {
          BrowseTargets();
          Host.SelectNextLink();
        }
        return true;
      }
      return base.ProcessDialogKey(keyData);
    }

    protected override void OnParentChanged(EventArgs e)
    {
      base.OnParentChanged(e);

      if (Host != null)
      {
        this.ContextMenu = Host.ContextMenu;
        this.ContextMenuStrip = Host.ContextMenuStrip;
      }
    }

    public int PreviousWidth
    {
      get { return prevWidth; }
    }

    protected ConditionExLinkPanel Host
    {
      // Evaluated on each access; null whenever the parent is not a ConditionExLinkPanel.
      get { return this.Parent as ConditionExLinkPanel; }
    }

    public IServiceProvider Provider
    {
      get { return provider; }
      set { provider = value; }
    }

    internal void ProcessCondition(ConditionEx condition)
    {
      // Cleared first so a null condition, or a property without these attributes, keeps nothing
      // from the previous call.
      targetEditor = null;
      targetTypeConverter = null;

      if (condition != null)
      {
        Type conditionType = condition.GetType();
        System.Reflection.PropertyInfo prop = conditionType.GetProperty("TargetValue");
        
        // Attributes are read with inherit set to true, and only the first TypeConverterAttribute
        // is used.
        object[] attrs = prop.GetCustomAttributes(typeof(TypeConverterAttribute), true);
        if (attrs != null && attrs.Length > 0)
        {
          TypeConverterAttribute attr = (TypeConverterAttribute)attrs[0];
          string className = attr.ConverterTypeName;
          targetTypeConverter = (TypeConverter)Activator.CreateInstance(TypeGetter.GetType(className));
        }
        
        attrs = prop.GetCustomAttributes(typeof(EditorAttribute), true);
        if (attrs != null && attrs.Length > 0)
        {
          foreach (EditorAttribute attr in attrs)
          {
            // Only editors registered against the UITypeEditor base type count, matched by
            // assembly-qualified name; if several match, the last one wins.
            if (attr.EditorBaseTypeName == typeof(UITypeEditor).AssemblyQualifiedName)
              targetEditor = TypeGetter.GetType(attr.EditorTypeName);
          }
        }
        
        if (targetEditor != null)
        {
          // A factory without the extended interface leaves the editor in place; an extended
          // factory can hide it for a given condition type.
          IExtendedConditionExFactory ecf = Host.Factory as IExtendedConditionExFactory;
          if (ecf != null && !ecf.ShowConditionTarget(conditionType))
            targetEditor = null;
        }
      }
      UpdateText(condition);
    }

    /// <summary>
    /// True only when an editor type survived ProcessCondition's checks.
    /// </summary>
    internal bool SupportsTargets
    {
      get { return targetEditor != null; }
    }

    private void BrowseTargets()
    {
      // The host's provider is taken on the first browse and kept for later calls.
      if (provider == null)
        provider = Host.Provider;
      if (targetEditor != null && Host != null)
      {
        
        UITypeEditor editor = (UITypeEditor)Activator.CreateInstance(targetEditor);
        // The type descriptor context is fetched from the provider's services and handed to the
        // editor with the current target.
        ITypeDescriptorContext context = (ITypeDescriptorContext)provider.GetService(typeof(ITypeDescriptorContext));
        // Whatever the editor returns is stored on the host's condition before validation is
        // rechecked.
        Host.Condition.TargetValue = editor.EditValue(context, provider, Host.Condition.TargetValue);
        Host.CheckValidation();
      }
    }

    internal void UpdateText(ConditionEx condition)
    {
      // Same width bookkeeping as the operator link: PreviousWidth holds the width before this
      // text change.
      prevWidth = this.Width;
      if (condition == null)
        this.Text = Resources.Empty;
      else if (condition.TargetValue != null)
      {
        // The converter is called here without a type descriptor context.
        if (targetTypeConverter != null)
          this.Text = targetTypeConverter.ConvertToString(condition.TargetValue);
        else
          this.Text = condition.TargetValue.ToString();
      }
      else
        this.Text = Resources.Empty;

      // A converter or ToString that yields null or "" still shows the empty-text placeholder.
      if (String.IsNullOrEmpty(this.Text))
        this.Text = Resources.Empty;
    }

    #region Component Designer generated code

    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.SuspendLayout();
      // 
      // ConditionExTargetLink
      // 
      this.Size = new System.Drawing.Size(10, 21);
      this.ResumeLayout(false);

    }

    #endregion

  }

}
