using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using Obnevio.RepositoryAccess.Common;

namespace Obnevio.RepositoryAccess
{
  //////////////////////////////////////////////////////////////////////////
  /// <summary>
  /// Provides methods to reads a compressed report stream.
  /// </summary>
  internal class ReportReader : Stream
  {
    /// <summary>
    /// Initial XML buffer size. Write grows the buffer when the pending XML is larger than this.
    /// </summary>
    private const int BUFFER_SIZE = 256;

    //////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Version of the report.
    /// </summary>
    public ushort Version { get; private set; }

    //////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Code page to use when reading this report.
    /// </summary>
    public ushort CodePage { get; private set; }

    //////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Opens a new report stream for reading.
    /// </summary>
    /// <param name="stream">Stream containing a report.</param>
    /// <exception cref="MalformedDataException">The stream does not begin with the proper header.</exception>
    public ReportReader(Stream stream)
    {
      MethodTracer.GetMethodTracer().TraceMethod();

      // The XmlWriter writes back into this stream, so each Flush lands in xmlBuffer through
      // Write. CheckCharacters is off so that report values containing characters invalid in XML
      // do not throw.
      XmlWriterSettings settings = new XmlWriterSettings();
      settings.CheckCharacters = false;
      writer = XmlWriter.Create(this, settings);

      reader = new BinaryReader(stream);

      // The header is an Int32 magic number, then a UInt16 version from 1 to 4, then a UInt16 code
      // page. A stream that does not match is rejected before any XML is produced.
      if (reader.ReadInt32() != 44650843)
      {
        throw new MalformedDataException(global::Obnevio.RepositoryAccess.Properties.Resources.EIC_BAD_RESPONSE);
      }

      Version = reader.ReadUInt16();
      if ((Version < 1) || (Version > 4))
      {
        throw new MalformedDataException(global::Obnevio.RepositoryAccess.Properties.Resources.EIC_BAD_RESPONSE);
      }

      // The code page is applied to every non-cached string and to blob and decimal values.
      // Encoding.GetEncoding throws later if the code page is unknown.
      CodePage = reader.ReadUInt16();
    }

    /// <summary>Specifies whether this stream supports reading.  Always returns true.</summary>
    public override bool CanRead
    {
      get { return true; }
    }

    /// <summary>Specifies whether this stream supports seeking.  Always returns false.</summary>
    public override bool CanSeek
    {
      get { return false; }
    }

    /// <summary>Specifies whether this stream supports timeouts.  Always returns false.</summary>
    public override bool CanTimeout
    {
      get { return false; }
    }

    /// <summary>Specifies whether this stream supports writing.  Always returns true.</summary>
    public override bool CanWrite
    {
      get { return true; }
    }

    /// <summary>Length of the stream (not supported).</summary>
    /// <value>Not supported.</value>
    /// <exception cref="NotSupportedException">Always thrown.</exception>
    public override long Length
    {
      get { throw new NotSupportedException(); }
    }

    /// <summary>Current position within the stream (not supported).</summary>
    /// <value>Not supported.</value>
    /// <exception cref="NotSupportedException">Always thrown, even if set to zero.</exception>
    public override long Position
    {
      get
      {
        throw new NotSupportedException();
      }
      set
      {
        throw new NotSupportedException();
      }
    }

    /// <summary>
    /// Closes the stream and all resources allocated by it.
    /// </summary>
    public override void Close()
    {
      MethodTracer.GetMethodTracer().TraceMethod();

      // The reader is set to null after closing so that a second Close does not close it again.
      if (reader != null)
      {
        reader.Close();
        reader = null;
      }
      base.Close();
    }

    /// <summary>Does nothing.</summary>
    public override void Flush()
    {
    }

    /// <summary>
    /// Attempts to read specified number of XML characters from the stream.
    /// </summary>
    /// <param name="buffer">Array to be filled.</param>
    /// <param name="offset">Position to begin filling in the array.</param>
    /// <param name="count">Number of bytes to read.</param>
    /// <returns>Actual number of bytes read.  Will only return zero at the end of the stream.</returns>
    public override int Read(byte[] buffer, int offset, int count)
    {
      MethodTracer.GetMethodTracer().TraceMethod();

      // After eof is set, every call returns 0, which the stream contract treats as the end of the
      // stream.
      if (!eof)
      {
        return ReadBytesFromStream(buffer, offset, count);
      }

      return 0;
    }

    /// <summary>Seeking within the stream is not supported.</summary>
    /// <param name="offset">Position to seek to.</param>
    /// <param name="origin">Move is relative to Begin, Current or End.</param>
    /// <returns>Newly-acquired stream position.</returns>
    /// <exception cref="NotSupportedException">Always thrown, no matter the arguments.</exception>
    public override long Seek(long offset, SeekOrigin origin)
    {
      throw new NotSupportedException();
    }

    /// <summary>Setting the length is not supported.</summary>
    /// <param name="value">New length of the stream.</param>
    /// <exception cref="NotSupportedException">Always thrown, no matter the argument.</exception>
    public override void SetLength(long value)
    {
      throw new NotSupportedException();
    }

    /// <summary>
    /// Writes XML to the report stream.
    /// </summary>
    /// <param name="buffer">Array of XML data to write to the stream.</param>
    /// <param name="offset">Position within the array to begin writing.</param>
    /// <param name="count">Number of bytes to write to the stream.</param>
    public override void Write(byte[] buffer, int offset, int count)
    {
      // Called only by the internal XmlWriter. It appends to any unread buffer contents, so
      // several writes during one flush are all kept.
      MethodTracer.GetMethodTracer().TraceMethod();

      int pending = xmlLength - xmlOffset;
      byte[] target = (pending + count > xmlBuffer.Length) ? new byte[pending + count] : xmlBuffer;
      Array.Copy(xmlBuffer, xmlOffset, target, 0, pending);
      xmlBuffer = target;

      xmlLength = pending + count;

      Array.Copy(buffer, offset, xmlBuffer, pending, count);

      xmlOffset = 0;
    }

    /// <summary>
    /// Read a single character from the report stream.
    /// </summary>
    /// <param name="number">Location to store the character.</param>
    /// <returns>True if the character was read.</returns>
    public bool ReadDelimiter(ref byte number)
    {
      MethodTracer.GetMethodTracer().TraceMethod();

      try
      {
        // Returns false only at a clean end between records. Running out of data in the middle of
        // a record is raised as MalformedDataException by GenerateXml.
        if (reader.Read(delimiterBuffer, 0, 1) <= 0)
        {
          return false;
        }
        number = delimiterBuffer[0];
        return true;
      }
      catch (EndOfStreamException)
      {
        return false;
      }
    }

    //
    //  PRIVATE SECTION
    //

    private enum ReportMarker
    {
      NameSpaceDefine = 0x02,
      ElementDefine = 0x03,
      ElementBegin = 0x04,
      AttributeAdd = 0x05,
      ElementEnd = 0x06
    }

    private BinaryReader reader;  // binary report stream reader
    /// <summary>
    /// Definitions are kept per stream. A duplicate namespace, element or cache number makes
    /// Dictionary.Add throw, and a reference to an undefined number makes the indexer throw
    /// KeyNotFoundException.
    /// </summary>
    private Dictionary<byte, String> namespaces = new Dictionary<byte, String>(8);
    private Dictionary<ushort, String> stringCache = new Dictionary<ushort, String>(16);
    private Dictionary<byte, String> elements = new Dictionary<byte, String>(16);
    private Dictionary<byte, byte> elementSpace = new Dictionary<byte, byte>(8);
    private byte[] xmlBuffer = new byte[BUFFER_SIZE];  // buffers the report XML so it can be read bytewise by an XmlReader
    private byte[] delimiterBuffer = new byte[1];      // buffers binary report delimiter
    private int xmlOffset;  // offset into the XML buffer to the next byte to read
    private int xmlLength;  // number of bytes in the XML buffer
    private bool eof;       // true if end-of-file has been reached in the underlying binary stream
    private XmlWriter writer;

    /// <summary>
    /// Generates more XML if the internal XML buffer has been exhausted.
    /// </summary>
    /// <exception cref="MalformedDataException">Binary data stream is invalid.</exception>
    private void GenerateXml()
    {
      MethodTracer.GetMethodTracer().TraceMethod();

      // New XML is generated only when the buffer is exhausted, so buffered bytes are never
      // overwritten before they are read.
      if (xmlOffset >= xmlLength)
      {
        try
        {
          byte elementNumber, namespaceNumber;
          bool needXml = true;
          // Define records produce no output, so the loop keeps reading until a record writes and
          // flushes some XML or the stream ends.
          while (needXml)
          {
            byte delimiter = 0;
            if (!ReadDelimiter(ref delimiter))
            {
              eof = true;
              break;
            }

            // Every record starts with this fixed delimiter byte, followed by a ReportMarker byte.
            if (delimiter != 206)
            {
              throw new MalformedDataException(global::Obnevio.RepositoryAccess.Properties.Resources.EIC_BAD_RESPONSE);
            }

            ReportMarker nextElement = (ReportMarker)reader.ReadByte();
            switch (nextElement)
            {
              case ReportMarker.NameSpaceDefine:
                namespaceNumber = reader.ReadByte();
                namespaces.Add(namespaceNumber, ReadString());
                break;
              case ReportMarker.ElementDefine:
                namespaceNumber = reader.ReadByte();
                elementNumber = reader.ReadByte();
                elementSpace.Add(elementNumber, namespaceNumber);
                elements.Add(elementNumber, ReadString());
                break;
              case ReportMarker.ElementBegin:
                elementNumber = reader.ReadByte();
                writer.WriteStartElement(elements[elementNumber], namespaces[elementSpace[elementNumber]]);
                // The flush pushes the written XML into xmlBuffer through Write, so each record
                // leaves its own output there.
                writer.Flush();
                needXml = false;
                break;
              case ReportMarker.AttributeAdd:
                elementNumber = reader.ReadByte();
                String content = ReadAttributeValue();
                // Attribute names are looked up in the element table, so an attribute's name comes
                // from the element definition with that number.
                writer.WriteAttributeString(elements[elementNumber], content);
                writer.Flush();
                needXml = false;
                break;
              case ReportMarker.ElementEnd:
                writer.WriteEndElement();
                writer.Flush();
                needXml = false;
                break;
              default:
                throw new MalformedDataException(global::Obnevio.RepositoryAccess.Properties.Resources.EIC_BAD_RESPONSE);
            }
          }
        }
        catch (EndOfStreamException)
        {
          throw new MalformedDataException(global::Obnevio.RepositoryAccess.Properties.Resources.EIC_BAD_RESPONSE);
        }
      }
    }

    /// <summary>
    /// Reads specified number of bytes from the report stream.
    /// </summary>
    /// <param name="buffer">Array to be filled.</param>
    /// <param name="offset">Position to begin filling in the array.</param>
    /// <param name="count">Number of bytes to read.</param>
    /// <returns>Actual number of bytes read.  Will only return zero at the end of the stream.</returns>
    /// <exception cref="MalformedDataException">Report packet is invalid.</exception>
    private int ReadBytesFromStream(byte[] buffer, int offset, int count)
    {
      MethodTracer.GetMethodTracer().TraceMethod();

      int bytesRead = 0;
      // Loops until count bytes are copied or the stream ends. For example, if count is 100 and
      // the next record yields 30 bytes, the first pass copies 30 and the next passes fill the
      // remaining 70.
      while (bytesRead < count && !eof)
      {
        GenerateXml();
        // When GenerateXml hits eof without writing, this is 0. Nothing is copied, and the loop
        // ends on eof.
        int bytesToReadInBuffer = xmlLength - xmlOffset;
        int bytesNeeded = count - bytesRead;
        if (bytesToReadInBuffer > bytesNeeded)
        {
          bytesToReadInBuffer = bytesNeeded;
        }
        Array.Copy(xmlBuffer, xmlOffset, buffer, offset + bytesRead, bytesToReadInBuffer);
        xmlOffset += bytesToReadInBuffer;
        bytesRead += bytesToReadInBuffer;
      }
      return bytesRead;
    }

    /// <summary>
    /// Read and convert the next attribute value from a report to a string.
    /// </summary>
    /// <returns>String value of attribute.</returns>
    private string ReadAttributeValue()
    {
      MethodTracer.GetMethodTracer().TraceMethod();

      ColumnDataType type = (ColumnDataType)reader.ReadByte();

      if (type == ColumnDataType.String)
      {
        return ReadString();
      }
      else
      {
        string attrStr;
        // Every non-string type carries a UInt16 size, but only Blob, Decimal and Uuid use it to
        // read their payload. The other types read a fixed width.
        ushort size = reader.ReadUInt16();
        switch (type)
        {
          case ColumnDataType.Blob:
            byte[] blobBuffer = Encoding.Convert(Encoding.GetEncoding(CodePage), Encoding.Unicode, reader.ReadBytes(size));
            attrStr = Encoding.Unicode.GetString(blobBuffer);
            break;
          case ColumnDataType.Bool:
            attrStr = reader.ReadBoolean().ToString(CultureInfo.InvariantCulture);
            break;
          case ColumnDataType.Date:
          case ColumnDataType.DateTime:
            // Date and DateTime values are FILETIME ticks formatted as RFC1123 ("R") in UTC. Date
            // values therefore also include a time part.
            attrStr = DateTime.FromFileTimeUtc(reader.ReadInt64()).ToString("R", CultureInfo.InvariantCulture);
            break;
          case ColumnDataType.Decimal:
            byte[] decimalBuffer = Encoding.Convert(Encoding.GetEncoding(CodePage), Encoding.Unicode, reader.ReadBytes(size));
            attrStr = Encoding.Unicode.GetString(decimalBuffer);
            break;
          case ColumnDataType.Double:
            attrStr = reader.ReadDouble().ToString(CultureInfo.InvariantCulture);
            break;
          case ColumnDataType.Int:
          case ColumnDataType.Hresult:
            attrStr = reader.ReadInt32().ToString(CultureInfo.InvariantCulture);
            break;
          case ColumnDataType.Int8:
            attrStr = reader.ReadInt64().ToString(CultureInfo.InvariantCulture);
            break;
          case ColumnDataType.Null:
            attrStr = "";
            break;
          case ColumnDataType.Time:
            DateTime time = DateTime.FromFileTimeUtc(reader.ReadInt64());
            attrStr = new TimeOfDay(time.Hour, time.Minute, time.Second).ToString();
            break;
          case ColumnDataType.Uuid:
            // The size must be 16, or the Guid constructor throws.
            attrStr = new Guid(reader.ReadBytes(size)).ToString();
            break;
          default:
            throw new MalformedDataException(global::Obnevio.RepositoryAccess.Properties.Resources.EIC_BAD_RESPONSE);
        }

        return attrStr;
      }
    }

    /// <summary>
    /// Reads a string from the report stream.
    /// </summary>
    /// <returns>Report string read converted to Unicode.</returns>
    private string ReadString()
    {
      MethodTracer.GetMethodTracer().TraceMethod();

      ushort cacheNumber = 0;
      byte hasName = 0;
      // Version 3 and later reads a cache flag byte: 0 means an inline string, 1 means reuse the
      // cached string with that number, and 2 means read the string inline and cache it under that
      // number. Versions 1 and 2 always read inline.
      if (Version > 2)
      {
        hasName = reader.ReadByte();

        if (hasName != 0)
          cacheNumber = (ushort)reader.ReadByte();
      }
      // Reading cache entry 1 before entry 2 has defined it throws KeyNotFoundException.
      if (hasName == 1)
        return stringCache[cacheNumber];

      // The length prefix counts bytes in the report's code page, not characters.
      int size = reader.ReadUInt16();
      byte[] buffer = Encoding.Convert(Encoding.GetEncoding(this.CodePage), Encoding.Unicode, reader.ReadBytes(size));
      string value = Encoding.Unicode.GetString(buffer);
      if (hasName == 2)
      {
        stringCache.Add(cacheNumber, value);
      }
      return value;
    }
  }
}
