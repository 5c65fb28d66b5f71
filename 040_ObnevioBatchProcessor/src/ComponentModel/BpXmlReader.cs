using System;
using System.Xml;
using Interop.BPINTERFACES10Lib;

namespace Obnevio.BatchProcessor.ComponentModel
{
    /// <summary>
    /// Interface to XMLReader.
    /// </summary>
    public class BpXmlReader :
        XmlReader,
        IBPXmlReader
    {
        #region Variables
        /// <summary>
        /// The wrapped object must also implement IBPXmlReader, because InnerStream casts to it on
        /// every access.
        /// </summary>
        private IBPXMLMarkup stream;
        /// <summary>
        /// Defaults to false, so Close leaves the wrapped markup open and its owner must close it.
        /// </summary>
        private bool actuallyClose = false;
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="markup">XMLMarkup object to wrap.</param>
        public BpXmlReader(IBPXMLMarkup markup)
        {
            // Markup is not checked for null here. A null value fails on the first member access.
            stream = markup;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="markup">XMLMarkup object to wrap.</param>
        /// <param name="closeInnerStream">Boolean value stating if wrapped stream should be closed.</param>
        public BpXmlReader(IBPXMLMarkup markup, bool closeInnerStream)
        {
            stream = markup;
            actuallyClose = closeInnerStream;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the type of the current node.
        /// </summary>
        int IBPXmlReader.NodeType
        {
            get
            {
                // These explicit interface members forward to the wrapped reader, so both the
                // XmlReader view and the IBPXmlReader view report the same state.
                return InnerStream.NodeType;
            }
        }
        /// <summary>
        /// Gets the read state of the reader.
        /// </summary>
        int IBPXmlReader.ReadState
        {
            get
            {
                return InnerStream.ReadState;
            }
        }
        /// <summary>
        /// Gets the value of the current node.
        /// </summary>
        string IBPXmlReader.CurrentValue
        {
            get
            {
                return InnerStream.CurrentValue;
            }
        }
        /// <summary>
        /// Returns the number of attributes in the current node.
        /// </summary>
        public override int AttributeCount
        {
            get
            {
                return InnerStream.AttributeCount;
            }
        }
        /// <summary>
        /// Gets the base URI of the current node.
        /// </summary>
        public override string BaseURI
        {
            get { return InnerStream.BaseURI; }
        }
        /// <summary>
        /// Gets the depth of the current node in the XML document.
        /// </summary>
        public override int Depth
        {
            get
            {
                return InnerStream.Depth;
            }
        }
        /// <summary>
        /// Gets a value indicating whether the XmlReader is positioned at the end of thestream.
        /// </summary>
        public override bool EOF
        {
            get { return InnerStream.IsEOF; }
        }
        /// <summary>
        /// Returns if the document is on the end of the stream.
        /// </summary>
        bool IBPXmlReader.IsEOF
        {
            // Routed through the EOF override, so a derived class that overrides EOF changes both
            // views.
            get { return EOF; }
        }

        /// <summary>
        /// Gets the name of the current node, including the namespace prefix.
        /// </summary>
        public override string Name
        {
            get
            {
                return InnerStream.Name;
            }
        }
        /// <summary>
        /// Gets a value indicating whether the current node can have a System.Xml.XmlReader.Value.
        /// </summary>
        public override bool HasValue
        {
            get { return InnerStream.HasValue; }
        }
        /// <summary>
        /// Gets a value indicating whether the current node is an empty element (forexample, <MyElement/>).
        /// </summary>
        public override bool IsEmptyElement
        {
            get { return InnerStream.IsEmptyElement; }
        }
        /// <summary>
        /// Gets the local name of the current node. Namespaces are not going to beused in this implementation.
        /// </summary>
        public override string LocalName
        {
            get { return InnerStream.LocalName; }
        }
        /// <summary>
        /// Not implemented by default.
        /// </summary>
        public override System.Xml.XmlNameTable NameTable
        {
            // Callers that ask for the name table get NotSupportedException.
            get { throw new NotSupportedException(); }
        }
        /// <summary>
        /// Gets the namespace URN of the current node.
        /// </summary>
        public override string NamespaceURI
        {
            get { return InnerStream.NamespaceURI; }
        }
        /// <summary>
        /// Gets the type of the current node.
        /// </summary>
        public override System.Xml.XmlNodeType NodeType
        {
            // The integer is cast back to XmlNodeType. BPXMLMarkup returns -1 when nothing is
            // loaded, which is not a named XmlNodeType value.
            get { return (XmlNodeType)InnerStream.NodeType; }
        }
        /// <summary>
        /// Gets the namespace prefix associated with the current node.
        /// </summary>
        public override string Prefix
        {
            // Always empty, whatever prefix the wrapped reader reports.
            get { return String.Empty; }
        }
        /// <summary>
        /// Gets the text value of the current node.
        /// </summary>
        public override string Value
        {
            get { return InnerStream.CurrentValue; }
        }
        /// <summary>
        /// Gets the read state of the reader.
        /// </summary>
        public override System.Xml.ReadState ReadState
        {
            // Cast from the integer read state. BPXMLMarkup.ReadState throws when nothing is
            // loaded.
            get { return (ReadState)InnerStream.ReadState; }
        }
        /// <summary>
        /// Gets the IBPXMLMarkup reference backing the object.
        /// </summary>
        protected virtual IBPXmlReader InnerStream
        {
            get
            {
                // The cast is repeated on each access and throws InvalidCastException if the
                // markup does not implement IBPXmlReader.
                return (IBPXmlReader)stream;
            }
        }
        #endregion

        #region Methods
        #region XmlReader Method Overrides
        /// <summary>
        /// Closes the stream used by the reader.
        /// </summary>
        public override void Close()
        {
            if (actuallyClose)
            {
                // Close reaches the wrapped markup only when the instance was constructed with
                // closeInnerStream set to true.
                stream.Close();
            }
        }
        /// <summary>
        /// Gets the value of the attribute with the specified index.
        /// </summary>
        /// <param name="i">Index of attribute value to retrieve.</param>
        /// <returns>Value of the attribute.</returns>
        public override string GetAttribute(int i)
        {
            return InnerStream.GetAttributeAtIndex(i);
        }
        /// <summary>
        /// Gets the value of the attribute with the specified index.
        /// </summary>
        /// <param name="index">Index of attribute to access the value for.</param>
        /// <returns>Value of the attribute.</returns>
        string IBPXmlReader.GetAttributeAtIndex(int index)
        {
            return InnerStream.GetAttributeAtIndex(index);
        }
        /// <summary>
        /// Gets the value of the attribute with the specified name and namespace URI.
        /// </summary>
        /// <param name="name">The local name of the attribute.</param>
        /// <param name="namespaceURI">The namespace URI of the attribute.</param>
        /// <returns>Value of the attribute.</returns>
        public override string GetAttribute(string name, string namespaceURI)
        {
            // The namespace URI is ignored, and the attribute is matched by name alone.
            return InnerStream.GetAttribute(name);
        }
        /// <summary>
        /// Gets the value of the attribute with the specified name.
        /// </summary>
        /// <param name="name">Name of attribute to get value of.</param>
        /// <returns>Value for the attribute.</returns>
        public override string GetAttribute(string name)
        {
            return InnerStream.GetAttribute(name);
        }
        /// <summary>
        /// Resolving a namespace prefix is not supported.
        /// </summary>
        /// <param name="prefix">Prefix of the namespace to resolve.</param>
        /// <returns>Never returns; always throws.</returns>
        public override string LookupNamespace(string prefix)
        {
            throw new System.NotSupportedException();
        }
        /// <summary>
        /// Moves the reader to the specified attribute.
        /// </summary>
        /// <param name="name">Name of the attribute.</param>
        /// <param name="ns">Namespace URI of the attribute.</param>
        /// <returns>True if attribute is found, otherwise false.</returns>
        public override bool MoveToAttribute(string name, string ns)
        {
            return InnerStream.MoveToAttribute(name, ns);
        }
        /// <summary>
        /// Moves the reader to the specified attribute, namespaces are not used.
        /// </summary>
        /// <param name="name">Name of the attribute to move to.</param>
        /// <returns>True if attribute is found, otherwise false.</returns>
        public override bool MoveToAttribute(string name)
        {
            // An empty namespace URI is passed, so the lookup is by name only.
            return InnerStream.MoveToAttribute(name, string.Empty);
        }
        /// <summary>
        /// Move to the element the attribute is defined in.
        /// </summary>
        /// <returns>True if element is found, otherwise false.</returns>
        public override bool MoveToElement()
        {
            return InnerStream.MoveToElement();
        }
        /// <summary>
        /// Moves to the first attribute in the list for the current node.
        /// </summary>
        /// <returns>True if attribute is found, otherwise false.</returns>
        public override bool MoveToFirstAttribute()
        {
            return InnerStream.MoveToFirstAttribute();
        }
        /// <summary>
        /// Moves to the next attribute in the list for the current node.
        /// </summary>
        /// <returns>True if attribute is found, otherwise false.</returns>
        public override bool MoveToNextAttribute()
        {
            return InnerStream.MoveToNextAttribute();
        }
        /// <summary>
        /// Moves to the next node.
        /// </summary>
        /// <returns>True if node is found, otherwise false.</returns>
        public override bool Read()
        {
            return InnerStream.Read();
        }
        /// <summary>
        /// Read the value of an attribute.
        /// </summary>
        /// <returns>Value of the attribute.</returns>
        public override bool ReadAttributeValue()
        {
            return InnerStream.ReadAttributeValue();
        }
        /// <summary>
        /// there is nothing to resolve in our ifplementation.
        /// </summary>
        public override void ResolveEntity()
        {
            throw new NotSupportedException();
        }
        #endregion
        #region Element Reads
        /// <summary>
        /// Read the current element and returns the value in the node.
        /// </summary>
        /// <returns>String value represented by the current node.</returns>
        public override string ReadElementContentAsString()
        {
            return InnerStream.ReadElementContentAsString();
        }
        /// <summary>
        /// Read the current element and returns the value in the node.
        /// </summary>
        /// <returns>Boolean value represented by the current node.</returns>
        public override bool ReadElementContentAsBoolean()
        {
            return InnerStream.ReadElementContentAsBoolean();
        }
        /// <summary>
        /// Read the current element and returns the value in the node.
        /// </summary>
        /// <returns>Long value represented by the current node.</returns>
        public override int ReadElementContentAsInt()
        {
            // Reads through the Int32 path, so values outside the Int32 range throw.
            return InnerStream.ReadElementContentAsLong();
        }
        /// <summary>
        /// Read the current element and returns the value in the node.
        /// </summary>
        /// <returns>Object represented by the current node.</returns>
        public override object ReadElementContentAsObject()
        {
            return InnerStream.ReadElementContentAsObject();
        }

        /// <summary>
        /// read the element, mapping to an object instance.
        /// </summary>
        /// <returns>object instance with value of the data in the element.</returns>
        public override System.DateTime ReadElementContentAsDateTime()
        {
            // The typed reads below parse the string content with XmlConvert, which uses XML
            // Schema lexical forms independent of culture. RoundtripKind keeps any UTC or offset
            // marker in the result.
            return XmlConvert.ToDateTime(ReadElementContentAsString(), XmlDateTimeSerializationMode.RoundtripKind);
        }
        /// <summary>
        /// Read the element, mapping to a decimal number.
        /// </summary>
        /// <returns>decimal number.</returns>
        public override decimal ReadElementContentAsDecimal()
        {
            return XmlConvert.ToDecimal(ReadElementContentAsString());
        }
        /// <summary>
        /// Read the element, mapping to an double instance.
        /// </summary>
        /// <returns>double instance.</returns>
        public override double ReadElementContentAsDouble()
        {
            return XmlConvert.ToDouble(ReadElementContentAsString());
        }
        /// <summary>
        /// Read the elemnt, mapping to a float number.
        /// </summary>
        /// <returns>float number with value of the element containt.</returns>
        public override float ReadElementContentAsFloat()
        {
            return XmlConvert.ToSingle(ReadElementContentAsString());
        }
        /// <summary>
        /// Read the element's data, mapping to a long number.
        /// </summary>
        /// <returns>long number with value of the element's data.</returns>
        public override long ReadElementContentAsLong()
        {
            // Parsed as Int64, so the full long range is accepted here, unlike
            // ReadElementContentAsInt.
            return XmlConvert.ToInt64(ReadElementContentAsString());
        }
        #endregion
        #region Find Element Methods
        /// <summary>
        /// Read to find a named element within the current context.
        /// </summary>
        /// <param name="name">Name of the element to search for.</param>
        /// <returns>True if the node is found, otherwise false.</returns>
        public override bool ReadToDescendant(string name)
        {
            return InnerStream.ReadToDescendant(name);
        }
        /// <summary>
        /// Read to the first element with the specified name and namespace URI as a descendant of the current element.
        /// </summary>
        /// <param name="localName">Name of the element to search for.</param>
        /// <param name="namespaceURI">URN the element needs to be within to be found.</param>
        /// <returns>True if element was found, otherwise false.</returns>
        public override bool ReadToDescendant(string localName, string namespaceURI)
        {
            // The namespace URI is dropped in this overload and the two like it below, and
            // elements are matched by name only.
            return ReadToDescendant(localName);
        }
        /// <summary>
        /// Read to the next element with the specified name.
        /// </summary>
        /// <param name="name">Name of the element to search for.</param>
        /// <returns>True if element was found, otherwise false.</returns>
        public override bool ReadToFollowing(string name)
        {
            return InnerStream.ReadToFollowing(name);
        }
        /// <summary>
        /// Read to the next element with the specified name and namespace URI.
        /// </summary>
        /// <param name="localName">Name of the element to search for.</param>
        /// <param name="namespaceURI">Namespace URN the element needs to be in to be valid.</param>
        /// <returns>True if element was found, otherwise false.</returns>
        public override bool ReadToFollowing(string localName, string namespaceURI)
        {
            return ReadToFollowing(localName);
        }
        /// <summary>
        /// Reads to the next node that has the local name.
        /// </summary>
        /// <param name="name">Local name of the element to find.</param>
        /// <returns>True of element was found.</returns>
        public override bool ReadToNextSibling(string name)
        {
            return InnerStream.ReadToNextSibling(name);
        }
        /// <summary>
        /// Reads to the next node that has the local name and namespace URI.
        /// </summary>
        /// <param name="localName">Local name of the element to find.</param>
        /// <param name="namespaceURI">Namespace URI of the element to find.</param>
        /// <returns>True if the element was found.</returns>
        public override bool ReadToNextSibling(string localName, string namespaceURI)
        {
            return ReadToNextSibling(localName);
        }
        /// <summary>
        /// Read the element's content data, mapping to a long number.
        /// </summary>
        /// <returns>long number representing the data located at the position of the 
        /// element in the stream.</returns>
        int IBPXmlReader.ReadElementContentAsLong()
        {
            // The interface's long member maps to the Int32 read, so it shares that method's range
            // limit.
            return ReadElementContentAsInt();
        }
        #endregion
        #endregion
    }
}
