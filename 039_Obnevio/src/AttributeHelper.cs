// The attribute helper, which the Quick Fields Agent console also takes from this assembly, with the enum-value
// lookups its token-function callers use (GetEnumValueAttribute, GetDescription<T>).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.ComponentModel;


namespace Obnevio
{
    /// <summary>
    /// Utility class to find attributes of a given object
    /// </summary>
    public static class AttributeHelper
    {
        /// <summary>
        /// Gets the DisplayName of the value passed in. If the getting classname via a the 
        /// DisplayNameAttribute if nothing is found we fall back to the type's conversion method or ToString()
        /// </summary>
        /// <param name="value">object to get string from</param>
        /// <returns>string</returns>
        public static string GetDisplayName( object value )
        {
            if( value == null )
                return string.Empty;

            // Enums take the per-value lookup so a DisplayNameAttribute on the enum field wins;
            // every other type is looked up on the type itself.
            Type type = value.GetType();
            if( type.IsEnum )
            {
                return GetDisplayName( type, value );
            }
            
            // For non-enums the second argument is a string, so when the type has no
            // DisplayNameAttribute the text comes from the type's converter applied to that
            // string, or from the string itself.
            return GetDisplayName( type, value.ToString() );
        }

        /// <summary>
        /// Finds the DisplayName of a certain type
        /// </summary>
        /// <param name="type">type to get DisplayName from</param>
        /// <returns>string</returns>
        public static string GetDisplayName( Type type )
        {
            return GetDisplayName( type, true, string.Empty );
        }

        /// <summary>
        /// Finds the DisplayName of a certain type
        /// </summary>
        /// <param name="type">type to get DisplayName from</param>
        /// <param name="defaultValue">value to return if no DisplayName is Found</param>
        /// <returns>string</returns>
        public static string GetDisplayName( Type type, string defaultValue )
        {
            return GetDisplayName( type, true, defaultValue );
        }

        /// <summary>
        /// Finds the DisplayName of a certain type
        /// </summary>
        /// <param name="type">type to get DisplayName from</param>
        /// <param name="inherit">Whether or not to inherit to attribute from the base</param>
        /// <param name="defaultValue">value to return if no DisplayName is Found</param>
        /// <returns>string</returns>
        public static string GetDisplayName( Type type, bool inherit, string defaultValue )
        {
            // Only the first DisplayNameAttribute found is used; with inherit true a base class
            // attribute counts when the type has none of its own.
            object[] attributes = type.GetCustomAttributes( typeof( DisplayNameAttribute ), inherit );

            if( attributes.Length > 0 )
            {
                return ( (DisplayNameAttribute)attributes[0] ).DisplayName;
            }

            return defaultValue;
        }

        /// <summary>
        /// Finds the DisplayName of a specified enum value.
        /// </summary>
        /// <param name="enumValue">value to be examined</param>
        /// <returns>string</returns>
        public static string GetEnumDisplayName( object enumValue )
        {
            if( enumValue == null )
                return string.Empty;

            // Despite the name, a non-enum value is accepted too and falls through to the
            // type-level lookup in GetEnumValueAttributes.
            return GetDisplayName( enumValue.GetType(), enumValue );
        }

        /// <summary>
        /// Finds the DisplayName of a specified enum value.
        /// </summary>
        /// <typeparam name="T">enum type</typeparam>
        /// <param name="enumValue">value to examine</param>
        /// <returns>string</returns>
        public static string GetDisplayName<T>( object enumValue )
        {
            return GetDisplayName( typeof( T ), enumValue );
        }

        /// <summary>
        /// The name a defined enum value is declared with first. Where a value has several names,
        /// Enum.GetName and ToString may give any of them; this gives the first.
        /// </summary>
        public static string GetEnumName( Type enumType, object enumValue )
        {
            foreach( FieldInfo field in enumType.GetFields( BindingFlags.Public | BindingFlags.Static ) )
            {
                if( Equals( field.GetValue( null ), Enum.ToObject( enumType, enumValue ) ) )
                    return field.Name;
            }
            return Enum.GetName( enumType, enumValue );
        }

        /// <summary>
        /// Gets the DisplayName Value of an enum value.
        /// </summary>
        /// <param name="enumType">the type of enum to examine</param>
        /// <param name="enumValue">the value of the enum</param>
        public static string GetDisplayName( Type enumType, object enumValue )
        {
            // An empty result covers both an undefined enum value and a value whose field carries
            // no DisplayNameAttribute.
            DisplayNameAttribute[] attributes = GetEnumValueAttributes<DisplayNameAttribute>( enumType, enumValue );

            if( attributes != null && attributes.Length > 0 )
                return attributes[0].DisplayName;

            if( enumValue != null && enumType.IsEnum && Enum.IsDefined( enumType, enumValue ) )
                return GetEnumName( enumType, enumValue );

            // TypeDescriptor always returns a converter; for an enum it is EnumConverter, so the
            // fallback is normally the field name, or a comma-joined list of names for combined
            // flag values.
            TypeConverter converter = TypeDescriptor.GetConverter( enumType );
            if( converter != null && converter.CanConvertTo( typeof( string ) ) )
            {
                return converter.ConvertToString( enumValue );
            }

            // Reached only when the converter cannot produce strings, so a null value still
            // returns empty text rather than throwing.
            if( enumValue == null )
                return string.Empty;

            return enumValue.ToString();
        }

        /// <summary>
        /// Gets the attributes assigned to a given enum value. If the enum 
        /// value is not the proper type the type's GetAttributes occurs.
        /// </summary>
        /// <typeparam name="T">The type of attribute to find</typeparam>
        /// <param name="enumValue">The value to look attributes up on.</param>
        /// <returns>An array of attributes</returns>
        public static T[] GetEnumValueAttributes<T>( object enumValue )
        {
            if( enumValue == null )
                return new T[0];

            Type enumType = enumValue.GetType();
            return GetEnumValueAttributes<T>( enumType, enumValue );
        }

        /// <summary>
        /// Gets the attributes assigned to a given enum value. If the enum 
        /// value is not the proper type the type's GetAttributes occurs.
        /// </summary>
        /// <typeparam name="T">The type of attribute to find</typeparam>
        /// <param name="enumType">The type of enumeration </param>
        /// <param name="enumValue">The value to look attributes up on.</param>
        /// <returns>An array of attributes</returns>
        public static T[] GetEnumValueAttributes<T>( Type enumType, object enumValue )
        {
            // Enum.IsDefined rejects undefined values and combined flag values, for example 3 when
            // only 1 and 2 are declared. Those fall back to the enum type's own attributes, not to
            // an empty array.
            if( enumValue != null && enumType.IsEnum && Enum.IsDefined( enumType, enumValue ) )
            {
                // Attributes on an enum member live on its public static field, so the name is
                // resolved first and the field is read by reflection.
                string name = GetEnumName( enumType, enumValue );
                FieldInfo info = enumType.GetField( name );
                if( info != null )
                    return ConvertObjectArrToTArr<T>( info.GetCustomAttributes( typeof( T ), false ) );

                return new T[0];
            }

            // Also reached for a null value or a non-enum type, so callers may get type-level
            // attributes where value-level ones were expected.
            return GetAttributes<T>( enumType );
        }
        /// <summary>
        /// The first attribute of the type on the enum value, or null when it has none.
        /// </summary>
        public static T GetEnumValueAttribute<T>( object enumValue ) where T : class
        {
            T[] attributes = GetEnumValueAttributes<T>( enumValue );
            return attributes != null && attributes.Length > 0 ? attributes[0] : null;
        }

        /// <summary>
        /// Finds the Description of a specified enum value; empty when it has none.
        /// </summary>
        /// <typeparam name="T">enum type</typeparam>
        /// <param name="enumValue">value to examine</param>
        public static string GetDescription<T>( object enumValue )
        {
            DescriptionAttribute[] attributes = GetEnumValueAttributes<DescriptionAttribute>( typeof( T ), enumValue );
            if( attributes != null && attributes.Length > 0 )
                return attributes[0].Description;
            return string.Empty;
        }

        #region Description

        /// <summary>
        /// Gets Enum's, Class's Description Attribute's
        /// </summary>
        /// <param name="type">type to get description of</param>
        /// <returns>String</returns>
        public static string GetDescription( Type type )
        {
            return GetDescription( type, true, string.Empty );
        }

        /// <summary>
        /// Gets Enum's, Class's Description Attribute's
        /// </summary>
        /// <param name="type">type to get description of</param>
        /// <param name="defaultValue">value to return if seeking fails</param>
        /// <returns>String</returns>
        public static string GetDescription( Type type, string defaultValue )
        {
            return GetDescription( type, true, defaultValue );
        }

        /// <summary>
        /// Gets Enum's, Class's Description Attribute's
        /// </summary>
        /// <param name="type">type to get description of</param>
        /// <param name="inherit">whether or not attributes can come as a result of inheritance</param>
        /// <param name="defaultValue">value to return if seeking fails</param>
        /// <returns>String</returns>
        public static string GetDescription( Type type, bool inherit, string defaultValue )
        {
            // Same first-match rule as GetDisplayName: only the first DescriptionAttribute is
            // returned, and inherit lets a base type supply it.
            object[] attributes = type.GetCustomAttributes( typeof( DescriptionAttribute ), inherit );

            if( attributes.Length > 0 )
            {
                return ( (DescriptionAttribute)attributes[0] ).Description;
            }

            return defaultValue;
        }

        #endregion

        #region Category

        /// <summary>
        /// Gets Enum's, Class's Category Attribute's
        /// </summary>
        /// <param name="type">type to get category of</param>
        /// <returns>String</returns>
        public static string GetCategory( Type type )
        {
            return GetCategory( type, true, string.Empty );
        }

        /// <summary>
        /// Gets Enum's, Class's Category Attribute's
        /// </summary>
        /// <param name="type">type to get category of</param>
        /// <param name="defaultValue">value to return if seeking fails</param>
        /// <returns>String</returns>
        public static string GetCategory( Type type, string defaultValue )
        {
            return GetCategory( type, true, defaultValue );
        }

        /// <summary>
        /// Gets Enum's, Class's Category Attribute's
        /// </summary>
        /// <param name="type">type to get category of</param>
        /// <param name="inherit">whether or not attributes can come as a result of inheritance</param>
        /// <param name="defaultValue">value to return if seeking fails</param>
        /// <returns>String</returns>
        public static string GetCategory( Type type, bool inherit, string defaultValue )
        {
            // Only the first CategoryAttribute is read; defaultValue is returned when none is
            // found, even if other attribute types are present.
            object[] attributes = type.GetCustomAttributes( typeof( CategoryAttribute ), inherit );
            if( attributes.Length > 0 )
            {
                return ( (CategoryAttribute)attributes[0] ).Category;
            }

            return defaultValue;
        }

        #endregion

        #region Attributes
        /// <summary>
        /// Gets the instance attribute of a given value.
        /// </summary>
        /// <typeparam name="T">Generic Type, and type to pull for.</typeparam>
        /// <param name="value">value to get attributes for</param>
        /// <returns>The result found or the default value</returns>
        public static T GetAttribute<T>( object value )
        {
            if( value == null )
                return default( T );

            // A null value returns default(T) here, whereas the overload taking defaultValue
            // dereferences the value without a check.
            return GetAttribute<T>( value.GetType(), true, default( T ) );
        }

        /// <summary>
        /// Gets the instance attribute of a given value.
        /// </summary>
        /// <typeparam name="T">Generic Type, and type to pull for.</typeparam>
        /// <param name="value">value to get attributes for</param>
        /// <param name="defaultValue">value to return in the case of error</param>
        /// <returns>The result found or the default value</returns>
        public static T GetAttribute<T>( object value, T defaultValue )
        {
            return GetAttribute<T>( value.GetType(), true, defaultValue );
        }

        /// <summary>
        /// Gets the instance attribute of a given value.
        /// </summary>
        /// <typeparam name="T">Generic Type, and type to pull for.</typeparam>
        /// <param name="type">Type of the attribute to search for.</param>
        /// <returns>The result found or the default value</returns>
        public static T GetAttribute<T>( Type type )
        {
            return GetAttribute<T>( type, true, default( T ) );
        }

        /// <summary>
        /// Gets the instance attribute of a given value.
        /// </summary>
        /// <typeparam name="T">Generic Type, and type to pull for.</typeparam>
        /// <param name="type">Type of the attribute to search for.</param>
        /// <param name="defaultValue">value to return in the case of error</param>
        /// <returns>The result found or the default value</returns>
        public static T GetAttribute<T>( Type type, T defaultValue )
        {
            return GetAttribute<T>( type, true, defaultValue );
        }

        /// <summary>
        /// Gets the instance attribute of a given value.
        /// </summary>
        /// <typeparam name="T">Generic Type, and type to pull for.</typeparam>
        /// <param name="type">Type of the attribute to search for.</param>
        /// <param name="inherit">Whether or not to look into the attributes of parent classes</param>
        /// <param name="defaultValue">value to return in the case of error</param>
        /// <returns>The result found or the default value</returns>
        public static T GetAttribute<T>( Type type, bool inherit, T defaultValue )
        {
            // The cast below is valid because GetCustomAttributes filters on typeof(T), so T must
            // be an attribute type or an interface that attributes implement.
            object[] attributes = type.GetCustomAttributes( typeof( T ), inherit );

            if( attributes.Length > 0 )
                return (T)attributes[0];

            return defaultValue;
        }

        public static T GetAttribute<T>( PropertyInfo property )
        {
            return GetAttribute<T>( property, true, default( T ) );
        }

        public static T GetAttribute<T>( PropertyInfo property, T defaultValue )
        {
            return GetAttribute<T>( property, true, defaultValue );
        }

        public static T GetAttribute<T>( PropertyInfo property, bool inherit, T defaultValue )
        {
            // PropertyInfo.GetCustomAttributes ignores the inherit flag, so attributes on an
            // overridden base property are not found this way.
            object[] attributes = property.GetCustomAttributes( typeof( T ), inherit );

            if( attributes.Length > 0 )
                return (T)attributes[0];

            return defaultValue;
        }
        #endregion

        #region Attribute Arrays
        /// <summary>
        /// Retrieves an array of attributes for a given object
        /// </summary>
        /// <typeparam name="T">Type to pull for</typeparam>
        /// <param name="objectValue">object to get attributes from</param>
        /// <returns>An array of attributes</returns>
        public static T[] GetAttributes<T>( object objectValue )
        {
            return GetAttributes<T>( objectValue.GetType(), true );
        }

        /// <summary>
        /// Retrieves an array of attributes for a given Type
        /// </summary>
        /// <typeparam name="T">Type to pull for</typeparam>
        /// <param name="type">type to get attributes from</param>
        /// <returns>An array of attributes</returns>
        public static T[] GetAttributes<T>( Type type )
        {
            return GetAttributes<T>( type, true );
        }

        /// <summary>
        /// Retrieves an array of attributes for a given Type
        /// </summary>
        /// <typeparam name="T">Type to pull for</typeparam>
        /// <param name="type">type to get attributes from</param>
        /// <param name="inherit">Whether or not to retrieve from parent types as well</param>
        /// <returns>An array of attributes</returns>
        public static T[] GetAttributes<T>( Type type, bool inherit )
        {
            return ConvertObjectArrToTArr<T>( type.GetCustomAttributes( typeof( T ), inherit ) );
        }
        #endregion

        #region Designers

        public static DesignerAttribute[] GetDesigners( object value, Type baseDesignerType )
        {
            return GetDesigners( value, baseDesignerType, true, false );
        }

        public static DesignerAttribute[] GetDesigners( Type valueType, Type baseDesignerType )
        {
            return GetDesigners( valueType, baseDesignerType, true, false );
        }

        public static DesignerAttribute[] GetDesigners( object value, Type baseDesignerType, bool inherit, bool exactInterfaceMatch )
        {
            // A null value gives a null type, which the next overload turns into an empty array.
            return GetDesigners( (value != null ? value.GetType() : null), baseDesignerType, inherit, exactInterfaceMatch );
        }

        public static DesignerAttribute[] GetDesigners( Type valueType, Type baseDesignerType, bool inherit, bool exactInterfaceMatch )
        {
            List<DesignerAttribute> ret = new List<DesignerAttribute>();
            if( valueType != null && baseDesignerType != null )
            {
                // The cast to DesignerAttribute[] is valid because GetCustomAttributes returns an
                // array typed to the requested attribute type.
                DesignerAttribute[] foundAttributes = (DesignerAttribute[])valueType.GetCustomAttributes( typeof( DesignerAttribute ), inherit );

                for( int i = 0; i < foundAttributes.Length; i++ )
                {
                    // The base type name is resolved with Type.GetType, which only finds types in
                    // mscorlib or the calling assembly unless the name is assembly-qualified.
                    // Attributes whose type cannot be resolved are skipped silently.
                    Type designerBaseType = Type.GetType( foundAttributes[i].DesignerBaseTypeName );
                    if( designerBaseType != null )
                    {
                        // Exact mode needs the designer base type to be identical; otherwise any
                        // type assignable to baseDesignerType matches, including derived
                        // interfaces.
                        if( exactInterfaceMatch )
                        {
                            if( designerBaseType == baseDesignerType )
                            {
                                ret.Add( foundAttributes[i] );
                            }
                        }
                        else
                        {
                            if( baseDesignerType.IsAssignableFrom( designerBaseType ) )
                            {
                                ret.Add( foundAttributes[i] );
                            }
                        }
                    }
                }
            }

            return ret.ToArray();
        }

        #endregion

        /// <summary>
        /// Converts and object[] to a T[]
        /// </summary>
        /// <typeparam name="T">type to make t</typeparam>
        /// <param name="objectArray">array to convert(after filtering)</param>
        private static T[] ConvertObjectArrToTArr<T>( object[] objectArray )
        {
            // The array is typed T[] so CopyTo casts each element; it throws if any element is not
            // a T.
            T[] newArray = new T[objectArray.Length];

            objectArray.CopyTo( newArray, 0 );

            return newArray;
        }

    }
}
