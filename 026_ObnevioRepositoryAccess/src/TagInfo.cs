using System.Xml;
using System.ComponentModel;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Obnevio.RepositoryAccess.Properties;
using System.Globalization;
using Obnevio.RepositoryAccess.Interfaces;

namespace Obnevio.RepositoryAccess
{
  /// <summary>
  /// Represents an immutable, in-memory snapshot of the information that makes up a Obnevio Tag object
  /// in the repository.  This class cannot be inherited.
  /// </summary>
  /// <remarks>Tags are Obnevio objects that allow a user to attribute metadata to document objects 
  /// stored in a Obnevio Repository.</remarks>
  [Serializable]
  public sealed class TagInfo : SecureObnevioObject, ISerializable, ITagInfo
  {
    private const string CrNamespace = "http://obnevio.com/namespaces/cr/";

    private string name;
    private string description = "";
    private bool isSecure;
    private string wmText = "";
    private int wmTextSize = -1;
    private WatermarkPosition wmPosition = WatermarkPosition.DeadCenter;
    private int wmRotation = -1;
    private int wmIntensity = -1;
    private bool wmIsMandatory;

    [NonSerialized]
    internal TagProperties setProps;

    /// <summary>
    /// True if  any information about this object (except for contents) 
    /// has been modified since it was retrieved from the repository or last saved.
    /// </summary>
    /// <exception cref="NoConnectionException">No connection is available to the repository containing the described object.</exception>
    /// <seealso cref="Refresh(bool)"/>
    /// <seealso cref="Save"/>
    public override bool IsModified
    {
      // Security changes are tracked in setProps too, so a pending access-control change alone
      // makes the tag count as modified even when the base reports nothing.
      get { return setProps != TagProperties.None || base.IsModified; }
    }

    /// <summary>
    /// True if this describes an item which hasn't been saved to the repository,
    /// false for an existing item.
    /// </summary>
    /// <seealso cref="Save"/>
    /// <seealso cref="Id"/>
    public override bool IsNew
    {
      // A tag with no Id counts as new only if it has no name or its name was set locally. A tag
      // built from a name alone, with no Id, therefore counts as existing and is addressed by that
      // name in GetUri.
      get { return Id == 0 && (String.IsNullOrEmpty(name) || IsPropertyModified(TagProperties.Name)); }
    }

    /// <summary>Gets the Obnevio database identifier that uniquely identifies the tag.</summary>
    /// <value> A positive integer value that uniquely identifies the tag, or zero if the Id hasn't been set because
    /// the object hasn't been saved to the repository yet.</value>
    /// <remarks>Within a single Obnevio repository, the combination of an element type (field, tag, page, template, 
    /// volume, link, or document) and its Obnevio database identifier uniquely identifies any object which it 
    /// describes at all times until it is deleted.</remarks>
    public int Id
    {
      get;
      internal set;
    }

    /// <summary>Gets or sets the name of the tag.</summary>
    /// <exception cref="ArgumentException">Argument was empty or null.</exception>
    public string Name
    {
      get { return name; }
      set
      {
        if (String.IsNullOrEmpty(value))
          throw new ArgumentException(Resources.EIC_INVALID_NAME, "value");
        else if (value != this.name)
        {
          this.name = value;
          NoteModification(TagProperties.Name);
        }
      }
    }

    /// <summary>Gets or sets the description.</summary>
    /// <value>A description for this tag.</value>
    public string Description
    {
      get { return description; }
      set
      {
        if (value == null)
          throw new ArgumentNullException("value");
        else if (value != this.description)
        {
          this.description = value;
          NoteModification(TagProperties.Description);
        }
      }
    }

    /// <summary>Gets or sets whether the Tag is secure.</summary>
    public bool IsSecure
    {
      get { return isSecure; }
      set
      {
        if (value != this.isSecure)
        {
          // Once a tag exists on the server, it can be made secure but never made unsecure again.
          // Only new tags may switch security off.
          if (!value && !IsNew) {
            throw new InvalidOperationException(Resources.EIC_CANNOT_UNSECURE_TAG);            
          }
          this.isSecure = value;
          NoteModification(TagProperties.IsSecure);
        }
      }
    }

    /// <summary>Gets or sets the watermark text.</summary>
    /// <value>The text of the watermark to apply. Set to 'null' to disable watermarking for this tag.</value>
    public string WatermarkText
    {
      get { return wmText; }
      set
      {
        if (value != this.wmText)
        {
          this.wmText = value;
          NoteModification(TagProperties.Watermark);
        }
      }
    }

    /// <summary>Gets or sets the watermark position.</summary>
    /// <value>A <see cref="Obnevio.RepositoryAccess.WatermarkPosition"/> enumerated value
    /// that specifies the position on the page for the watermark.</value>
    public WatermarkPosition WatermarkPosition
    {
      get { return wmPosition; }
      set
      {
        if (value != this.wmPosition)
        {
          this.wmPosition = value;
          NoteModification(TagProperties.Watermark);
        }
      }
    }

    /// <summary>Gets or sets the watermark rotation angle.</summary>
    /// <value>A value between 0 (vertical) and 360 (horizontal) that specifies
    /// the angle for the watermark.</value>
    public int WatermarkRotationAngle
    {
      get { return wmRotation; }
      set
      {
        if (value != this.wmRotation)
        {
          this.wmRotation = value;
          NoteModification(TagProperties.Watermark);
        }
      }
    }

    /// <summary>Gets or sets the watermark intensity. </summary>
    /// <value>An integer value between zero and one hundred that specifies the intensity (or opacity) of the
    /// watermark.  Zero is completely transparent and one hundred is completely opaque.
    /// <para>For default behavior, specify a value less than zero.</para></value>
    public int WatermarkIntensity
    {
      get { return wmIntensity; }
      set
      {
        if (value != this.wmIntensity)
        {
          this.wmIntensity = value;
          NoteModification(TagProperties.Watermark);
        }
      }
    }

    /// <summary>Gets or sets the watermark font size.</summary>
    /// <value>The font size, in points, for the watermark text.</value>
    public int WatermarkTextSize
    {
      get { return wmTextSize; }
      set
      {
        if (value != wmTextSize)
        {
          wmTextSize = value;
          NoteModification(TagProperties.Watermark);
        }
      }
    }

    /// <summary>Gets or sets whether the watermark is mandatory.</summary>
    /// <value>True if the watermark must be applied on pages that have this
    /// tag associated with them, false to allow users to remove watermarks.
    /// </value>
    public bool IsWatermarkMandatory
    {
      get { return wmIsMandatory; }
      set
      {
        if (value != wmIsMandatory)
        {
          wmIsMandatory = value;
          NoteModification(TagProperties.Watermark);
        }
      }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="TagInfo"/> class
    /// that represents a new (not yet stored) tag.
    /// </summary>
    public TagInfo()
      : base()
    { }

    /// <summary>
    /// Initializes a new instance of <see cref="TagInfo"/> that represents
    /// an existing tag on the specified session.
    /// </summary>
    /// <param name="tagId">The Obnevio database identifier of the tag that this describes.</param>
    /// <param name="session">The <see cref="ISession"/> through which the repository is accessed to set the remaining information.</param>
    internal TagInfo(int tagId, ISession session)
      : base(session)
    {
      this.Id = tagId;
    }

    /// <summary>
    /// Initializes a new instance of <see cref="TagInfo"/> that represents
    /// a new (not yet stored) tag on the specified session.
    /// </summary>
    /// <param name="session">The session on which the new Tag will reside.</param>
    public TagInfo(ISession session)
      : base(session)
    {
    }

    internal TagInfo(string tagName, ISession session)
      : base(session)
    {
      name = tagName;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="TagInfo"/> class by copying the
    /// specified values from an existing tag.
    /// </summary>
    /// <param name="source">The existing object to create a new instance from.</param>
    /// <remarks>
    /// The new instance doesn't have a session, the Watermark/IsSecure values from the source need to be set.
    /// </remarks>
    public TagInfo(TagInfo source)
      : base()
    {
      // Each value is copied through its property setter, and only when it differs from the field
      // default. This marks exactly the copied values as modified, so a later save sends them.
      // Name and description are skipped when empty because their setters would throw.
      if (!String.IsNullOrEmpty(source.name))
        Name = source.name;
      if (!String.IsNullOrEmpty(source.description))
        Description = source.description;
      // This must run before any session is attached. The copy is new at this point, so the setter
      // accepts false without throwing.
      this.IsSecure = source.isSecure;
      if (source.WatermarkPosition != WatermarkPosition.DeadCenter)
        this.WatermarkPosition = source.wmPosition;
      if (!String.IsNullOrEmpty(source.wmText))
        this.WatermarkText = source.wmText;
      if (source.wmTextSize != -1)
        this.WatermarkTextSize = source.wmTextSize;
      if (source.wmRotation != -1)
        this.WatermarkRotationAngle = source.wmRotation;
      if (source.wmIsMandatory)
        this.IsWatermarkMandatory = source.wmIsMandatory;
      if (source.wmIntensity != -1)
        this.WatermarkIntensity = source.wmIntensity;
    }

    /// <summary>
    /// Deletes this item from the repository immediately. 
    /// </summary>
    /// <seealso cref="Save"/>
    public void Delete()
    {
      MethodTracer trace = MethodTracer.GetMethodTracer();
      trace.TraceMethod();

      if (IsNew)
        throw new InvalidOperationException(Resources.EIC_NOT_IDENTIFIED);
      WillDelete = true;
    }

    /// <summary>
    /// Refreshes information about this object by contacting the server.  The information
    /// is retrieved immediately.  This operation has no effect if the object is new.
    /// </summary>
    /// <param name="keepChanges">Determines whether to discard or retain current property changes.</param>
    /// <exception cref="ObnevioServerException">The server returned an error.</exception>
    /// <exception cref="NoConnectionException">No connection is available to the repository containing the described object.</exception>
    /// <seealso cref="IsModified"/>
    /// <seealso cref="Save"/>
    public override void Refresh(bool keepChanges)
    {
      MethodTracer trace = MethodTracer.GetMethodTracer();
      trace.TraceMethod();

      if (IsNew)
        throw new InvalidOperationException(Resources.EIC_NOT_IDENTIFIED);
      else if (!IsConnected)
        throw new NoConnectionException();
      // A separate instance receives the server state, so local values and pending flags stay
      // intact until each group is merged below.
      TagInfo updated = new TagInfo(Id, Session);

      Tag.GetFromServer(updated, GetUri(), Session);

      // When changes are discarded, the pending flags are cleared before the merge. Every group is
      // then overwritten from the server copy.
      if (!keepChanges)
      {
        // Clear all pending state changes
        WillDelete = false;
        setProps = TagProperties.None;
      }

      // With keepChanges, a group still flagged as modified keeps its local value. All six
      // watermark fields move together because they share one flag.
      if (!IsPropertyModified(TagProperties.Name))
        name = updated.name;
      if (!IsPropertyModified(TagProperties.IsSecure))
        isSecure = updated.isSecure;
      if (!IsPropertyModified(TagProperties.Watermark))
      {
        wmPosition = updated.wmPosition;
        wmRotation = updated.wmRotation;
        wmTextSize = updated.wmTextSize;
        wmIsMandatory = updated.wmIsMandatory;
        wmText = updated.wmText;
        wmIntensity = updated.wmIntensity;
      }
      if (!IsPropertyModified(TagProperties.Description))
        description = updated.description;
      Id = updated.Id;

      // The base refresh runs after the tag fields are merged. Pending state is cleared only when
      // nothing is left to save or delete.
      base.Refresh(keepChanges);
      if (!WillDelete && setProps == TagProperties.None)
        ClearPending();
    }

    /// <summary>Saves any unsaved changes to the repository.</summary>
    /// <remarks>If no pending changes
    /// are stored, this method does nothing.
    ///</remarks>
    /// <exception cref="ObnevioServerException">The server returned an error.</exception>
    /// <exception cref="NoConnectionException">No connection is available to the repository containing the described object.</exception>
    /// <seealso cref="Refresh"/>
    /// <seealso cref="IsModified"/>
    public override void Save()
    {
      MethodTracer trace = MethodTracer.GetMethodTracer();
      trace.TraceMethod();

      if (!IsConnected)
        throw new NoConnectionException();

      // Update operations can be made atomic by repository
      // Must use single save for new tags for consistency

      if (WillDelete)
      {
        // Don't really save if its marked for deletion
        Tag.DeleteFromServer(GetUri(), Session);
        // After a delete the object becomes new again. Every savable group is flagged, so a later
        // Save would recreate the tag with all its current values.
        Id = 0;
        setProps = TagProperties.All;
      }
      else if (IsNew || IsModified)
      {
        // Saving the tag itself is skipped when only security or base state changed. That case is
        // left entirely to base.Save below.
        if (IsNew || IsPropertyModified(TagProperties.All))
          Tag.SaveToServer(this, GetUri(), IsNew, Session);
        setProps = TagProperties.None;
        // setProps is cleared before base.Save, so the Security flag does not outlive this save
        // even though the ACL is written by the base.
        this.security.IgnoreOwnerChanges();

        base.Save();
      }
      else
        return;
      ClearPending();
    }

    /// <summary>Gets the access control information on this object.</summary>
    /// <returns>A <see cref="TagEntrySecurity"/> object containing the complete access control list.</returns>
    /// <exception cref="ObnevioServerException">The server returned an error.</exception>
    /// <exception cref="NoConnectionException">No connection is available to the repository containing the described object.</exception>
    /// <seealso cref="SetAccessControl"/>
    /// <seealso cref="Security"/>
    public TagEntrySecurity GetAccessControl()
    {
      MethodTracer trace = MethodTracer.GetMethodTracer();
      trace.TraceMethod();

      return (TagEntrySecurity) this.GetSecurity();
    }

    /// <summary>Updates the object with the specified access control information.</summary>
    /// <param name="newRights">A <see cref="TagEntrySecurity"/> object containing
    /// the new access control list.</param>
    /// <exception cref="SecurityViolationException">The logged-on user does not have permission to view the access control list.</exception>
    /// <exception cref="NoConnectionException">No connection is available to the repository containing the described object.</exception>
    /// <seealso cref="GetAccessControl"/>
    public void SetAccessControl(TagEntrySecurity newRights)
    {
      MethodTracer trace = MethodTracer.GetMethodTracer();
      trace.TraceMethod();

      this.SetSecurity(newRights);
      NoteModification(TagProperties.Security);
    }

    /// <summary>
    /// Sets the properties of the <see cref="TagInfo"/> object from
    /// the current element in the specified <see cref="XmlReader"/>.
    /// </summary>
    /// <param name="reader">The XML reader, positioned at the "tag" element.</param>
    public void FromXml(XmlReader reader)
    {
      MethodTracer trace = MethodTracer.GetMethodTracer();
      trace.TraceMethod();

      // -1 stays in place for any coordinate the element omits, and is passed as-is to
      // ConvertToWMPosition.
      int x = -1;
      int y = -1;

      // This loop expects the reader to be on the "tag" element. If the element has no attributes,
      // the reader stays on the element, nothing matches, and the loop exits after one pass.
      reader.MoveToFirstAttribute();
      do
      {
        if (reader.LocalName == "name")
          name = reader.Value;
        else if (reader.LocalName == "secure")
          isSecure = (reader.Value == "1");
        else if (reader.LocalName == "x")
          x = XmlConvert.ToInt32(reader.Value);
        else if (reader.LocalName == "y")
          y = XmlConvert.ToInt32(reader.Value);
        else if (reader.LocalName == "angle")
          wmRotation = XmlConvert.ToInt32(reader.Value);
        else if (reader.LocalName == "size")
          wmTextSize = XmlConvert.ToInt32(reader.Value);
        else if (reader.LocalName == "required")
          wmIsMandatory = (reader.Value == "1");
        else if (reader.LocalName == "intensity")
          wmIntensity = XmlConvert.ToInt32(reader.Value);
      } while (reader.MoveToNextAttribute());

      // The position is rebuilt from the x and y pair only after every attribute has been read,
      // because either coordinate may come in any order.
      wmPosition = ProtocolUtil.ConvertToWMPosition(x, y);

      // Child elements are read until the closing cr "tag" element, which leaves the reader just
      // past this tag for the next ReadToFollowing call. Elements in other namespaces are skipped.
      while (reader.Read())
      {
        if (reader.NodeType == XmlNodeType.Element && reader.NamespaceURI == CrNamespace)
        {
          if (reader.LocalName == "id")
            Id = XmlConvert.ToInt32(reader.ReadString());
          else if (reader.LocalName == "descrip")
            description = reader.ReadString();
          else if (reader.LocalName == "text")
            wmText = reader.ReadString();
        }
        else if (reader.NodeType == XmlNodeType.EndElement && reader.NamespaceURI == CrNamespace
         && reader.LocalName == "tag")
          break;
      }
    }

    internal void ToXml(XmlWriter writer, bool allProps)
    {
      MethodTracer trace = MethodTracer.GetMethodTracer();
      trace.TraceMethod();

      // Only the name and secure attributes, and the description, honour allProps. Otherwise each
      // is written only if its flag is set, so an update sends just the changed parts.
      writer.WriteStartElement("LF", "tag", CrNamespace);
      if (allProps || IsPropertyModified(TagProperties.Name))
        writer.WriteAttributeString("name", name);
      if (allProps || IsPropertyModified(TagProperties.IsSecure))
        writer.WriteAttributeString("secure", isSecure ? "1" : "0");

      // The id element is written without the cr namespace. It is left out for new tags, which the
      // server identifies by name.
      if (!IsNew)
        writer.WriteElementString("id", XmlConvert.ToString(Id));

      if (allProps || IsPropertyModified(TagProperties.Description))
        writer.WriteElementString("descrip", CrNamespace, description);

      // The full watermark block is sent whenever watermark values changed or any watermark text
      // exists, even when allProps is false. Setting the text to null or empty with no other
      // change still sends the block, because the flag is set.
      if (IsPropertyModified(TagProperties.Watermark) || !String.IsNullOrEmpty(wmText))
      {
        writer.WriteElementString("required", CrNamespace, wmIsMandatory ? "T" : "F");
        writer.WriteElementString("angle", CrNamespace, wmRotation.ToString(CultureInfo.InvariantCulture));
        writer.WriteElementString("text", CrNamespace, wmText);
        writer.WriteElementString("size", CrNamespace, wmTextSize.ToString(CultureInfo.InvariantCulture));
        int x, y;
        ProtocolUtil.ConvertFromWMPosition(wmPosition, out x, out y);
        writer.WriteElementString("x", CrNamespace, x.ToString(CultureInfo.InvariantCulture));
        writer.WriteElementString("y", CrNamespace, y.ToString(CultureInfo.InvariantCulture));
        writer.WriteElementString("intensity", CrNamespace, wmIntensity.ToString(CultureInfo.InvariantCulture));
      }

      writer.WriteEndElement();
    }

    internal override ObnevioObjectSecurity CreateNewSecurity()
    {
      return new TagEntrySecurity();
    }

    internal override HttpUrl GetSecurityUri()
    {
      return GetUri();
    }

    /// <summary>
    /// When both Id and name are missing, there is no address for the tag, so the method throws.
    /// </summary>
    private HttpUrl GetUri()
    {
      // The uri is based on the name for new tags, but the Id otherwise
      // Use the id as soon as it is known for new tags
      if (Id > 0)
        return Tag.GetUri(Id);
      else if (!String.IsNullOrEmpty(name))
        return Tag.GetUri(name);
      else
        throw new InvalidOperationException(Resources.EIC_NOT_IDENTIFIED);
    }

    /// <summary>
    /// Flags are only ever added here. They are cleared only by Save, or by Refresh without
    /// keepChanges.
    /// </summary>
    private void NoteModification(TagProperties property)
    {
      // Make sure property is pending
      // Not too concerned with race here, shouldn't matter
      this.setProps = this.setProps | property;
      SetPending();
    }

    private bool IsPropertyModified(TagProperties property)
    {
      return (setProps & property) != 0;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="TagInfo"/> class from
    /// previously serialized data.
    /// </summary>
    /// <param name="info">The SerializationInfo containing the serialized data.</param>
    /// <param name="context">The StreamingContext defining the serialized data stream.</param>
    [System.Security.SecurityCritical]
    protected TagInfo(SerializationInfo info, StreamingContext context)
      : base(info, context)
    {
      // The key names must match GetObjectData exactly. setProps is not serialized, so a
      // deserialized tag starts with no local modifications.
      this.name = (string) info.GetValue("name", typeof(string));
      this.description = (string) info.GetValue("description", typeof(string));
      this.isSecure = (bool) info.GetValue("isSecure", typeof(bool));
      wmText = (string) info.GetValue("wmText", typeof(string));
      wmTextSize = (int) info.GetValue("wmTextSize", typeof(int));
      wmPosition = (WatermarkPosition) info.GetValue("wmPosition", typeof(WatermarkPosition));
      wmRotation = (int) info.GetValue("wmRotation", typeof(int));
      wmIsMandatory = (bool) info.GetValue("wmIsMandatory", typeof(bool));
      wmIntensity = (int) info.GetValue("wmIntensity", typeof(int));
      this.Id = (int) info.GetValue("id", typeof(int));
    }

    /// <summary>
    /// Populates a SerializationInfo with the data needed to serialize the target object.
    /// </summary>
    /// <param name="info">The SerializationInfo to populate with data.</param> 
    /// <param name="context">The destination for this serialization.</param>
    [System.Security.SecurityCritical]
    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      base.GetObjectData(info, context);
      info.AddValue("name", name);
      info.AddValue("description", description);
      info.AddValue("id", this.Id);
      info.AddValue("isSecure", isSecure);
      info.AddValue("wmText", wmText);
      info.AddValue("wmTextSize", wmTextSize);
      info.AddValue("wmPosition", wmPosition);
      info.AddValue("wmRotation", wmRotation);
      info.AddValue("wmIsMandatory", wmIsMandatory);
      info.AddValue("wmIntensity", wmIntensity);
    }

    [FlagsAttribute]
    internal enum TagProperties
    {
      None = 0,
      Id = 0x1,
      Name = 0x2,
      Description = 0x4,
      IsSecure = 0x8,
      Watermark = 0x10,
      /// <summary>
      /// All is 0x1e, which is Name, Description, IsSecure and Watermark (2+4+8+16). It leaves out
      /// Id and Security, so an ACL-only change does not trigger a tag save.
      /// </summary>
      All = 0x1e,
      Security = 0x20
    }
  }
}
