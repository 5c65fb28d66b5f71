using Obnevio.Collections;
using Obnevio.Serialization;
using System;
using System.Xml;

namespace Obnevio.BatchProcessor.ComponentModel
{
  /// <summary>
  /// Provides methods related to the batch processor property bag
  /// </summary>
  public static class BPPropertyBagHelper
  {
    internal const int version = 710;

    /// <summary>
    /// Writes the start element for the property bag to the <paramref name="writer"/>
    /// </summary>
    /// <param name="writer">Where to write the start element</param>
    /// <param name="size">The size of the property bag</param>
    public static void WritePropertyBagStartElement(this XmlWriter writer, int size)
    {
      writer.WriteStartElement("PropertyBag");
      writer.WriteAttributeString("Version", version.ToString());
      // Size is the caller's figure and is not checked against the number of properties written.
      writer.WriteAttributeString("Size", size.ToString());
    }

    /// <summary>
    /// Writes the start element for a property bag of the given <paramref name="style"/>, whose
    /// size is not given beforehand
    /// </summary>
    /// <param name="writer">Where to write the start element</param>
    /// <param name="style">Which version of the property bag to write</param>
    public static void WritePropertyBagStartElement(this XmlWriter writer, BPPropertyBagWriteStyle style)
    {
      writer.WriteStartElement("PropertyBag");
      writer.WriteAttributeString("Version", style == BPPropertyBagWriteStyle.ProcessPropertyBagVersion4 ? "4" : version.ToString());
    }

    /// <summary>
    /// Writes a string element of <paramref name="propertyName"/> with content <paramref name="propValue"/>
    /// to the <paramref name="writer"/>
    /// </summary>
    /// <param name="writer">Where to write the property</param>
    /// <param name="propertyName">Name of the property to write</param>
    /// <param name="propValue">Value to write for the property</param>
    public static void WritePropertyElement(this XmlWriter writer, string propertyName, object propValue)
    {
      WritePropertyElement(writer, propertyName, propValue, false);
    }

    /// <summary>
    /// Writes an element of <paramref name="propertyName"/> with content <paramref name="propValue"/>
    /// to the <paramref name="writer"/>
    /// </summary>
    /// <param name="writer">Where to write the property</param>
    /// <param name="propertyName">Name of the property to write</param>
    /// <param name="propValue">Value to write for the property</param>
    /// <param name="preserveWhitespace">Whether or not to write the value preserving whitespaces</param>
    public static void WritePropertyElement(this XmlWriter writer, string propertyName, object propValue, bool preserveWhitespace)
    {
      // The type is resolved before anything is written, so an unsupported value type throws
      // without leaving a partial Property element. A null value also throws here.
      string type = ConvertToPropertyBagType(propValue.GetType());

      writer.WriteStartElement("Property");
      writer.WriteAttributeString("Name", propertyName);
      writer.WriteAttributeString("Type", type);

      // ToString formats DateTime and decimal values with the current culture.
      if (preserveWhitespace)
        XmlUtility.WriteElementStringPreservingWhitespace(writer, "Data", propValue.ToString());// File paths may include leading/trailing whitespaces
      else
        writer.WriteElementString("Data", propValue.ToString());

      writer.WriteEndElement();
    }

    /// <summary>
    /// Returns the Batch Processor property bag type that maches <paramref name="type"/>
    /// </summary>
    /// <param name="type">.Net type for which we want to get the BG PropertyBag type</param>
    /// <returns>The Batch Processor property bag type that maches <paramref name="type"/></returns>
    /// <remarks>
    /// This method assumes our property bags have bool, byte, decimal, DateTime, int and 
    /// string properties only
    /// </remarks>
    public static string ConvertToPropertyBagType(Type type)
    {
      // Only these six types are accepted, with byte written as "Binary" and decimal as
      // "Currency". Long, double and any other type throw.
      if (type == typeof(int))
        return "Integer";
      else if (type == typeof(string))
        return "String";
      else if (type == typeof(bool))
        return "Bool";
      else if (type == typeof(byte))
        return "Binary";
      else if (type == typeof(DateTime))
        return "Date";
      else if (type == typeof(decimal))
        return "Currency";
      else
        throw ER.NewException(ER.InvalidPropertyBagType, type.ToString());
    }

    /// <summary>
    /// Writes an end element for a property bag element to the <paramref name="writer"/>
    /// </summary>
    /// <param name="writer">Where to write the end element</param>
    public static void WritePropertyBagEndElement(this XmlWriter writer)
    {
      writer.WriteEndElement();
    }

    /// <summary>
    /// Reads a property (as a pair of strings), and moves reader to the start of the next property
    /// </summary>
    /// <param name="reader">A XmlReader at the start of the Property to be read (Property)</param>
    /// <returns>
    /// A pair containing the string representations of the Property name and value,
    /// or null if the property isn't found
    /// </returns>
    public static Pair<string, string> ReadPropertyElement(XmlReader reader)
    {
      // On any other node this advances a single node and returns null. Callers loop and must
      // treat null as "skip", not as the end of the bag.
      if (reader.Name != "Property")
      {
        reader.Read();
        return null;
      }

      // The name must be read here while the reader is still on the Property element, because the
      // next call moves off it.
      string name = reader.GetAttribute("Name");

      // Anything before Data is skipped. After the Data content is read, ReadEndElement expects
      // the Property end tag, so Data must be the last child.
      reader.ReadToFollowing("Data");
      string value = reader.ReadElementContentAsString();
      reader.ReadEndElement();

      return new Pair<string, string>(name, value);

    }
  }

  /// <summary>
  /// The versions of property bag a process proxy publishes
  /// </summary>
  public enum BPPropertyBagWriteStyle
  {
    /// <summary>The bag of a data mining process, in the current version</summary>
    DataMinerProcess,
    /// <summary>A process bag of version 4</summary>
    ProcessPropertyBagVersion4
  }
}
