using System;
using System.Xml;

namespace Obnevio.BatchProcessor;

/// <summary>
/// Defines methods required to serializable session items objects to Xml.
/// </summary>
/// <remarks>
/// WriteXml() gets called during saving to write the item and its attributes properly to Xml.
/// 
/// ReadXml() gets called after the object is allocated to initialize the item with any values
/// from the xml.  Also, any file specifications should be checked in this method because its guaranteed all
/// the properties would have been completely saved at this point.
/// </remarks>
public interface ISessionXmlSerialize
{
    /// <summary>
    /// Serializes an object to xml during saving.  Called after serialization has started.
    /// </summary>
    /// <param name="writer">XmlWriter being used to serialize the object.</param>
    /// <param name="provider"></param>
    void WriteXml( XmlWriter writer, IServiceProvider provider );

    /// <summary>
    /// Deserializes information from xml and initializes the current object with the
    /// data from the xml.
    /// </summary>
    /// <param name="reader">XmlReader being used to deserialized data from the xml file.</param>
    /// <param name="version">Extended xml version of the file.</param>
    /// <param name="provider"></param>
    void ReadXml( XmlReader reader, Version? version, IServiceProvider provider );
}
