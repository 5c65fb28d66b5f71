using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Diagnostics;
using System.Globalization;

using Obnevio.Serialization;

namespace Obnevio.Collections
{
	/// <summary>
	/// Represents a collection of three objects of any type.
	/// </summary>
	/// <typeparam name="T">The type of the first object.</typeparam>
	/// <typeparam name="Y">The type of the second object.</typeparam>
	/// <typeparam name="Z">The type of the third object.</typeparam>
	[Serializable]
	public class Tuple<T,Y,Z> : IXmlSerializable
	{
		/// <summary>
		/// An empty tuple; a shared tuple with empty attributes, does not have any overhead of creating new object.
		/// </summary>
		private static Tuple<T,Y,Z> empty = new Tuple<T,Y,Z>();

		/// <summary>
		/// First object in the tuple.
		/// </summary>
		private T first;
		/// <summary>
		/// Second object in the tuple.
		/// </summary>
		private Y second;
		/// <summary>
		/// Third object in the tuple.
		/// </summary>
		private Z third;

		/// <summary>
		/// Creates a new Tuple instance.
		/// </summary>
		[DebuggerStepThrough]
		public Tuple()
		{
			this.first = default(T);
			this.second = default(Y);
			this.third = default(Z);
		}

		/// <summary>
		/// Creates a new Tuple instance.
		/// </summary>
		/// <param name="first">Object to be first in the tuple.</param>
		/// <param name="second">Object to be second in the tuple.</param>
		/// <param name="third">Object to be third in the tuple.</param>
		public Tuple(T first, Y second, Z third)
		{
			this.first = first;
			this.second = second;
			this.third = third;
		}

		/// <summary>
		/// A shared tuple with empty attributes, does not have to create new object.
		/// </summary>
		public static Tuple<T,Y,Z> Empty
		{
			get 
			{
				// Every caller gets the same instance for each closed generic type. The setters
				// are public, so a value assigned through Empty is seen by every later user of
				// Empty.
				return empty;						
			}
		}
	
		/// <summary>
		/// Gets or sets the first value in the tuple.
		/// </summary>
		public T First
		{
			[DebuggerStepThrough]
			get 
			{
				return first;				
			}
			[DebuggerStepThrough]
			set 
			{
				first = value;				
			}
		}

		/// <summary>
		/// Gets or sets the second value in the tuple.
		/// </summary>
		public Y Second
		{
			[DebuggerStepThrough]
			get 
			{
				return second;				
			}
			[DebuggerStepThrough]
			set 
			{
				second= value;				
			}
		}

		/// <summary>
		/// Gets or sets the third value in the tuple.
		/// </summary>
		public Z Third
		{
			[DebuggerStepThrough]
			get 
			{
				return third;				
			}
			[DebuggerStepThrough]
			set 
			{
				third = value;				
			}
		}

		/// <summary>
		/// Returns a string representation of the tuple.
		/// If all values are strings, the result is in the form <b>"[value1];[value2];[value3]"</b>
		/// If two values are strings, the result is those two values in the form <b>"[valueA];[valueB]"</b>.
		/// If only one value is a string, the result is the string value.
		/// If no values are strings, the values are coverted toString and returned in 
		/// the form <b>"[value1];[value2];[value3]"</b>.
		/// </summary>
		/// <returns>A string representing the tuple.</returns>
		public override string ToString()
		{
			// Only the string-typed values are joined with ';' and the others are dropped. For
			// example, ("a", 5, "b") gives "a;b" and (1, "x", 2) gives "x". A null value fails the
			// "is string" test even when its declared type is string.
			if (first is string)
			{
				if (second is string)
				{
					if (third is string)
					{
						// all string case
						return String.Format(CultureInfo.CurrentCulture, "{0};{1};{2}", first, second, third);
					}
					else
					{
						//first and second, no third
						return String.Format(CultureInfo.CurrentCulture, "{0};{1}", first, second);
					}
				}
				else
				{
					if (third is string)
					{
						//first and third, no second
						return String.Format(CultureInfo.CurrentCulture, "{0};{1}", first, third);
					}
					// first but no second and third
					return first.ToString();
				}
			}
			else
			{
				if (second is string)
				{
					if (third is string)
					{
						//second and third, no first
						return String.Format(CultureInfo.CurrentCulture, "{0};{1}", second, third);
					}
					// second but no first and third
					return second.ToString();
				}
				else
				{
					if (third is string)
					{
						return third.ToString();
					}										
				}
			}

			// This is reached only when none of the three values is a string. For example, (1, 2,
			// 3) gives "1;2;3". Null values format as empty text, so (null, 2, null) gives ";2;".
			return String.Format(CultureInfo.CurrentCulture, "{0};{1};{2}", first, second, third);
		}
		
		/// <summary>
		/// Determines whether two specified Tuples instances have the same value.
		/// </summary>
		/// <param name="obj">The tuple to compare with this tuple.</param>
		/// <returns>
		/// <b>true</b> if the two tuples have the same value, where nulls are considered to be the same; otherwise, <b>false</b>.
		/// </returns>
		public override bool Equals(object obj)
		{
			// obj must be a Tuple with the same type arguments, or a type derived from it. Each
			// component is compared with its own Equals. Two nulls count as equal, and null
			// against non-null counts as unequal.
			if (obj is Tuple<T,Y,Z>)
			{
				Tuple<T,Y,Z> tuple = (Tuple<T,Y,Z>)obj;				
				Tuple<T,Y,Z> thisTuple = this;

				bool firstEqual = false;
				bool secondEqual = false;
				bool thirdEqual = false;

				if (thisTuple.First != null && tuple.First != null)
				{
					// not null, compare
					firstEqual = thisTuple.First.Equals(tuple.First);
				}
				else if (thisTuple.First == null && tuple.First == null)
				{
					// both is null, so equals
					firstEqual = true;
				}

				if (thisTuple.Second != null && tuple.Second != null)
				{
					// not null, compare
					secondEqual = thisTuple.Second.Equals(tuple.Second);
				}
				else if (thisTuple.Second == null && tuple.Second == null)
				{
					// both is null, so equals
					secondEqual = true;
				}

				if (thisTuple.Third != null && tuple.Third != null)
				{
					// not null, compare
					thirdEqual = thisTuple.Third.Equals(tuple.Third);
				}
				else if (thisTuple.Third == null && tuple.Third == null)
				{
					// both is null, so equals
					thirdEqual = true;
				}

				return firstEqual && secondEqual && thirdEqual;
			}

			return false;
		}

		/// <summary>
		/// Gets the hash code for this tuple's value.
		/// </summary>
		/// <returns>A 32-bit signed integer hash code.</returns>
		public override int GetHashCode()
		{
			unchecked
			{
				int hash = 17;
				hash = hash * 31 + (first == null ? 0 : first.GetHashCode());
				hash = hash * 31 + (second == null ? 0 : second.GetHashCode());
				hash = hash * 31 + (third == null ? 0 : third.GetHashCode());
				return hash;
			}
		}

		/// <summary>
		/// This method is reserved and should not be used.  When implementing the <see cref="IXmlSerializable"/>
		/// interface, this method should return null.
		/// </summary>
		/// <returns>XmlSchema is always returns null.</returns>
		public XmlSchema GetSchema()
		{
			return null;
		}
		
		/// <summary>
		/// Generates a object from its Xml representation.
		/// </summary>
		/// <param name="reader">The XmlReader stream from which the object is deserialized.</param>
		public void ReadXml(XmlReader reader)
		{
			// The wrapper element is named "Pair", matching WriteXml. Its children are read in the
			// order First, Second, Third. Both methods must change together, or XML written
			// earlier will no longer read.
			reader.ReadStartElement ("Pair");
			First = Obnevio.Serialization.ObjectSerializer.Instance.Deserialize<T>(reader, "First");
			Second = Obnevio.Serialization.ObjectSerializer.Instance.Deserialize<Y>(reader, "Second");
      Third = Obnevio.Serialization.ObjectSerializer.Instance.Deserialize<Z>(reader, "Third");
			reader.ReadEndElement ();
		}
		
		/// <summary>
		/// Converts a object into its XML representation.
		/// </summary>
		/// <param name="writer">The XmlWriter stream to which the object is serialized.</param>
		public void WriteXml(XmlWriter writer)
		{
			// The element name and child order here must stay in step with ReadXml.
			writer.WriteStartElement ("Pair");
			Obnevio.Serialization.ObjectSerializer.Instance.Serialize<T>(this.First, writer, "First");
			Obnevio.Serialization.ObjectSerializer.Instance.Serialize<Y>(this.Second, writer, "Second");
      Obnevio.Serialization.ObjectSerializer.Instance.Serialize<Z>(this.Third, writer, "Third");
			writer.WriteEndElement ();
		}
	}
}
