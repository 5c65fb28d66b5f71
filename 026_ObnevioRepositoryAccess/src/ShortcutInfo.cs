namespace Obnevio.RepositoryAccess;

#region ShortcutInfo class

/// <summary>
/// This class contains all repository information for individual entry shortcuts.
/// </summary>
///
[System.Serializable]
public class ShortcutInfo : EntryInfo, System.Runtime.Serialization.ISerializable, IShortcutInfo
{
  /// <summary>
  /// The id of the target entry for this shortcut.
  /// </summary>
  ///
  /// <exception cref="System.ArgumentOutOfRangeException">An attempt was made to set
  ///                                                      the value to an invalid number.</exception>
  /// <exception cref="System.InvalidOperationException">An attempt was made to set
  ///                                                    this property on an existing
  ///                                                    shortcut.</exception>
  ///
  public int TargetId
  {
    // Zero means no target has been set yet, since the setter only stores values of 1 or more.
    get
    {
      return targetId;
    }
    // TargetId can only be written while the shortcut is new, and the new-object check runs before
    // the range check, so an existing shortcut always gets InvalidOperationException.
    set
    {
      if (!IsNew)
        throw new System.InvalidOperationException("The TargetId property cannot be changed for an existing shortcut.");
      if (value < 1)
        throw new System.ArgumentOutOfRangeException(nameof(value));

      targetId = value;
    }
  }

  /// <summary>
  /// Hint indicator for the client on the item type of the shortcut's target.
  /// </summary>
  ///
  public EntryType TargetType
  {
    // Read-only hint taken from the stored link type; it has no setter in this class.
    get
    {
      return linktype;
    }
  }

  #region Constructors

  /// <summary>
  /// Class constructor associates a new client ship with an unconnected state.
  /// </summary>
  ///
  /// <param name="session">An established Obnevio session.</param>
  /// <exception cref="System.ArgumentNullException"><paramref name="session"/> is <see langword="null"/>.</exception>
  ///
  public ShortcutInfo(ISession session)
    : base(session)
  {
    // Marks the object as a shortcut so base-class code treats it as one and not as a plain entry.
    EntryType = EntryType.Shortcut;
  }

  // Build a new skeletal object for a shortcut specified by id
  //
  internal ShortcutInfo(int shortcutId, ISession session)
    : this(null, shortcutId, session)
  { }

  // Build a new skeletal object for a shortcut specified by path
  internal ShortcutInfo(string path, ISession session)
    : this(path, 0, session)
  { }

  //
  // Build a new skeletal object for a shortcut specified by path and id
  internal ShortcutInfo(string path, int shortcutId, ISession session)
    : base(session)
  {
    // The path may be null and the id may be 0; the lookup later uses whichever one was supplied.
    Path = path;
    Id = shortcutId;
    EntryType = EntryType.Shortcut;
  }
  #endregion Constructors

  #region ISerializable implementation

  /// <summary>
  /// Initialize an instance of the object using deserialized data.
  /// </summary>
  ///
  /// <param name="info">Object initialized with serialized data.</param>
  /// <param name="context">Describes the source of the serialized data.</param>
  ///
  [System.Security.SecurityCritical]  // auto-generated for serialization*
  protected ShortcutInfo(
    System.Runtime.Serialization.SerializationInfo info,
    System.Runtime.Serialization.StreamingContext context)
    : base(info, context)
  { }

  /// <summary>
  /// Implement the ISerializable member to provide custom serialization data.
  /// </summary>
  ///
  /// <param name="info">Serializes object with serialized info.</param>
  /// <param name="context">Describes the destination of the serialized data.</param>
  ///
  [System.Security.SecurityCritical]  // auto-generated for serialization*
  public override void GetObjectData(
     System.Runtime.Serialization.SerializationInfo info,
     System.Runtime.Serialization.StreamingContext context)
  {
    // No fields of its own are added; everything serialized comes from the base class.
    base.GetObjectData(info, context);
  }
  #endregion ISerializable implementation

  #region Public methods

  /// <summary>
  /// Apply the entry info to a new entry in the repository, as a shortcut in a specified folder.
  /// </summary>
  ///
  /// <param name="parent">The parent folder in which to create the link.</param>
  /// <param name="name">The name of the new entry.</param>
  /// <param name="options">Controls how name duplicate conflicts are resolved.</param>
  ///
  /// <returns>Nothing.</returns>
  ///
  /// <exception cref="System.InvalidOperationException">The registered object is not new.</exception>
  /// <exception cref="System.ArgumentNullException"><paramref name="parent"/> is <see langword="null"/>.</exception>
  /// <exception cref="System.ArgumentException"><paramref name="name"/> is <see langword="null"/> or empty, or contains
  ///                                             invalid characters. The exception may
  ///                                             also be raised if the shortcut name is (or would
  ///                                             be, after being renamed) a duplicate and <paramref name="options"/>
  ///                                             specifies <see cref="EntryNameOption.Fail"/>.</exception>
  /// <exception cref="System.ArgumentOutOfRangeException">No shortcut citation in object, or <paramref name="options"/>
  ///                                                      is not one of the enumeration type defined.</exception>
  /// <exception cref="ObnevioException"><c>Exception</c> thrown by <see cref="ISession.SendRequest"/>
  ///                                        if the HTTP server returns a non-OK status code.</exception>
  ///
  public override void Create(IFolderInfo parent, string name, EntryNameOption options)
  {
    // Unlike the four-argument overload, the target is not set here, so TargetId must already be
    // assigned before the call.
    MethodTracer.GetMethodTracer().TraceMethod();

    // verify usability
    if (!IsNew)
      throw new System.InvalidOperationException("Only new objects support this operation");
    // The connection check must come before MakeShortcut, which sends a request through Session.
    if (!IsConnected)
      throw new NoConnectionException();

    // check params
    if (parent is null)
      throw new System.ArgumentNullException(nameof(parent));

    if (string.IsNullOrEmpty(name))
      throw new System.ArgumentException("Name cannot be null or empty.", nameof(name));

    // Create first, then save any pending property edits, then Refresh; Save needs the id that
    // creation assigns, and Refresh needs it too.
    Entry.MakeShortcut(EntryPath.Make(parent.Path, name), this, options, Session);
    // finish: refresh pending modifications to server
    if (IsModified)
      Save();
    // refit object
    Refresh(false);
  }

  /// <summary>
  /// Apply the shortcut info to an actual shortcut in the repository, in a specified folder.
  /// </summary>
  ///
  /// <param name="parent">The parent folder in which to create the shortcut.</param>
  /// <param name="name">The name of the new shortcut.</param>
  /// <param name="target">The entry to which the shortcut links.</param>
  /// <param name="options">Controls how name resolution will happen in case of conflict.</param>
  ///
  /// <returns>Nothing.</returns>
  ///
  /// <exception cref="System.InvalidOperationException">The object isn't new.</exception>
  /// <exception cref="ObnevioException">An error occured during the server connection (Usually caused by:
  ///                                                The entry object doesn't exist any more; the user doesn't have
  ///                                                permission to complete the action on the server side).
  ///                                                Also, the object already exists in the repository.</exception>
  /// <exception cref="System.ArgumentOutOfRangeException">Object's field isn't properly initialized,
  ///                                                       or <paramref name="options"/> is not one of
  ///                                                       the enumeration type defined.</exception>
  /// <exception cref="System.ArgumentException">An object with that name already exists in that folder.</exception>
  /// <exception cref="NoConnectionException">This object does not have a session assigned,
  ///                                          or the session has been closed.</exception>
  /// <exception cref="System.ArgumentNullException"><paramref name="parent"/> is <see langword="null"/>.</exception>
  /// <exception cref="System.ArgumentNullException"><paramref name="name"/> is <see langword="null"/>
  ///                                                 or empty.</exception>
  /// <exception cref="System.ArgumentNullException"><paramref name="target"/> is <see langword="null"/>.</exception>
  /// <exception cref="System.ArgumentException">The <paramref name="target"/> is not an existing entry,
  ///                                             or is a shortcut.</exception>
  ///
  public void Create(FolderInfo parent, string name, EntryInfo target, EntryNameOption options)
  {
    // New object, connection, parent, name and target are checked in that order before any
    // request.
    MethodTracer.GetMethodTracer().TraceMethod();

    // verify usability
    if (!IsNew)
      throw new System.InvalidOperationException("Only new objects support this operation");
    if (!IsConnected)
      throw new NoConnectionException();

    // check params
    if (parent is null)
      throw new System.ArgumentNullException(nameof(parent));

    if (string.IsNullOrEmpty(name))
      throw new System.ArgumentException("Shortcut name cannot be null or empty.", nameof(name));

    if (target is null)
      throw new System.ArgumentNullException(nameof(target));

    // A shortcut to a new, unsaved entry or to another shortcut is refused, so no shortcut chains
    // are built.
    if (target.IsNew || target.EntryType == EntryType.Shortcut)
      throw new System.ArgumentException("The argument does not specify a valid target entry.", nameof(target));
    // Setting TargetId here is allowed only because IsNew was already verified above.
    TargetId = target.Id;
    Entry.MakeShortcut(EntryPath.Make(parent.Path, name), this, options, Session);
    // finish: refresh pending modifications to server
    if (IsModified)
      Save();
    // refit object
    Refresh(false);
  }
  #endregion Public methods
}
#endregion ShortcutInfo class
