using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Principal;
using System.Xml;

using MileVia.Security.Principal;
using Obnevio.HttpClient;
using Obnevio.RepositoryAccess.Properties;

namespace Obnevio.RepositoryAccess {
  /// <summary>
  /// This class holds EntryLockListingRow objects representing all plocks in the repository (by default), or
  /// all plocks owned by a specific Sid, or all plocks owned by sessions created by a specific Sid.
  /// </summary>
  public sealed class EntryLockListing : ListingBase<EntryLockListingRow>, IEntryLockListing {
    private string param;

    private IEntryLockListing Interface {
      get {
        return this;
      }
    }

    #region static methods
    private static string ConstructPreloadUri(bool plockOnly, string param, int preload) {
      // plocks lists persistent locks only; locks lists all of them.
      string uri = plockOnly ? "/+LF/plocks?" : "/+LF/locks?";
      if (string.IsNullOrEmpty(param)) {
        // The first request uses num to preload rows, while later page requests use count and
        // offset.
        return uri + "num=" + preload.ToString(CultureInfo.InvariantCulture);
      } else {
        return uri + param + "&num=" + preload.ToString(CultureInfo.InvariantCulture);
      }
    }

    #endregion
    private bool plockOnly = true;
    /// <summary>
    /// This constructor should only be used internally
    /// </summary>
    internal EntryLockListing(string param, int preload, bool plockOnly, ISession session)
      : base(ConstructPreloadUri(plockOnly, param, preload), session) {
      this.param = param;
      this.plockOnly = plockOnly;
    }

    /// <summary>
    /// The settings for the <see cref="EntryLockListing"/>. Intended primarily for debugging. May be null.
    /// </summary>
    public EntryLockListingSettings Settings { get; private set; }

    #region IPersistentLockListing Members

    IPersistentLock IEntryLockListing.GetPersistentLockFromRow(int rowIndex) {
      MethodTracer methodTracer = MethodTracer.GetMethodTracer();
      methodTracer.TraceMethod();
      // Only persistent-lock listings can produce a PersistentLock; otherwise null is returned,
      // and the public wrapper returns it as null.
      if (plockOnly) {
        return new PersistentLock(GetRow(rowIndex), this.Session);
      }
      return null;
    }

    /// <summary>
    /// Gets a new <see cref="PersistentLock"/> object from a given row
    /// </summary>
    /// <param name="rowIndex">the row to get a PersistentLock object from</param>
    /// <returns>a new <see cref="PersistentLock"/> object</returns>
    public PersistentLock GetPersistentLockFromRow(int rowIndex) {
      return (PersistentLock)Interface.GetPersistentLockFromRow(rowIndex);
    }

    /// <summary>
    /// Retrieves an arbitrary row from the listing      
    /// </summary>
    /// <param name="rowIndex">the row to retrieve</param>
    /// <returns>the specified row in the plocks listing</returns>
    public EntryLockListingRow GetRow(int rowIndex) {
      MethodTracer methodTracer = MethodTracer.GetMethodTracer();
      methodTracer.TraceMethod();

      object[] rowData = GetRowBaseData(rowIndex);
      EntryLockListingRow entryLockListingRow = new EntryLockListingRow(this.Session);
      {
        entryLockListingRow.LockToken = (string)rowData[0];
        entryLockListingRow.LFSid = (LFSecurityIdentifier)rowData[1];
        // GetRow and GetRows both store rowData[2] as it is, so ParentPath and Path agree.
        entryLockListingRow.ParentPath = (string)rowData[2];
        entryLockListingRow.EntryName = (string)rowData[3];
        entryLockListingRow.EntryId = (int)rowData[4];
        entryLockListingRow.MimeType = (string)rowData[5];
        entryLockListingRow.Extension = (string)rowData[6];
        entryLockListingRow.Comment = (string)rowData[7];
        entryLockListingRow.LockExtent = (LockExtent)rowData[8];
        entryLockListingRow.creationTime_ = (DateTime)rowData[9];
        entryLockListingRow.EntryUuid = (Guid)rowData[10];
        entryLockListingRow.LockLifeTime = (Int32)rowData[11];
        entryLockListingRow.EntryType = (EntryType)rowData[12];
      };
      return entryLockListingRow;
    }

    /// <summary>
    /// Retrieves specified number of rows from the result
    /// </summary>
    /// <param name="rowIndex">index of the start row, first row is 1</param>
    /// <param name="windowSize">the number of rows to retrieve</param>
    /// <returns>array of maximum windowSize rows</returns>
    public EntryLockListingRow[] GetRows(int rowIndex, int windowSize) {
      MethodTracer methodTracer = MethodTracer.GetMethodTracer();
      methodTracer.TraceMethod();

      object[][] rowData = GetRowsBaseData(rowIndex, windowSize);
      List<EntryLockListingRow> rows = new List<EntryLockListingRow>(rowData.Length);

      foreach (object[] dataRow in rowData) {
        rows.Add(new EntryLockListingRow(this.Session) {
          LockToken = (string)dataRow[0],
          LFSid = (LFSecurityIdentifier)dataRow[1],
          ParentPath = (string)dataRow[2],
          EntryName = (string)dataRow[3],
          EntryId = (int)dataRow[4],
          MimeType = (string)dataRow[5],
          Extension = (string)dataRow[6],
          Comment = (string)dataRow[7],
          LockExtent = (LockExtent)dataRow[8],
          creationTime_ = (DateTime)dataRow[9],
          EntryUuid = (Guid)dataRow[10],
          LockLifeTime = (Int32)dataRow[11],
          EntryType = (EntryType)dataRow[12],
        });
      }
      return rows.ToArray();
    }

    /// <summary>
    /// Gets a listing of all plocks in the repository (all optional parameters are set to their default values)
    /// </summary>    
    /// <param name="session">the <see cref="Session"/> this <see cref="EntryLockListing"/>.</param>
    /// <returns>a new <see cref="EntryLockListing"/> object</returns>
    public static EntryLockListing GetListing(ISession session) {
      MethodTracer methodTracer = MethodTracer.GetMethodTracer();
      methodTracer.TraceMethod();

      // The default is 100 preloaded rows, sorted by entry ID in ascending order.
      return GetListing(100, PersistentLockColumn.EntryId, SortDirection.Ascending, session);
    }

    /// <summary>
    /// Gets a listing of all plocks owned by the specified LFIdentityReference (all optional parameters are set to their default values) 
    /// </summary>
    /// <param name="ident">an <see cref="LFIdentityReference"/> to determine if plocks are owned by the specified LFIdentityReference</param>
    /// <param name="session">the <see cref="Session"/> this <see cref="EntryLockListing"/> will be a part of.</param>
    /// <returns>a new <see cref="EntryLockListing"/> object</returns>
    public static EntryLockListing GetListing(LFIdentityReference ident, ISession session) {
      MethodTracer methodTracer = MethodTracer.GetMethodTracer();
      methodTracer.TraceMethod();

      return GetListing(ident, 100, PersistentLockColumn.EntryId, SortDirection.Ascending, session);
    }

    /// <summary>
    /// Gets a listing of all plocks in the repository with the specified sort (optional LFIdentityReference set to default)
    /// </summary>
    /// <param name="preload">the number of rows to preload</param>
    /// <param name="sortColumn">the <see cref="Obnevio.RepositoryAccess.PersistentLockColumn"/> to use to sort the <see cref="EntryLockListing"/></param>
    /// <param name="sortDir">the <see cref="Obnevio.RepositoryAccess.SortDirection"/> to use to sort the <see cref="EntryLockListing"/></param>
    /// <param name="session">the <see cref="Obnevio.RepositoryAccess.Session"/> this <see cref="Obnevio.RepositoryAccess.EntryLockListing"/> will be a part of.</param>
    /// <returns>a new <see cref="EntryLockListing"/> object</returns>
    public static EntryLockListing GetListing(int preload, PersistentLockColumn sortColumn, SortDirection sortDir, ISession session) {
      MethodTracer methodTracer = MethodTracer.GetMethodTracer();
      methodTracer.TraceMethod();

      return GetListing(null, preload, sortColumn, sortDir, session);
    }

    /// <summary>
    /// Gets a listing of all plocks owned by the specified LFIdentityReference with the specified sort
    /// </summary>
    /// <param name="ident">an <see cref="LFIdentityReference"/> to determine if plocks are owned by the specified IdentityReference</param>
    /// <param name="preload">the number of rows to preload</param>
    /// <param name="sortColumn">the <see cref="Obnevio.RepositoryAccess.PersistentLockColumn"/> to use to sort the <see cref="EntryLockListing"/></param>
    /// <param name="sortDir">the <see cref="Obnevio.RepositoryAccess.SortDirection"/> to use to sort the <see cref="EntryLockListing"/></param>
    /// <param name="session">the <see cref="Obnevio.RepositoryAccess.Session"/> this <see cref="Obnevio.RepositoryAccess.EntryLockListing"/> will be a part of.</param>
    /// <returns>a new <see cref="EntryLockListing"/> object</returns>
    public static EntryLockListing GetListing(LFIdentityReference ident, int preload, PersistentLockColumn sortColumn, SortDirection sortDir, ISession session) {
      MethodTracer methodTracer = MethodTracer.GetMethodTracer();
      methodTracer.TraceMethod();

      EntryLockListingSettings settings = new EntryLockListingSettings() {
        LFIdentityReference = ident,
        SessionId = 0,
        PersistentLocksOnly = true,
        SortColumn = sortColumn,
        SortDirection = sortDir,
      };
      return GetListing(preload, settings, session);
    }
    /// <summary>
    /// Gets a listing with the specified settings
    /// </summary>
    /// <param name="preload">the number of rows to preload</param>
    /// <param name="settings">the settings to use to create the <see cref="EntryLockListing"/></param>
    /// <param name="session">the <see cref="Session"/> this <see cref="EntryLockListing"/></param>
    /// <returns>a new <see cref="EntryLockListing"/> object</returns>
    public static EntryLockListing GetListing(int preload, EntryLockListingSettings settings, ISession session) {
      MethodTracer methodTracer = MethodTracer.GetMethodTracer();
      methodTracer.TraceMethod();

      // A preload of zero is allowed and only sends num=0.
      if (preload < 0) {
        throw new ArgumentException("Rows to preload must be nonnegative.");
      }
      if (settings == null) {
        throw new ArgumentNullException("settings");
      }
      if (session == null) {
        throw new ArgumentNullException("session");
      }
      // Settings are attached after construction, so they record how the listing was made but do
      // not change its URIs.
      return new EntryLockListing(settings.ToParam(), preload, settings.PersistentLocksOnly, session) { Settings = settings };
    }
    #endregion static methods

    #region ListingBase implementation
    /// <summary>
    /// Gets the URI containing the data for an individual row in the listing
    /// </summary>
    /// <param name="rowIndex">index of the row</param>
    /// <returns>an URI containing the data for an individual row in the listing</returns>
    protected override string GenerateRowUri(int rowIndex) {
      MethodTracer methodTracer = MethodTracer.GetMethodTracer();
      methodTracer.TraceMethod();

      // A single-row fetch asks for a window of 500 rows starting at that row, so rows that follow
      // it are cached too.
      return GenerateRowsUri(rowIndex, 500);
    }

    /// <summary>
    /// Gets the URI containing the data for a set of consecutive rows in the listing
    /// </summary>
    /// <param name="rowIndex">index of the first row of consecutive rows</param>
    /// <param name="windowSize">the number of rows to get</param>
    /// <returns>an URI containing the data for a set of consecutive rows in the listing</returns>
    protected override string GenerateRowsUri(int rowIndex, int windowSize) {
      MethodTracer methodTracer = MethodTracer.GetMethodTracer();
      methodTracer.TraceMethod();

      string uri = plockOnly ? "/+LF/plocks?" : "/+LF/locks?";
      if (string.IsNullOrEmpty(param)) {
        // Row indexes start at 1 while the server offset starts at 0: rowIndex 1 becomes offset=0.
        return uri + "count=" + windowSize.ToString(CultureInfo.InvariantCulture)
            + "&offset=" + (rowIndex - 1).ToString(CultureInfo.InvariantCulture);
      } else {
        return uri + param + "&count=" + windowSize.ToString(CultureInfo.InvariantCulture)
            + "&offset=" + (rowIndex - 1).ToString(CultureInfo.InvariantCulture);
      }
    }

    /// <summary>
    /// Fills the data from XML when the listing is initialized or fetches additional data
    /// </summary>
    /// <param name="reader">the xml to parse from</param>
    /// <returns>an array of <see cref="EntryLockListingRow"/>, each representing a parsed row from the xml stream</returns>
    protected override object[][] GetRowDataFromXml(XmlReader reader) {
      MethodTracer methodTracer = MethodTracer.GetMethodTracer();
      methodTracer.TraceMethod();

      List<object[]> rows = new List<object[]>();
      // Every plock element becomes a row, whether the listing is for plocks or for locks.
      while (reader.ReadToFollowing("plock")) {
        string created = reader.GetAttribute("created");
        string type = reader.GetAttribute("etype");
        // A missing etype becomes EntryType -2. The value is cast without being checked, so it may
        // not match any named member.
        EntryType entryType = (EntryType)(string.IsNullOrEmpty(type) ? -2 : int.Parse(type));

        string lockExtentString = reader.GetAttribute("lockextent");
        // A missing lockextent is taken to be LockExtent.All.
        int lockExtent = string.IsNullOrEmpty(lockExtentString) ? ((int)LockExtent.All) : XmlConvert.ToInt32(lockExtentString);
        // The order of this array must match the indexes GetRow and GetRows read, 0 through 12.
        rows.Add(new object[]  {
          reader.GetAttribute("locktoken"),
          new LFSecurityIdentifier(reader.GetAttribute("sid")),
          ProtocolUtil.ToUserPath(reader.GetAttribute("path")),
          reader.GetAttribute("name").Replace('\\', '/'),
          XmlConvert.ToInt32(reader.GetAttribute("tocid")),
          reader.GetAttribute("mime"),
          reader.GetAttribute("extension"),
          reader.GetAttribute("comment"),
          lockExtent,
          DateTime.Parse(created, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal),
          XmlConvert.ToGuid(reader.GetAttribute("uuid") ?? Guid.Empty.ToString()),
          XmlConvert.ToInt32(reader.GetAttribute("locklifetime") ?? "0"),
          entryType,
        });
      }
      return rows.ToArray();
    }

    /// <summary>
    /// Retrieves row data for a single row, not necessarily pre-cached
    /// </summary>
    /// <param name="rowIndex">the row index of the row to retrieve</param>
    /// <returns>a new <see cref="EntryLockListingRow"/> corresponding to the row index</returns>
    protected override EntryLockListingRow GetRowData(int rowIndex) {
      MethodTracer methodTracer = MethodTracer.GetMethodTracer();
      methodTracer.TraceMethod();

      return GetRow(rowIndex);
    }
    #endregion
  }  // class EntryLockListing

  /// <summary>
  /// Represents a row of the EntryLockListing
  /// </summary>
  /// <remarks>This type is serializable. Note that after the row is deserialized, some features will not work (such as getting the entry).</remarks>
  [Serializable]
  public sealed class EntryLockListingRow {

    /// <summary>
    /// The session is not serialized, so after deserialization CreationTimeAsString and
    /// CreationTime throw once the creation time is set.
    /// </summary>
    [NonSerialized]
    private ISession session;
    
    internal EntryLockListingRow(ISession session) {
      this.session = session;
    }

    /// <summary>
    /// The universally unique identifier of the entry being locked.
    /// </summary>
    public Guid EntryUuid {
      get; internal set;
    }

    /// <summary>
    /// The remaining lifetime of the lock.
    /// </summary>
    public Int32 LockLifeTime {
      get; internal set;
    }

    /// <summary>
    /// String representation of <see cref="CreationTime"/> value using the short date time format.
    /// </summary>
    /// <remarks>The value will be formatted using the format "ddd, ShortDate LongTime"</remarks>
    public string CreationTimeAsString {
      get {
        return session.GetSessionLocale().Format(CreationTime, LocaleFormat.ShortDateTime);
      }
    }

    internal DateTime creationTime_;
    /// <summary>
    /// The creation time of this lock in the UTC time zone.
    /// </summary>    
    public DateTime CreationTimeUtc {
      get { return creationTime_; }
    }

    /// <summary>
    /// The creation time of this lock represented in the session's time zone.
    /// </summary>    
    public DateTime CreationTime {
      get {
        // DateTime.MinValue stands for an unset time and is returned without converting it to
        // local time.
        if (creationTime_ == DateTime.MinValue) {
          return creationTime_;
        }
        return ((ILfLocale)session.GetSessionLocale()).ToLocalTime(creationTime_);
      }
    }

    /// <summary>
    /// The comment of this lock
    /// </summary>    
    public string Comment {
      get; internal set;
    }

    /// <summary>
    /// The lock extent of this lock
    /// </summary> 
    public LockExtent LockExtent {
      get; internal set;
    }

    /// <summary>
    /// The file extension of entry this lock applies to.
    /// </summary>
    public string Extension {
      get; internal set;
    }

    /// <summary>
    /// The MIME type of the entry this lock applies to.
    /// </summary>
    public string MimeType {
      get; internal set;
    }

    /// <summary>
    /// The ID of the entry this lock applies to.
    /// </summary>    
    public int EntryId {
      get; internal set;
    }

    /// <summary>
    /// The name of the entry this lock applies to.
    /// </summary>    
    public string EntryName {
      get; internal set;
    }

    /// <summary>
    /// The type of the entry this lock applies to.
    /// </summary>    
    public EntryType EntryType {
      get; internal set;
    }

    /// <summary>
    /// The parent path of the entry this lock applies to.
    /// </summary>    
    public string ParentPath {
      get; internal set;
    }

    /// <summary>
    /// The full path of the entry this lock applies to.
    /// </summary>    
    public string Path {
      get {
        return EntryPath.Make(ParentPath, EntryName);
      }
    }

    /// <summary>
    /// The Sid that owns this lock.
    /// </summary>    
    public LFSecurityIdentifier LFSid {
      get; internal set;
    }

    /// <summary>
    /// The Sid that owns this lock.
    /// </summary>    
    public SecurityIdentifier Sid {
      get { return LFSid.ToSid(); }
      set { LFSid = LFSecurityIdentifier.ToLFSid(value); }
    }



    /// <summary>
    /// The string form of the lock token associated with this lock.
    /// </summary>
    public string LockToken {
      get; internal set;
    }
  }
}
