/*
 * Presents a wrapped object to reflection and to the component model as a type with a chosen name
 * and namespace, and with a property list and attribute list that can be replaced. The constructor
 * builds CustomPropertyInfo entries when the object implements ICustomPropertyDescriptor.
 * Otherwise the list stays null, and property lookups fall back to the generic argument's own
 * properties. Attributes given through SetAttributes are merged with the generic argument's
 * attributes or used in place of them, depending on the inherit flag. The ICustomTypeDescriptor
 * members turn the property list into CustomPropertyDescriptor entries and pass the rest to
 * TypeDescriptor on the wrapped object. Lookups of constructors, events, fields, methods, nested
 * types and members throw.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace Obnevio.ComponentModel
{
    /// <summary>
    /// Summary description for CustomPropertyViewerType
    /// </summary>
    public class CustomPropertyViewerType<WrappedType> : Type, ICustomTypeDescriptor, IComparable<Type>, IComparable
    {
        #region Members

        /// <summary>
        /// Filled on first read of CachedAssembly from the wrapped object's runtime type, then
        /// reused.
        /// </summary>
        private Assembly cachedAssembly;
        /// <summary>
        /// A fresh Guid for each instance, so two wrappers of the same object report different
        /// GUIDs.
        /// </summary>
        private Guid customTypeGuid = Guid.NewGuid();
        private string typeName, namespacePath;
        /// <summary>
        /// This is the generic argument, which can differ from actualObject's runtime type when a
        /// subclass instance is passed. Property, attribute and Is*Impl answers come from this
        /// type, while Assembly, AssemblyQualifiedName and the interface lookups use the runtime
        /// type.
        /// </summary>
        private Type wrappedType = typeof(WrappedType);
        /// <summary>
        /// Null means GetProperties and GetPropertyImpl answer from wrappedType instead.
        /// </summary>
        private PropertyInfo[] properties;
        /// <summary>
        /// Null means only the wrapped type's attributes are reported, whatever the inherit flag
        /// says.
        /// </summary>
        private Attribute[] attributes;
        private object actualObject; 

        #endregion Members

        #region Constructor

        /// <summary>
        /// A null actualObject makes Assembly, AssemblyQualifiedName and the interface lookups
        /// throw NullReferenceException, because each of them calls actualObject.GetType().
        /// </summary>
        public CustomPropertyViewerType(string typeName, string namespacePath, WrappedType actualObject)
        {
            this.typeName = typeName;
            this.namespacePath = namespacePath;
            this.actualObject = actualObject;

            // Any other object leaves properties null until SetProperties is called.
            if (actualObject is ICustomPropertyDescriptor)
            {
                List<PropertyInfo> getProperties = new List<PropertyInfo>();
                ICustomPropertyDescriptor customPropertyDescriptor = actualObject as ICustomPropertyDescriptor;
                // Entries follow the PropertyNames order. A repeated name gives two entries, and
                // GetPropertyImpl returns the first of them.
                foreach (string name in customPropertyDescriptor.PropertyNames)
                {
                    CustomPropertyInfo pInfo = new CustomPropertyInfo(name, customPropertyDescriptor);
                    getProperties.Add(pInfo);
                }

                properties = getProperties.ToArray();
            } 
        }

        #endregion Constructor

        #region Methods

        /// <summary>
        /// Replaces the whole list. Passing null restores the fallback to wrappedType, and the
        /// array is kept by reference.
        /// </summary>
        public void SetProperties(PropertyInfo[] properties)
        {
            this.properties = properties;
        }

        /// <summary>
        /// The array is kept by reference. Passing null makes the attribute queries report only the
        /// wrapped type's attributes.
        /// </summary>
        public void SetAttributes(Attribute[] attributes)
        {
            this.attributes = attributes;
        } 

        #endregion Methods

        #region Overrides

        protected Assembly CachedAssembly
        {
            get
            {
                if (cachedAssembly == null)
                {
                    cachedAssembly = actualObject.GetType().Assembly;
                }
                return cachedAssembly;
            }
        }

        public override Assembly Assembly
        {
            get { return CachedAssembly; }
        }

        /// <summary>
        /// Names the wrapped object's runtime type, so this value does not agree with FullName or
        /// Name.
        /// </summary>
        public override string AssemblyQualifiedName
        {
            get { return actualObject.GetType().AssemblyQualifiedName; }
        }

        public override Type BaseType
        {
            get { return typeof(WrappedType); }
        }

        public override string FullName
        {
            // For example, namespacePath "A.B" and typeName "C" give "A.B.C".
            get { return namespacePath + "." + typeName; }
        }

        public override Guid GUID
        {
            get { return customTypeGuid; }
        }

        protected override TypeAttributes GetAttributeFlagsImpl()
        {
            // These flags are fixed and do not depend on the wrapped type.
            TypeAttributes attributes = TypeAttributes.Sealed | TypeAttributes.UnicodeClass;           
            return attributes;
        }

        protected override ConstructorInfo GetConstructorImpl(
            BindingFlags bindingAttr, Binder binder, CallingConventions
            callConvention, Type[] types, ParameterModifier[] modifiers)
        {
            throw ER.NewNotSupportedException();
        }

        public override ConstructorInfo[] GetConstructors(BindingFlags bindingAttr)
        {
            throw ER.NewNotSupportedException();
        }

        public override Type GetElementType()
        {
            throw ER.NewNotSupportedException();
        }

        public override EventInfo GetEvent(string name, BindingFlags bindingAttr)
        {
            throw ER.NewNotSupportedException();
        }

        public override EventInfo[] GetEvents(BindingFlags bindingAttr)
        {
            throw ER.NewNotSupportedException();
        }

        public override FieldInfo GetField(string name, BindingFlags bindingAttr)
        {
            throw ER.NewNotSupportedException();
        }

        public override FieldInfo[] GetFields(BindingFlags bindingAttr)
        {
            throw ER.NewNotSupportedException();
        }

        public override Type GetInterface(string name, bool ignoreCase)
        {
            return actualObject.GetType().GetInterface(name, ignoreCase);
        }

        public override Type[] GetInterfaces()
        {
            return actualObject.GetType().GetInterfaces();
        }

        public override MemberInfo[] GetMembers(BindingFlags bindingAttr)
        {
            throw ER.NewNotSupportedException();
        }

        protected override MethodInfo GetMethodImpl(string name, BindingFlags bindingAttr, Binder binder, CallingConventions callConvention, Type[] types, ParameterModifier[] modifiers)
        {
            throw ER.NewNotSupportedException();
        }

        public override MethodInfo[] GetMethods(BindingFlags bindingAttr)
        {
            throw ER.NewNotSupportedException();
        }

        public override Type GetNestedType(string name, BindingFlags bindingAttr)
        {
            throw ER.NewNotSupportedException();
        }

        public override Type[] GetNestedTypes(BindingFlags bindingAttr)
        {
            throw ER.NewNotSupportedException();
        }

        /// <summary>
        /// When a list is set, bindingAttr is ignored and that same array is returned.
        /// </summary>
        public override PropertyInfo[] GetProperties(BindingFlags bindingAttr)
        {
            if (properties == null)
            {
                return wrappedType.GetProperties(bindingAttr);
            }
            return properties;
        }

        protected override PropertyInfo GetPropertyImpl(string name, BindingFlags bindingAttr,
            Binder binder, Type returnType, Type[] types, ParameterModifier[] modifiers)
        {
            // Name match is exact and case-sensitive, and the other filters are ignored; when
            // properties is null the wrapped type's property is looked up instead.
            if (properties == null)
            {
                return wrappedType.GetProperty(name, bindingAttr);
            }
            foreach (PropertyInfo info in properties)
            {
                if (info.Name == name)
                {
                    return info;
                }
            }
            return null;
        }

        protected override bool HasElementTypeImpl()
        {
            throw ER.NewNotSupportedException();
        }

        public override object InvokeMember(string name, BindingFlags invokeAttr, Binder binder, object target, object[] args, ParameterModifier[] modifiers, CultureInfo culture, string[] namedParameters)
        {
            throw ER.NewNotSupportedException();
        }

        /// <summary>
        /// This and the other Is*Impl members report the generic argument, not the runtime type of
        /// actualObject.
        /// </summary>
        protected override bool IsArrayImpl()
        {
            return wrappedType.IsArray;
        }

        protected override bool IsByRefImpl()
        {
            return wrappedType.IsByRef;
        }

        protected override bool IsCOMObjectImpl()
        {
            return wrappedType.IsCOMObject;
        }

        protected override bool IsPointerImpl()
        {
            return wrappedType.IsPointer;
        }

        protected override bool IsPrimitiveImpl()
        {
            return wrappedType.IsPrimitive;
        }

        public override Module Module
        {
            get { return wrappedType.Module; }
        }

        public override string Namespace
        {
            get { return namespacePath; }
        }

        public override Type UnderlyingSystemType
        {
            // Returns typeof(Type) itself rather than the wrapped type.
            get { return typeof(Type); }
        }

        /// <summary>
        /// With inherit false and attributes set, only the own attributes that match attributeType
        /// are returned. Otherwise the wrapped type's matching attributes, read with inherit true,
        /// come first. Insert(0) puts each own match at the front, which reverses their order: own
        /// matches [A, B] give [B, A, wrapped...].
        /// </summary>
        public override object[] GetCustomAttributes(Type attributeType, bool inherit)
        {
            List<Attribute> atts = new List<Attribute>();
            if (inherit || attributes == null)
                atts.AddRange((Attribute[])wrappedType.GetCustomAttributes(attributeType, true));
            if (attributes != null) 
            {
                foreach (Attribute att in attributes)
                {
                    if (attributeType.IsAssignableFrom(att.GetType()))
                    {
                        atts.Insert(0, att);
                    }
                }
            }
            return atts.ToArray();
        }

        /// <summary>
        /// Unlike the filtered overload, this one puts the wrapped type's attributes first and
        /// appends the own attributes in their stored order. With inherit false and attributes set,
        /// the stored array itself is returned.
        /// </summary>
        public override object[] GetCustomAttributes(bool inherit)
        {
            if (inherit || attributes == null)
            {
                List<Attribute> atts = new List<Attribute>((Attribute[])wrappedType.GetCustomAttributes(typeof(Attribute), true));
                if (attributes != null)
                    atts.AddRange(attributes);
                return atts.ToArray();
            }
            return attributes;
        }

        /// <summary>
        /// Gathers attributes the same way as the filtered GetCustomAttributes and only checks
        /// whether any were found.
        /// </summary>
        public override bool IsDefined(Type attributeType, bool inherit)
        {
            List<Attribute> atts = new List<Attribute>();
            if (inherit || attributes == null)
                atts.AddRange((Attribute[])wrappedType.GetCustomAttributes(attributeType, true));
            if (attributes != null)
            {
                foreach (Attribute att in attributes)
                {
                    if (attributeType.IsAssignableFrom(att.GetType()))
                    {
                        atts.Add(att);
                    }
                }
            }
            return atts.Count != 0;
        }

        public override string Name
        {
            get { return typeName; }
        }

        #endregion Overrides
        
        #region ICustomTypeDescriptor Members

        /// <summary>
        /// Passes inherit true, so the collection holds the wrapped type's attributes plus the own
        /// ones.
        /// </summary>
        AttributeCollection ICustomTypeDescriptor.GetAttributes()
        {
            AttributeCollection att = new AttributeCollection((Attribute[])GetCustomAttributes(true));
            return att;
        }

        string ICustomTypeDescriptor.GetClassName()
        {
            return Name;
        }

        string ICustomTypeDescriptor.GetComponentName()
        {
            return TypeDescriptor.GetComponentName(actualObject);
        }

        TypeConverter ICustomTypeDescriptor.GetConverter()
        {
            return TypeDescriptor.GetConverter(actualObject);
        }

        EventDescriptor ICustomTypeDescriptor.GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(actualObject);
        }

        PropertyDescriptor ICustomTypeDescriptor.GetDefaultProperty()
        {
            return TypeDescriptor.GetDefaultProperty(actualObject);
        }

        object ICustomTypeDescriptor.GetEditor(Type editorBaseType)
        {
            return TypeDescriptor.GetEditor(actualObject, editorBaseType);
        }

        EventDescriptorCollection ICustomTypeDescriptor.GetEvents(Attribute[] attributes)
        {
            return TypeDescriptor.GetEvents(actualObject, attributes);
        }

        EventDescriptorCollection ICustomTypeDescriptor.GetEvents()
        {
            return TypeDescriptor.GetEvents(actualObject);
        }

        /// <summary>
        /// The attributes filter is ignored. Each PropertyInfo from GetProperties(), whether from
        /// the set list or from the wrapped type's default lookup, becomes one
        /// CustomPropertyDescriptor.
        /// </summary>
        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties(Attribute[] attributes)
        {
            PropertyInfo[] properties = GetProperties();
            PropertyDescriptorCollection descs = new PropertyDescriptorCollection(null);
            for (int i = 0; i < properties.Length; i++)
            {
                descs.Add(new CustomPropertyDescriptor(properties[i], null));
            }
            return descs;           
        }

        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties()
        {
            return ((ICustomTypeDescriptor)this).GetProperties(null);
        }

        object ICustomTypeDescriptor.GetPropertyOwner(PropertyDescriptor pd)
        {
            // The wrapped object, not the wrapper, is returned as owner, so descriptors get the
            // wrapped object as component.
            return actualObject;
        }

        #endregion

        #region IComparable<Type> Members

        /// <summary>
        /// The other type's name is compared against this one, which inverts the usual order. With
        /// this namespace "A" and the other "B", the result is positive, so sorting with this
        /// method puts namespaces, and then names, in descending order.
        /// </summary>
        public int CompareTo(Type other)
        {
            int order = other.Namespace.CompareTo(this.Namespace);
            if (order == 0)
            {
                return other.Name.CompareTo(this.Name);
            }
            return order;
        } 

        #endregion

        #region IComparable Members

        /// <summary>
        /// A null or a non-Type argument gives -1, so this instance sorts before it.
        /// </summary>
        public int CompareTo(object obj)
        {
            Type type = obj as Type;
            if (type == null)
            {
                return -1;
            }
            return this.CompareTo(type);
        } 

        #endregion
    }
}
