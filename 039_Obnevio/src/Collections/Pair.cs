using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Diagnostics;
using System.Globalization;

using Obnevio.ComponentModel;
using Obnevio.Serialization;

namespace Obnevio.Collections
{
	/// <summary>
	/// Represents a collection of two objects of any type.
	/// </summary>
	/// <typeparam name="T">The type of the first object.</typeparam>
	/// <typeparam name="Y">The type of the second object.</typeparam>
	[Serializable]
	public class Pair<T,Y> : IXmlSerializable, ICloneable
	{
		/// <summary>
		/// An empty pair; a shared pair with empty attributes, does not have any overhead of creating new object.
		/// </summary>
		private static Pair<T,Y> empty = new Pair<T,Y>();

		/// <summary>
		/// First object in the pair.
		/// </summary>
		private T first;
		/// <summary>
		/// Second object in the pair.
		/// </summary>
		private Y second;

		/// <summary>
		/// Creates a new Pair instance.
		/// </summary>
		[DebuggerStepThrough]
		public Pair()
		{
			this.first = default(T);
			this.second = default(Y);
		}

		/// <summary>
		/// Creates a new Pair instance.
		/// </summary>
		/// <param name="first">Object to be first in the pair.</param>
		/// <param name="second">Object to be second in the pair.</param>
		[DebuggerStepThrough]
		public Pair(T first, Y second)
		{
			this.first = first;
			this.second = second;
		}

		/// <summary>
		/// A shared pair with empty attributes, does not have to create new object.
		/// </summary>
		public static Pair<T,Y> Empty
		{
			get 
			{
				// One shared instance exists per closed generic type. Its setters are public, so a
				// value assigned through Empty is seen by every later user of Empty.
				return empty;						
			}
		}
	
		/// <summary>
		/// Gets or sets the first value in the pair.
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
		/// Gets or sets the second value in the pair.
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
		/// Returns a string representation of the pair.
		/// If both values are strings, the result is in the form <b>"[value1];[value2]"</b>
		/// If only one value is a string, the result is the string value.
		/// If no values are strings, the values are coverted toString and returned in 
		/// the form <b>"[value1];[value2]"</b>.
		/// </summary>
		/// <returns>A string representing the pair.</returns>
		public override string ToString()
		{
			// If exactly one value is a string, that string alone is returned. If both or neither
			// are strings, the result is "a;b". For example, ("x", 3) gives "x", ("x", "y") gives
			// "x;y", and (1, 2) gives "1;2". A null counts as non-string, so (null, "y") gives
			// "y".
			if (first is string && !(second is string))
			{
				return first.ToString ();
			}
			else if (second is string && !(first is string))
			{
				return second.ToString ();
			}
			else 
			{
				return String.Format (CultureInfo.CurrentCulture, "{0};{1}", first, second);
			}
		}
		
		/// <summary>
		/// Determines whether two specified Pairs instances have the same value.
		/// </summary>
		/// <param name="obj">The pair to compare with this pair.</param>
		/// <returns>
		/// <b>true</b> if the two pairs have the same value, where nulls are considered to be the same; otherwise, <b>false</b>.
		/// </returns>
		public override bool Equals(object obj)
		{
			// obj must be a Pair with the same type arguments, or a type derived from it. Each
			// component uses its own Equals, and two nulls count as equal.
			if (obj is Pair<T,Y>)
			{
				Pair<T,Y> pair = (Pair<T,Y>)obj;				
				Pair<T,Y> thisPair = this;

				bool firstEqual = false;
				bool secondEqual = false;

				if (thisPair.First != null && pair.First != null)
				{
					// not null, compare
					firstEqual = thisPair.First.Equals(pair.First);
				}
				else if (thisPair.First == null && pair.First == null)
				{
					// both is null, so equals
					firstEqual = true;
				}

				if (thisPair.Second!=null && pair.Second!=null)
				{
					// not null, compare
					secondEqual = thisPair.Second.Equals(pair.Second);
				}
				else if (thisPair.Second == null && pair.Second == null)
				{
					// both is null, so equals
					secondEqual = true;
				}

				return firstEqual && secondEqual;
			}

			return false;
		}

		/// <summary>
		/// Gets the hash code for this pair's value.
		/// </summary>
		/// <returns>A 32-bit signed integer hash code.</returns>
		public override int GetHashCode()
		{
			int hash = first == null ? 0 : first.GetHashCode();
			return (hash * 31) ^ (second == null ? 0 : second.GetHashCode());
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
			// The element name "Pair" and the child order First, Second must match WriteXml. Tuple
			// uses the same element name. ObjectSerializer calls this on the element it wrote the
			// pair in (named as it was asked, with the type attribute): that one is stepped into
			// and out of as well.
			bool wrapped = reader.Name != "Pair" || reader.HasAttributes;
			if (wrapped)
				reader.ReadStartElement ();
			reader.ReadStartElement ("Pair");
			First = Obnevio.Serialization.ObjectSerializer.Instance.Deserialize<T>(reader, "First");
			Second = Obnevio.Serialization.ObjectSerializer.Instance.Deserialize<Y>(reader, "Second");
			reader.ReadEndElement ();			
			if (wrapped)
				reader.ReadEndElement ();
		}
		
		/// <summary>
		/// Converts a object into its XML representation.
		/// </summary>
		/// <param name="writer">The XmlWriter stream to which the object is serialized.</param>
		public void WriteXml(XmlWriter writer)
		{
			// This must stay in step with ReadXml in element name and child order.
			writer.WriteStartElement ("Pair");
			Obnevio.Serialization.ObjectSerializer.Instance.Serialize<T>(this.First, writer, "First");
			Obnevio.Serialization.ObjectSerializer.Instance.Serialize<Y>(this.Second, writer, "Second");
			writer.WriteEndElement ();
		}

		/// <summary>
		/// Returns a copy of the Pair.  Will perform a deep copy where applicable.
		/// </summary>
		/// <returns>A copy of the Pair.</returns>
		object ICloneable.Clone()
		{
			// Only non-null members are cloned. A null member becomes default in the copy.
			if (this.First != null && this.Second != null)
			{
				T first = this.First.Clone();
				Y second = this.Second.Clone();
				return new Pair<T, Y>(first, second);
			}

			else if (this.First != null)
			{
				return new Pair<T, Y>(this.First.Clone(), default(Y));
			}

			else if (this.Second != null)
			{
				Y second = this.Second.Clone();
				return new Pair<T, Y>(default(T), second);
			}

			// When both values are null, a new pair is returned rather than Empty, so a clone is
			// never the shared instance.
			return new Pair<T, Y>(default(T), default(Y));
		}
	}
}
