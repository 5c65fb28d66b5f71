/*
 * Shows a condition's OperatorValue as link text and offers the other operator values in a
 * drop-down menu. When a condition is assigned, the control finds the TypeConverter declared on
 * that condition type's OperatorValue property. It fills the menu from the converter's standard
 * values and subscribes to the condition's change events. An operator change rewrites the text and
 * an index change rebuilds the menu. Clicking an item writes the value stored in its Tag back to
 * the condition.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

using Obnevio.UI;
using Obnevio.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Conditions;
using TypeDescriptorContext = Obnevio.Metadata.ComponentModel.TypeDescriptorContext;

namespace Obnevio.BatchProcessor.UI.Conditions
{
  public class ConditionExOperatorLink : DropDownLink
  {
    private ConditionEx condition;
    private Type conditionType;
    private TypeConverter converter;

    private ConditionExLinkPanel host;
    private int prevWidth;

    private ITypeDescriptorContext context;

    public ConditionExOperatorLink()
    {
      this.DropDownMenu.ItemClicked += new ToolStripItemClickedEventHandler(DropDownMenu_ItemClicked);
    }

    public override bool ReadOnly
    {
      // False until the link sits inside a ConditionExLinkPanel, then follows that panel's
      // setting.
      get { return host != null && host.ReadOnly; }
    }

    public ConditionEx Condition
    {
      get { return condition; }
      set
      {
        if (condition != value)
        {
          // Unhook from the outgoing condition so its later changes no longer update this link.
          if (condition != null)
          {
            condition.OperatorValueChanged -= new EventHandler<ChangedEventArgs<object>>(Condition_OperatorValueChanged);
            condition.IndexValueChanged -= new EventHandler<ChangedEventArgs<object>>(Condition_IndexValueChanged);
          }
          condition = value;
          // The context wraps the new condition as its instance and is passed to every converter
          // call below, so standard values and strings are produced for this particular condition.
          context = new TypeDescriptorContext(null, condition, null);
          if (condition != null)
          {
            Type conditionType = condition.GetType();
            // The converter lookup and menu rebuild run only when the runtime type differs from
            // the last one; two conditions of the same type share the existing converter and menu
            // items.
            if (conditionType != this.conditionType)
            {
              this.conditionType = conditionType;
              this.converter = GetTypeConverter();
              InitializeDropDownMenu();
            }

            condition.OperatorValueChanged += new EventHandler<ChangedEventArgs<object>>(Condition_OperatorValueChanged);
            condition.IndexValueChanged += new EventHandler<ChangedEventArgs<object>>(Condition_IndexValueChanged);

            // Assigning null unhooks the old condition but leaves the previous text and menu
            // showing.
            UpdateText();
          }
        }
      }
    }

    public int PreviousWidth
    {
      get { return prevWidth; }
    }

    public void RefreshMenu()
    {
      InitializeDropDownMenu();
      UpdateText();
    }

    private void Condition_OperatorValueChanged(object sender, ChangedEventArgs<object> e)
    {
      UpdateText();
    }

    private void Condition_IndexValueChanged(object sender, ChangedEventArgs<object> e)
    {
      // Rebuilds the menu for the current context; the displayed text is not touched here.
      InitializeDropDownMenu();
    }

    private void UpdateText()
    {
      // The width before the text change is kept for PreviousWidth, so a caller can compare it
      // with the width after resizing.
      prevWidth = this.Width;
      if (condition.OperatorValue != null)
        this.Text = converter != null ? converter.ConvertToString(context, condition.OperatorValue) : condition.OperatorValue.ToString();
      else
        this.Text = Resources.Empty;
    }

    private void InitializeDropDownMenu()
    {
      DropDownMenu.Items.Clear();

      // With no converter, or one without standard values, the menu stays empty.
      if (converter != null && converter.GetStandardValuesSupported())
      {
        foreach (object value in converter.GetStandardValues(context))
        {
          ToolStripMenuItem item = new ToolStripMenuItem(converter.ConvertToString(context, value));
          // The Tag keeps the original object, so the click handler assigns it directly instead of
          // converting the menu text back.
          item.Tag = value;
          DropDownMenu.Items.Add(item);
        }
      }
    }

    private TypeConverter GetTypeConverter()
    {
      // Only the first TypeConverterAttribute counts; the converter type is resolved by name
      // through TypeGetter and built with its parameterless constructor.
      object[] attrs = conditionType.GetProperty("OperatorValue").GetCustomAttributes(typeof(TypeConverterAttribute), true);
      if (attrs != null && attrs.Length > 0)
      {
        TypeConverterAttribute attr = (TypeConverterAttribute)attrs[0];
        return (TypeConverter)Activator.CreateInstance(TypeGetter.GetType(attr.ConverterTypeName));
      }
      return null;
    }

    private void DropDownMenu_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
    {
      condition.OperatorValue = e.ClickedItem.Tag;
    }

    protected override void OnParentChanged(EventArgs e)
    {
      base.OnParentChanged(e);

      // The host and context menus are taken only from a ConditionExLinkPanel parent; any other
      // parent keeps the previous host.
      if (this.Parent != null && this.Parent is ConditionExLinkPanel)
      {
        this.host = (ConditionExLinkPanel)this.Parent;
        this.ContextMenu = host.ContextMenu;
        this.ContextMenuStrip = host.ContextMenuStrip;
      }
    }
    
    private void InitializeComponent()
    {
      this.SuspendLayout();
      // 
      // ConditionExOperatorLink
      // 
      this.ResumeLayout(false);

    }

  }

}
