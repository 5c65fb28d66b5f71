using System.Collections.Generic;
using System.Text;
using System;

// data-based enums.
// An enum containing a value for indexing and context, as well as some data.
// This can be used to simulate many different things, from
// + an enum for which each item has an additional value (enum with value)
// + a mapping from one type of data value to another
namespace Obnevio.ComponentModel
{
	/// <summary>
	/// A generic enum which allows for adding additional information to each enum element.
	/// </summary>
	/// <typeparam name="T">type of the enum value.</typeparam>
	/// <typeparam name="Y">type of the enum data.</typeparam>
	public class EnumWithData<T, Y> : IEnumWithData,
		IEquatable<EnumWithData<T, Y>>, IComparable
	{
		/// <summary>
		/// Instantiates a new EnumWithData object which has no value.
		/// </summary>
		public EnumWithData()
		{
		}
		/// <summary>
		/// Instantiates a new EnumWithData object with no data.
		/// </summary>
		/// <param name="enumValue">the enum value.</param>
		public EnumWithData(T enumValue) 
		{
			EnumValue = enumValue;
		}
		/// <summary>
		/// Instantiate a new EnumWithData with its equivalent enum value and data.
		/// </summary>
		/// <param name="enumValue">the enum value.</param>
		/// <param name="enumData">the enum data.</param>
		public EnumWithData(T enumValue, Y enumData)
		{
			EnumValue = enumValue;
			EnumData = enumData;
		}

		/// <summary>
		/// The constant enum value.
		/// </summary>
		public T EnumValue
		{
			get
			{
				return enumValue;
			}
			set
			{
				enumValue = value;
			}
		}

		/// <summary>
		/// The data to be associated with the enum value.
		/// </summary>
		public Y EnumData
		{
			get
			{
				return enumData;
			}
			set
			{
				enumData = value;
			}
		}

		/// <summary>
		/// Explicit members box values; the setter casts, so a wrong type throws
		/// InvalidCastException, and null throws when T is a value type.
		/// </summary>
		object IEnumWithData.EnumValue
		{
			get
			{
				return EnumValue;
			}
			set
			{
				EnumValue = (T)value;
			}
		}

		object IEnumWithData.EnumData
		{
			get
			{
				return EnumData;
			}
			set
			{
				EnumData = (Y)value;
			}
		}

		/// <summary>
		/// String representation.
		/// </summary>
		/// <returns>This object's value types, values and enum types, empty string.</returns>
		public override string ToString()
		{
			StringBuilder temp = new StringBuilder();
			// For example value 3 with data "abc" gives "3; abc"; null data gives just "3".
			if (enumValue != null)
			{
				temp.Append(enumValue.ToString());
			}

			if(enumData!=null)
			{
				temp.Append("; ");
				temp.Append(enumData.ToString());
			}

			return temp.ToString();
		}

		/// <inheritdoc/>
		/// <returns>EnumValue.</returns>
		public override int GetHashCode()
		{
			// Uses only EnumValue, so equal objects share a hash; items differing only in data
			// collide but stay distinct.
			return EnumValue == null ? 0 : EnumValue.GetHashCode();
		}

		/// <summary>
		/// Whether or not this object is equal to another
		/// </summary>
		/// <param name="obj">the object to compare with.</param>
		/// <returns>true if equal.</returns>
		public override bool Equals(object obj)
		{
			if (obj is EnumWithData<T, Y>)
			{
				return Equals((EnumWithData<T, Y>)obj);
			}
			else
			{
				// Reached only for null or a different type, where reference equality gives false.
				return base.Equals(obj);
			}
		}

		#region IEquatable<EnumWithData<T,Y>> Members
		/// <summary>
		/// Whether the value of this enum, and its data are the same.
		/// </summary>
		/// <param name="other">the object to compare with.</param>
		/// <returns>true if equal.</returns>
		public bool Equals(EnumWithData<T, Y> other)
		{
			if (other == null)
			{
				return false;
			}
			// Uses Comparer<T>.Default, so a T without IComparable throws ArgumentException for
			// two distinct non-null values.
			if (Comparer<T>.Default.Compare(this.EnumValue, other.EnumValue) != 0)
			{
				// not the same value, return
				return false;
			}

			return AreValuesEqual(this.EnumData, other.EnumData);
		}
		#endregion

		/// <summary>
		/// Compares two enum data values for equality.  If the values support
		/// IEquatable or IComparable, these are used; arrays are compared element by element.
		/// </summary>
		/// <param name="value1">first value.</param>
		/// <param name="value2">second value.</param>
		/// <returns>True if objects are the same!!</returns>
		protected virtual bool AreValuesEqual(object value1, object value2)
		{
			// object comparison for enum data.
			if (value1 == null && value2 == null)
			{
				return true;
			}
			if (value1 == null || value2 == null)
			{
				// one of them is null, so the objects must not be the same.
				return false;
			}

			// For more complex Y objects, use IEquatable
			if (value1 is IEquatable<Y>)
			{
				// Checks run in this order; arrays implement none of these interfaces, so they
				// reach the element-wise branch below.
				return ((IEquatable<Y>)value1).Equals(value2);
			}
			// PERFORM A COMPARISON BASED UPON THE ENUM-DATA types
			else if (value1 is IComparable<Y>)
			{
				return ((IComparable<Y>)value1).CompareTo((Y)value2) == 0;
			}
			// Otherwise do a quasi-object comparison...
			else if (value1 is IComparable)
			{
				return ((IComparable)value1).CompareTo(value2) == 0;
			}
			else if (value1 is Array)
			{
				// arrays are tricky.
				// These are the only valid checks which can be performed.
				Array arOne = value1 as Array;
				Array arTwo = value2 as Array;
				if (arTwo == null)
				{
					// an array and a non-array object are not equal.
					return false;
				}
				// make sure the objects are equal.
				bool equal = (arOne.Length == arTwo.Length);
				for (int i = 0; equal && i < arOne.Length; i++)
				{
					object current = arOne.GetValue(i);
					object otherObject = arTwo.GetValue(i);
					// Nested arrays are compared recursively by the same rules.
					equal = AreValuesEqual(current, otherObject);
				}
				return equal;
			}
			else
			{
				// for all other objects use the object's comparison operator
				return object.Equals(value1, value2);
			}
		}

		/// <summary>
		/// Compares this object with another, first by value and then by data.
		/// </summary>
		/// <param name="obj">the object to compare with.</param>
		/// <returns>A positive number if this object is greater than obj, a negative number if this object
		/// is less than obj, 0 if this object is equal to obj.  -1 if obj is null.</returns>
		/// <exception cref="ArgumentException">if obj is not of the correct type</exception>
		public int CompareTo(object obj)
		{
			if (obj == null)
			{
				// Returning -1 puts null after every instance when sorting.
				return -1;
			}
			else if (obj is EnumWithData<T, Y>)
			{
				// Equality is checked first, so fully equal objects give 0 even when the data has
				// no ordering.
				if (this.Equals(obj))
					return 0;
				EnumWithData<T,Y> other = (EnumWithData<T,Y>)obj;
				int comparison = Comparer<T>.Default.Compare(EnumValue, other.EnumValue);
				// Same value: comparable data decides the order; null or non-comparable data gives
				// 0 only if object.Equals holds, otherwise 1.
				if (comparison == 0)
				{
					// Now compare the DATA.
					if (EnumData is IComparable)
					{
						// Use the IComparable to compare data.
						return ((IComparable) EnumData).CompareTo(other.EnumData);
					}
					// I don't know know how to compare data.
					// If the data are different, they
					// have different contents!!
					if (object.Equals(EnumData, other.EnumData))
					{
						return 0;
					}
					// The data of the two objects are different, but they're still not less than one another!
					return 1;
				}
				return comparison;
			}

			// Derived types of the same EnumWithData<T, Y> pass the check above; any other type
			// ends here.
			throw new ArgumentException("obj is not the same type as this instance.", "obj");
		}

		#region private fields
		/// <summary>
		/// The parameterless constructor leaves both at default(T) and default(Y).
		/// </summary>
		T enumValue;
		Y enumData;
		#endregion
	}
}
