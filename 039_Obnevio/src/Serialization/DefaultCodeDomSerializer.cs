using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.CodeDom;
using System.Collections.Generic;
using System.Collections;
using System.Reflection;
using System.Globalization;

using Obnevio.ComponentModel;
namespace Obnevio.Serialization
{
	/// <summary>
	/// Provides an easy to use serializer for CodeDom
	/// </summary>
	public class DefaultCodeDomSerializer : System.ComponentModel.Design.Serialization.CodeDomSerializer
	{

		/// <summary>
		/// method that creates a primitive reference... 
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public delegate CodePrimitiveExpression CreatePrimitiveExpression(object value);


		/// <summary>
		/// A blank statement line
		/// </summary>
		public static readonly CodeSnippetStatement BlankLine = new CodeSnippetStatement(string.Empty);

		/// <summary>
		/// Checks if a type can be serialized
		/// </summary>
		/// <param name="type"></param>
		/// <returns></returns>
		public static bool CanBeSerialized(Type type)
		{
			if (type == null)
			{
				throw ER.NewArgumentNullException("type");
			}

			// GetConstructors returns only public instance constructors, so a type qualifies only
			// if it has a public parameterless constructor; the generated code depends on that.
			ConstructorInfo[] constructors = type.GetConstructors();
			if (constructors == null || constructors.Length == 0)
			{
				return false;
			}

			bool ret = false;
			// The loop stops at the first parameterless constructor found.
			for (int i = 0; i < constructors.Length && ret == false; i++)
			{
				ConstructorInfo constructor = constructors[i];
				if (constructor.IsStatic == false)
				{
					ParameterInfo[] parameters = constructor.GetParameters();
					if (parameters == null || parameters.Length == 0)
					{
						ret = true;
					}
				}
			}
			return ret;
		}


		/// <summary>
		/// checks if a type represents a primitive type
		/// </summary>
		/// <param name="type"></param>
		/// <returns></returns>
		public static bool IsPrimitive(Type type)
		{
			// Nullable<T> is unwrapped so int? counts as primitive exactly when int does. The
			// IsGenericTypeDefinition test keeps the open Nullable<> itself out of this branch.
			if (type.IsGenericType && (type.IsGenericTypeDefinition == false) && (type.GetGenericTypeDefinition() == typeof(Nullable<>))) 
			{
				return IsPrimitive(Nullable.GetUnderlyingType(type));
			}
			// Only these exact types are emitted as literals, because CodePrimitiveExpression can
			// represent them. sbyte and ushort are not listed, so they fall through to the other
			// branches.
			return type == typeof(string)
				|| type == typeof(char)
				|| type == typeof(decimal)
				|| type == typeof(int)
				|| type == typeof(bool)
				|| type == typeof(long)
				|| type == typeof(double)
				|| type == typeof(float)
				|| type == typeof(short)
				|| type == typeof(uint)
				|| type == typeof(ulong)
				|| type == typeof(byte);
		}


		/// <summary>
		/// checks if a type is a special primitive: not a primitive nor an enum
		/// </summary>
		/// <param name="type"></param>
		/// <returns></returns>
		public static bool IsSpecialPrimitiveType(Type type)
		{
			if (type.IsGenericType && type.IsGenericTypeDefinition == false && type.GetGenericTypeDefinition() == typeof(Nullable<>)) 
			{
				return IsSpecialPrimitiveType(Nullable.GetUnderlyingType(type));
			}
			// Covers any Type subclass, such as RuntimeType, because the check uses
			// IsAssignableFrom rather than equality.
			return type == typeof(Guid) || type == typeof(DateTime) || typeof(Type).IsAssignableFrom(type);
		}

		/// <summary>
		/// checks if a type is an enum
		/// </summary>
		/// <param name="type"></param>
		/// <returns></returns>
		public static bool IsEnumType(Type type)
		{
			if (type.IsGenericType && type.IsGenericTypeDefinition == false && type.GetGenericTypeDefinition() == typeof(Nullable<>)) 
			{
				return IsEnumType(Nullable.GetUnderlyingType(type));
			}
			return type.IsEnum;
		}

		/// <summary>
		/// Determines if the list is a list of primitive objects
		/// </summary>
		/// <param name="type"></param>
		/// <returns></returns>
		public static bool IsPrimitiveList(Type type)
		{
			if (type == null)
			{
				throw ER.NewArgumentNullException("type");
			}

			if (type.IsGenericType == true && typeof(IList).IsAssignableFrom(type))
			{
				Type[] args = type.GetGenericArguments();
				// Only single-argument generic lists are treated as primitive lists; anything else
				// is rejected here and may still match the richer list checks.
				if (args.Length > 1 || args.Length == 0)
				{
					return false;
				}
				return IsPrimitive(args[0])
					|| IsSpecialPrimitiveType(args[0]);
			}
			return false;
		}

		/// <summary>
		/// Determines if the type is an array of primitives
		/// </summary>
		/// <param name="type"></param>
		/// <returns></returns>
		public static bool IsPrimitiveArray(Type type)
		{
			if (type == null)
			{
				throw ER.NewArgumentNullException("type");
			}

			return type.IsArray && (IsPrimitive(type.GetElementType()) || IsSpecialPrimitiveType(type.GetElementType()));
		}

		/// <summary>
		// Check if the type is a serializable collection
		/// Does not create any code here... used for existance
		/// </summary>
		/// <param name="type"></param>
		/// <returns></returns>
		public static bool IsSerializableList(Type type)
		{
			Type serializerType;
			return TryIsSerializableList(type, out serializerType);
		}


		/// <summary>
		/// checks if a type is a serializable dictionary
		/// </summary>
		/// <param name="propertyType"></param>
		/// <returns></returns>
		public static bool IsSerializableDictionary(Type propertyType)
		{
			Type t;
			return TryIsSerializableDictionary(propertyType, out t, out t);
		}

        /// <summary>
        /// checks if a type is a serializable collection
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static bool IsSerialableCollection(Type type)
        {
            Type t;
            return TryIsSerialableCollection(type, out t);
        }

        /// <summary>
        /// checks if a type is serializable type that has an add method
        /// </summary>
        /// <param name="type"></param>
        /// <param name="itemSerializer"></param>
        /// <returns></returns>
        public static bool TryIsSerialableCollection(Type type, out Type itemSerializer)
        {
            if (type == null)
            {
                throw ER.NewArgumentNullException("type");
            }
            itemSerializer = null;

            MethodInfo addMethod = type.GetMethod("Add", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
            if (addMethod == null)
            {
                return false;
            }

            if (type.IsGenericType == true)
            {
                if (typeof(ICollection).IsAssignableFrom(type))
                {
                    Type[] args = type.GetGenericArguments();
                    // A collection whose generic type has zero or several arguments is rejected,
                    // because the single argument is taken as the item type.
                    if (args.Length > 1 || args.Length == 0)
                    {
                        return false;
                    }

                    Type itemType = args[0];
                    if (IsPrimitive(itemType) || IsSpecialPrimitiveType(itemType))
                    {
                        //no seriailization issues here...
                        itemSerializer = typeof(DefaultCodeDomSerializer);
                        return true;
                    }
                    // A non-primitive item type is accepted only if it names a serializer;
                    // otherwise the method returns false.
                    itemSerializer = GetSerializerType(itemType);
                    if (itemSerializer != null)
                    {
                        return true;
                    }
                }
            }
            else
            {
                if (typeof(ICollection).IsAssignableFrom(type))
                {

                    // For a non-generic type, the first implemented interface whose name starts
                    // with ICollection and that is generic supplies the item type. The non-generic
                    // ICollection fails the generic test and is skipped.
                    foreach (Type iType in type.GetInterfaces())
                    {
                        if (iType.IsGenericType == true && iType.Name.StartsWith("ICollection"))
                        {

                            Type[] args = iType.GetGenericArguments();
                            if (args.Length > 1 || args.Length == 0)
                            {
                                // This returns false at the first generic ICollection-like
                                // interface with a bad arity, without looking at any later
                                // interfaces.
                                return false;
                            }

                            Type itemType = args[0];
                            if (IsPrimitive(itemType) || IsSpecialPrimitiveType(itemType))
                            {
                                //no seriailization issues here...
                                return true;
                            }
                            itemSerializer = GetSerializerType(itemType);
                            if (itemSerializer != null)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

		/// <summary>
		/// Tests if a type is a serializable dictionary
		/// </summary>
		/// <param name="type"></param>
		/// <param name="keySerializer"></param>
		/// <param name="valueSerializer"></param>
		/// <returns></returns>
		public static bool TryIsSerializableDictionary(Type type, out Type keySerializer, out Type valueSerializer)
		{
			if (type == null)
			{
				throw ER.NewArgumentNullException("type");
			}

			keySerializer = null;
			valueSerializer = null;
			if (typeof(IDictionary).IsAssignableFrom(type))
			{
				if (type.IsGenericType == false)
				{
					// A non-generic IDictionary has object keys and values, so both fall back to
					// this serializer.
					keySerializer = typeof(DefaultCodeDomSerializer);
					valueSerializer = typeof(DefaultCodeDomSerializer);
					return true;
				}
				else
				{
					Type[] args = type.GetGenericArguments();
					if (args.Length != 2)
					{
						return false;
					}


					Type keyType = args[0];
					// A key that is primitive, special or object needs no serializer and keeps a
					// null keySerializer.
					if (((IsPrimitive(keyType) || IsSpecialPrimitiveType(keyType) || keyType == typeof(object)) == false))
					{
						keySerializer = GetSerializerType(keyType);
						if (keySerializer == null)
						{
							return false;
						}
					}

					Type valueType = args[1];
					// A value type that is primitive, special or object also leaves its serializer
					// null.
					if (((IsPrimitive(valueType) || IsSpecialPrimitiveType(valueType) || valueType == typeof(object)) == false))
					{
						valueSerializer = GetSerializerType(valueType);
						if (valueSerializer == null)
						{
							return false;
						}
					}

					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// checks if a type is a serializable list...
		/// </summary>
		/// <param name="type"></param>
		/// <param name="itemSerializer"></param>
		/// <returns></returns>
		public static bool TryIsSerializableList(Type type, out Type itemSerializer)
		{
			if (type == null)
			{
				throw ER.NewArgumentNullException("type");
			}

			itemSerializer = null;

			if (type.IsGenericType == true)
			{
				if (typeof(IList).IsAssignableFrom(type))
				{
					Type[] args = type.GetGenericArguments();
					if (args.Length > 1 || args.Length == 0)
					{
						return false;
					}


					Type itemType = args[0];
					if (IsPrimitive(itemType) || IsSpecialPrimitiveType(itemType))
					{
						//no seriailization issues here...
						return true;
					}

					itemSerializer = GetSerializerType(itemType);
					if (itemSerializer != null)
					{
						// A generic list of non-primitive items qualifies only when the item type
						// has a resolvable serializer.
						return true;
					}
				}
			}
			else
			{
				if (typeof(IList).IsAssignableFrom(type))
				{
					foreach (Type iType in type.GetInterfaces())
					{
						// The name prefix IList matches IList`1 and any other generic interface
						// whose name begins with IList.
						if (iType.IsGenericType == true && iType.Name.StartsWith("IList"))
						{
							Type[] args = iType.GetGenericArguments();
							if (args.Length > 1 || args.Length == 0)
							{
								return false;
							}

							Type itemType = args[0];
							if (IsPrimitive(itemType) || IsSpecialPrimitiveType(itemType))
							{
								//no seriailization issues here...
								itemSerializer = typeof(DefaultCodeDomSerializer);
								return true;
							}
							else
							{
								itemSerializer = GetSerializerType(itemType);
								if (itemSerializer != null)
								{
									return true;
								}
							}
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Determines if the type is a type that can be serialized
		// thru a collection...
		/// </summary>
		/// <param name="type"></param>
		/// <returns></returns>
		public static bool IsSerializableNonEnumerableType(Type type, out Type itemSerializer)
		{
			itemSerializer = null;
			Type itemType = type;
			if (IsPrimitive(itemType) || IsSpecialPrimitiveType(itemType))
			{
				//no seriailization issues here...
				return true;
			}
			// The type is then built through a parameterless constructor, so a type without a
			// public one is refused even if it has a serializer.
			if (CanBeSerialized(type) == false)
			{
				return false;
			}
			itemSerializer = GetSerializerType(itemType);
			if (itemSerializer != null)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// simple test for array...
		/// </summary>
		/// <param name="type"></param>
		/// <returns></returns>
		public static bool IsSerializableArray(Type type)
		{
			Type temp;
			return TryIsSerializableArray(type, out temp);
		}

		/// <summary>
		/// tests if an array is able to be serialized... 
		/// </summary>
		/// <param name="type"></param>
		/// <param name="itemSerializer"></param>
		/// <returns></returns>
		public static bool TryIsSerializableArray(Type type, out Type itemSerializer)
		{
			if (type == null)
			{
				throw ER.NewArgumentNullException("type");
			}

			itemSerializer = null;
			// Only one-dimensional arrays qualify, because later code indexes with GetLength(0)
			// and a single index.
			if (type.IsArray && type.GetArrayRank() == 1)
			{
				Type itemType = type.GetElementType();
				if (IsPrimitive(itemType) || IsSpecialPrimitiveType(itemType))
				{
					//no seriailization issues here...
					return true;
				}

				itemSerializer = GetSerializerType(itemType);
				if (itemSerializer != null)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// provides an easy way to serialize a primitive list...
		/// </summary>
		/// <param name="manager"></param>
		/// <param name="list"></param>
		/// <returns></returns>
		public static object SerializePrimitiveList(IDesignerSerializationManager manager, object list)
		{
			if (manager == null)
			{
				throw ER.NewArgumentNullException("manager");
			}

			ExpressionContext ctx = manager.Context.Current as ExpressionContext;
			CodeExpression statementExpression = null;
			// The context is used only when its Owner is this exact instance, by reference. A
			// context pushed for some other object yields empty output instead of assignments to
			// the wrong target.
			if (ctx != null && ctx.Owner == list)
			{
				statementExpression = ctx.Expression as CodeExpression;
			}

			if (statementExpression == null)
			{
				// Without a matching target expression there is nothing to assign to, so an empty
				// collection is returned rather than null; callers cast and AddRange the result.
				return new CodeStatementCollection();
			}

			// list must be non-null here, because GetType is called on it.
			Type listType = list.GetType();
			return InternalSerializePrimitiveList(statementExpression, listType, list as IList);
		}

		/// <summary>
		/// provides an easy way to serialize a primitive array
		/// </summary>
		/// <param name="manager"></param>
		/// <param name="array"></param>
		/// <returns></returns>
		public static object SerializePrimitiveArray(IDesignerSerializationManager manager, object array)
		{
			if (manager == null)
			{
				throw ER.NewArgumentNullException("manager");
			}

			ExpressionContext ctx = manager.Context.Current as ExpressionContext;
			CodeExpression statementExpression = null;
			if (ctx != null && ctx.Owner == array)
			{
				statementExpression = ctx.Expression as CodeExpression;
			}

			if (statementExpression == null)
			{
				return new CodeStatementCollection();
			}

			Type type = array.GetType();
			return InternalSerializePrimitiveArray(statementExpression, type, array as Array);
		}

		/// <summary>
		/// Simple serialization of a primitive
		/// </summary>
		/// <param name="manager"></param>
		/// <param name="value"></param>
		/// <returns></returns>
		public static CodeStatementCollection SerializePrimitive(IDesignerSerializationManager manager, object value)
		{
			if (manager == null)
			{
				throw ER.NewArgumentNullException("manager");
			}

			CodeStatementCollection collection = new CodeStatementCollection();

			ExpressionContext ctx = manager.Context.Current as ExpressionContext;
			CodeExpression statementExpression = null;
			if (ctx != null && ctx.Owner == value)
			{
				statementExpression = ctx.Expression as CodeExpression;
			}

			if (statementExpression == null)
			{
				return new CodeStatementCollection();
			}

			// A null value reaching this point is written as a literal null.
			CodePrimitiveExpression idxPrimitive = MakePrimitiveExpression(value);
			CodeAssignStatement idxAssign = new CodeAssignStatement(statementExpression, idxPrimitive);
			collection.Add(idxAssign);
			return collection;
		}



		/// <summary>
		/// serializes the list... passed in...
		/// </summary>
		/// <param name="manager"></param>
		/// <param name="value"></param>
		/// <returns></returns>
		public static object SerializeList(IDesignerSerializationManager manager, object value)
		{
            Type itemSerializer = null;
			if (manager == null)
			{
				throw ER.NewArgumentNullException("manager");
			}

			ExpressionContext ctx = manager.Context.Current as ExpressionContext;
			CodeExpression statementExpression = null;
			if (ctx != null && ctx.Owner == value)
			{
				statementExpression = ctx.Expression as CodeExpression;
			}

			if (statementExpression == null)
			{
				return new CodeStatementCollection();
			}

			// value must be non-null here: a null with a matching context reaches GetType.
			Type type = value.GetType();
			// The more specific checks run first. A generic list of primitives gets the primitive
			// path with no serializer, and the collection path is tried only when the type is not
			// an IList.
			if (IsPrimitiveList(type))
			{
				return SerializePrimitiveList(manager, value);
			}
			else if (TryIsSerializableList(type, out itemSerializer))
			{
				return InternalSerializeList(manager, statementExpression, type, itemSerializer, value as IList);
			}
			else if (TryIsSerialableCollection(type, out itemSerializer))
			{
				return InternalSerializeCollection(manager, statementExpression, type, itemSerializer, value as ICollection);
			}
			return new CodeStatementCollection();
		}

		/// <summary>
		/// serializes an array!...
		/// </summary>
		/// <param name="manager"></param>
		/// <param name="value"></param>
		/// <returns></returns>
		public static object SerializeArray(IDesignerSerializationManager manager, object value)
		{
            Type itemSerializer = null;
            if (manager == null)
			{
				throw ER.NewArgumentNullException("manager");
			}

			ExpressionContext ctx = manager.Context.Current as ExpressionContext;
			CodeExpression statementExpression = null;
			if (ctx != null && ctx.Owner == value)
			{
				statementExpression = ctx.Expression as CodeExpression;
			}

			if (statementExpression == null)
			{
				return new CodeStatementCollection();
			}

			Type type = value.GetType();
			if (IsPrimitiveArray(type))
			{
				return SerializePrimitiveArray(manager, value);
			}
			else if (TryIsSerializableArray(type, out itemSerializer))
			{
				return InternalSerializeArray(manager, statementExpression, type, itemSerializer, value as Array);
			}
			return new CodeStatementCollection();
		}

		/// <summary>
		/// creates an a reference to an enum...
		/// </summary>
		/// <param name="enumType"></param>
		/// <param name="value"></param>
		/// <returns></returns>
		public static CodeExpression CreateEnumReference(Type enumType, object value)
		{
			if (value == null)
			{
				return new CodePrimitiveExpression(null);
			}
			CodeTypeReferenceExpression enumTypeRef = new CodeTypeReferenceExpression(enumType);
			TypeConverter oConverter = TypeDescriptor.GetConverter(enumType);
			if (oConverter == null)
			{
				oConverter = new EnumConverter(enumType);
			}
			// Only enums marked [Flags] are split into OR-ed members. A plain enum value that
			// matches no member still goes through value.ToString(), which yields a number, not a
			// member name.
			if (enumType.IsDefined(typeof(FlagsAttribute), false))
			{
				//create a multi-reference...
				Enum[] enabledEnums = (Enum[])oConverter.ConvertTo(value, typeof(Enum[]));
				// A flags value with no named bits set, such as zero, is emitted as default(T)
				// rather than as a member reference.
				if (enabledEnums.Length == 0)
				{
					return new CodeDefaultValueExpression(new CodeTypeReference(enumType));
				}
				if (enabledEnums.Length == 1)
				{
					return new CodePropertyReferenceExpression(enumTypeRef, enabledEnums[0].ToString());
				}
				else
				{
					Queue<string> names = new Queue<string>();
					foreach (Enum en in enabledEnums)
					{
						names.Enqueue(en.ToString());
					}
					// Builds a left-nested chain of ORs. For the names A, B, C the first two fill
					// Left and Right, and C wraps the result, giving (A | B) | C.
					CodeBinaryOperatorExpression curVal = new CodeBinaryOperatorExpression();
					curVal.Operator = CodeBinaryOperatorType.BitwiseOr;
					while (names.Count > 0)
					{
						// The first node is created empty, so Left and Right must be filled before
						// any wrapping. Otherwise the first name would be ORed with a null
						// operand.
						if (curVal.Left == null)
						{
							curVal.Left = new CodePropertyReferenceExpression(enumTypeRef, names.Dequeue());
						}
						else if (curVal.Right == null)
						{
							curVal.Right = new CodePropertyReferenceExpression(enumTypeRef, names.Dequeue());
						}
						else
						{
							curVal = new CodeBinaryOperatorExpression(curVal, CodeBinaryOperatorType.BitwiseOr, new CodePropertyReferenceExpression(enumTypeRef, names.Dequeue()));
						}
					}
					return curVal;
				}
			}
			else
			{
				// value.ToString() yields the member name for a defined value, and that name
				// becomes the property reference on the enum type.
				return new CodePropertyReferenceExpression(enumTypeRef, value.ToString());
			}
		}


		/***************************************************/
		// do not ref this to root object!!  this prevents cycles...
		/***************************************************/

		/// <summary>
		/// creates a primtive expression...
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public static CodePrimitiveExpression MakePrimitiveExpression(object value)
		{
			return new CodePrimitiveExpression(value);
		}

		/// <summary>
		/// Serializes an object
		/// </summary>
		/// <param name="manager">The serialization manager</param>
		/// <param name="value">the value to serialize</param>
		/// <returns>An object, which should be a statement collection</returns>
		public override object Serialize(IDesignerSerializationManager manager, object value)
		{
			if (manager == null)
			{
				throw ER.NewArgumentNullException("manager");
			}
			CodeStatementCollection collection = new CodeStatementCollection();

			// The marker comment is added first, but the early return below discards it along with
			// everything else when there is no target.
			CodeCommentStatement generatedByContentStatement = new CodeCommentStatement("Generated by the DefaultCodeDomSerializer");
			collection.Add(generatedByContentStatement);

			
			ExpressionContext ctx = manager.Context.Current as ExpressionContext;
			CodeExpression statementExpression = null;
			// The Owner comparison uses reference equality, so for boxed values a caller must pass
			// the same boxed instance it pushed in the context.
			if (ctx != null && ctx.Owner == value)
			{
				statementExpression = ctx.Expression as CodeExpression;
			}

			if (statementExpression == null)
			{
				return new CodeStatementCollection();
			}

			// A null value with a matching context yields target = null, plus the marker comment.
			if (value == null)
			{
				collection.Add(new CodeAssignStatement(statementExpression, MakePrimitiveExpression(value)));
				return collection;
			}

			Type type = value.GetType();
			if (IsPrimitive(type))
			{
				collection.Add(new CodeAssignStatement(statementExpression, MakePrimitiveExpression(value)));
				return collection;
			}
			else if (IsSpecialPrimitiveType(type))
			{
				CodeExpression primitiveRef = CreateSpecialPrimitiveType(type, value);
				CodeAssignStatement primitiveAssign = new CodeAssignStatement(statementExpression, primitiveRef);
				collection.Add(primitiveAssign);
				return collection;
			}
			else
			{
				// Nested objects are rebuilt by calling a parameterless constructor and then
				// setting properties. A type without an accessible parameterless constructor
				// produces code that will not compile.
				CodeObjectCreateExpression className = new CodeObjectCreateExpression(type, new CodeExpression[0]);
				CodeAssignStatement classAssign = new CodeAssignStatement(
					statementExpression,
					className);

				collection.Add(classAssign);
				// GetProperties returns public properties only. Indexers also appear, and they are
				// skipped below because their getter needs index arguments.
				PropertyInfo[] properties = type.GetProperties();
				foreach (PropertyInfo property in properties)
				{
					// Cannot serialize static properties
					if (property.GetGetMethod()?.IsStatic == true) continue;
					if (property.GetSetMethod()?.IsStatic == true) continue;
					if (property.GetIndexParameters().Length > 0) continue;

					MethodInfo getMethod = property.GetGetMethod();

					if (getMethod == null)
					{
						continue;
					}
					MethodInfo setMethod = property.GetSetMethod();
					if (setMethod == null)
					{
						continue;
					}

					if (getMethod != null && setMethod != null)
					{
					
						// An explicit Visible = false hides the property; a missing attribute
						// leaves it serialized.
						PrimitiveSerializationVisbilityAttribute visibilityAttribute = AttributeHelper.GetAttribute<PrimitiveSerializationVisbilityAttribute>(property);
						if (visibilityAttribute != null && visibilityAttribute.Visible == false)
						{
							continue;
						}
						object propVal = getMethod.Invoke(value, null);
						// The declared property type picks the branch, not the runtime type of the
						// value. So an object-typed property holding a string goes to the
						// serializer lookup at the end.
						if (IsPrimitive(property.PropertyType))
						{
							// the reference to the current variable...
							CodePropertyReferenceExpression propertyRef = new CodePropertyReferenceExpression(statementExpression, property.Name);
							CodePrimitiveExpression idxPrimitive = MakePrimitiveExpression(propVal);
							CodeAssignStatement idxAssign = new CodeAssignStatement(propertyRef, idxPrimitive);

							collection.Add(idxAssign);
						}
						else if (IsSpecialPrimitiveType(property.PropertyType))
						{
							// the reference to the current variable...
							CodePropertyReferenceExpression propertyRef = new CodePropertyReferenceExpression(statementExpression, property.Name);
							CodeExpression typePrimitive = CreateSpecialPrimitiveType(property.PropertyType, propVal);

							CodeAssignStatement idxAssign = new CodeAssignStatement(propertyRef, typePrimitive);
							collection.Add(idxAssign);
						}
						else if (IsSerializableArray(property.PropertyType))
						{

							// the reference to the current variable...
							CodePropertyReferenceExpression propertyRef = new CodePropertyReferenceExpression(statementExpression, property.Name);

							// The pushed context's Owner is propVal, so SerializeArray finds its
							// target. Pop must follow each Push, or later siblings would see a
							// stale context.
							ExpressionContext pushedExpressionContext = new ExpressionContext(propertyRef, propertyRef.GetType(), propVal);
							if (propVal != null)
							{
								//Role a new Context...
								manager.Context.Push(pushedExpressionContext);
								//Simple Array Serialization...
								collection.AddRange((CodeStatementCollection)SerializeArray(manager, propVal)); //Cast is dependent on the RSI guarentee above!
								manager.Context.Pop();
							}
						}
						else if (IsSerializableList(property.PropertyType))
						{
							// A null list is skipped entirely, so the property keeps whatever
							// value the constructor gave it.
							IList list = propVal as IList;
							// the reference to the current variable...
							CodePropertyReferenceExpression propertyRef = new CodePropertyReferenceExpression(statementExpression, property.Name);

							ExpressionContext pushedExpressionContext = new ExpressionContext(propertyRef, propertyRef.GetType(), list);
							if (list != null)
							{
								//Role a new Context...
								manager.Context.Push(pushedExpressionContext);
								//Simple Array Serialization...
								collection.AddRange((CodeStatementCollection)SerializeList(manager, list));
								manager.Context.Pop();
							}
						}
						else if (IsEnumType(property.PropertyType))
						{
							// the reference to the current variable...
							CodeExpression enumReference = CreateEnumReference(Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType, propVal);
							CodeAssignStatement idxAssign = new CodeAssignStatement(
								new CodePropertyReferenceExpression(statementExpression, property.Name),
								enumReference);
							collection.Add(idxAssign);
						}
						else
						{
							// A type marked PrimitiveSerializable is handled by this class when
							// the manager offers no CodeDom serializer of its own. When neither
							// applies, the property is silently left out.
							object[] attrCustomType = property.PropertyType.GetCustomAttributes(typeof(PrimitiveSerializableAttribute), true);
							CodeDomSerializer propSerializer = manager.GetSerializer(property.PropertyType, typeof(CodeDomSerializer)) as CodeDomSerializer;
							if (attrCustomType != null && attrCustomType.Length > 0 && propSerializer == null)
							{
								propSerializer = new DefaultCodeDomSerializer();
							}
							if (propSerializer != null)
							{
								// the reference to the current variable...
								CodePropertyReferenceExpression propertyRef = new CodePropertyReferenceExpression(statementExpression, property.Name);

								ExpressionContext pushedExpressionContext = new ExpressionContext(propertyRef, propertyRef.GetType(), propVal);
								//Role a new Context...
								manager.Context.Push(pushedExpressionContext);
								//Simple Object Serialization...
								collection.AddRange((CodeStatementCollection)propSerializer.Serialize(manager, propVal)); //Use the manager... No RSI gurantee!!
								manager.Context.Pop();
							}
						}
					}
				}

				// The blank line separates one object's setup from the next in the generated code.
				collection.Add(BlankLine);
				return collection;
			}
		}

		/// <summary>
		/// This is intended to be used by special primitive types... that require
		/// more complex semantics...
		/// </summary>
		public static CodeExpression CreateSpecialPrimitiveType(Type propType, object value)
		{
			if (value == null)
			{
				return new CodePrimitiveExpression(null);
			}

			if (propType == typeof(Guid))
			{
				Guid guidValue = (Guid)value;
				// The Guid travels as its string form, and the generated code rebuilds it with new
				// Guid(string).
				CodePrimitiveExpression primitive = new CodePrimitiveExpression(guidValue.ToString());
				return new CodeObjectCreateExpression(typeof(Guid), primitive);
			}
			else if (propType == typeof(DateTime))
			{
				DateTime dateVal = (DateTime)value;
				// InvariantCulture and RoundtripKind in the generated call must match how the
				// date string is produced just below; otherwise the parse would shift or fail.
				CodeExpression cultureInfoReference = new CodePropertyReferenceExpression(new CodeTypeReferenceExpression(typeof(CultureInfo)), "InvariantCulture");
				CodeExpression datesStylesReference = new CodeFieldReferenceExpression(new CodeTypeReferenceExpression(typeof(DateTimeStyles)), "RoundtripKind");

				// The date is written in the round-trip format with the invariant culture, keeping
				// fractional seconds and kind. The generated Parse call reads it back with
				// RoundtripKind, so the value survives a change of time zone or locale.
				CodeExpression primitiveDate = new CodePrimitiveExpression(dateVal.ToString("o", CultureInfo.InvariantCulture));
				return new CodeMethodInvokeExpression(new CodeTypeReferenceExpression(typeof(DateTime)),
					"Parse",
					primitiveDate,
					cultureInfoReference,
					datesStylesReference);
			}
			else if (typeof(Type).IsAssignableFrom(propType))
			{
				// Type references are stored by assembly-qualified name and resolved through
				// TypeGetter.GetType when the generated code runs.
				CodePrimitiveExpression primitive = new CodePrimitiveExpression(((Type)value).AssemblyQualifiedName);
				return new CodeMethodInvokeExpression(
					new CodeTypeReferenceExpression(typeof(TypeGetter)),
					"GetType",
					primitive);
			}
			// Look for a nullable type, and get the underlying if present.
			else if (propType.IsGenericType && propType.IsGenericTypeDefinition == false && propType.GetGenericTypeDefinition() == typeof(Nullable<>))
			{
				var underlyingType = Nullable.GetUnderlyingType(propType);
				return CreateSpecialPrimitiveType(underlyingType, value);
			}
			// Any type that is not Guid, DateTime, a Type or a Nullable of these is emitted as
			// null.
			return new CodePrimitiveExpression(null);
		}

		/// <summary>
		/// performs serialization of an Array
		/// </summary>
		/// <param name="manager"></param>
		/// <param name="propRef"></param>
		/// <param name="propType"></param>
		/// <param name="itemSerializer"></param>
		/// <param name="array"></param>
		/// <returns></returns>
		protected static object InternalSerializeArray(IDesignerSerializationManager manager, CodeExpression propRef, Type propType, Type itemSerializer, Array array)
		{
            // Initialize collection for new statements
            CodeStatementCollection collection = new CodeStatementCollection();

            // Create the new array with the source length
			CodePrimitiveExpression primitiveCount = new CodePrimitiveExpression(array.GetLength(0));
			// The array is created with only the length; each element is built into its own local
			// variable and assigned by index below.
			CodeArrayCreateExpression arrayCreationExpression = new CodeArrayCreateExpression(propType, primitiveCount);

            CodeAssignStatement arrayAssignment = new CodeAssignStatement(propRef, arrayCreationExpression);
			collection.Add(arrayAssignment);

            // Initialize serializer instance
			CodeDomSerializer serializer = Activator.CreateInstance(itemSerializer) as CodeDomSerializer;

            // Get element type
			Type itemType = propType.GetElementType();

			// Initialize variable name provider to avoid conflicts 
			ITypeVariableProvider nameProvider = (ITypeVariableProvider)manager.GetService(typeof(ITypeVariableProvider));
			// Unique local names come from the ITypeVariableProvider service, and array
			// serialization cannot proceed without it.
			if (nameProvider == null)
			{
				throw ER.NewInvalidOperationException(110, new object[] { itemType.Name });
			}

            // For each item in the array
            for (int i = 0; i < array.GetLength(0); i++)
            {
				// Get a new variable name for the item reference and add the necessary declaration
				string varName =  nameProvider.RequestName(itemType);
                CodeVariableDeclarationStatement varDeclaration = new CodeVariableDeclarationStatement(itemType, varName);
                collection.Add(varDeclaration);

                // Create an expression for the item reference and add serialization statements
                CodeVariableReferenceExpression itemRef = new CodeVariableReferenceExpression(varName);
                // Each element gets its own context pointing at its local variable, so the item
                // serializer assigns into that variable.
                ExpressionContext newExpressionContext = new ExpressionContext(itemRef, typeof(CodeVariableReferenceExpression), array.GetValue(i));
				manager.Context.Push(newExpressionContext);
				// Every element, including a null one, goes through the item serializer; a null
				// element yields its assignment to null.
				collection.AddRange((CodeStatementCollection)serializer.Serialize(manager, array.GetValue(i)));
				manager.Context.Pop();

                // Create an reference to the array element and set it to point to the item using the item local variable
                CodePrimitiveExpression index = MakePrimitiveExpression(i);
				CodeArrayIndexerExpression arrayIndexer = new CodeArrayIndexerExpression(propRef, index);
				CodeAssignStatement arrayAssignmentMember = new CodeAssignStatement(arrayIndexer, itemRef);
				collection.Add(arrayAssignmentMember);
			}

            // Return collection of statements
            return collection;
		}


		/// <summary>
		/// performs serialization of a dictionary
		/// </summary>
		/// <param name="manager"></param>
		/// <param name="propRef"></param>
		/// <param name="propType"></param>
		/// <param name="keySerializerType"></param>
		/// <param name="valueSerializerType"></param>
		/// <param name="dictionary"></param>
		/// <returns></returns>
		protected static object InternalSerializeDictionary(IDesignerSerializationManager manager, CodeExpression propRef, Type propType, Type keySerializerType, Type valueSerializerType, IDictionary dictionary)
		{
			CodeStatementCollection collection = new CodeStatementCollection();
			CodeObjectCreateExpression newProperty = new CodeObjectCreateExpression(propType);


			CodeAssignStatement propertyAssign = new CodeAssignStatement(propRef, newProperty);
			collection.Add(propertyAssign);

			CodeMethodReferenceExpression methodRef = new CodeMethodReferenceExpression(propRef, "Add");

			CodeDomSerializer keySerializer = Activator.CreateInstance(keySerializerType) as CodeDomSerializer;
			CodeDomSerializer valueSerializer = Activator.CreateInstance(valueSerializerType) as CodeDomSerializer;

			// Only keys and values that need a local variable use the provider; primitive, special
			// and enum items never touch it.
			ITypeVariableProvider tvp = (ITypeVariableProvider)manager.GetService(typeof(ITypeVariableProvider));

			// The Add calls follow the enumeration order of the dictionary's keys.
			foreach (object key in dictionary.Keys)
			{
				object val = dictionary[key];
				CodeExpression keyRef = CraftReference(key, keySerializer, tvp, manager, collection);
				// CraftReference never returns null, so every entry produces an Add call.
				if (keyRef != null)
				{
					CodeExpression valRef = CraftReference(val, valueSerializer, tvp, manager, collection);
					if (valRef != null)
					{
						// Add them to the dictionary
						CodeMethodInvokeExpression invokeAdd = new CodeMethodInvokeExpression(methodRef, keyRef, valRef);
						collection.Add(invokeAdd);
					}
				}
			}
			return collection;
		}

		///
		/// <summary>
		/// checks if an item is primitive.. if it is no complex declarations are needed...
		/// otherwise complex declarations are needed...
		/// </summary>
		/// <param name="item"></param>
		/// <param name="serializer"></param>
		/// <param name="nameProvider"></param>
		/// <param name="manager"></param>
		/// <param name="collection"></param>
		/// <returns></returns>
		protected static CodeExpression CraftReference(object item, CodeDomSerializer serializer, ITypeVariableProvider nameProvider, IDesignerSerializationManager manager, CodeStatementCollection collection)
		{
			// Literals, special types and enums are inlined as expressions. Only other objects get
			// a declared local that the serializer fills, and that declaration must come before
			// the Add that uses it.
			CodeExpression itemRef = null;
			if (item == null)
			{
				itemRef = new CodePrimitiveExpression(null);
			}
			else
			{
				Type type = item.GetType();
				if (IsPrimitive(type))
				{
					itemRef = MakePrimitiveExpression(item);
				}
				else if (IsSpecialPrimitiveType(type))
				{
					itemRef = CreateSpecialPrimitiveType(type, item);
				}
				else if (IsEnumType(type))
				{
					itemRef = CreateEnumReference(type, item);
				}
				else
				{
					// The declaration uses the runtime type of the item, not the declared item
					// type, so a subclass instance is declared as the subclass.
					string varName = nameProvider.RequestName(type);
					CodeVariableDeclarationStatement decl = new CodeVariableDeclarationStatement(type, varName);
					collection.Add(decl);
					itemRef = new CodeVariableReferenceExpression(varName);
					ExpressionContext newExpressionContext = new ExpressionContext(itemRef, typeof(CodeVariableReferenceExpression), item);
					manager.Context.Push(newExpressionContext);
					collection.AddRange((CodeStatementCollection)serializer.Serialize(manager, item));
					manager.Context.Pop();
				}
			}
			return itemRef;
		}


		/// <summary>
		/// performs serialization of a List
		/// </summary>
		/// <param name="manager"></param>
		/// <param name="propRef"></param>
		/// <param name="propType"></param>
		/// <param name="itemSerializer"></param>
		/// <param name="list"></param>
		/// <returns></returns>
		protected static object InternalSerializeList(IDesignerSerializationManager manager, CodeExpression propRef, Type propType, Type itemSerializer, IList list)
		{
			CodeStatementCollection collection = new CodeStatementCollection();
			CodeObjectCreateExpression newProperty = new CodeObjectCreateExpression(propType);


			CodeAssignStatement propertyAssign = new CodeAssignStatement(propRef, newProperty);
			collection.Add(propertyAssign);

			CodeMethodReferenceExpression methodRef = new CodeMethodReferenceExpression(propRef, "Add");

			CodeDomSerializer serializer = Activator.CreateInstance(itemSerializer) as CodeDomSerializer;

			ITypeVariableProvider nameProvider = (ITypeVariableProvider)manager.GetService(typeof(ITypeVariableProvider));
			for (int i = 0; i < list.Count; i++)
			{
				// Items reach Add in list order, and any local declarations for an item precede
				// its Add call.
				CodeExpression listItemRef = CraftReference(list[i], serializer, nameProvider, manager, collection);

				CodeMethodInvokeExpression invokeAdd = new CodeMethodInvokeExpression(
					methodRef,
					listItemRef);
				collection.Add(invokeAdd);
			}
			return collection;
		}

		/// <summary>
		/// performs serialization of a Collection...
		/// </summary>
		/// <param name="manager"></param>
		/// <param name="propRef"></param>
		/// <param name="propType"></param>
		/// <param name="itemSerializer"></param>
		/// <param name="collection"></param>
		/// <returns></returns>
		protected static object InternalSerializeCollection(IDesignerSerializationManager manager, CodeExpression propRef, Type propType, Type itemSerializer, ICollection collection)
		{
			CodeStatementCollection result = new CodeStatementCollection();
			CodeObjectCreateExpression newProperty = new CodeObjectCreateExpression(propType);

			CodeAssignStatement propertyAssign = new CodeAssignStatement(propRef, newProperty);
			result.Add(propertyAssign);

			CodeMethodReferenceExpression methodRef = new CodeMethodReferenceExpression(propRef, "Add");

			// The first non-null item supplies a fallback type. Null items then reuse the last
			// type seen, so the declaration for a null is typed like its neighbour.
			Type type = null;
			if (collection.Count > 0)
			{
				foreach (var item in collection)
				{
					if (item != null)
					{
						type = item.GetType();
						break;
					}
				}
			}

			CodeDomSerializer serializer = Activator.CreateInstance(itemSerializer) as CodeDomSerializer;
			ITypeVariableProvider nameProvider = (ITypeVariableProvider)manager.GetService(typeof(ITypeVariableProvider));
			if (nameProvider == null)
			{
				// When the collection is empty or all null, type is still null here, so type.Name
				// would throw before the intended exception is created.
				throw ER.NewInvalidOperationException(110, new object[] { type.Name });
			}
			foreach (Object item in collection)
			{
				if (item != null)
				{
					type = item.GetType();
				}
				// Unlike lists, every collection item, even a primitive or a null, gets its own
				// local variable filled by the item serializer.
				string varName = nameProvider.RequestName(type);
				CodeVariableDeclarationStatement decl = new CodeVariableDeclarationStatement(type, varName);
				result.Add(decl);
				CodeVariableReferenceExpression itemRef = new CodeVariableReferenceExpression(varName);
				ExpressionContext newExpressionContext = new ExpressionContext(itemRef, typeof(CodeVariableReferenceExpression), item);
				manager.Context.Push(newExpressionContext);
				result.AddRange((CodeStatementCollection)serializer.Serialize(manager, item));
				manager.Context.Pop();

				CodeMethodInvokeExpression invokeAdd = new CodeMethodInvokeExpression(methodRef, itemRef);
				result.Add(invokeAdd);
			}
			return result;
		}

		/// <summary>
		/// performs serialization of a Primitive Array
		/// </summary>
		/// <param name="propRef"></param>
		/// <param name="propType"></param>
		/// <param name="array"></param>
		/// <returns></returns>
		private static object InternalSerializePrimitiveArray(CodeExpression propRef, Type propType, Array array)
		{
			CodeStatementCollection collection = new CodeStatementCollection();
			// Elements are inlined into a single array initializer, so no local variables are
			// needed for primitive arrays.
			List<CodeExpression> arrayContents = new List<CodeExpression>(array.Length);

			for (int i = 0; i < array.GetLength(0); i++)
			{
				CodeExpression retExpr = null;
				// The element type is checked per element; the special path turns Guid, DateTime
				// and Type values into constructor or parse calls.
				if (IsSpecialPrimitiveType(propType.GetElementType()))
				{
					retExpr = CreateSpecialPrimitiveType(propType.GetElementType(), array.GetValue(i));
				}
				else
				{
					retExpr = MakePrimitiveExpression(array.GetValue(i));
				}
				arrayContents.Add(retExpr);
			}

			CodeArrayCreateExpression arrayCreationExpression = new CodeArrayCreateExpression(propType, arrayContents.ToArray());
			CodeAssignStatement arrayAssignment = new CodeAssignStatement(propRef, arrayCreationExpression);
			collection.Add(arrayAssignment);
			return collection;
		}

		/// <summary>
		/// performs serialization of a Primitive list
		/// </summary>
		/// <param name="propRef"></param>
		/// <param name="propType"></param>
		/// <param name="list"></param>
		/// <returns></returns>
		private static object InternalSerializePrimitiveList(CodeExpression propRef, Type propType, IList list)
		{
			CodeStatementCollection collection = new CodeStatementCollection();

			// Unlike the primitive array path, primitive lists carry the marker comment.
			CodeCommentStatement generatedByContentStatement = new CodeCommentStatement("Generated by the DefaultCodeDomSerializer");
			collection.Add(generatedByContentStatement);
			
			
			CodeObjectCreateExpression newProperty = new CodeObjectCreateExpression(propType);
			CodeAssignStatement propertyAssign = new CodeAssignStatement(propRef, newProperty);
			collection.Add(propertyAssign);

			CodeMethodReferenceExpression methodRef = new CodeMethodReferenceExpression(propRef, "Add");
			for (int i = 0; i < list.Count; i++)
			{
				CodeExpression exepr = null;
				// Assumes a generic list with one argument, which IsPrimitiveList ensures before
				// this is reached.
				if (IsSpecialPrimitiveType(propType.GetGenericArguments()[0]))
				{
					exepr = CreateSpecialPrimitiveType(propType.GetGenericArguments()[0], list[i]);
				}
				else
				{
					exepr = MakePrimitiveExpression(list[i]);
				}
				CodeMethodInvokeExpression invokeAdd = new CodeMethodInvokeExpression(methodRef, exepr);
				collection.Add(invokeAdd);
			}
			return collection;
		}



		/// <summary>
		/// retrieves the serializer type... not very efficient but works for this model...
		/// </summary>
		/// <param name="type"></param>
		/// <returns></returns>
		private static Type GetSerializerType(Type type)
		{
			// Returns null when the type names no serializer: the first
			// DesignerSerializerAttribute wins only if its base type resolves to a
			// CodeDomSerializer, otherwise a PrimitiveSerializableAttribute falls back to this
			// class.
			object[] attrs = type.GetCustomAttributes(typeof(DesignerSerializerAttribute), true);
			Type itemSerializer = null;
			if (attrs != null && attrs.Length > 0)
			{
				DesignerSerializerAttribute designerSerializer = attrs[0] as DesignerSerializerAttribute;
				// If the base type name does not resolve, IsAssignableFrom receives null and
				// returns false, so the PrimitiveSerializableAttribute fallback is tried next.
				Type baseTypeSerializer = TypeGetter.GetType(designerSerializer.SerializerBaseTypeName);
				if (typeof(CodeDomSerializer).IsAssignableFrom(baseTypeSerializer))
				{
					itemSerializer = TypeGetter.GetType(designerSerializer.SerializerTypeName);
				}
			}
			// A DesignerSerializerAttribute naming a non-CodeDom serializer does not block the
			// fallback to this class.
			if (itemSerializer == null)
			{
				attrs = type.GetCustomAttributes(typeof(PrimitiveSerializableAttribute), true);
				if (attrs != null && attrs.Length > 0)
				{
					itemSerializer = typeof(DefaultCodeDomSerializer);
				}
			}
			return itemSerializer;
		}
	}
}
