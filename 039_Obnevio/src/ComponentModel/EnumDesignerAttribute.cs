using System;

namespace Obnevio.ComponentModel
{
    /// <summary>
    /// An attribute indicating the designer to use within the property window.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class EnumDesignerAttribute : Attribute
    {
        /// <summary>
        /// Both fields hold type names as strings. The Type overloads store AssemblyQualifiedName,
        /// while the string overloads store the argument unchanged, so the name format depends on
        /// which constructor was used.
        /// </summary>
        private string baseType;
        private string designerType;

        /// <summary>
        /// Designers can be specified for enum values within a Property Window.
        /// The Property Window will query the property attributes for any
        /// attribute that derives from this class, then set the corresponding
        /// value based upon the type of the instance of this class.
        /// </summary>
        /// <param name="designerType">A fully qualified type name of a .Net type.</param>
        /// <param name="baseType">A fully qualified type name of a .Net type.</param>
        public EnumDesignerAttribute(string designerType, string baseType)
        {
            this.baseType = baseType;
            this.designerType = designerType;
        }

        /// <summary>
        /// Designers can be specified for enum values within a Property Window.
        /// The Property Window will query the property attributes for any
        /// attribute that derives from this class, then set the corresponding
        /// value based upon the type of the instance of this class.
        /// </summary>
        /// <param name="designerType">A .Net type.</param>
        /// <param name="baseType">A .Net type.</param>
        public EnumDesignerAttribute(Type designerType, Type baseType)
        {
            // A null Type argument throws NullReferenceException here, whereas the string
            // overloads accept and store null.
            this.baseType = baseType.AssemblyQualifiedName;
            this.designerType = designerType.AssemblyQualifiedName;
        }

        /// <summary>
        /// Designers can be specified for enum values within a Property Window.
        /// The Property Window will query the property attributes for any
        /// attribute that derives from this class, then set the corresponding
        /// value based upon the type of the instance of this class.
        /// </summary>
        /// <param name="designerType">A fully qualified type name of a .Net type.</param>
        /// <param name="baseType">A .Net type.</param>
        public EnumDesignerAttribute(string designerType, Type baseType)
        {
            // The designer name is kept verbatim while the base type is converted to its
            // assembly-qualified name.
            this.baseType = baseType.AssemblyQualifiedName;
            this.designerType = designerType;
        }

        /// <summary>
        /// Gets the fully qualified name of the .Net base type.
        /// </summary>
        public string BaseTypeName
        {
            get { return baseType; }
        }

        /// <summary>
        /// Gets the fully quelified name of the .Net designer type.
        /// </summary>
        public string DesignerTypeName
        {
            get { return designerType; }
        }
    }
}
