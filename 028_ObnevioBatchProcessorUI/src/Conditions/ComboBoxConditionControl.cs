/*
 * Wraps a ComboBox so that its selection can be read and written as a single value, and raises
 * ValueChanged with the old and new values. Setting Value selects ConvertFromItem of the value, or
 * of DefaultValue when null is given. The stored value is not written directly by the setter; it
 * is refreshed from ConvertToItem(SelectedItem) when the selection change is reported through
 * OnSelectedValueChanged. Subclasses adapt items and values by overriding the two conversion
 * hooks, DefaultValue and ExpectedValueType.
 */
using System;
using System.ComponentModel;
using System.Resources;
using System.Windows.Forms;
using Obnevio.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Conditions;

namespace Obnevio.BatchProcessor.UI.Conditions
{
  public class ComboBoxConditionControl : ComboBox, IValued
  {
    /// <summary>
    /// Last converted selection; the Value getter returns this rather than reading SelectedItem.
    /// </summary>
    private object currentValue;
    #region Component Designer methods
    private System.ComponentModel.IContainer components;

    public ComboBoxConditionControl()
    {
      InitializeComponent();
    }
    #endregion

    /// <summary>
    /// Substituted when Value is set to null. The base returns null, so by default null selects
    /// ConvertFromItem(null).
    /// </summary>
    protected virtual object DefaultValue
    {
      get { return null; }
    }

    protected virtual object ConvertToItem(object item)
    {
      return item;
    }

    protected virtual object ConvertFromItem(object item)
    {
      return item;
    }

    protected override void OnSelectedValueChanged(EventArgs e)
    {
      object oldValue = this.currentValue;
      // ValueChanged fires on every selection notification, even when the old and new values are
      // equal.
      this.currentValue = ConvertToItem(this.SelectedItem);
      this.OnValueChanged(oldValue, this.currentValue);
    }

    /// <summary>
    /// Lets a subclass record and announce a value without changing the selection.
    /// </summary>
    protected virtual void NotifyValueChanged(object newValue)
    {
      object oldValue = this.currentValue;
      this.currentValue = ConvertToItem(newValue);
      this.OnValueChanged(oldValue, this.currentValue);
    }

    #region IValued Members
    public object Value
    {
      get { return currentValue; }
      set
      {
        if (value == null)
          this.SelectedItem = ConvertFromItem(DefaultValue);
        else
          this.SelectedItem = ConvertFromItem(value);
      }
    }

    public event System.EventHandler<ChangedEventArgs<object>> ValueChanged;
    /// <summary>
    /// With no subscribers, nothing is raised, but currentValue has already been updated.
    /// </summary>
    protected virtual void OnValueChanged(object oldValue, object newValue)
    {
      if (this.ValueChanged != null)
        this.ValueChanged(this, new ChangedEventArgs<object>(oldValue, newValue));
    }
    #endregion

    #region ITypedValued Members
    public virtual System.Type ExpectedValueType
    {
      get { return typeof(object); }
    }
    #endregion

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Required method for Designer support.
    /// Do not modify the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.SuspendLayout();
      this.ResumeLayout(false);
    }
  }
}
