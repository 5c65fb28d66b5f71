/*
 * Decodes a binary entry listing from a stream into column definitions, one value array per row,
 * and a small header dictionary. Parse must be called once before the accessors, which return the
 * same collections it fills; before that they are empty and EntryCounts is null. Parse checks a
 * magic number and a version, reads an optional counts block and the column definitions, then
 * reads rows until CheckEndOfStream finds no further four-byte row marker. String cells go through
 * the overridden ReadString. From version 3 it can store strings in a 256-slot cache and later
 * refer back to them by a one-byte slot number.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Obnevio.RepositoryAccess.Common;

namespace Obnevio.RepositoryAccess
{
  /// <summary>
  /// A decoder for entry listings.
  /// </summary>
  internal sealed class EntryListReader : BinaryReader
  {
    /// <summary>
    /// Marker that starts the listing and each row.
    /// </summary>
    private const int EntryListMagic = 33683970;

    /// <summary>
    /// Largest string length accepted from the stream.
    /// </summary>
    private const int MaxStringLength = 524288;

    /// <summary>
    /// Format version from the header, 1 to 6; several later header fields, column metadata and
    /// string flags are read only when it is high enough.
    /// </summary>
    private int version;
    /// <summary>
    /// Code page of the row strings; stays 0 for version 1, which makes ReadString decode them as
    /// UTF-16.
    /// </summary>
    private int codePage;
    /// <summary>
    /// Set only when the header carries a type-0 block of at least 17 bytes; otherwise it stays
    /// null.
    /// </summary>
    private EntryCounts entryCounts = null;
    private List<ColumnDefinition> columns = new List<ColumnDefinition>(8);
    /// <summary>
    /// Indexed by a single byte, so every slot id read from the stream is in range.
    /// </summary>
    private string[] stringCache = new string[256];
    private Dictionary<string, object> headers = new Dictionary<string, object>(16);
    /// <summary>
    /// One array per row in stream order, each with one slot per column definition.
    /// </summary>
    private List<ColumnValue[]> columnVals = new List<ColumnValue[]>(128);
    /// <summary>
    /// Holds the four bytes of each row marker read by CheckEndOfStream.
    /// </summary>
    private byte[] magicNumberBuffer = new byte[4];
    /// <summary>
    /// Reused by every read of 256 bytes or fewer, so its contents are valid only until the next
    /// such read.
    /// </summary>
    private byte[] scratch = new byte[256];

    /// <summary>
    /// Create an entry list reader with a stream
    /// </summary>
    /// <param name="stream">Reading source</param>
    public EntryListReader(
        Stream stream)
        : base(stream)
    {
    }

    /// <summary>
    /// Accessor for entries in the entry listing.
    /// </summary>
    /// <returns></returns>
    internal List<ColumnValue[]> GetValues()
    {
      // Returns the live list filled by Parse, not a copy.
      return columnVals;
    }

    /// <summary>
    /// Accessor for the headers of the entry listing.
    /// </summary>
    /// <returns></returns>
    internal List<ColumnDefinition> GetColumns()
    {
      return columns;
    }

    /// <summary>
    /// Accessor for the header of the listing.
    /// </summary>
    /// <returns></returns>
    internal Dictionary<string, object> GetHeaders()
    {
      return headers;
    }

    /// <summary>
    /// Accessor for the entry counts included in the entry listing response.
    /// </summary>
    public EntryCounts EntryCounts
    {
      // Null unless the header carried the counts block.
      get { return this.entryCounts; }
    }

    /// <summary>
    /// Parse the listing from the reader.
    /// </summary>
    /// <returns>True if the parse succeded.</returns>
    public bool Parse()
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      // ReadInt32 is little-endian, the same order CheckEndOfStream uses to assemble row markers.
      if (ReadInt32() != EntryListMagic)
      {
        throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);
      }
      version = ReadUInt16();
      if (version < 1 || version > 6)
      {
        throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);
      }
      if (version >= 2)
      {
        // Only UTF-16 and UTF-8 are accepted; any other code page fails the parse.
        codePage = ReadUInt16();
        if (codePage != Encoding.Unicode.CodePage &&
            codePage != Encoding.UTF8.CodePage)
          throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);
      }
      // Length of an optional block whose first byte gives its type. Type 0 with at least 17 bytes
      // holds that byte and four 32-bit counts. With skip 20 those 17 bytes are read and 3 are
      // discarded; a 5-byte block of another type discards its remaining 4 bytes.
      ushort skip = ReadUInt16();
      if (skip > 0)
      {
        byte type = ReadByte();
        if (type == 0 && skip >= 17)
        {
          int folderCount = ReadInt32();
          int documentCount = ReadInt32();
          int folderShortcutCount = ReadInt32();
          int documentShortcutCount = ReadInt32();
          entryCounts = new EntryCounts()
          {
            FolderCount = folderCount,
            DocumentCount = documentCount,
            FolderShortcutCount = folderShortcutCount,
            DocumentShortcutCount = documentShortcutCount
          };
          if (skip > 17)
            ReadBytes(skip - 17);
        }
        else
          ReadBytes(skip - 1);
      }
      int columnCount = ReadInt32();
      // Zero columns, or more than ushort.MaxValue, fails before any per-column work.
      if (columnCount == 0 || columnCount > ushort.MaxValue)
      {
        throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);
      }

      // Stored boxed as a uint under "entrylisting", so readers of the header must unbox it as
      // uint.
      uint totalEntryCount = ReadUInt32();
      headers.Add("entrylisting", totalEntryCount);
      uint entryCount = totalEntryCount;
      // From version 4 a second count follows, and zero falls back to the total; it only seeds the
      // row limit used below.
      if (version >= 4)
      {
        entryCount = ReadUInt32();
        if (entryCount == 0)
          entryCount = totalEntryCount;
      }

      for (int i = 0; i < columnCount; ++i)
      {
        ColumnDefinition col = new ColumnDefinition();
        // The per-column length prefix is read and ignored; each field is parsed by its type
        // instead.
        ReadUInt16(); // length -- 2 bytes
        col.id = (ColumnID)ReadByte();
        col.type = (ColumnDataType)ReadByte();
        // Only property columns carry a name and the extra metadata; system columns have just an
        // id and a type.
        if (col.id == ColumnID.Property)
        {
          int pathLength = ReadInt32(); // 4 bytes 
          if (pathLength > 2048)
          {
            throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);
          }
          // Names of up to 256 bytes decode from scratch without allocating; longer ones, up to
          // the 2048 cap, get their own array.
          if (pathLength <= scratch.Length)
          {
            if (StreamUtil.SafeRead(this, scratch, 0, pathLength) != pathLength)
            {
              throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);
            }
            col.Name = Encoding.Unicode.GetString(scratch, 0, pathLength);
          }
          else
          {
            byte[] pathBytes = ReadBytes(pathLength);
            col.Name = Encoding.Unicode.GetString(pathBytes);
          }
          // Version 5 adds a field type, a format and two length-prefixed UTF-16 strings, each
          // capped at 2048 bytes.
          if (version >= 5)
          {
            col.FieldType = (FieldType)ReadChar();
            col.Format = (FieldFormat)ReadInt16();
            int fieldFormatPatternLen = ReadInt32();
            if (fieldFormatPatternLen > 2048)
            {
              throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);
            }
            byte[] fieldFormatPatternBytes = ReadBytes(fieldFormatPatternLen);
            col.FormatPattern = Encoding.Unicode.GetString(fieldFormatPatternBytes);
            int fieldCurrencyLen = ReadInt32();
            if (fieldCurrencyLen > 2048)
            {
              throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);
            }
            byte[] fieldCurrencyBytes = ReadBytes(fieldCurrencyLen);
            col.Currency = Encoding.Unicode.GetString(fieldCurrencyBytes);
          }
          if (version >= 6)
          {
            byte multiValued = ReadByte();
            // Any nonzero byte marks the column as multi-valued.
            col.IsMultiValued = multiValued != (byte)0;
          }
        }
        columns.Add(col);
      }

      int rowEntryCount = -1;
      // A stream that ends right after the column definitions yields columns and no rows.
      if (CheckEndOfStream(ref rowEntryCount))
        return true;
      uint skipStart = 0;
      uint num = skipStart;
      // Number of entries read so far... or the end index of the entries to keep in the bag.
      uint numEnd = entryCount;
      // We will stop processing when we reach this limit
      do
      {
        // At the end?
        if (num == numEnd)
        {
          // num counts the rows read, and numEnd starts at entryCount and moves 100 further
          // whenever num reaches it. With entryCount 2, the third row finds num 2 equal to numEnd
          // 2, so numEnd becomes 102 and reading goes on. The counts therefore do not cap the
          // rows.
          uint numStart = num - skipStart;
          skipStart = 0;
          num = skipStart + numStart;
          numEnd = numStart + 100;
        }
        ++num;
        // Each row must start with the same magic as the listing; anything else fails the parse.
        if (rowEntryCount != EntryListMagic)
          throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);
        // Elements start at their defaults, so a skipped cell keeps a null value and a valueCount
        // of 0 unless the count was set before the skip.
        ColumnValue[] row = new ColumnValue[columnCount];
        columnVals.Add(row);
        for (int ci = 0; ci < row.Length; ++ci)
        {
          ColumnDefinition col = columns[ci];
          row[ci].id = col.id;
          if (col.id == ColumnID.Property)
          {
            row[ci].name = col.Name;
            if (version >= 6 && col.IsMultiValued)
            {
              // For multi-valued columns the value count comes before the valid byte and is kept
              // even if the cell is then skipped.
              row[ci].valueCount = ReadByte();
            }
          }

          Byte valid = ReadByte();
          // A nonzero byte marks an absent cell, with no type or data after it.
          if (valid != 0)
          {
            continue;
          }
          ColumnDataType columnType = (ColumnDataType)ReadByte();
          row[ci].type = columnType;

          // Fixed-size types carry a 4-byte length that must equal the size read next, so a
          // mismatch fails before the value is read.
          if (columnType == ColumnDataType.Int)
          {
            if (ReadUInt32() != 4)
            {
              throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);
            }
            row[ci].value = ReadInt32();
          }
          else if (columnType == ColumnDataType.Int8)
          {
            if (ReadUInt32() != 8)
            {
              throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);
            }
            row[ci].value = ReadInt64();
          }
          else if (columnType == ColumnDataType.Double)
          {
            if (ReadUInt32() != 8)
            {
              throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);
            }
            row[ci].value = ReadDouble();
          }
          else if (columnType == ColumnDataType.Decimal)
          {
            string value;
            value = ReadString();
            // Decimals travel as strings and parse with the invariant culture, so "." is the
            // separator in any local culture; an unparsable string throws FormatException from
            // decimal.Parse, not MalformedDataException.
            row[ci].value = decimal.Parse(value, NumberStyles.Any, CultureInfo.InvariantCulture);
          }
          else if (columnType == ColumnDataType.String)
          {
            string value = ReadString();

            // Name and DisplayName become user paths only when they contain a backslash; Path is
            // always converted.
            switch (row[ci].id)
            {
              case ColumnID.Name:
              case ColumnID.DisplayName:
                if (value.IndexOf('\\') != -1)
                {
                  row[ci].value = ProtocolUtil.ToUserPath(value);
                }
                else
                {
                  row[ci].value = value;
                }
                break;
              case ColumnID.Path:
                row[ci].value = ProtocolUtil.ToUserPath(value);
                break;
              default:
                row[ci].value = value;
                break;
            }
          }
          else if (columnType == ColumnDataType.Bool)
          {
            if (ReadUInt32() != 1)
            {
              throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);
            }
            byte value = ReadByte();
            // Only 0 and 1 are valid; any other byte fails the parse.
            if (value == 0)
            {
              row[ci].value = false;
            }
            else if (value == 1)
            {
              row[ci].value = true;
            }
            else
            {
              throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);
            }
          }
          else if (columnType == ColumnDataType.Date ||
                  columnType == ColumnDataType.DateTime ||
                  columnType == ColumnDataType.Time)
          {
            if (ReadUInt32() != 8)
            {
              throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);
            }
            // Date stored as 64-bit filetime.
            long fileTime = ReadInt64();
            // A zero file time means no date, and the cell keeps a null value.
            if (fileTime == 0)
            {
              continue;
            }
            if (columnType == ColumnDataType.DateTime ||
                columnType == ColumnDataType.Date)
            {
              // Property dates keep the UTC ticks but lose the UTC kind; system-column dates stay
              // marked UTC.
              if (col.id == ColumnID.Property)
              {
                row[ci].value = new DateTime(DateTime.FromFileTimeUtc(fileTime).Ticks, DateTimeKind.Unspecified);
              }
              else
              {
                row[ci].value = DateTime.FromFileTimeUtc(fileTime);
              }
            }
            else if (columnType == ColumnDataType.Time)
            {
              DateTime dt = DateTime.FromFileTimeUtc(fileTime);
              // Only hours, minutes and seconds are kept; the date part and fractions of a second
              // are dropped.
              row[ci].value = new TimeOfDay(dt.Hour, dt.Minute, dt.Second);
            }
            else
            {
              throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);
            }
          }
          else if (columnType == ColumnDataType.Uuid)
          {
            if (ReadUInt32() != 16) // Always 16 byte
            {
              throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);
            }
            // Guid(byte[]) reads the first three groups in little-endian order.
            row[ci].value = new Guid(ReadBytes(16));
          }
          else if (columnType == ColumnDataType.Blob)
          {
            int blobLength = ReadInt32();
            byte[] blob = ReadBytes(blobLength);
            row[ci].value = blob;
          }
          else if (columnType == ColumnDataType.Hresult)
          {
            if (ReadUInt32() != 4)
            {
              throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);
            }              
            ReadInt32();

            // The 4-byte code is read and dropped, and the cell shows an empty string.
            row[ci].value = "";
          }
          else // Unknown type
          {
            // Unknown types are skipped by their length prefix so later cells stay aligned; the
            // cell keeps a null value.
            int len = ReadInt32();
            ReadBytes(len);
            continue;
          }

          // Decoded single-valued cells report one value; multi-valued cells keep the count read
          // earlier.
          if (row[ci].valueCount == 0)
            row[ci].valueCount = 1;
        }
      }
      while (!CheckEndOfStream(ref rowEntryCount));
      if (num != numEnd)
        columnVals.RemoveRange((int)num, columnVals.Count - (int)num);
      return true;
    }

    /// <summary>
    /// Read a string with possible caching.
    /// </summary>
    /// <returns>The string from the stream.</returns>
    public override string ReadString()
    {
      byte flags = 0;
      byte id = 0;
      int length;
      if (version >= 3)
      {
        // From version 3 a flag byte comes before each string. Flag 1 reuses cache slot id, flag 2
        // reads the string and stores it in slot id, and other values mean a plain string.
        flags = ReadByte();
        if (flags == 1)
        {
          id = ReadByte();
          if (stringCache[id] != null)
          {
            // A string stored earlier with flag 2 and id 5 comes back for flag 1 and id 5 without
            // any length or bytes being read.
            return stringCache[id];
          }
          // A reference to an empty slot fails the parse.
          throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);
        }
        else if (flags == 2)
        {
          id = ReadByte();
        }
      }

      length = ReadInt32();
      // A zero or negative length returns "" before caching, so flag 2 with an empty string leaves
      // its slot unchanged.
      if (length <= 0)
      {
        return "";
      }
      else if (length > MaxStringLength)
      {
        throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);
      }
      // The length is a byte count in both branches, so UTF-16 strings take two bytes per code
      // unit.
      if (codePage == Encoding.UTF8.CodePage)
      {
        string value;
        if (length <= scratch.Length)
        {
          if (StreamUtil.SafeRead(this, scratch, 0, length) != length)
          {
            throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);
          }
          value = Encoding.UTF8.GetString(scratch, 0, length);
        }
        else
        {
          Byte[] stringBytes = ReadBytes(length);
          value = Encoding.UTF8.GetString(stringBytes);
        }
        if (version >= 3 && flags == 2)
        {
          stringCache[id] = value;
        }
        return value;
      }
      else
      {
        string value;
        if (length <= scratch.Length)
        {
          if (StreamUtil.SafeRead(this, scratch, 0, length) != length)
          {
            throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);
          }
          value = Encoding.Unicode.GetString(scratch, 0, length);
        }
        else
        {
          byte[] stringBytes = ReadBytes(length);
          value = Encoding.Unicode.GetString(stringBytes);
        }
        if (version >= 3 && flags == 2)
        {
          stringCache[id] = value;
        }
        return value;
      }
    }

    /// <summary>
    /// Check for the end of the stream, returning the next number if found.
    /// </summary>
    /// <param name="number">Value to export.</param>
    /// <returns>True on stream end.</returns>
    public bool CheckEndOfStream(ref int number)
    {
      try
      {
        // Fewer than four remaining bytes counts as the end, so trailing bytes shorter than a
        // marker are ignored.
        if (StreamUtil.SafeRead(this, magicNumberBuffer, 0, 4) < 4)
        {
          return true;
        }
        // Builds the marker little-endian, the same order ReadInt32 uses, so it compares directly
        // with EntryListMagic.
        number = magicNumberBuffer[0] +
            (magicNumberBuffer[1] << 8) +
            (magicNumberBuffer[2] << 16) +
            (magicNumberBuffer[3] << 24);
        return false;
      }
      catch (EndOfStreamException)
      {
        // An EndOfStreamException from the read is treated as a normal end, not an error.
        return true;
      }
    }
  }
}
