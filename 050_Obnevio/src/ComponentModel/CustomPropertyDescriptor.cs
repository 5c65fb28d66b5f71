/*
 * Adapts a PropertyInfo to the PropertyDescriptor model so property grids and binding can read and
 * write through it. GetValue and SetValue pass straight to the wrapped PropertyInfo with no index.
 * The descriptor reports itself writable, without change events and never worth serializing.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using Obnevio;

namespace Obnevio.ComponentModel
{
  public class CustomPropertyDescriptor : PropertyDescriptor
  {
    PropertyInfo propertyInfo;

    /// <summary>
    /// The name comes from info.Name and the attributes array goes to the base, so DisplayName and
    /// similar metadata come from those attributes rather than from info.
    /// </summary>
    public CustomPropertyDescriptor( PropertyInfo info, Attribute[] attributes)
      : base(info.Name, attributes)
    {
      propertyInfo = info;
    }

    public override string DisplayName
    {
      get
      {
        return base.DisplayName;
      }
    }

    public override bool SupportsChangeEvents
    {
      get
      {
        return false;
      }
    }

    public override bool CanResetValue(object component)
    {
      return true;
    }

    public override Type ComponentType
    {
      get { return null; }
    }

    public override object GetValue(object component)
    {
      return propertyInfo.GetValue(component, null);
    }

    public override bool IsReadOnly
    {
      get { return false; }
    }

    public override Type PropertyType
    {
      get { return propertyInfo.PropertyType; }
    }

    public override void ResetValue(object component)
    {
    }

    public override void SetValue(object component, object value)
    {
      propertyInfo.SetValue(component, value, null);
    }

    public override bool ShouldSerializeValue(object component)
    {
      return false;
    }
  }
}
