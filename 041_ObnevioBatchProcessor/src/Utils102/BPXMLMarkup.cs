using System;
using System.Text;
using System.Xml;
using System.IO;
using System.Runtime.InteropServices;
using Obnevio.BatchProcessor.Utils;
using SelsaTo;

namespace Obnevio.BatchProcessor.Utils102
{
  /// <summary>
  /// Either reads a loaded document forward-only or builds one in memory. Both modes share one set
  /// of fields, and Close switches between them.
  /// </summary>
  [ClassInterface(ClassInterfaceType.None)]
  [ProgId("BPObjectsClient91.BPXMLMarkup.1")]
  [Guid("9D1A1C66-6764-44DD-87F0-214CD4B5D99B")]
  [ComVisible(true)]
  public class BPXMLMarkup : IBPXMLMarkup
  {
    #region Private Members

    private XmlTextWriter writer = null;
    private XmlReader reader = null;
    private StringWriter baseWriter = null;
    private TextReader baseReader = null;
    /// <summary>
    /// Holds the file path after OpenFile but the markup itself after SetDocument. GetDocument
    /// tells them apart by the type of baseReader.
    /// </summary>
    private string xml = string.Empty;
    private string version = string.Empty;
    private string elementData = string.Empty;

    #endregion
  
    #region Public Methods

    /// <summary>
    /// Destructor, closes any open objects and clears data.
    /// </summary>
    ~BPXMLMarkup()
    {
      Close();
    }

    /// <summary>
    /// Creates a new XML writer.
    /// </summary>
    private void CreateWriter()
    {
      // Close resets reader and writer state, so a document is either being read or being built,
      // never both.
      Close();
      baseWriter = new StringWriter();
      writer = new XmlTextWriter(baseWriter);
      writer.Formatting = Formatting.Indented;
    }

    /// <summary>
    /// Gets the XML writer
    /// </summary>
    private XmlWriter Writer
    {
      get
      {
        // Any write call made with no writer starts a fresh one. CreateWriter first calls Close,
        // so writing after OpenFile or SetDocument discards the loaded document.
        if (null == writer)
        {
          CreateWriter();
        }
        return writer;
      }
    }

    /// <summary>
    /// Create a new XML document.
    /// </summary>
    public void Create()
    {
      CreateWriter();
    }

    /// <summary>
    /// Populates this object with an existing XML document.
    /// </summary>
    /// <param name="filename">
    /// The name of the XML document.
    /// </param>
    public void OpenFile(string filename)
    {
      // A missing file is ignored and the current state is kept.
      if (File.Exists(filename))
      {
        Close();
        xml = filename;
        baseReader = new StreamReader(filename, Encoding.UTF8);
        XmlTextReader textReader = new XmlTextReader(baseReader);
        // No external resources are resolved, and whitespace nodes are skipped so navigation lands
        // on markup nodes.
        textReader.XmlResolver = null;
        textReader.WhitespaceHandling = WhitespaceHandling.None;
        reader = textReader;
        // Positions on the first node, which may be the XML declaration rather than the root
        // element.
        reader.Read();
      }
    }

    /// <summary>
    /// Closes the XML.
    /// </summary>
    public void Close()
    {
      if (null != reader)
      {
        reader.Dispose();
        reader = null;
      }
      if (null != baseReader)
      {
        baseReader.Dispose();
        baseReader = null;
      }
      if (null != writer)
      {
        writer.Dispose();
        writer = null;
      }
      if (null != baseWriter)
      {
        baseWriter.Dispose();
        baseWriter = null;
      }
      if (!string.IsNullOrEmpty(xml))
      {
        xml = string.Empty;
      }
    }
    /// <summary>
    /// Saves the XML document.
    /// </summary>
    /// <param name="filename">Path given by the user to save the xml document.</param>
    public void SaveAs(string filename)
    {
			// Never overwrites an existing file.
			if (File.Exists(filename))
				throw new COMException(string.Format(Errors.FileExistsError, filename), 11);

			string doc = GetDocument();
      // With nothing loaded or built, no file is created.
      if (!string.IsNullOrEmpty(doc))
      {
        XmlWriterSettings settings = new XmlWriterSettings();
        settings.Encoding = Encoding.UTF8;
        settings.Indent = true;
        settings.OmitXmlDeclaration = doc.TrimStart().StartsWith("<?xml", StringComparison.Ordinal);
        using (XmlWriter wr = XmlWriter.Create(filename, settings))
        {
          // The text is copied as is, so the Indent setting does not reformat it.
          wr.WriteRaw(doc);
          wr.Close();
        }
      }
    }
    
    /// <summary>
    /// This returns the xml markup contained in this object as a string.
    /// </summary>
    /// <returns>
    /// The xml markup contained in this object as a string.
    /// </returns>
    public string GetDocument()
    {
      string document = null;
      if ((null != writer) && (null != baseWriter))
      {
        // Flush pushes buffered output into baseWriter, and without it the returned text can be
        // cut short. Open elements are not closed, so text taken mid-build is incomplete.
        writer.Flush();
        document = baseWriter.ToString();
      }
      else if ((null != reader) && (null != baseReader))
      {
        // A StringReader means SetDocument loaded the data, so xml is the markup. Otherwise xml is
        // a path and the file is read again from disk.
        if ((baseReader is StringReader) && xml != null)
        {
          document = xml;
        }
        else if (!string.IsNullOrEmpty(xml))
        {
          document = File.ReadAllText(xml);
        }
      }
      return document;
    }

    /// <summary>
    /// Populates the XML document with the given string.
    /// </summary>
    /// <param name="document">
    /// A string containing the xml markup.
    /// </param>
    public void SetDocument(string document)
    {
      Close();
      xml = document;
      // A null document makes StringReader throw after Close has already cleared the previous
      // state.
      reader = CreateReader(new StringReader(document));
      reader.Read();
    }

    #region Data Extraction Methods

    /// <summary>
    /// Creates an xml reader.
    /// </summary>
    /// <param name="textReader">
    /// The TextReader from which the xml reader should get its data.
    /// </param>
    /// <returns>
    /// The XML reader.
    /// </returns>
    private XmlReader CreateReader(TextReader textReader)
    {
      baseReader = textReader;
      XmlReaderSettings settings = new XmlReaderSettings();
      settings.IgnoreComments = true;
      settings.IgnoreWhitespace = true;
      XmlReader xmlReader = XmlReader.Create(textReader, settings);
      return xmlReader;
    }

    /// <summary>
    /// Returns the name of the current element.
    /// </summary>
    /// <returns>
    /// The name of the current element.
    /// </returns>
    public string GetCurrentElementName()
    {
      if (null != reader)
      {
        return reader.Name;
      }
      else
      {
        return string.Empty;
      }
    }

    /// <summary>
    /// Gets the value of an attribute for the current element.
    /// </summary>
    /// <param name="attributeName">
    /// Get the data from the current element stored in this attribute.
    /// </param>
    /// <returns>
    /// The data stored in the attribue.
    /// </returns>
    public string ReadAttribute(string attributeName)
    {
      if (null != reader)
      {
        // Returns null when the attribute is absent, but an empty string when nothing is loaded.
        return reader.GetAttribute(attributeName);
      }
      else
      {
        return string.Empty;
      }
    }

    /// <summary>
    /// Gets the data stored within the current element.
    /// </summary>
    /// <returns>
    /// The data stored in the current element.
    /// </returns>
    public string ReadData()
    {
      if (null != reader)
      {
        // Moves the reader past the text it returns.
        return reader.ReadString();
      }
      else
      {
        return string.Empty;
      }
    }

    /// <summary>
    /// Reads all the child elements of an element.
    /// </summary>
    /// <returns>
    /// The element data as a string.
    /// </returns>
    public string ReadNode()
    {
      if (null != reader)
      {
        // Returns the current element with all its children. Once the sub-reader is disposed, the
        // main reader sits on that element's end tag. If the reader is not on an element,
        // ReadSubtree throws.
        using (XmlReader xmlReader = reader.ReadSubtree())
        {
          using (StringWriter stringWriter = new StringWriter())
          {
            using (XmlTextWriter xmlTextWriter = new XmlTextWriter(stringWriter))
            {
              xmlTextWriter.WriteNode(xmlReader, false);
              return stringWriter.ToString();
            }
          }
        }
      }
      else
      {
        return string.Empty;
      }
    }

    /// <summary>
    /// Sets/Gets the version as a string.
    /// </summary>
    public string Version
    {
      get
      {
        // Only stored; this class never writes it into the markup.
        return version;
      }
      set
      {
        version = value;
      }
    }

    #endregion

    #region Navigation Methods

    /// <summary>
    /// Moves to the first occurrence of the given element.
    /// </summary>
    /// <param name="elementName">
    /// The element to navigate to.
    /// </param>
    /// <returns>
    /// True if the method successfully finds the given element.
    /// </returns>
    public bool FindElement(string elementName)
    {
      if (null != reader)
      {
        // The current node matches regardless of case and the reader does not move. The search
        // that follows compares names exactly.
        if (reader.NodeType == XmlNodeType.Element && 0 == String.Compare(elementName, reader.Name, true))
        {
          return true;
        }
        return reader.ReadToFollowing(elementName);
      }
      return false;
    }

    /// <summary>
    /// Moves to a specified sibling element.
    /// </summary>
    /// <param name="sibling">
    /// The sibling to move to.
    /// </param>
    /// <returns>
    /// True if the method succesfully moves to sibling element.
    /// </returns>
    public bool FindSibling(string sibling)
    {
      if (null != reader)
      {
        return reader.ReadToNextSibling(sibling);
      }
      return false;
    }

    /// <summary>
    /// Moves to the specified child element.
    /// </summary>
    /// <param name="child">
    /// The name of the child to move to.
    /// </param>
    /// <returns>
    /// True if the method succesfully moves to child element.
    /// </returns>
    public bool FindChild(string child)
    {
      if (null != reader)
      {
        return reader.ReadToDescendant(child);
      }
      return false;
    }

    /// <summary>
    /// Moves to the next element in the xml markup.
    /// </summary>
    /// <returns>
    /// True if the method successfully moves to the next element.
    /// </returns>
    public bool ReadToNextElement()
    {
      if (null != reader)
      {
        return reader.Read();
      }
      return false;
    }

    /// <summary>
    /// Determines if an element is empty or not.
    /// </summary>
    /// <returns>
    /// True if the element is empty.
    /// </returns>
    public bool IsElementEmpty()
    {
      if (null != reader)
      {
        return reader.IsEmptyElement;
      }
      // Reports true when nothing is loaded.
      return true;
    }

    /// <summary>
    /// Returns the current depth of the element in the xml markup.
    /// </summary>
    /// <returns>
    /// The depth of the element in the xml markup.
    /// </returns>
    public int GetDepth()
    {
      if (null != reader)
      {
        return reader.Depth;
      }
      // -1 signals nothing loaded, since real depths start at 0.
      return -1;
    }

    /// <summary>
    /// Determines if an element is the start of an element.
    /// </summary>
    /// <returns>
    /// True if the element is a start element.
    /// </returns>
    public bool IsStartElement()
    {
      if (null != reader)
      {
        return reader.IsStartElement();
      }
      return false;
    }

    #endregion

    #region Data Writing Methods

    /// <summary>
    /// Writes an attribute to the xml markup.
    /// </summary>
    /// <param name="attributeName">
    /// The name of the attribute.
    /// </param>
    /// <param name="data">
    /// The data to be stored in the attribute.
    /// </param>
    public void WriteAttribute(string attributeName, string data)
    {
      Writer.WriteAttributeString(attributeName, data);
    }

    /// <summary>
    /// Writes the end of an element into the xml markup.
    /// </summary>
    public void WriteEndElement()
    {
      // Pending text goes out just before the end tag, so it follows any attributes and any nodes
      // added with WriteNode. Clearing it keeps it off the next element.
      if (!string.IsNullOrEmpty(elementData))
      {
        Writer.WriteValue(elementData);
        elementData = string.Empty;
      }
      Writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the given string into the xml markup.
    /// </summary>
    /// <param name="data">
    /// The string to be written to the xml markup.
    /// </param>
    public void WriteNode(string data)
    {
      if (!string.IsNullOrEmpty(data))
      {
        // The fragment must be well-formed on its own. Null or empty input writes nothing.
        using (XmlTextReader textReader = new XmlTextReader(new StringReader(data)))
        {
          textReader.XmlResolver = null;
          Writer.WriteNode(textReader, false);
        }
      }
    }

    /// <summary>
    /// Write the start of the element in the xml markup.
    /// </summary>
    /// <param name="elementName">
    /// The name of the element written into the xml markup.
    /// </param>
    /// <param name="data">
    /// The data to be stored in the element.
    /// </param>
    public void WriteStartElement(string elementName, string data)
    {
      if (!string.IsNullOrEmpty(elementData))
      {
        Writer.WriteValue(elementData);
        elementData = string.Empty;
      }
      Writer.WriteStartElement(elementName);
      if (!String.IsNullOrEmpty(data))
      {
        // Text is held back until WriteEndElement so that WriteAttribute still works after this
        // call, because writing text now would close the start tag. Text still pending for the
        // parent was written before this element started.
        elementData = data;
      }
    }

    #endregion

    #endregion
  }
}
