namespace Obnevio.RepositoryAccess;

using System.Linq;

#region SingleEntryListing class

/// <summary>
/// A entry listing class that only provides the listing of a single entry
/// </summary>
public sealed class SingleEntryListing : EntryListingBase
{
  /// <summary>
  /// The path of the listed entry.
  /// </summary>
  public string Path
  {
    // The server-reported path is preferred over the one the caller passed in, when it is known.
    get
    {
      return realPath ?? entryPath;
    }
  }

  /// <summary>
  /// Initializes a new instance of the <see cref="SingleEntryListing"/> class.
  /// </summary>
  ///
  /// <param name="entryId">The identifier of the entry to retrieve.</param>
  /// <param name="setting">The settings used to retrieve the listing.</param>
  /// <param name="session">The session object to use.</param>
  ///
  /// <exception cref="System.ArgumentOutOfRangeException"><paramref name="entryId"/> is less than 1.</exception>
  /// <exception cref="System.ArgumentNullException"><paramref name="setting"/> is <see langword="null"/>.</exception>
  /// <exception cref="System.ArgumentNullException"><paramref name="session"/> is <see langword="null"/>.</exception>
  /// <exception cref="ObnevioException"><c>Exception</c> thrown by <see cref="ISession.SendRequest"/>
  ///                                        if the HTTP server returns a non-OK status code.</exception>
  ///
  public SingleEntryListing(
    int entryId,
    EntryListingSettings setting,
    ISession session)
    : base(
        setting,
        session)
  {
    // Only one row is ever fetched, so depth is zero and GetMoreRowData returns nothing.
    MethodTracer.GetMethodTracer().TraceMethod();

    // Ids must be 1 or greater; GetInitialRowData selects the id lookup only when entryId is
    // positive.
    if (entryId < 1)
      throw new System.ArgumentOutOfRangeException(nameof(entryId));

    if (setting is null)
      throw new System.ArgumentNullException(nameof(setting));

    if (session is null)
      throw new System.ArgumentNullException(nameof(session));

    // These fields must be set before GetListing, which calls GetInitialRowData and reads them.
    depth = EntryDepth.Zero;
    this.entryId = entryId;
    listingType = EntryListingType.SingleEntry;
    // acquire one entry only (not paginated)
    GetListing(1);
  }

  /// <summary>
  /// Initializes a new instance of the <see cref="SingleEntryListing"/> class.
  /// </summary>
  ///
  /// <param name="path">Absolute path of the entry to retrieve.</param>
  /// <param name="setting">The settings used to retrieve the listing.</param>
  /// <param name="session">An established Obnevio session.</param>
  ///
  /// <exception cref="System.ArgumentNullException"><paramref name="path"/> is <see langword="null"/> or empty.</exception>
  /// <exception cref="System.ArgumentNullException"><paramref name="setting"/> is <see langword="null"/>.</exception>
  /// <exception cref="System.ArgumentNullException"><paramref name="session"/> is <see langword="null"/>.</exception>
  /// <exception cref="ObnevioException"><c>Exception</c> thrown by <see cref="ISession.SendRequest"/>
  ///                                        if the HTTP server returns a non-OK status code.</exception>
  ///
  public SingleEntryListing(
    string path,
    EntryListingSettings setting,
    ISession session)
    : base(
        setting,
        session)
  {
    // With no id set, entryId stays 0, so GetInitialRowData falls back to the path lookup.
    MethodTracer.GetMethodTracer().TraceMethod();

    // validate params
    if (string.IsNullOrEmpty(path))
      throw new System.ArgumentException("Entry path cannot be null or empty.", nameof(path));

    if (setting is null)
      throw new System.ArgumentNullException(nameof(setting));

    if (session is null)
      throw new System.ArgumentNullException(nameof(session));

    depth = EntryDepth.Zero;
    entryPath = path;
    listingType = EntryListingType.SingleEntry;
    // The cache is limited to the one row this listing can hold.
    CacheLimit = 1;
    // acquire one entry only (not paginated)
    GetListing(1);
  }

  /// <summary>
  /// Initializes a new instance of the <see cref="SingleEntryListing"/> class.
  /// </summary>
  ///
  /// <param name="multiTarget">A collection of ids of entries to retrieve.</param>
  /// <param name="setting">The settings used to retrieve the listing.</param>
  /// <param name="session">The session object to use.</param>
  ///
  /// <exception cref="System.ArgumentOutOfRangeException"><paramref name="multiTarget"/> is <see langword="null"/>.</exception>
  /// <exception cref="System.ArgumentOutOfRangeException"><paramref name="multiTarget"/> is empty.</exception>
  /// <exception cref="System.ArgumentOutOfRangeException"><paramref name="multiTarget"/> has id less than 1.</exception>
  /// <exception cref="System.ArgumentNullException"><paramref name="setting"/> is <see langword="null"/>.</exception>
  /// <exception cref="System.ArgumentNullException"><paramref name="session"/> is <see langword="null"/>.</exception>
  /// <exception cref="ObnevioException"><c>Exception</c> thrown by <see cref="ISession.SendRequest"/>
  ///                                        if the HTTP server returns a non-OK status code.</exception>
  ///
  public SingleEntryListing(
    System.Collections.Generic.IEnumerable<int> multiTarget,
    EntryListingSettings setting,
    ISession session)
    : base(
        setting,
        session)
  {
    // A null collection is reported as ArgumentOutOfRangeException, not ArgumentNullException.
    MethodTracer.GetMethodTracer().TraceMethod();

    // validate params
    if (multiTarget is null)
      throw new System.ArgumentOutOfRangeException(nameof(multiTarget));

    // Count and the foreach each enumerate multiTarget, and ToList enumerates it again, so a lazy
    // sequence is evaluated several times.
    if (multiTarget.Count() < 1)
      throw new System.ArgumentOutOfRangeException(nameof(multiTarget));
    foreach (int id in multiTarget)
    {
      if (id < 1)
        throw new System.ArgumentOutOfRangeException(nameof(multiTarget));
    }

    if (setting is null)
      throw new System.ArgumentNullException(nameof(setting));

    if (session is null)
      throw new System.ArgumentNullException(nameof(session));

    depth = EntryDepth.Zero;
    // The first id drives the initial row request; the full list is kept in MultiTargets.
    entryId = multiTarget.First();
    listingType = EntryListingType.SingleEntry;
    MultiTargets = multiTarget.ToList();

    // prohibit duplicate ids
    if (MultiTargets
      .GroupBy(n => n)
      .Any(c => c.Count() > 1))
    {
      throw new System.ArgumentException("Should not contain duplicate ids.", nameof(multiTarget));
    }

    // acquire one entry only (not paginated)
    GetListing(1);
  }

  // fetch the row of the single entry, by id if known, otherwise by path
  internal override EntryListingRow[] GetInitialRowData(int preload)
  {
    // System columns must be prepared before the rowset request is built.
    MethodTracer.GetMethodTracer().TraceMethod();

    PrepareForSystemColumns();
    // Example: entryId 42 uses the id URI; entryId 0 with a path uses the path URI.
    return GetRowsetData(entryId > 0 ? Entry.GetUri(entryId) : Entry.GetUri(entryPath), 0, preload, EntryDepth.Zero);
  }

  // a single entry listing has no further rows
  internal override EntryListingRow[] GetMoreRowData(int rowIndex, int winSize)
  {
    MethodTracer.GetMethodTracer().TraceMethod();

    // Null means no further rows; paging never applies to a single entry.
    return null;
  }
}
#endregion SingleEntryListing class
