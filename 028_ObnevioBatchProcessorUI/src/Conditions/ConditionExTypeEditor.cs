/*
 * Edits a CompositeConditionEx property in a modal TokenConditionEditor dialog. The property's
 * owning instance acts as the condition factory. A missing value becomes a new composite with one
 * blank condition. The dialog works on a clone, so the result replaces the value only after Apply
 * or OK; otherwise the original value is returned.
 */
using System;
using System.Drawing.Design;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using Obnevio.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Conditions;

namespace Obnevio.BatchProcessor.UI.Conditions
{
  public sealed class ConditionExTypeEditor : UITypeEditor
  {
    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
    {
      IWindowsFormsEditorService svc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
      // Without the Windows Forms editor service no dialog can be shown, and the base editor
      // returns the value unchanged.
      if (svc == null)
        return base.EditValue(context, provider, value);

      IReadOnlyService ros = (IReadOnlyService)provider.GetService(typeof(IReadOnlyService));
      CompositeConditionEx condition = value as CompositeConditionEx;
      // The owning instance must implement IConditionExFactory, or this cast throws.
      IConditionExFactory factory = (IConditionExFactory)context.Instance;
      // A child container adds the descriptor context and session item for the dialog; the session
      // item is null when the instance is not one.
      ServiceContainer services = new ServiceContainer(provider);
      services.AddService(typeof(ITypeDescriptorContext), context);
      services.AddService(typeof(ISessionItem), context.Instance as ISessionItem);
      if (condition == null)
      {
        condition = new CompositeConditionEx();
        condition.Add(factory.CreateBlankCondition());
      }
      CompositeConditionEx copy = (CompositeConditionEx)((ICloneable)condition).Clone();
      using (TokenConditionEditor editor = new TokenConditionEditor(services, factory))
      {
        int helpID = -1;
        // The last HelpTopicAttribute whose Keyword parses as an integer sets the help ID: "42"
        // gives 42, a non-numeric keyword is skipped, and none leaves -1.
        foreach (Attribute attr in context.PropertyDescriptor.Attributes)
        {
          HelpTopicAttribute helpTopic = attr as HelpTopicAttribute;
          int topic;
          if (helpTopic != null && int.TryParse(helpTopic.Keyword, out topic))
            helpID = topic;
        }
        // A provider without an IReadOnlyService fails here.
        editor.ReadOnly = ros.ReadOnly;
        editor.HelpID = helpID;
        editor.Text = context.PropertyDescriptor.DisplayName;
        IHasInstructions hasInstructions = context.Instance as IHasInstructions;
        if (hasInstructions != null)
          editor.Instructions = hasInstructions.Instructions;
        else
          editor.Instructions = Resources.TokenConditionEditor_DefaultInstructions;
        editor.Condition = copy;
        // Apply stores the current condition in the captured value, so an Apply followed by Cancel
        // still returns the applied condition.
        editor.ApplyChanges += delegate(object source, EventArgs args)
          {
            value = editor.Condition;
          };
        if (svc.ShowDialog(editor) == DialogResult.OK)
          value = editor.Condition;
      }
      return value;
    }

    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
    {
      // Modal makes property grids show a button that opens EditValue's dialog.
      return UITypeEditorEditStyle.Modal;
    }
  }

}
