namespace Obnevio.RepositoryAccess;

/// <summary>
/// This class serves to create, delete, get and save <see cref="ShortcutInfo"/> objects.
/// </summary>
public static class Shortcut
{
  #region Public static methods

  /// <summary>
  /// Create a new shortcut to an entry at an entry under a folder.
  /// </summary>
  ///
  /// <param name="parentFolder">The parent folder of the shortcut to create.</param>
  /// <param name="name">The name of the new shortcut.</param>
  /// <param name="entryDst">The entry receiving the shortcut.</param>
  /// <param name="options">Controls how <paramref name="name"/> is resolved if it duplicates that of an
  ///                       existing entry.</param>
  /// <param name="session">An established Obnevio session.</param>
  /// <returns>The repository id of the shortcut.</returns>
  ///
  /// <exception cref="System.ArgumentNullException"><paramref name="parentFolder"/> is <see langword="null"/>.</exception>
  /// <exception cref="System.ArgumentException"><paramref name="name"/> contains invalid characters,
  ///                                             or it is (or would be albeit renamed) a duplicate
  ///                                             of an existing entry and <paramref name="options"/>
  ///                                             specifies <see cref="EntryNameOption.Fail"/>.</exception>
  /// <exception cref="System.ArgumentNullException"><paramref name="entryDst"/> is <see langword="null"/>.</exception>
  /// <exception cref="System.ArgumentNullException"><paramref name="session"/> is <see langword="null"/>.</exception>
  /// <exception cref="System.ArgumentOutOfRangeException"><paramref name="options"/> is
  ///                                                       not one of the enumeration type defined.</exception>
  /// <exception cref="ObnevioException"><c>Exception</c> thrown by <see cref="ISession.SendRequest"/>
  ///                                        if the HTTP server returns a non-OK status code.</exception>
  ///
  public static int Create(
    FolderInfo parentFolder,
    string name,
    EntryInfo entryDst,
    EntryNameOption options,
    ISession session)
  {
    // Both overloads return the id that MakeShortcut leaves on the new ShortcutInfo, so the
    // shortcut object must be the one handed to MakeShortcut.
    MethodTracer.GetMethodTracer().TraceMethod();

    if (parentFolder is null)
      throw new System.ArgumentNullException(nameof(parentFolder));

    // The name is preprocessed before validation, so the checked form is the one used in the path;
    // validating the raw name could reject or accept something other than what is sent.
    name = Entry.PreprocessEntryName(name);
    if (!Entry.IsValidEntryName(name))
      throw new System.ArgumentException("Shortcut name is invalid.", nameof(name));

    if (entryDst is null)
      throw new System.ArgumentNullException(nameof(entryDst));

    if (session is null)
      throw new System.ArgumentNullException(nameof(session));

    // A fresh object is new, which is what lets TargetId be set; the TargetId setter throws on an
    // existing shortcut.
    ShortcutInfo shortcut = new(session);
    // Only the id of the destination is taken; entryDst is not checked here for being new or a
    // shortcut, unlike ShortcutInfo.Create.
    shortcut.TargetId = entryDst.Id;
    // Duplicate-name handling and range checking of options happen inside MakeShortcut, not in
    // this method.
    Entry.MakeShortcut(EntryPath.Make(parentFolder.Path, name), shortcut, options, session);
    return shortcut.Id;
  }

  /// <summary>
  /// Create a new shortcut to an entry at an entry path.
  /// </summary>
  ///
  /// <param name="shortcutPath">The repository path of the shortcut to create.</param>
  /// <param name="targetId">The id of the entry to which the shortcut is targetted.</param>
  /// <param name="options">Controls how <paramref name="shortcutPath"/> is resolved if it duplicates that of an
  ///                       existing entry.</param>
  /// <param name="session">An established Obnevio session.</param>
  /// <returns>The id of the new shortcut.</returns>
  ///
  /// <exception cref="System.ArgumentNullException"><paramref name="shortcutPath"/> is <see langword="null"/>.</exception>
  /// <exception cref="System.ArgumentException"><paramref name="shortcutPath"/> citation contains invalid characters,
  ///                                             or its shortcut name is (or would be albeit renamed) a duplicate
  ///                                             of an existing entry and <paramref name="options"/>
  ///                                             specifies <see cref="EntryNameOption.Fail"/>.</exception>
  /// <exception cref="System.ArgumentOutOfRangeException"><paramref name="targetId"/> is less than 1.</exception>
  /// <exception cref="System.ArgumentNullException"><paramref name="session"/> is <see langword="null"/>.</exception>
  /// <exception cref="System.ArgumentOutOfRangeException"><paramref name="options"/> is
  ///                                                       not one of the enumeration type defined.</exception>
  /// <exception cref="ObnevioException"><c>Exception</c> thrown by <see cref="ISession.SendRequest"/>
  ///                                        if the HTTP server returns a non-OK status code.</exception>
  ///
  public static int Create(
    string shortcutPath,
    int targetId,
    EntryNameOption options,
    ISession session)
  {
    // Unlike the folder overload, the path is not preprocessed or validated here; any invalid
    // characters surface from MakeShortcut.
    MethodTracer.GetMethodTracer().TraceMethod();

    if (shortcutPath is null)
      throw new System.ArgumentNullException(nameof(shortcutPath));

    // Ids start at 1, so zero and negatives are rejected before any request is built.
    if (targetId < 1)
      throw new System.ArgumentOutOfRangeException(nameof(targetId));

    if (session is null)
      throw new System.ArgumentNullException(nameof(session));

    // TargetId is assigned after construction because its setter only accepts values on a new
    // object.
    ShortcutInfo shortcut = new(session);
    shortcut.TargetId = targetId;
    Entry.MakeShortcut(shortcutPath, shortcut, options, session);
    return shortcut.Id;
  }


  /// <summary>
  /// Gets information about a shortcut that is physically present in the repository.
  /// </summary>
  ///
  /// <param name="entryId">The unique identifier of the shortcut in the repository.</param>
  /// <param name="session">An established Obnevio session.</param>
  /// <returns>A new <see cref="ShortcutInfo"/> object containing all "system" columns of the shortcut,
  ///              reflecting its state at the time of the call. A <see langword="null"/> column indicates
  ///              that a requested piece of shortcut data could not be read from the source or
  ///              was not provided by the server.</returns>
  ///
  /// <exception cref="System.ArgumentOutOfRangeException"><paramref name="entryId"/> is less than 1.</exception>
  /// <exception cref="System.ArgumentNullException"><paramref name="session"/> is <see langword="null"/>.</exception>
  /// <exception cref="ObnevioException"><c>Exception</c> thrown by <see cref="ISession.SendRequest"/>
  ///                                        if the HTTP server returns a non-OK status code.</exception>
  ///
  public static ShortcutInfo GetShortcutInfo(int entryId, ISession session)
  {
    // Fetches by id; the object starts skeletal with only the id set and is filled by Refresh.
    MethodTracer.GetMethodTracer().TraceMethod();

    // check params
    if (entryId < 1)
      throw new System.ArgumentOutOfRangeException(nameof(entryId));

    if (session is null)
      throw new System.ArgumentNullException(nameof(session));

    // Create skeletal object, fill in information, and return it
    ShortcutInfo info = new(entryId, session);
    // Refresh with false discards any local changes, so the returned object reflects only server
    // state.
    info.Refresh(false);
    return info;
  }

  /// <summary>
  /// Gets information about a shortcut that is physically present in the repository.
  /// </summary>
  ///
  /// <param name="path">The path of the shortcut in the repository.</param>
  /// <param name="session">An established Obnevio session.</param>
  /// <returns>A new <see cref="ShortcutInfo"/> object containing all "system" columns of the shortcut,
  ///              reflecting its state at the time of the call. A <see langword="null"/> column indicates
  ///              that a requested piece of shortcut data could not be read from the source or
  ///              was not provided by the server.</returns>
  ///
  /// <exception cref="System.ArgumentNullException"><paramref name="path"/> is <see langword="null"/>.</exception>
  /// <exception cref="System.ArgumentNullException"><paramref name="session"/> is <see langword="null"/>.</exception>
  /// <exception cref="ObnevioException"><c>Exception</c> thrown by <see cref="ISession.SendRequest"/>
  ///                                        if the HTTP server returns a non-OK status code.</exception>
  ///
  public static ShortcutInfo GetShortcutInfo(string path, ISession session)
  {
    // Fetches by path with id 0, so the server lookup depends on the path alone.
    MethodTracer.GetMethodTracer().TraceMethod();

    // check params
    if (path is null)
      throw new System.ArgumentNullException(nameof(path));

    if (session is null)
      throw new System.ArgumentNullException(nameof(session));

    // Create skeletal object, fill in information, and return it
    ShortcutInfo info = new(path, session);
    info.Refresh(false);
    return info;
  }

  /// <summary>
  /// Gets information about a shortcut in the repository.
  /// </summary>
  ///
  /// <param name="parentFolder">The parent folder of the shortcut in the repository.</param>
  /// <param name="childName">The name of the shortcut in the repository.</param>
  /// <param name="session">An established Obnevio session.</param>
  /// <returns>A new <see cref="ShortcutInfo"/> object containing all "system" columns of the shortcut,
  ///              reflecting its state at the time of the call. A <see langword="null"/> column indicates
  ///              that a requested piece of shortcut data could not be read from the source or
  ///              was not provided by the server.</returns>
  ///
  /// <exception cref="System.ArgumentNullException"><paramref name="parentFolder"/> is <see langword="null"/>.</exception>
  /// <exception cref="System.ArgumentException"><paramref name="childName"/> is <see langword="null"/>,
  ///                                             empty, or contains invalid characters.</exception>
  /// <exception cref="System.ArgumentNullException"><paramref name="session"/> is <see langword="null"/>.</exception>
  /// <exception cref="ObnevioException"><c>Exception</c> thrown by <see cref="ISession.SendRequest"/>
  ///                                        if the HTTP server returns a non-OK status code.</exception>
  ///
  public static ShortcutInfo GetShortcutInfo(FolderInfo parentFolder, string childName, ISession session)
  {
    // Only null or empty is checked here; invalid characters are left to the path lookup.
    MethodTracer.GetMethodTracer().TraceMethod();

    // check params
    if (parentFolder is null)
      throw new System.ArgumentNullException(nameof(parentFolder));

    if (string.IsNullOrEmpty(childName))
      throw new System.ArgumentException("Entry name is invalid.", nameof(childName));

    if (session is null)
      throw new System.ArgumentNullException(nameof(session));

    // Delegates to the path overload, which repeats the null checks on the combined path and
    // session.
    return GetShortcutInfo(EntryPath.Make(parentFolder.Path, childName), session);
  }

  #endregion Public static methods
}
