using System;
using System.Text;
using System.Xml;
using System.Runtime.InteropServices;
using System.IO;

namespace Obnevio.BatchProcessor.ComponentModel
{
	/// <summary>
	/// Lightweight wrapper around the XMLTextWriter
	/// </summary>
	[ComVisible(true)]
	[Guid("520093F3-576C-4179-A34C-F506AE44F3CB")]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    [ProgId("BPObjects10.BPXMLMarkup.1")]
    public class BPXMLMarkup : Interop.BPINTERFACES10Lib.IBPXMLMarkup, Interop.BPINTERFACES10Lib.IBPXmlReader, SelsaTo.IBPXMLMarkup
    {
        /// <summary>
        /// Holds the file path after OpenFile, or the document text after SetDocument. GetDocument
        /// tells them apart by the type of baseReader.
        /// </summary>
        private string xml = string.Empty;
        private string version = string.Empty;
        /// <summary>
        /// Text queued by WriteStartElement and written only when WriteEndElement is called.
        /// </summary>
        private string elementData = string.Empty;
        /// <summary>
        /// Create, OpenFile and SetDocument all call Close first, so a writer and a reader are
        /// never both open on this object.
        /// </summary>
        private XmlTextWriter writer = null;
        private XmlReader reader = null;
        private StringWriter baseWriter = null;
        private TextReader baseReader = null;


        /// <summary>
        /// Destructor
        /// </summary>
        ~BPXMLMarkup()
        {
            // Runs on the finalizer thread. Close releases the reader and writer there and also
            // forces a garbage collection.
            Close();
        }

        /// <summary>
        /// Returns the version of the BPXMLMarkup class.
        /// </summary>
        public string Version
        {
            get
            {
                return version;
            }
            set
            {
                version = value;
            }
        }

        /// <summary>
        /// The depth of the readers current location.
        /// </summary>
        int Interop.BPINTERFACES10Lib.IBPXmlReader.Depth
        {
            get
            {
                if (reader != null)
                {
                    return reader.Depth;
                }
                else
                {
                    // -1 signals that no document is loaded. Callers use it to tell "no reader"
                    // apart from a real depth of 0.
                    return -1;
                }
            }
        }

        /// <summary>
        /// Flag stating if the current element is empty.
        /// </summary>
        bool Interop.BPINTERFACES10Lib.IBPXmlReader.IsEmptyElement
        {
            get
            {
                if (reader != null)
                {
                    return reader.IsEmptyElement;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// The name of the element the reader is located at, null if no reader is defined.
        /// </summary>
        string Interop.BPINTERFACES10Lib.IBPXmlReader.Name
        {
            get
            {
                if (reader != null)
                {
                    return reader.Name;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// The node type of the element the reader is located at, -1 if no reader is defined.
        /// </summary>
        int Interop.BPINTERFACES10Lib.IBPXmlReader.NodeType
        {
            get
            {
                if (reader != null)
                {
                    return (int)reader.NodeType;
                }
                else
                {
                    return -1;
                }
            }
        }

        /// <summary>
        /// Gets the number of attributes in the current element.
        /// </summary>
        public int AttributeCount
        {
            get
            {
                // These public members dereference reader without a check and throw
                // NullReferenceException when nothing is loaded. The interface members above
                // return defaults instead.
                return reader.AttributeCount;
            }
        }

        /// <summary>
        /// Gets the path of the xml document loaded into the reader.
        /// </summary>
        public string BaseURI
        {
            get
            {
                return reader.BaseURI;
            }
        }

        /// <summary>
        /// Gets the value of the node at the reader's current location.
        /// </summary>
        public string CurrentValue
        {
            get
            {
                return reader.Value;
            }
        }

        /// <summary>
        /// Gets a flag stating if the end of the xml document has been reached.
        /// </summary>
        public Boolean IsEOF
        {
            get
            {
                return reader.EOF;
            }
        }

        /// <summary>
        /// Gets if the current location has a value or not.
        /// </summary>
        public Boolean HasValue
        {
            get
            {
                return reader.HasValue;
            }
        }

        /// <summary>
        /// Gets the local name of the current element. Namespaces are not going to be used at this time.
        /// </summary>
        public string LocalName
        {
            get
            {
                return reader.LocalName;
            }
        }

        /// <summary>
        /// Gets the namespace URI of the current element.
        /// </summary>
        public string NamespaceURI
        {
            get
            {
                return reader.NamespaceURI;
            }
        }

        /// <summary>
        /// Gets the prefix of the current element.
        /// </summary>
        public string Prefix
        {
            get
            {
                return reader.Prefix;
            }
        }

        /// <summary>
        /// Gets the read state of the reader.
        /// </summary>
        public int ReadState
        {
            get
            {
                return (int)reader.ReadState;
            }
        }

        /// <summary>
        /// Gets a reference to the writer.
        /// </summary>
        private XmlWriter Writer
        {
            get
            {
                // The writer is created lazily. Create closes any open reader first, so the first
                // write discards a loaded document.
                if (writer == null)
                {
                    Create();
                }
                return writer;
            }
        }

        /// <summary>
        /// Create a new writer.
        /// </summary>
        public void Create()
        {
            CreateWriter();
        }

        /// <summary>
        /// Opens a xml file.
        /// </summary>
        /// <param name="filename">Path of document to load.</param>
        public void OpenFile(string filename)
        {
            // A missing file is ignored silently, and the previous reader or writer stays in
            // place.
            if (File.Exists(filename))
            {
                // Close resets xml to empty, so the path must be stored after it.
                Close();
                
                xml = filename;

                baseReader = new StreamReader(filename, System.Text.Encoding.UTF8);
                reader = new XmlTextReader(baseReader);
                ((XmlTextReader)reader).WhitespaceHandling = WhitespaceHandling.None;
                ((XmlTextReader)reader).XmlResolver = null;
                // Advances to the first node, which may be the XML declaration rather than an
                // element. SetDocument instead skips ahead to the first element.
                reader.Read();
            }
        }

        /// <summary>
        /// Closes the reader.
        /// </summary>
        public void Close()
        {
            if (reader != null)
            {
                reader.Close();
                reader = null;
            }

            if (baseReader != null)
            {
                baseReader.Close();
                baseReader = null;
            }

            if (writer != null)
            {
                writer.Close();
                writer = null;
            }

            if (baseWriter != null)
            {
                baseWriter.Close();
                baseWriter = null;
            }

            xml = string.Empty;
            // Every Close triggers a full collection, including the ones made from OpenFile,
            // SetDocument, Create and the finalizer.
            System.GC.Collect();
        }

        /// <summary>
        /// Saves the markup document.
        /// </summary>
        /// <param name="filename">Target file name to save as.</param>
        public void SaveAs(string filename)
        {
            // An existing file is never overwritten. The refusal is raised as a COMException
            // wrapping UnauthorizedAccessException so COM callers receive a failure result.
            if (File.Exists(filename))
            {
                Exception ex = new UnauthorizedAccessException(filename);
                throw new COMException(ex.Message, ex);
            }
            else
            {
                // This local shadows the xml field.
                string xml = GetDocument();
                // When there is no document, nothing is written and no file is created.
                if (!string.IsNullOrEmpty(xml))
                {
                    XmlWriterSettings settings = new XmlWriterSettings();
                    settings.Encoding = System.Text.Encoding.UTF8;
                    settings.Indent = true;
                    settings.OmitXmlDeclaration = xml.TrimStart().StartsWith("<?xml", StringComparison.Ordinal);

                    using (XmlWriter writer = XmlWriter.Create(filename, settings))
                    {
                        // WriteRaw copies the text unchanged, so the Indent setting does not
                        // reformat it. Any indentation comes from how the text was produced.
                        writer.WriteRaw(xml);
                        writer.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Gets the contents of the document being written.
        /// </summary>
        /// <returns>XML contents of the document.</returns>
        public string GetDocument()
        {
            // The writer branch is checked first. Flush pushes buffered XmlTextWriter output into
            // the StringWriter so the returned text includes everything written so far.
            if (writer != null && baseWriter != null)
            {
                writer.Flush();
                return baseWriter.ToString();
            }
            else if (reader != null && baseReader != null)
            {
                // A StringReader means SetDocument was used and xml holds the text itself.
                // Otherwise xml is treated as a file path and read from disk.
                if (baseReader is StringReader)
                {
                    return xml;
                }
                else if (!string.IsNullOrEmpty(xml))
                {
                    return File.ReadAllText(xml);
                }
            }
            return null;
        }

        /// <summary>
        /// Loads the xml from a string.
        /// </summary>
        /// <param name="document">Xml document as a string.</param>
        public void SetDocument(string document)
        {
            // Close clears xml, so the new text is stored after it.
            Close();
            xml = document;

            reader = CreateReader(new StringReader(document));
            //Positions the reader at the first element.
            do
            {
                // Skips the declaration and other leading nodes until the first element. The loop
                // stops at None when the input runs out, and malformed text makes Read throw
                // XmlException.
                reader.Read();
            } while (reader.NodeType != XmlNodeType.Element &&
                    reader.NodeType != XmlNodeType.None);
        }

        /// <summary>
        /// Returns the name of the element the reader is on.
        /// </summary>
        /// <returns>Current element name or empty string if no element is defined.</returns>
        public string GetCurrentElementName()
        {
            if (reader != null)
            {
                return reader.Name;
            }
            return string.Empty;
        }

        /// <summary>
        /// Reads an attribute from the element the current reader is on.
        /// </summary>
        /// <param name="attributeName">Name of attribute to retrieve.</param>
        /// <returns>The value of the attribute or emtpy string.</returns>
        public string ReadAttribute(string attributeName)
        {
            if (reader != null)
            {
                string s = reader.GetAttribute(attributeName);
                if (s != null)
                {
                    return s;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Retrieves the value of the element at the reader position.
        /// </summary>
        /// <returns>String represented by the element.</returns>
        public string ReadData()
        {
            if (reader != null)
            {
                return reader.ReadString();
            }
            return string.Empty;
        }

        /// <summary>
        /// Gets the XML of an element in the document.
        /// </summary>
        /// <returns>A XML fragment.</returns>
        public string ReadNode()
        {
            if (reader != null)
            {
                using (XmlReader subtree = reader.ReadSubtree())
                {
                    using (StringWriter stringWriter = new StringWriter())
                    {
                        using (XmlTextWriter xmlTextWriter = new XmlTextWriter(stringWriter))
                        {
                            xmlTextWriter.WriteNode(subtree, false);
                            return stringWriter.ToString();
                        }
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Used to find an element in the document.
        /// </summary>
        /// <param name="elementName">Name of element to find.</param>
        /// <returns>True if reader was able to find the element, otherwise false.</returns>
        public bool FindElement(string elementName)
        {
            if (reader != null)
            {
                // The current element's name is compared ignoring case, and a match returns true
                // without moving. ReadToFollowing then matches names
                // exactly.
                if (reader.NodeType == XmlNodeType.Element && string.Compare(elementName, reader.Name,true) == 0)
                {
                    return true;
                }
                // The search starts after the current node. When nothing is found, the reader ends
                // at the end of the document.
                return reader.ReadToFollowing(elementName);
            }
            return false;
        }

        /// <summary>
        /// Finds a element that has a sibling element.
        /// </summary>
        /// <param name="sibling">Name of element that should have a sibling.</param>
        /// <returns>True if element with sibling was found.</returns>
        public bool FindSibling(string sibling)
        {
            if (reader != null)
            {
                // Returns without moving only for a non-empty element with exactly this name. An
                // empty element of that name is skipped in favour of the next matching sibling.
                if (reader.NodeType == XmlNodeType.Element && reader.Name == sibling && !reader.IsEmptyElement)
                {
                    return true;
                }

                return reader.ReadToNextSibling(sibling);
            }
            return false;
        }

        /// <summary>
        /// Find a child element.
        /// </summary>
        /// <param name="child">Name of the child element to find.</param>
        /// <returns>True if the child element was found, otherwise false.</returns>
        public bool FindChild(string child)
        {
            if (reader != null)
            {
                // On failure the reader does not stay where it was, so callers cannot retry from
                // the same node.
                return reader.ReadToDescendant(child);
            }
            return false;
        }

        /// <summary>
        /// Moves the reader to the next element.
        /// </summary>
        /// <returns>True if reader moved to a new element, otherwise false.</returns>
        public bool ReadToNextElement()
        {
            if (reader != null)
            {
                // Advances one node of any type, so the new position may be text, an end tag or
                // another non-element node.
                return reader.Read();
            }
            return false;
        }

        /// <summary>
        /// Determines if the reader's current node is empty.
        /// </summary>
        /// <returns>True if current node is empty, otherwise false.</returns>
        public bool IsElementEmpty()
        {
            if (reader != null)
            {
                return reader.IsEmptyElement;
            }
            // With nothing loaded, this reports an empty element.
            return true;
        }

        /// <summary>
        /// Gets the depth of the reader.
        /// </summary>
        /// <returns>Current depth of the reader.</returns>
        public int GetDepth()
        {
            if (reader != null)
            {
                return reader.Depth;
            }
            return -1;
        }

        /// <summary>
        /// Determines if the reader is at an elment.
        /// </summary>
        /// <returns>True if reader is at an element, other wise false.</returns>
        public bool IsStartElement()
        {
            if (reader != null)
            {
                return reader.IsStartElement();
            }
            return false;
        }

        /// <summary>
        /// Write an attribute.
        /// </summary>
        /// <param name="attributeName">Name of the attribute.</param>
        /// <param name="data">Data to write.</param>
        public void WriteAttribute(string attributeName, string data)
        {
            Writer.WriteAttributeString(attributeName, data);
        }

        /// <summary>
        /// Writes an end element.
        /// </summary>
        public void WriteEndElement()
        {
            // The queued text goes out through WriteValue, which escapes it, just before the end
            // tag so it lands inside the element.
            if (!string.IsNullOrEmpty(elementData))
            {
                Writer.WriteValue(elementData);
                elementData = string.Empty;
            }
            Writer.WriteEndElement();
        }

        /// <summary>
        /// Writes an element node.
        /// </summary>
        /// <param name="data">Data in the element to write.</param>
        public void WriteNode(string data)
        {
            if (string.IsNullOrEmpty(data))
            {
                return;
            }

            // The fragment is parsed and copied node by node, without resolving external
            // references. Malformed fragments throw XmlException, while null or empty input is
            // ignored.
            using (XmlTextReader reader = new XmlTextReader(new StringReader(data)))
            {
                reader.XmlResolver = null;
                Writer.WriteNode(reader, false);
            }
        }

        /// <summary>
        /// Writes a start element and optionally data.
        /// </summary>
        /// <param name="elementName">Name of element.</param>
        /// <param name="data">Data to write.</param>
        public void WriteStartElement(string elementName, string data)
        {
            // The data is held back so that WriteAttribute can still add attributes to this
            // element, and written at its WriteEndElement. Text still pending for the parent is
            // written before this element starts.
            if (!string.IsNullOrEmpty(elementData))
            {
                Writer.WriteValue(elementData);
                elementData = string.Empty;
            }
            Writer.WriteStartElement(elementName);
            if (!string.IsNullOrEmpty(data))
            {
                elementData = data;
            }
        }
        #region IBPXmlRead
        /// <summary>
        /// Closes the reader.
        /// </summary>
        void Interop.BPINTERFACES10Lib.IBPXmlReader.Close()
        {
            Close();
        }

        /// <summary>
        /// Get the value of an attribute in the current element, null if the attribute does not exist.
        /// </summary>
        /// <param name="name">Name of the attribute.</param>
        /// <returns>Value of the attribute.</returns>
        string Interop.BPINTERFACES10Lib.IBPXmlReader.GetAttribute(string name)
        {
            if (reader != null)
            {
                return reader.GetAttribute(name);
            }
            return null;
        }

        /// <summary>
        /// Reads to the next node in the document.
        /// </summary>
        /// <returns>True if page was read, otherwise false.</returns>
        bool Interop.BPINTERFACES10Lib.IBPXmlReader.Read()
        {
            if (reader != null)
            {
                return reader.Read();
            }
            return false;
        }

        /// <summary>
        /// Read the current element and returns the value in the node.
        /// </summary>
        /// <returns>Boolean value represented by the current node.</returns>
        bool Interop.BPINTERFACES10Lib.IBPXmlReader.ReadElementContentAsBoolean()
        {
            if (reader != null)
            {
                return reader.ReadElementContentAsBoolean();
            }
            return false;
        }

        /// <summary>
        /// Read the current element and returns the value in the node.
        /// </summary>
        /// <returns>Long value represented by the current node.</returns>
        int Interop.BPINTERFACES10Lib.IBPXmlReader.ReadElementContentAsLong()
        {
            if (reader != null)
            {
                // Content outside the Int32 range, or text that does not parse as an integer,
                // throws.
                return reader.ReadElementContentAsInt();
            }
            // Returns -1 when no document is loaded.
            return -1;
        }

        /// <summary>
        /// Read the current element and returns the value in the node.
        /// </summary>
        /// <returns>Object represented by the current node.</returns>
        object Interop.BPINTERFACES10Lib.IBPXmlReader.ReadElementContentAsObject()
        {
            if (reader != null)
            {
                return reader.ReadElementContentAsObject();
            }
            return null;
        }

        /// <summary>
        /// Read the current element and returns the value in the node.
        /// </summary>
        /// <returns>String value represented by the current node.</returns>
        string Interop.BPINTERFACES10Lib.IBPXmlReader.ReadElementContentAsString()
        {
            if (reader != null)
            {
                return reader.ReadElementContentAsString();
            }
            return string.Empty;
        }

        /// <summary>
        /// Finds a named element that is a descendant of the current element.
        /// </summary>
        /// <param name="name">Name of the element to search for.</param>
        /// <returns>True if element was found, false otherwise.</returns>
        bool Interop.BPINTERFACES10Lib.IBPXmlReader.ReadToDescendant(string name)
        {
            if (reader != null)
            {
                return reader.ReadToDescendant(name);
            }
            return false;
        }

        /// <summary>
        /// Finds a searches the entire document for a named element.
        /// </summary>
        /// <param name="name">The name of the element to search for.</param>
        /// <returns>True if the element was found, otherwise false.</returns>
        bool Interop.BPINTERFACES10Lib.IBPXmlReader.ReadToFollowing(string name)
        {
            if (reader != null)
            {
                return reader.ReadToFollowing(name);
            }
            return false;
        }

        /// <summary>
        /// Searches for a named element that is a sibling of the current element.
        /// </summary>
        /// <param name="name">The name os the element to search for.</param>
        /// <returns>True if a named element is found as a sibling of the current element, otherwise false.</returns>
        bool Interop.BPINTERFACES10Lib.IBPXmlReader.ReadToNextSibling(string name)
        {
            if (reader != null)
            {
                return reader.ReadToNextSibling(name);
            }
            return false;
        }
        #endregion

        #region IBPXMLReader2
        /// <summary>
        /// Gets the value of an attribute at the specified index.
        /// </summary>
        /// <param name="index">Index of the attribute.</param>
        /// <returns>Attribute value or empty string if attribute does not exist or reader is not defined.</returns>
        public string GetAttributeAtIndex(int index)
        {
            // An index outside 0..AttributeCount-1 yields an empty string instead of the exception
            // XmlReader.GetAttribute(int) would raise.
            if (reader != null && index >= 0 && index < reader.AttributeCount)
            {
                return reader.GetAttribute(index);
            }
            return string.Empty;
        }

        /// <summary>
        /// Moves the reader to the attribute specified.
        /// </summary>
        /// <param name="name">Name of the attribute.</param>
        /// <param name="namespaceURI">Namespace URI of the attribute.</param>
        /// <returns>New node if attribute was found, otherwise current node.</returns>
        public bool MoveToAttribute(string name, string namespaceURI)
        {
            // This member and the ones below dereference reader without a check.
            return reader.MoveToAttribute(name, namespaceURI);
        }

        /// <summary>
        /// Move to the first attribute.
        /// </summary>
        /// <returns>True if an attribute is found, false if no attributes found.</returns>
        public bool MoveToFirstAttribute()
        {
            return reader.MoveToFirstAttribute();
        }

        /// <summary>
        /// Move to the next attribute.
        /// </summary>
        /// <returns>True if a node is found, false if no next nodes found.</returns>
        public bool MoveToNextAttribute()
        {
            return reader.MoveToNextAttribute();
        }

        /// <summary>
        /// Moves the reader to the element the attribute belongs to.
        /// </summary>
        /// <returns>True if element was found, false otherwise.</returns>
        public bool MoveToElement()
        {
            return reader.MoveToElement();
        }

        /// <summary>
        /// Read the value of an attribute.
        /// </summary>
        /// <returns>Value of the attribute.</returns>
        public bool ReadAttributeValue()
        {
            return reader.ReadAttributeValue();
        }

        #endregion

        /// <summary>
        /// Create a XMLWriter.
        /// </summary>
        private void CreateWriter()
        {
            // Closing first discards any open reader and any unsaved written content.
            Close();
            baseWriter = new StringWriter();
            writer = new XmlTextWriter(baseWriter);
            // Indentation here is what GetDocument returns and what SaveAs copies into the file.
            writer.Formatting = Formatting.Indented;
        }

        /// <summary>
        /// Create a XMLReader.
        /// </summary>
        /// <param name="textReader">TextReader to target.</param>
        /// <returns>XMLReader.</returns>
        private XmlReader CreateReader(TextReader textReader)
        {
            // Stored so that Close disposes it and GetDocument can recognise a string source.
            baseReader = textReader;
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.IgnoreComments = true;
            settings.IgnoreWhitespace = true;
            // Characters outside the XML character range are passed through instead of causing an
            // XmlException.
            settings.CheckCharacters = false;
            return XmlReader.Create(textReader, settings);
        }
    }
}
