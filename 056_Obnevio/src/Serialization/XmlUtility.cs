using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Reflection;
using System.Drawing;
using System.Globalization;

namespace Obnevio.Serialization
{
	public static class XmlUtility
	{
		/// <summary>
		/// Like XmlWriter::WriteAttributeString, but write the boolean value in
		/// a lowercase, invariant culture form.
		/// </summary>
		public static void WriteAttributeString(this XmlWriter writer, string attributeName, bool value)
		{
			// write the value with an invariant culture lower case format
			writer.WriteAttributeString(attributeName, value.ToString(System.Globalization.CultureInfo.InvariantCulture).ToLowerInvariant());
		}

        /// <summary>
        /// Like XmlWriter::WriteAttributeString, but write the GUID value
        /// </summary>
        public static void WriteAttributeString(this XmlWriter writer, string attributeName, Guid value)
        {
            writer.WriteAttributeString(attributeName, value.ToString());
        }

		/// <summary>
		/// Like XmlWriter::WriteAttributeString, but write the supplied value
		/// in an invariant culture form.
		/// </summary>
		public static void WriteAttributeString(this XmlWriter writer, string attributeName, int value)
		{
			writer.WriteAttributeString(attributeName, value.ToString(CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// Like XmlWriter::WriteAttributeString, but write the supplied value
		/// in an invariant culture form.
		/// </summary>
		public static void WriteAttributeString(this XmlWriter writer, string attributeName, long value)
		{
			writer.WriteAttributeString(attributeName, value.ToString(CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// Like XmlWriter::WriteAttributeString, but write the supplied value
		/// in an invariant culture form.
		/// </summary>
		public static void WriteAttributeString(this XmlWriter writer, string attributeName, DateTime value)
		{
			writer.WriteAttributeString(attributeName, value.ToString(CultureInfo.InvariantCulture));
		}

		public static void WriteAttributeString(this XmlWriter writer, string attributeName, Color value)
		{
			writer.WriteAttributeString(attributeName, value.ToArgb().ToString(CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// Like XmlWriter::WriteElementString, but inject an element with the
		/// supplied rectangle value.
		/// </summary>
		public static void WriteElementString(this XmlWriter writer, string elementName, Rectangle rectangle)
		{
			writer.WriteStartElement(elementName);
			WriteAttributeString(writer, "Top", rectangle.Top);
			WriteAttributeString(writer, "Left", rectangle.Left);
			WriteAttributeString(writer, "Width", rectangle.Width);
			WriteAttributeString(writer, "Height", rectangle.Height);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Like XmlWriter::WriteElementString, but inject an element with the
		/// supplied value.
		/// </summary>
		public static void WriteElementString(this XmlWriter writer, string elementName, object value)
		{
			writer.WriteElementString(elementName, value.ToString());
		}

		/// <summary>
		/// Like XmlWriter::WriteElementString, but inject an element with the
		/// supplied value.
		/// </summary>
		public static void WriteElementString(this XmlWriter writer, string elementName, int value)
		{
			writer.WriteElementString(elementName, value.ToString(CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// Like XmlWriter::WriteElementString, but inject an element with the
		/// supplied value.
		/// </summary>
		public static void WriteElementString(this XmlWriter writer, string elementName, long value)
		{
			writer.WriteElementString(elementName, value.ToString(CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// Like XmlWriter::WriteElementString, but inject an element with the
		/// supplied value.
		/// </summary>
		public static void WriteElementString(this XmlWriter writer, string elementName, DateTime dateTime)
		{
			WriteElementString(writer, elementName, dateTime, false);
		}

		/// <summary>
		/// Like XmlWriter::WriteElementString, but inject an element with the
		/// supplied value.
		/// </summary>
		public static void WriteElementString(this XmlWriter writer, string elementName, DateTime dateTime, bool asOADate)
		{
			if (asOADate)
				WriteElementString(writer, elementName, dateTime.ToOADate());
			else
				writer.WriteElementString(elementName, dateTime.ToString(CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// Like XmlWriter::WriteElementString, but inject an element with the
		/// supplied value.
		/// </summary>
		public static void WriteElementString(this XmlWriter writer, string elementName, Guid guid)
		{
			writer.WriteElementString(elementName, guid.ToString());
		}

		/// <summary>
		/// Like XmlWriter::WriteElementString, but inject an element with the
		/// supplied value.
		/// </summary>
		public static void WriteElementString(this XmlWriter writer, string elementName, double value)
		{
			// Write the double value in an invariant culture format
			writer.WriteElementString(elementName, value.ToString(System.Globalization.CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// Read the contents of an element into a Rectangle structure. The element
		/// is expected to contain 4 attributes for the Top, Left, Width and Height
		/// values of the rectangle.
		/// </summary>
		public static Rectangle ReadElementContentAsRectangle(this XmlReader reader, string elementName)
		{
			return ReadElementContentAsRectangle(reader, elementName, null);
		}

		/// <summary>
		/// Read the contents of an element into a Rectangle structure. The element
		/// is expected to contain 4 attributes for the Top, Left, Width and Height
		/// values of the rectangle.
		/// </summary>
		public static Rectangle ReadElementContentAsRectangle(this XmlReader reader, string elementName, Rectangle? defaultValue)
		{
			try
			{
				if (reader.Name == elementName)
				{
					int top = reader.GetAttributeAsInt32("Top");
					int left = reader.GetAttributeAsInt32("Left");
					int width = reader.GetAttributeAsInt32("Width");
					int height = reader.GetAttributeAsInt32("Height");
					reader.Read();
					return new Rectangle(left, top, width, height);
				}
				else if (!defaultValue.HasValue)
					throw new InvalidOperationException(elementName);
			}
			catch (Exception error)
			{
				HandleSerializationError(reader, error, elementName, typeof(Rectangle).Name, XmlNodeType.Element, defaultValue.HasValue);
				if (!defaultValue.HasValue)
					throw;
			}
			return defaultValue.Value;
		}

		/// <summary>
		/// Read the content of an element as a double that is invariant of the culture's native format.
		/// </summary>
		public static double ReadElementContentAsDouble(this XmlReader reader, double defaultValue)
		{
			// Read the element as a string and parse it using an invariant double
			// format
			string value = reader.ReadElementContentAsString();
			double doubleValue;
			if (double.TryParse(
				value,
				NumberStyles.Any,
				System.Globalization.CultureInfo.InvariantCulture.NumberFormat,
				out doubleValue))
				return doubleValue;
			else
				return defaultValue;
		}

		/// <summary>
		/// Read datetime as string and parse string to DateTime as if in UTC
		/// </summary>
		public static DateTime ReadElementContentAsUTCDateTime(this XmlReader reader)
		{
			return ReadElementContentAsUTCDateTime(reader, null);
		}

		/// <summary>
		/// Read datetime as string and parse string to DateTime as if in UTC
		/// </summary>
		public static DateTime ReadElementContentAsUTCDateTime(this XmlReader reader, DateTime? defaultValue)
		{
			string name = reader.Name;
			try
			{
				string dtString = reader.ReadElementContentAsString();
				return DateTime.Parse(dtString, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);
			}
			catch (Exception error)
			{
				HandleSerializationError(reader, error, name, typeof(DateTime).AssemblyQualifiedName, XmlNodeType.Element, !defaultValue.HasValue);
				if (!defaultValue.HasValue)
					throw;
			}
			return defaultValue.Value;
		}

		/// <summary>
		/// Read datetime as ole automation format and parse the double value to a datetime
		/// </summary>
		public static DateTime ReadElementContentAsOADateTime(this XmlReader reader, DateTime? defaultValue)
		{
			string name = reader.Name;
			try
			{
				double value = reader.ReadElementContentAsDouble(0.0);
				if (value != 0.0 || !defaultValue.HasValue)
					return DateTime.FromOADate(value);
			}
			catch (Exception error)
			{
				HandleSerializationError(reader, error, name, typeof(DateTime).AssemblyQualifiedName, XmlNodeType.Element, !defaultValue.HasValue);
				if (!defaultValue.HasValue)
					throw;
			}
			return defaultValue.Value;
		}

        /// <summary>
        /// Read Guid as string and parse the guid of type string
        /// </summary>
        public static Guid ReadElementContentAsGuid(this XmlReader reader, Guid? defaultValue)
        {
            String name = reader.Name;
            try
            {
                String guidStr = reader.ReadElementContentAsString();
                if (!String.IsNullOrEmpty(guidStr) || !defaultValue.HasValue)
                {
                    return new Guid(guidStr);
                }
            }
            catch (Exception error)
            {
                XmlUtility.HandleSerializationError(reader, error, name, typeof(DateTime).AssemblyQualifiedName, XmlNodeType.Element, !defaultValue.HasValue);
                if (!defaultValue.HasValue)
                    throw;
            }
            return defaultValue.Value;
        }

		public static T ReadElementContentAsEnum<T>(this XmlReader reader, string elementName)
		{
			// Read the contents as the string value and attempt to convert it
			// into an enum instance
			try
			{
				return (T)Enum.Parse(typeof(T), reader.ReadElementContentAsString());
			}
			catch (Exception error)
			{
				// Pass the error to XmlUtility callback function
				XmlUtility.HandleSerializationError(reader, error, elementName, typeof(T).AssemblyQualifiedName, XmlNodeType.Element, true);
				throw;
			}
		}

		public static T ReadElementContentAsEnum<T>(this XmlReader reader, string elementName, T defaultValue)
		{
			// read the contents as the string value and attempt to convert it
			// into an enum instance
			try
			{
				return (T)Enum.Parse(typeof(T), reader.ReadElementContentAsString());
			}
			catch (Exception error)
			{
				// Pass the error to XmlUtility callback function
				XmlUtility.HandleSerializationError(reader, error, elementName, typeof(T).AssemblyQualifiedName, XmlNodeType.Element, false);
			}
			return defaultValue;
		}

		/// <summary>
		/// Like XmlWriter::WriteElementString, but inject an element with the
		/// supplied value.
		/// </summary>
		public static void WriteElementString(this XmlWriter writer, string elementName, bool value)
		{
			writer.WriteElementString(elementName, value.ToString(CultureInfo.InvariantCulture).ToLowerInvariant());
		}

		/// <summary>
		/// Writes a file into an element using either a "chunk base 64" encoding, where
		/// each chunk is written as a Data child element, or a single base 64 text.
		/// If the file does not exist, the element is marked with IsNil.
		/// </summary>
		public static void WriteFileToBase64Element(this XmlWriter writer, string element, string filename, bool useChunkEncoding)
		{
			string encoding = useChunkEncoding ? "Base64Chunk" : "Base64";
			writer.WriteStartElement(element);
			writer.WriteAttributeString("Encoding", encoding);
			if (File.Exists(filename))
			{
				if (useChunkEncoding)
				{
					byte[] buffer = new byte[1024];
					using (FileStream stream = new FileStream(filename, FileMode.Open, FileAccess.Read))
					{
						int bytesRead = 0;
						do
						{
							bytesRead = stream.Read(buffer, 0, buffer.Length);
							if (bytesRead != 0)
							{
								string base64 = Convert.ToBase64String(buffer, 0, bytesRead);
								writer.WriteElementString("Data", base64);
							}
						} while (bytesRead != 0);
					}
				}
				else
				{
					byte[] buffer = File.ReadAllBytes(filename);
					// insert a line break every 76 characters, as common base64 parsers expect
					string base64 = Convert.ToBase64String(buffer, 0, buffer.Length, Base64FormattingOptions.InsertLineBreaks);
					writer.WriteString(base64);
				}
			}
			else
				WriteAttributeString(writer, "IsNil", true);
			writer.WriteEndElement();
		}

		/// <summary>
		/// This method parses xml element that holds a large binary file encoded in base 64.
		/// </summary>
		public static void ReadBase64ElementToFile(this XmlReader reader, string element, string filename)
		{
			ReadBase64ElementToFile(reader, element, filename, FileMode.Create);
		}

		/// <summary>
		/// This method parses xml element that holds a large binary file encoded in base 64.
		/// </summary>
		/// <param name="fileMode">when FileMode.Create, the content in the file is overwritten; when FileMode.Append the content is appended to it</param>
		public static void ReadBase64ElementToFile(this XmlReader reader, string element, string filename, FileMode fileMode)
		{
			if (reader.Name == element) // sanity check, did we read element?
			{
				string encoding = reader.GetAttribute("Encoding");
                bool isNil = reader.GetAttributeAsBoolean("IsNil", false);
                if (!isNil)
                {
                    if (reader.IsEmptyElement)
                        reader.Read();
                    else if (encoding == "Base64Chunk")
                    {
                        reader.Read();
                        using (FileStream output = new FileStream(filename, fileMode))
                        {
                            do
                            {
                                if (reader.Name == "Data")
                                {
                                    string base64 = reader.ReadElementContentAsString();
                                    byte[] buffer = Convert.FromBase64String(base64);
                                    output.Write(buffer, 0, buffer.Length);
                                }
                                else
                                    throw new InvalidOperationException(reader.Name);
                            } while (reader.Name != element && reader.NodeType != XmlNodeType.None);
                        }
                        reader.ReadEndElement();
                    }
                    else if (String.IsNullOrEmpty(encoding) || encoding == "Base64")
                    {
                        string base64 = reader.ReadElementContentAsString();
                        byte[] buffer = Convert.FromBase64String(base64);
                        using (FileStream output = new FileStream(filename, fileMode))
                            output.Write(buffer, 0, buffer.Length);
                    }
                }
                else if (reader.IsEmptyElement)
                    reader.Read();
                else
                    reader.Skip();
			}

		}

		public static Int64 GetAttributeAsInt64(this XmlReader reader, string attributeName)
		{
			return GetAttributeAsInt64(reader, attributeName, null);
		}

		public static Int64 GetAttributeAsInt64(this XmlReader reader, string attributeName, Int64? defaultValue)
		{
			try
			{
				// extract the attribute as an Int64
				Int64 int64;
				string attributeValue = reader.GetAttribute(attributeName);
				if (System.Int64.TryParse(attributeValue, out int64))
					return int64;
				else if (!defaultValue.HasValue)
					throw new InvalidOperationException(attributeName);
			}
			catch (Exception error)
			{
				// report the parse failure
				HandleSerializationError(reader, error, attributeName, typeof(Int64).Name, XmlNodeType.Attribute, defaultValue.HasValue);
				if (!defaultValue.HasValue)
					throw;
			}
			return defaultValue.Value;
		}

		public static byte GetAttributeAsByte(this XmlReader reader, string attributeName)
		{
			return GetAttributeAsByte(reader, attributeName, null);
		}

		public static byte GetAttributeAsByte(this XmlReader reader, string attributeName, byte? defaultValue)
		{
			try
			{
				// extract the attribute as a byte, clamping larger integers to the byte range
				byte byteValue = 0;
				int intValue = 0;
				string attributeValue = reader.GetAttribute(attributeName);
				if (System.Byte.TryParse(attributeValue, NumberStyles.Any, CultureInfo.InvariantCulture, out byteValue))
					return byteValue;
				else if (Int32.TryParse(attributeValue, NumberStyles.Any, CultureInfo.InvariantCulture, out intValue))
				{
					if (intValue >= Byte.MaxValue)
						return Byte.MaxValue;
					else if (intValue <= Byte.MinValue)
						return Byte.MinValue;
					else
						return Convert.ToByte(intValue);
				}
				else if (!defaultValue.HasValue)
					throw new InvalidOperationException(attributeName);
			}
			catch (Exception error)
			{
				// report the parse failure
				HandleSerializationError(reader, error, attributeName, "byte", XmlNodeType.Attribute, defaultValue.HasValue);
				if (!defaultValue.HasValue)
					throw;
			}
			return defaultValue.Value;
		}

		public static decimal GetAttributeAsDecimal(this XmlReader reader, string attributeName)
		{
			return GetAttributeAsDecimal(reader, attributeName, null);
		}

		public static decimal GetAttributeAsDecimal(this XmlReader reader, string attributeName, decimal? defaultValue)
		{
			try
			{
				// extract the attribute as a decimal from the requested attribute
				decimal decimalValue = 0;
				string attributeValue = reader.GetAttribute(attributeName);
				if (Decimal.TryParse(attributeValue, NumberStyles.Any, CultureInfo.InvariantCulture, out decimalValue))
					return decimalValue;
				else if (!defaultValue.HasValue)
					throw new InvalidOperationException(attributeName);
			}
			catch (Exception error)
			{
				// report the parse failure
				HandleSerializationError(reader, error, attributeName, "decimal", XmlNodeType.Attribute, defaultValue.HasValue);
				if (!defaultValue.HasValue)
					throw;
			}
			return defaultValue.Value;
		}

		public static Int32 GetAttributeAsInt32(this XmlReader reader, string attributeName)
		{
			return GetAttributeAsInt32(reader, attributeName, null);
		}

		public static Int32 GetAttributeAsInt32(this XmlReader reader, string attributeName, Int32? defaultValue)
		{
			try
			{
				// extract the attribute as an Int32 from the requested attribute
				Int32 int32;
				string attributeValue = reader.GetAttribute(attributeName);
				if (Int32.TryParse(attributeValue, NumberStyles.Any, CultureInfo.InvariantCulture, out int32))
					return int32;
				else if (!defaultValue.HasValue)
					throw new InvalidOperationException(attributeName);
			}
			catch (Exception error)
			{
				// report the parse failure
				HandleSerializationError(reader, error, attributeName, typeof(Int32).Name, XmlNodeType.Attribute, defaultValue.HasValue);
				if (!defaultValue.HasValue)
					throw;
			}
			return defaultValue.Value;
		}

		/// <summary>
		/// An attribute value is inherently a string so XmlReader::GetAttribute simply returns
		/// the raw string stored in the xml file. XmlUtility.GetAttributeAsInvariantDateTime
		/// calls GetAttribute() to retrieve the raw string then converts it to DateTime using the invariant
		/// culture.
		/// </summary>
		public static DateTime GetAttributeAsInvariantDateTime(this XmlReader reader, string attributeName)
		{
			return GetAttributeAsInvariantDateTime(reader, attributeName, default(DateTime?));
		}

		/// <summary>
		/// An attribute value is inherently a string so XmlReader::GetAttribute simply returns
		/// the raw string stored in the xml file. XmlUtility.GetAttributeAsInvariantDateTime
		/// calls GetAttribute() to retrieve the raw string then converts it to DateTime using the invariant
		/// culture.
		/// </summary>
		public static DateTime GetAttributeAsInvariantDateTime(this XmlReader reader, string attributeName, DateTime? defaultValue)
		{
			try
			{
				// extract the attribute as an DateTime from the requested attribute
				DateTime dateTime;
				string attributeValue = reader.GetAttribute(attributeName);
				if (DateTime.TryParse(attributeValue, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out dateTime))
					return dateTime;
				else if (!defaultValue.HasValue)
					throw new InvalidOperationException(attributeName);
			}
			catch (Exception error)
			{
				// report the parse failure
				HandleSerializationError(reader, error, attributeName, typeof(DateTime).Name, XmlNodeType.Attribute, defaultValue.HasValue);
				if (!defaultValue.HasValue)
					throw;
			}
			return defaultValue.Value;
		}

		public static bool GetAttributeAsBoolean(this XmlReader reader, string attributeName)
		{
			return GetAttributeAsBoolean(reader, attributeName, default(bool?));
		}

		public static bool GetAttributeAsBoolean(this XmlReader reader, string attributeName, bool? defaultValue)
		{
			try
			{
				// extract the attribute as an bool from the requested attribute
				bool value = false;
				string attributeValue = reader.GetAttribute(attributeName);
				if (bool.TryParse(attributeValue, out value))
					return value;
				else if (!defaultValue.HasValue)
					throw new InvalidOperationException(attributeName);
			}
			catch (Exception error)
			{
				// report the parse failure
				HandleSerializationError(reader, error, attributeName, typeof(bool).Name, XmlNodeType.Attribute, defaultValue.HasValue);
				if (!defaultValue.HasValue)
					throw;
			}
			return defaultValue.Value;
		}

		public static string GetAttributeAsString(this XmlReader reader, string attributeName, string defaultValue)
		{
			try
			{
				// extract the attribute if its requested, otherwise just return its value
				string attributeValue = reader.GetAttribute(attributeName);
				if (attributeValue == null)
				{
					if (defaultValue == null)
						throw new InvalidOperationException(attributeName);
					return defaultValue;
				}
				return attributeValue;
			}
			catch (Exception error)
			{
				// report the parse failure
				HandleSerializationError(reader, error, attributeName, typeof(string).Name, XmlNodeType.Attribute, defaultValue == null);
				if (defaultValue == null)
					throw;
			}
			return defaultValue;
		}

		public static Color GetAttributeAsColor(this XmlReader reader, string attributeName)
		{
			return GetAttributeAsColor(reader, attributeName, Color.Empty);
		}

		public static Color GetAttributeAsColor(this XmlReader reader, string attributeName, Color? defaultColor)
		{
			try
			{
				// extract the attribute as an ARGB color from the requested attribute
				int argb;
				string attributeValue = reader.GetAttribute(attributeName);
				if (int.TryParse(attributeValue, NumberStyles.Any, CultureInfo.InvariantCulture, out argb))
					return Color.FromArgb(argb);
			}
			catch (Exception error)
			{
				// report the parse failure
				HandleSerializationError(reader, error, attributeName, "Color_ARGB", XmlNodeType.Attribute, defaultColor.HasValue);
				if (!defaultColor.HasValue)
					throw;
			}
			if (defaultColor.HasValue)
				return defaultColor.Value;
			return Color.Empty;
		}

		public static T GetAttributeAsEnum<T>(this XmlReader reader, string attributeName)
		{
			return GetAttributeAsEnum<T>(reader, attributeName, null);
		}

		public static T GetAttributeAsEnum<T>(this XmlReader reader, string attributeName, object defaultValue)
		{
			try
			{
				// extract the attribute as an enum from the requested attribute
				string attributeValue = reader.GetAttribute(attributeName);
				bool nullable = typeof(T).IsGenericType && (typeof(T).GetGenericTypeDefinition() == typeof(Nullable<>));
				if (nullable)
				{
					if (!string.IsNullOrEmpty(attributeValue))
					{
						Type targetType = typeof(T).GetGenericArguments()[0];
						return (T)Enum.Parse(targetType, attributeValue);
					}
					else
						return default(T);
				}
				else if (!string.IsNullOrEmpty(attributeValue))
					return (T)Enum.Parse(typeof(T), attributeValue);
			}
			catch (Exception error)
			{
				// report the parse failure
				HandleSerializationError(reader, error, attributeName, "Enum:" + typeof(T).FullName, XmlNodeType.Attribute, defaultValue != null);
				if (defaultValue == null)
					throw;
			}

			if (defaultValue != null)
				return (T)defaultValue;
			else
				return default(T);
		}

		/// <summary>
		/// Report errors encountered during XML serialization.
		/// </summary>
		public static void HandleSerializationError(XmlReader reader, Exception error, string valueName, string valueType, XmlNodeType expectedNodeType, bool fatal)
		{

		}
	}
}
