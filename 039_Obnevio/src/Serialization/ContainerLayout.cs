using System;
using System.Collections.Generic;
using System.Drawing.Design;
using System.Windows.Forms;
using Obnevio.Collections;
using Obnevio.ComponentModel;
using System.ComponentModel.Design;
using System.Runtime.CompilerServices;
using System.Collections;
using Obnevio.Serialization;
using System.Xml;

namespace Obnevio.Serialization
{
    /// <summary>
    /// Callback signature to read control data during the read from file process.
    /// </summary>
    /// <param name="reader">The reader used to read the serialized container.</param>
    /// <param name="version">The version of the schema used to write the control data.</param>
    /// <param name="provider">Services to use when serializing/deserializing compound properties.</param>
    /// <param name="callbackData">Data passed to the callback.</param>
    public delegate void ReadXmlCallback<T>(XmlReader reader, Version version, IServiceProvider provider, T callbackData);

    /// <summary>
    /// Callback signature to save control data during the save to file process. 
    /// </summary>
    /// <param name="writer">The writer the control information should be serialized to.</param>
    /// <param name="provider">Services to use when serializing/deserializing compound properties.</param>
    /// <param name="callbackData">Data passed to the callback.</param>
    public delegate void WriteXmlCallback<T>(XmlWriter writer, IServiceProvider provider, T callbackData);

    /// <summary>
    /// Implemented by objects that read and write themselves as XML.
    /// </summary>
    public interface ILfSerializable
    {
        /// <summary>
        /// Reads the object from XML.
        /// </summary>
        /// <param name="reader">The reader used to read the serialized object.</param>
        /// <param name="version">The version of the schema used to write the object.</param>
        /// <param name="provider">Services to use when deserializing compound properties.</param>
        void ReadXml(XmlReader reader, Version version, IServiceProvider provider);
        /// <summary>
        /// Writes the object as XML.
        /// </summary>
        /// <param name="writer">The writer the object should be serialized to.</param>
        /// <param name="provider">Services to use when serializing compound properties.</param>
        void WriteXml(XmlWriter writer, IServiceProvider provider);
    }

    /// <summary>
    /// Implemented by objects that collect errors that occurred during serialization.
    /// </summary>
    public interface ISerializationErrors
    {
        /// <summary>
        /// Gets the errors.
        /// </summary>
        ICollection<SerializationError> Errors { get; }
    }

    /// <summary>
    /// Implemented by objects that know the file and schema version they were read from.
    /// </summary>
    public interface IXmlFileInformation
    {
        /// <summary>
        /// Gets or sets the path of the file.
        /// </summary>
        string FilePath { get; set; }
        /// <summary>
        /// Gets or sets the schema version of the file.
        /// </summary>
        Version Version { get; set; }
    }
}
