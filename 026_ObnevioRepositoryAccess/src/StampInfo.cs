namespace Obnevio.RepositoryAccess;

using Obnevio.RepositoryAccess.Common;

/// <summary>
/// This class contains all attributes of a stamp.
/// </summary>
[System.Serializable]
public class StampInfo : ObnevioObject, IStampInfo
{
  #region Private fields

  private int id;

  private string name;

  private bool isPublic;

  private byte[] data;

  private string data1;

  /// <summary>
  /// Bit flags of properties changed since the last save or refresh; zero means unmodified.
  /// </summary>
  [System.NonSerialized]
  internal StampProperties setProps = 0;

  /// <summary>
  /// Not serialized, so a deserialized stamp has a null owner until it is refreshed.
  /// </summary>
  [System.NonSerialized]
  private MileVia.Security.Principal.LFSecurityIdentifier ownerSid;

  private LfSize size;

  #endregion Private fields

  #region Public properties

  /// <summary>
  /// Whether this object contains modifications that have not been sent to the server.
  /// </summary>
  ///
  public override bool IsModified
  {
    get
    {
      return setProps != 0;
    }
  }

  /// <summary>
  /// Owner of the stamp object.
  /// </summary>
  public MileVia.Security.Principal.LFSecurityIdentifier LFOwnerSid
  {
    get
    {
      return ownerSid;
    }
  }

  /// <inheritdoc cref="LFOwnerSid"/>
  public System.Security.Principal.SecurityIdentifier OwnerSid
  {
    get
    {
      // Throws if the owner is null, as on a stamp that has not been read from the server.
      return ownerSid.ToSid();
    }
  }

  /// <summary>
  /// Whether the actual stamp is still pending creation.
  /// </summary>
  public override bool IsNew
  {
    get
    {
      // A stamp is new only with id 0 and either no name or a locally set one; a name read from
      // the server with id 0 does not count as new.
      return id == 0 && (string.IsNullOrEmpty(name) || IsPropertyModified(StampProperties.Name));
    }
  }

  /// <summary>
  /// Stamp's unique id.
  /// </summary>
  public int Id
  {
    get
    {
      return id;
    }
  }

  /// <summary>
  /// Stamp's name.
  /// </summary>
  /// <value>The name.</value>
  public string Name
  {
    get
    {
      return name;
    }
    set
    {
      // Null and empty names are refused, so a set name is never empty.
      if (string.IsNullOrEmpty(value))
        throw new System.ArgumentException(Properties.Resources.EIC_INVALID_NAME, nameof(value));
      // Setting the same name again is not recorded as a change.
      if (value != name)
      {
        name = value;
        NoteModification(StampProperties.Name);
      }
    }
  }

  /// <summary>
  /// True if this stamp object is public. False if it is private.
  /// </summary>
  ///
  public bool IsPublic
  {
    get
    {
      return isPublic;
    }
    // Unlike the other setters, this one always records a change, even when the value is
    // unchanged.
    set
    {
      isPublic = value;
      NoteModification(StampProperties.IsPublic);
    }
  }

  /// <summary>
  /// The image data used for creating the stamp.
  /// </summary>
  /// <remarks>
  /// The image data is in Obnevio annotation format (LF3.0 or LF3.1 TIF). Use the ObnevioImaging.Raster class
  /// to read and write stamp image data.
  /// </remarks>
  ///
  public byte[] ImageData
  {
    get
    {
      return data;
    }
    set
    {
      if (value is null)
        throw new System.ArgumentNullException(nameof(value));
      // This compares array references, so editing the same array in place is not detected;
      // UpdateImageData exists for that case.
      if (value != data)
      {
        data = value;
        size = new(0, 0);
        NoteModification(StampProperties.ImageData);
      }
    }
  }

  /// <summary>
  /// Gets the dimensions of the stamp.
  /// </summary>
  ///
  public LfSize ImageSize
  {
    get
    {
      // return cached value
      if (size.Width == 0 && size.Height == 0 && data != null && data.Length > 12)
      {
        using System.IO.MemoryStream stream = new(data);
        using System.IO.BinaryReader reader = new(stream);
        // Header layout used here: one skipped word, then width, then height, each a little-endian
        // Int32.
        _ = reader.ReadInt32(); // skip first dword
        int width = reader.ReadInt32();
        int height = reader.ReadInt32();
        size = new(width, height);
      }
      return size;
    }
  }

  /// <summary>
  /// Value of Custom data field associated with the stamp.
  /// </summary>
  /// <value>The value of Custom data field associated with the stamp.</value>
  public string CustomData
  {
    get
    {
      return data1;
    }
    set
    {
      if (value != data1)
      {
        data1 = value;
        NoteModification(StampProperties.CustomData);
      }
    }
  }

  #endregion Public properties

  #region Constructors

  /// <summary>
  /// Initializes a new instance of the <see cref="StampInfo"/> class.
  /// </summary>
  public StampInfo()
  { }

  /// <summary>
  /// Initializes a new instance of the <see cref="StampInfo"/> class.
  /// </summary>
  ///
  /// <param name="session">An established Obnevio session.</param>
  public StampInfo(ISession session)
    : base(session)
  { }

  /// <summary>
  /// Goes through the IsPublic setter, so the IsPublic change is marked as pending.
  /// </summary>
  internal StampInfo(bool isPublic)
  {
    IsPublic = isPublic;
  }

  internal StampInfo(int stampId, bool isPublic, ISession session)
    : base(session)
  {
    // Fields are assigned directly, so nothing is marked modified.
    id = stampId;
    this.isPublic = isPublic;
  }

  /// <summary>
  /// Initializes a new instance of the <see cref="StampInfo"/> class useful for copying.
  /// </summary>
  ///
  /// <param name="source">the source of new value.</param>
  public StampInfo(StampInfo source)
    : this(source.isPublic)
  {
    // The name setter marks Name as modified, which together with id 0 makes the copy count as
    // new.
    if (!string.IsNullOrEmpty(source.name))
      Name = source.name;
    if (source.data != null)
      ImageData = (byte[])source.data.Clone();
    // Custom data is assigned directly, so it is not flagged as modified and only an
    // all-properties write sends it.
    if (source.CustomData != null)
      data1 = source.CustomData;
  }

  #endregion Constructors

  #region Public methods

  /// <summary>
  /// Gets the image's byte size for this stamp.
  /// </summary>
  ///
  /// <returns>Byte size of the stamp.</returns>
  public int GetImageSize()
  {
    MethodTracer.GetMethodTracer().TraceMethod();

    if (data != null && data.Length > 12)
    {
      using System.IO.MemoryStream stream = new(data);
      using System.IO.BinaryReader reader = new(stream);
      _ = reader.ReadInt32(); // skip first dword
      int width = reader.ReadInt32();
      int height = reader.ReadInt32();
      // Rows are padded to whole bytes at one bit per pixel. Example: width 20, height 10 gives 3
      // bytes per row, 30 bytes.
      int scanWidth = ((width + 7) / 8); // bytes of the same row
      return scanWidth * height;
    }

    // Returns 0 when there is no image or it is too short for the header.
    return 0;
  }

  /// <summary>
  /// In the case of IsModified false and imageData modified by BinaryWriter, to notify the stamp info being modified.
  /// </summary>
  public void UpdateImageData()
  {
    MethodTracer.GetMethodTracer().TraceMethod();
    // Flags the image as changed even if the array reference is unchanged, so the next Save sends
    // it.
    size = new(0, 0);
    NoteModification(StampProperties.ImageData);
  }

  /// <inheritdoc/>
  /// <summary>
  /// This object will be deleted the next time the object is saved.
  /// </summary>
  ///
  /// <exception cref="System.InvalidOperationException"><see cref="InvalidOperationException"/> thrown by <see cref="IsNew"/>
  ///                                                     if the object is new.</exception>
  public void Delete()
  {
    MethodTracer.GetMethodTracer().TraceMethod();

    if (IsNew)
      throw new System.InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);
    // Only the flag is set; the server delete happens on the next Save.
    WillDelete = true;
  }

  /// <inheritdoc/>
  ///
  /// <exception cref="System.InvalidOperationException"><see cref="InvalidOperationException"/> thrown by <see cref="IsNew"/>
  ///                                                     if the object is new. </exception>
  /// <exception cref="NoConnectionException"><see cref="NoConnectionException"/> thrown by <see cref="IsConnected"/>
  ///                                          if the object is not connected to a session.</exception>
  /// <exception cref="DisconnectedException"><see cref="DisconnectedException"/> thrown by <see cref="Disconnect"/>
  ///                                          if it discovers that the session is invalid.</exception>
  /// <exception cref="ObnevioException"><c>Exception</c> thrown by <see cref="ISession.SendRequest"/>
  ///                                        if the HTTP server returns a non-OK status code.</exception>
  ///
  public override void Refresh(bool keepChanges)
  {
    MethodTracer.GetMethodTracer().TraceMethod();

    // verify usability
    if (IsNew)
      throw new System.InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);
    if (!IsConnected)
      throw new NoConnectionException();

    // Reads into a separate object so fields still being edited can be kept when keepChanges is
    // true.
    StampInfo temp = new(Id, isPublic, Session);
    Stamp.GetFromServer(temp, GetUri(), Session);
    // update the current object
    if (!keepChanges)
    {
      WillDelete = false;
      setProps = 0;
    }
    if (!IsPropertyModified(StampProperties.Name))
    {
      name = temp.name;
    }
    if (!IsPropertyModified(StampProperties.ImageData))
    {
      data = temp.data;
      size = new(0, 0);
    }
    if (!IsPropertyModified(StampProperties.CustomData))
    {
      data1 = temp.data1;
    }
    // Visibility, id and owner always come from the server, even when keepChanges is true.
    isPublic = temp.isPublic;
    id = temp.id;
    ownerSid = temp.ownerSid;

    // Pending status is cleared only when nothing is left to save or delete.
    if (!WillDelete && setProps == 0)
      ClearPending();
  }

  /// <inheritdoc/>
  ///
  /// <exception cref="System.InvalidOperationException"><see cref="InvalidOperationException"/> thrown by <see cref="IsNew"/>
  ///                                                     if the object is new. </exception>
  /// <exception cref="NoConnectionException"><see cref="NoConnectionException"/> thrown by <see cref="IsConnected"/>
  ///                                          if the object is not connected to a session.</exception>
  /// <exception cref="DisconnectedException"><see cref="DisconnectedException"/> thrown by <see cref="Disconnect"/>
  ///                                          if it discovers that the session is invalid.</exception>
  /// <exception cref="ObnevioException"><c>Exception</c> thrown by <see cref="ISession.SendRequest"/>
  ///                                        if the HTTP server returns a non-OK status code.</exception>
  ///
  public override void Save()
  {
    MethodTracer.GetMethodTracer().TraceMethod();

    if (!IsConnected)
      throw new NoConnectionException();

    // A pending delete takes priority over any edits made to the object.
    if (WillDelete)
    {
      // do server-side delete first
      Stamp.DeleteFromServer(GetUri(), Session);
      // update object
      id = 0;
      setProps = StampProperties.All;
    }
    else if (IsNew || IsModified)
    {
      // IsNew picks between create (all properties, 201) and update (changed properties, 200).
      Stamp.SaveToServer(this, GetUri(), IsNew, Session);
      setProps = 0;
    }
    else
    {
      // nothing to update on the server
      return;
    }

    ClearPending();
  }

  #endregion Public methods

  #region Internal methods and types

  // update all fields from an element in a XmlReader
  //
  internal void FromXml(System.Xml.XmlReader reader)
  {
    MethodTracer.GetMethodTracer().TraceMethod();

    // The element name decides visibility, so this must be called with the reader on a public or
    // personal stamp element.
    isPublic = reader.LocalName == "publicstamp";
    name = reader.GetAttribute("name");
    // Name and custom data are attributes of the start element and must be read before the reader
    // moves on.
    data1 = reader.GetAttribute("customdata"); // optional

    while (!reader.EOF)
    {
      if (reader.NodeType == System.Xml.XmlNodeType.Element &&
          reader.NamespaceURI == "http://obnevio.com/namespaces/cr/")
      {
        if (reader.LocalName == "id")
        {
          id = System.Xml.XmlConvert.ToInt32(reader.ReadString());
        }
        else if (reader.LocalName == "stampdata")
        {
          data = System.Convert.FromBase64String(reader.ReadString());
        }
        else if (reader.LocalName == "stampownersid")
        {
          // An empty owner element means the stamp belongs to everyone.
          if (reader.IsEmptyElement)
            ownerSid = new MileVia.Security.Principal.LFSecurityIdentifier("S-1-1-0"); // Everyone
          string s = reader.ReadString();
          if (!string.IsNullOrEmpty(s))
            ownerSid = new MileVia.Security.Principal.LFSecurityIdentifier(s);
        }
      }
      if (reader.NodeType == System.Xml.XmlNodeType.EndElement &&
          reader.NamespaceURI == "http://obnevio.com/namespaces/cr/")
      {
        // Stops at the end tag that matches this stamp's kind, leaving the reader there for the
        // next stamp.
        if (reader.LocalName == (isPublic ? "publicstamp" : "personalstamp"))
          break; // we are done here
      }
      reader.Read();
    }
  }

  // write the full node in an XMLWriter, creating from stamp data
  //
  internal void ToXml(System.Xml.XmlWriter writer, bool allProps)
  {
    MethodTracer.GetMethodTracer().TraceMethod();

    // Everything, including the image, is written as attributes of one element, while FromXml
    // reads id, image and owner from child elements.
    writer.WriteStartElement("LF", isPublic ? "publicstamp" : "personalstamp", "http://obnevio.com/namespaces/cr/");
    if (allProps || IsPropertyModified(StampProperties.Name))
    {
      // With allProps true, a null name leads WriteAttributeString to write an empty attribute.
      writer.WriteAttributeString("name", name);
    }
    if (allProps || IsPropertyModified(StampProperties.CustomData))
    {
      writer.WriteAttributeString("customdata", data1 ?? string.Empty);
    }
    if (allProps || IsPropertyModified(StampProperties.ImageData))
    {
      // Throws if data is null when the image is written, such as creating a stamp with no image.
      writer.WriteAttributeString("stampdata", System.Convert.ToBase64String(data));
    }
    writer.WriteEndElement();
  }

  #endregion Internal methods and types

  #region Private methods

  // helper function to get appropriate id, name or owner combination for StampInfo
  //
  private HttpUrl GetUri()
  {
    // The id is preferred; the name is used only for stamps without one, and the URI depends on
    // whether the stamp is public.
    if (id != 0)
      return Stamp.GetUri(id);
    else if (name != null)
    {
      if (!isPublic)
        return Stamp.GetUriPersonal(name);
      else
        return Stamp.GetUriPublic(name);
    }
    else
      throw new System.InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);
  }

  // helper function to make note of changes to a property in a stamp
  //
  private void NoteModification(StampProperties property)
  {
    // OR-ing keeps earlier flags, so a property stays modified until a Save or Refresh clears the
    // flags.
    setProps |= property;
    SetPending();
  }

  // helper function to determine if a property has been modified
  private bool IsPropertyModified(StampProperties property)
  {
    return (setProps & property) != 0;
  }

  /// <summary>
  /// Flag values are separate bits so they can be combined and tested with bitwise operations.
  /// </summary>
  [System.Flags]
  internal enum StampProperties
  {
    Id = 1,
    Name = 2,
    ImageData = 4,
    IsPublic = 8,
    OwerSid = 16,
    CustomData = 32,
    All = Id | Name | ImageData | IsPublic | OwerSid | CustomData,
    /// <summary>
    /// Id and OwerSid are left out of AllWritable, matching ToXml, which never writes them.
    /// </summary>
    AllWritable = Name | ImageData | IsPublic | CustomData,
  }

  #endregion private methods
}
