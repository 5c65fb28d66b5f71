using System;
using System.Collections.Generic;
using System.ComponentModel.Design.Serialization;
using System.CodeDom;

namespace Obnevio.Serialization
{
    /// <summary>
    /// The designer serializer does not currently serialize Lists of primitives / non-system types. So
    /// that the Extended Archive Component works properly, a serializer was created.
    /// </summary>
    public class ListPrimitiveObjectSerializer
    {
        #region Private Fields

        /// <summary>
        /// The reference passed in is kept, not copied, so later changes to the list show in
        /// InvalidTypes and Serialize.
        /// </summary>
        private List<object> theList;

        #endregion

        #region Constructors

        /// <summary>
        /// Initalizes a new object of ListPrimitiveObjectSerializer with
        /// the list passed in.
        /// </summary>
        /// <param name="list">The list to serialize.</param>
        public ListPrimitiveObjectSerializer(List<object> list)
        {
            // A null list is accepted here but makes InvalidTypes and Serialize throw when
            // enumerated.
            theList = list;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// This property returns a list of types that are not primitive, however cannot be serialized
        /// with the Designer serializer. In this case it returns a list of illegal items.
        /// </summary>
        public List<Type> InvalidTypes
        {
            get
            {                
                // A new list is built on each get; nulls are skipped and each offending item adds
                // its type, so duplicates can appear.
                List<Type> types = new List<Type>();
                foreach (object value in theList)
                {
                    if (value != null)
                    {
                        Type type = value.GetType();

                        // For this class, we can only serialize primitive types like System,
                        // so if the type is something else, we'll add it to types list as
                        // invalid.
                        if (DefaultCodeDomSerializer.IsPrimitive(type) == false && type.IsEnum == false)
                            types.Add(type);
                    }
                }

                // Only items that Serialize would drop are reported here; enums and primitives
                // such as strings are not.
                return types;
            }
        }

        #endregion

        #region Public Serializer Methods

        /// <summary>
        /// This method will convert a <see cref="List{T}"/>of type object into a CodeDOM
        /// representation.
        /// </summary>
        /// <param name="listReference">The reference to the <see cref="CodeExpression"/>that has the <see cref="List{T}"/>.</param>
        /// <returns>A <see cref="CodeStatementCollection"/>containing CodeStatements of the <see cref="List{T}"/>.</returns>
        public CodeStatementCollection Serialize(CodeExpression listReference)
        {
            CodeStatementCollection statements = new CodeStatementCollection();

            // This serialization code works because we are willing to assume that the List<T>
            // type has the Add method with signature { object List<T>::Add(object value) }
            CodePrimitiveExpression count = new CodePrimitiveExpression(theList.Count);
            // The list count is passed as the initial capacity, so three items generate new
            // List<object>(3).
            CodeObjectCreateExpression theObjectCreate = new CodeObjectCreateExpression(typeof(List<object>), count);
            CodeAssignStatement theAssign = new CodeAssignStatement(listReference, theObjectCreate);
            // The assignment must come first so that the Add calls below target the newly created
            // list.
            statements.Add(theAssign);

            // Begin generation of statements to serialize the elements of the object
            CodeMethodReferenceExpression addRef = new CodeMethodReferenceExpression(listReference, "Add");
            foreach (object value in theList)
            {
                // Don't serialze Nulls
                if (value != null)
                {
                    Type type = value.GetType();
                    // Items that are neither primitive by this test nor enums produce no statement
                    // and are dropped without any report.
                    if (DefaultCodeDomSerializer.IsPrimitive(type) == true)
                    {
                        // The item is a primitve type
                        CodePrimitiveExpression expression = new CodePrimitiveExpression(value);
                        CodeMethodInvokeExpression invoke = new CodeMethodInvokeExpression(addRef, expression);
                        statements.Add(invoke); 
                    }
                    else if (type.IsEnum == true)
                    {
                        // The item is an enum
                        CodeExpression enumRefernce = DefaultCodeDomSerializer.CreateEnumReference(type, value);
                        CodeMethodInvokeExpression invoke = new CodeMethodInvokeExpression(addRef, enumRefernce);
                        statements.Add(invoke); 
                    }
                }
            }

            return statements;
        }
        #endregion
    }
}
