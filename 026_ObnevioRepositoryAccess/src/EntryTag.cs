namespace Obnevio.RepositoryAccess
{
  using System;
  using System.Xml;
  using Obnevio.RepositoryAccess.Properties;

  [Serializable]
  public sealed class EntryTag : IEntryTag
  {
    /// <summary>
    /// Gets the unique Id of the tag definition for this tag.
    /// </summary>
    /// <value>
    /// The unique Id of the tag definition for this tag.
    /// </value>
    public int TagId
    {
      get;
      internal set;
    }

    /// <summary>
    /// Gets the unique Id of the entry for this tag
    /// </summary>
    /// <value>
    /// The unique Id of the entry for this tag
    /// </value>
    public int EntryId
    {
      get;
      internal set;
    }

    /// <summary>
    /// Gets whether or not access to the tag is restricted by the users and groups added to the ACL of the tag.
    /// </summary>
    public bool IsSecure
    {
      get;
      internal set;
    }

    /// <summary>
    /// An optional description of what the tag represents
    /// </summary>
    public string Description
    {
      get;
      internal set;
    }

    /// <summary>
    /// An optional comment associated with this entry/tag combination.
    /// </summary>
    public string Comment
    {
      get;
      internal set;
    }

    #region Internal methods

    internal static bool FromXml (XmlReader reader, EntryTag et)
    {
      MethodTracer.GetMethodTracer().TraceMethod();

      // Returns false only when no tagapp element follows. Once one is found, the result is true
      // even if fields are missing.
      if (!reader.ReadToFollowing("tagapp", Globals.LF_NAMESPACE))
      {
        return false;
      }
      while (!reader.EOF)
      {
        if (reader.NodeType == XmlNodeType.Element &&
          reader.NamespaceURI == Globals.LF_NAMESPACE)
        {
          if (reader.LocalName == "tag")
          {
            // Unknown attributes are ignored. A missing "id" leaves TagId unchanged, and "secure"
            // counts as true only for exactly "1".
            while (reader.MoveToNextAttribute())
            {
              if (reader.LocalName == "secure")
              {
                et.IsSecure = reader.Value == "1";
              }
              else if (reader.LocalName == "id")
              {
                // XmlConvert throws FormatException or OverflowException for non-integer values.
                et.TagId = XmlConvert.ToInt32(reader.Value);
              }
            }
          }
          else if (reader.LocalName == "entryId")
          {
            // go to the text node
            if (!reader.Read() || reader.NodeType != XmlNodeType.Text)
            {
              // An empty entryId element has no text node and is treated as malformed.
              throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);
            }

            et.EntryId = reader.ReadContentAsInt();
          }
          else if (reader.LocalName == "descrip")
          {
            // An empty descrip or comment element leaves the property unchanged instead of setting
            // an empty string.
            if (!reader.IsEmptyElement)
            {
              if (!reader.Read() || reader.NodeType != XmlNodeType.Text)
              {
                throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);
              }

              et.Description = reader.ReadContentAsString();
            }
          }
          else if (reader.LocalName == "comment")
          {
            if (!reader.IsEmptyElement)
            {
              if (!reader.Read() || reader.NodeType != XmlNodeType.Text)
              {
                throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);
              }

              et.Comment = reader.ReadContentAsString();
            }
          }
        }

        // break after end tag of tagapp
        if (reader.NodeType == XmlNodeType.EndElement &&
          reader.NamespaceURI == Globals.LF_NAMESPACE &&
          reader.LocalName == "tagapp")
        {
          break;
        }

        // This is reached after any node, including the element handled above, so the reader
        // always advances.
        reader.Read();
      }

      return true;
    }

    internal static void ToXml (XmlWriter writer, EntryTag et)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      // Only the comment is written. The tag id, entry id and flags are not part of the output.
      writer.WriteStartElement("LF", "tagapp", Globals.LF_NAMESPACE);
      writer.WriteAttributeString("xmlns", "D", "", Globals.DAV_NAMESPACE);
      writer.WriteElementString("comment", Globals.LF_NAMESPACE,
        et.Comment);
      writer.WriteEndElement();
    }
    #endregion
  }
}
