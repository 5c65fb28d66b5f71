/*
 * Presents a property that exists only through an ICustomPropertyDescriptor as a PropertyInfo, so
 * reflection-based code can treat it like a real property. Its type and attributes are read once
 * from the descriptor at construction. Values are fetched and stored by name on whatever
 * descriptor object is passed in, not on the one used at construction. Members that would need
 * real accessor methods or a declaring type throw instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Globalization;

namespace Obnevio.ComponentModel
{
  public class CustomPropertyInfo : PropertyInfo
  {
    Type propertyType;
    Attribute[] attributes;
    String name;

    /// <summary>
    /// The descriptor must know the property; its attributes may come back null, which makes
    /// GetCustomAttributes fall back to the property type's own attributes.
    /// </summary>
    public CustomPropertyInfo(string property, ICustomPropertyDescriptor descriptor)
    {
      name = property;
      attributes = descriptor.GetPropertyAttributes(property);
      propertyType = descriptor.GetPropertyType(property);
    } 

    public override PropertyAttributes Attributes
    {
      get { throw Obnevio.ER.NewNotSupportedException(); }
    }

    public override bool CanRead
    {
      get { return true; }
    }

    public override bool CanWrite
    {
      get { return true; }
    }

    public override MethodInfo[] GetAccessors(bool nonPublic)
    {
      throw Obnevio.ER.NewNotSupportedException();
    }

    public override MethodInfo GetGetMethod(bool nonPublic)
    {
      throw Obnevio.ER.NewNotSupportedException();
    }

    public override ParameterInfo[] GetIndexParameters()
    {
      throw Obnevio.ER.NewNotSupportedException();
    }

    public override MethodInfo GetSetMethod(bool nonPublic)
    {
      throw Obnevio.ER.NewNotSupportedException();
    }

    /// <summary>
    /// Binding flags, binder, index and culture are ignored; a target that is not an
    /// ICustomPropertyDescriptor yields null rather than an error.
    /// </summary>
    public override object GetValue(object obj, BindingFlags invokeAttr, Binder binder, object[] index, CultureInfo culture)
    {
      var descriptor = obj as ICustomPropertyDescriptor;
      if (descriptor != null)
        return descriptor.GetValue(Name);
      return null;
    }

    public override Type PropertyType
    {
      get { return propertyType; }
    }

    /// <summary>
    /// A target that is not an ICustomPropertyDescriptor is skipped silently.
    /// </summary>
    public override void SetValue(object obj, object value, BindingFlags invokeAttr, Binder binder, object[] index, CultureInfo culture)
    {
      var descriptor = obj as ICustomPropertyDescriptor;
      if (descriptor != null)
        descriptor.SetValue(Name, value);
    }

    public override Type DeclaringType
    {
      get { throw Obnevio.ER.NewNotSupportedException(); }
    }

    /// <summary>
    /// Attributes declared on the property's type are merged in only when the descriptor gave none
    /// or inherit is true; descriptor attributes are then filtered by type. Example: descriptor
    /// attributes [DescriptionAttribute, BrowsableAttribute], query typeof(DescriptionAttribute)
    /// with inherit false: the type is skipped and only the DescriptionAttribute is returned.
    /// </summary>
    public override object[] GetCustomAttributes(Type attributeType, bool inherit)
    {
      var customAttributes = new List<Attribute>();
      if (attributes == null | inherit)
        customAttributes.AddRange((Attribute[])this.propertyType.GetCustomAttributes(attributeType, inherit));

      if (attributes != null)
      {
        foreach (var attr in attributes)
        {
          if (attributeType.IsAssignableFrom(attr.GetType()))
            customAttributes.Add(attr);
        }
      }
      return customAttributes.ToArray();
    }

    public override object[] GetCustomAttributes(bool inherit)
    {
      // typeof(object) is assignable from every attribute type, so no descriptor attribute is
      // filtered out.
      return GetCustomAttributes(typeof(object), inherit);
    }

    /// <summary>
    /// Builds the same list as GetCustomAttributes and only checks that it is non-empty.
    /// </summary>
    public override bool IsDefined(Type attributeType, bool inherit)
    {
      var customAttributes = new List<Attribute>();
      if (attributes == null | inherit)
        customAttributes.AddRange((Attribute[])this.propertyType.GetCustomAttributes(attributeType, inherit));

      if (attributes != null)
      {
        foreach (var attr in attributes)
        {
          if (attributeType.IsAssignableFrom(attr.GetType()))
            customAttributes.Add(attr);
        }
      }
      return customAttributes.Count != 0;
    }

    public override string Name
    {
      get { return name; }
    }

    public override Type ReflectedType
    {
      get { return propertyType; }
    }
  }
}
