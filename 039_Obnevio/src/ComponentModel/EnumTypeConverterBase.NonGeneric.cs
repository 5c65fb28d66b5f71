using System;
using System.Reflection;
using System.ComponentModel;

namespace Obnevio.ComponentModel
{
	/// <summary>
	/// Type converter for enums that uses the description attribute of each value.
	/// </summary>
	public abstract class EnumTypeConverterBase : TypeConverterBase
	{
		/// <summary>
		/// Populate the string values based upon the data in the description attribute
		/// of each enum value.
		/// </summary>
		/// <param name="context">type descriptor context.</param>
		protected override void PopulateStringValues(ITypeDescriptorContext context)
		{
			// Cleared first so repopulating starts from an empty list.
			StringValues.Clear();
			// Only public static fields are read, which on an enum are exactly its members; the
			// instance field holding the value is skipped.
			FieldInfo[] fields = Type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.GetField);
			foreach(FieldInfo f in fields)
			{
				string fName = f.Name;
				object[] val = f.GetCustomAttributes(typeof(DescriptionAttribute), false);
				if (val != null && val.Length>0)
				{
					// Only the first Description is used; members without one show their declared
					// name.
					fName = ((DescriptionAttribute) val[0]).Description;
				}
				// Case-sensitive parse of the exact member name.
				object o = Enum.Parse(Type, f.Name, false);
				// add them to our list of string values (VALUE)=(STRING VERSION)
				StringValues.Add(o, fName);
			}
		}

		/// <summary>
		/// Returns the standard value collection!
		/// </summary>
		/// <param name="context">type descriptor context.</param>
		/// <returns>the standard values.</returns>
		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			return base.GetStandardValues(context);
		}
	}
}
