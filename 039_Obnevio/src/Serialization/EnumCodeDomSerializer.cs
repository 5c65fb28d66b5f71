using System;
using System.Collections;
using System.ComponentModel.Design.Serialization;
using System.CodeDom;
using System.CodeDom.Compiler;
using Microsoft.Win32;
using System.Reflection;
using System.Security;

namespace Obnevio.Serialization
{
    /// <summary>
    /// Used to serialize enums that the DefaultSerializer is unable to serialize.
    /// </summary>
    [Obsolete("Use the DefaultCodeDomSerializer")]
    public static class EnumCodeDomSerializer
    {
        #region Public Methods

        /// <summary>
        /// Checks to see if a CLR type is an <see cref="System.Enum"/>.
        /// </summary>
        /// <param name="type">The <see cref="System.Type"/> that is checked.</param>
        /// <returns>A <para/><see cref="true"/> if the type is an enum, otherwise it'll return <para/><see cref="false"/>.</returns>
        public static bool IsEnum(Type type)
        {
            // Null is rejected up front so callers get an argument error naming the parameter
            // rather than a null reference from the property access.
            if (type == null)
                throw ER.NewArgumentNullException("type");

            // Only the type itself is tested; an array or list of enums returns false here and
            // needs IsEnumArray or IsEnumList.
            return type.IsEnum;
        }

        /// <summary>
        /// This function takes an a CLR type and tests to see if its an array of enums.
        /// </summary>
        /// <param name="type">The type to that we wish to see if its an enum array.</param>
        /// <returns>A <para/><see cref="true"/> if the type is an enum array, otherwise it returns <para/><see cref="false"/>.</returns>
        public static bool IsEnumArray(Type type)
        {
            // Null is rejected before any reflection call so the argument error names the
            // parameter.
            if (type == null)
                throw ER.NewArgumentNullException("type");

            // Check the type to be an array of enum values
            if (type.IsArray != true || IsEnum(type.GetElementType()) != true || type.GetArrayRank() != 1)
                return false;
            
            // Reached only for a single-dimension array whose element type is an enum; jagged or
            // multi-rank arrays such as MyEnum[,] return false above.
            return true;
        }

        /// <summary>
        /// This method will check to see if a type is a generic <see cref="IList"/>.
        /// </summary>
        /// <param name="type">The <see cref="Type"/> that we want to check.</param>
        /// <returns>True if the type is a generic list of a single enum type, otherwise false.</returns>
        public static bool IsEnumList(Type type)
        {
             // A null type is rejected here rather than returning false, so callers must check
             // before passing reflected types.
             if (type == null)
                throw ER.NewArgumentNullException("type");

            // Check the type. I would like to get a class inheriting from GenericList and check
            // to see if were in that type, however because we have a strongly typed generic
            // list class, we would have to have a class for every type of list. By using
            // generic reflection I can simplify this.

            // Check for IList type
            if (type.IsGenericType && typeof(IList).IsAssignableFrom(type))
            {
                // Check for a generic type of Enum
                Type[] types = type.GetGenericArguments();

                // Currently, I don't want a mixed type list
                if (types.Length > 1 || types.Length == 0)
                    return false;

                // Check to see if the type is an enum, the list only allows one type
                return types[0].IsEnum;
            }

            // May not to be able to serialize this
            return false;
        }

        /// <summary>
        /// This method will serialize trickier enums that will have statements such as :
        /// (Enum1 | Enum2) and such. These types cannot be serialized with the default serializer
        /// so they must be handled in a special way.
        /// </summary>
        /// <param name="manager">The <see cref="IDesignerSerializationManager"/> that is serializing the application.</param>
        /// <param name="value">The <see cref="object"/> containing the value.</param>
        /// <returns>A <see cref="CodeStatementCollection"/>. containing CodeStatements of the specified value.</returns>
        public static CodeStatementCollection SerializeEnum(IDesignerSerializationManager manager, object value)
        {
            // Only the manager is checked; a null value simply fails the owner match below and
            // leaves expression null.
            if (manager == null)
                throw ER.NewArgumentNullException("manager");

            // Try to get to the root and see if we can find a statement to latch on to
            ExpressionContext context = manager.Context.Current as ExpressionContext;
            CodeExpression expression = null;
            // The context expression is used only when the current context belongs to this exact
            // value, compared by reference.
            if (context != null && context.Owner == value) expression = context.Expression;

            // The result is always an empty collection; no statement is produced from the
            // expression found above.
            return new CodeStatementCollection();
        }

        #endregion
    }
}
