using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using MileVia.Security.Principal;
using Obnevio.RepositoryAccess.Common;

namespace Obnevio.RepositoryAccess
{
  /// <summary>
  /// Serializable listing of recycle bin rows; only the query string is stored here, and the base
  /// class keeps the paging state.
  /// </summary>
  [Serializable]
  public class RecycleBinListing : ListingBase<RecycleBinListingRow>, IRecycleBinListing
  {
    /// <summary>
    /// Builds a lock preload query: plockOnly picks the plocks endpoint, and param, when present,
    /// comes before the num argument, joined with '&amp;'. For example, param "a=1" with preload 50
    /// gives "/+LF/locks?a=1&amp;num=50".
    /// </summary>
    private static string ConstructPreloadUri(bool plockOnly, string param, int preload)
    {
      string uri;

      if (plockOnly)
      {
        uri = "/+LF/plocks?";
      }
      else
      {
        uri = "/+LF/locks?";
      }

      if (string.IsNullOrEmpty(param))
      {
        return uri + "num=" + preload.ToString(CultureInfo.InvariantCulture);
      }
      else
      {
        return uri + param + "&num=" + preload.ToString(CultureInfo.InvariantCulture);
      }
    }

    private string param;

    /// <summary>
    /// The first request asks for count=0, so it fetches no rows. Rows are fetched later through
    /// GenerateRowUri or GenerateRowsUri, which append offset and count to the stored param.
    /// </summary>
    internal RecycleBinListing(string param, ISession session)
      : base("/+LF/recyclebin?" + param + "&doctype=7&count=0", session)
    {
      // The stored param keeps doctype=7 so that every later row request carries the same filter
      // as the first request.
      this.param = param + "&doctype=7";
    }

    /// <summary>
    /// Deserialization constructor. The "param" key must match the name written in GetObjectData.
    /// </summary>
    protected RecycleBinListing(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
      : base(info, context)
    {
      param = (string)info.GetValue("param", typeof(string));
    }

    [System.Security.SecurityCritical]
    public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
    {
      base.GetObjectData(info, context);

      info.AddValue("param", param);
    }

    /// <summary>
    /// Builds a typed row from the 16-element object array produced by GetRowDataFromXml. The index
    /// order here must match the order used there.
    /// </summary>
    public RecycleBinListingRow GetRecycleBinRow(int rowIndex)
    {
      // Unlike GetRowsData, this unescapes the extension and maps a null extension to an empty
      // string, so the two methods can return different Extension values for the same row.
      MethodTracer.GetMethodTracer().TraceMethod();

      object[] row = GetRowBaseData(rowIndex);
      return new RecycleBinListingRow(this.Session)
      {
        ParentPath = (string)row[0],
        Name = (string)row[1],
        EntryId = (int)row[2],
        EntryUuid = (Guid)row[3],
        EntryType = (EntryType)row[4],
        createdTime_ = (DateTime)row[5],
        deletedTime_ = (DateTime)row[6],
        LFDeleterSid = (LFSecurityIdentifier)row[7],
        DeleterName = (string)row[8],
        EdocMimeType = (string)row[9],
        Extension = Uri.UnescapeDataString((string)row[10] ?? ""),
        ObjectType = (RecycleBinObjectType)row[11],
        PageNumber = (int)row[12],
        PageCount = (int)row[13],
        FileId = (long)row[14],
        FileSize = (long)row[15]
      };
    }

    /// <summary>
    /// Fetches a window of rows and maps each one with the same index layout as GetRecycleBinRow.
    /// The extension is taken as it is, without unescaping.
    /// </summary>
    public RecycleBinListingRow[] GetRowsData(int rowIndex, int windowSize)
    {
      MethodTracer.GetMethodTracer().TraceMethod();

      object[][] rows = GetRowsBaseData(rowIndex, windowSize);
      List<RecycleBinListingRow> rowArray = new List<RecycleBinListingRow>(rows.Length);

      foreach (object[] row in rows)
      {
        rowArray.Add(new RecycleBinListingRow(this.Session)
                    {
                      ParentPath = (string)row[0],
                      Name = (string)row[1],
                      EntryId = (int)row[2],
                      EntryUuid = (Guid)row[3],
                      EntryType = (EntryType)row[4],
                      createdTime_ = (DateTime)row[5],
                      deletedTime_ = (DateTime)row[6],
                      LFDeleterSid = (LFSecurityIdentifier)row[7],
                      DeleterName = (string)row[8],
                      EdocMimeType = (string)row[9],
                      Extension = (string)row[10],
                      ObjectType = (RecycleBinObjectType)row[11],
                      PageNumber = (int)row[12],
                      PageCount = (int)row[13],
                      FileId = (long)row[14],
                      FileSize = (long)row[15]
                    });
      }

      return rowArray.ToArray();
    }

    /// <summary>
    /// Reads every "entry" element into a 16-slot row. A missing optional attribute becomes "" or
    /// 0, but a missing path, entryname, tocid, uuid, etype, created, deleted or sid makes the
    /// parse or constructor call fail.
    /// </summary>
    protected override object[][] GetRowDataFromXml(XmlReader reader)
    {
      MethodTracer.GetMethodTracer().TraceMethod();

      List<object[]> rows = new List<object[]>();

      while (reader.ReadToFollowing("entry"))
      {
        object[] row = new object[16];

        row[0] = ProtocolUtil.ToUserPath(reader.GetAttribute("path"));
        // Backslashes in names are turned into forward slashes so that callers always see a single
        // separator style.
        row[1] = reader.GetAttribute("entryname").Replace('\\', '/');
        row[2] = XmlConvert.ToInt32(reader.GetAttribute("tocid"));
        row[3] = new Guid(reader.GetAttribute("uuid"));
        row[4] = (EntryType)XmlConvert.ToInt32(reader.GetAttribute("etype"));

        string createdTime = reader.GetAttribute("created");
        // Timestamps are parsed with the invariant culture and adjusted to UTC. The UTC getters
        // return them unchanged, and the local getters convert them with the session locale.
        row[5] = DateTime.Parse(createdTime, System.Globalization.CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal);

        string deletedTime = reader.GetAttribute("deleted");
        row[6] = DateTime.Parse(deletedTime, System.Globalization.CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal);

        row[7] = new LFSecurityIdentifier(reader.GetAttribute("sid"));
        row[8] = reader.GetAttribute("username") ?? "";
        row[9] = reader.GetAttribute("edocmime") ?? "";
        row[10] = reader.GetAttribute("extension") ?? "";
        // The ?? "0" fallbacks give 0 for a missing attribute, where XmlConvert would otherwise
        // throw on null.
        row[11] = XmlConvert.ToInt32(reader.GetAttribute("doctype") ?? "0");
        row[12] = XmlConvert.ToInt32(reader.GetAttribute("pagenum") ?? "0");
        row[13] = XmlConvert.ToInt32(reader.GetAttribute("page-count") ?? "0");
        row[14] = XmlConvert.ToInt64(reader.GetAttribute("edocid") ?? "0");
        row[15] = XmlConvert.ToInt64(reader.GetAttribute("size") ?? "0");
        rows.Add(row);
      }

      return rows.ToArray();
    }

    /// <summary>
    /// Row indexes are 1-based and the server offset is 0-based, so row 1 requests offset 0. A
    /// single-row request still fetches a block of 500.
    /// </summary>
    protected override string GenerateRowUri(int rowIndex)
    {
      return "/+LF/recyclebin?" + param + "&offset=" + (rowIndex - 1).ToString(CultureInfo.InvariantCulture) + "&count=500";
    }

    /// <summary>
    /// Fetches exactly windowSize rows. For example, rowIndex 11 with windowSize 20 requests
    /// offset=10&amp;count=20.
    /// </summary>
    protected override string GenerateRowsUri(int rowIndex, int windowSize)
    {
      return "/+LF/recyclebin?" + param + "&offset=" + (rowIndex - 1).ToString(CultureInfo.InvariantCulture) + "&count=" + windowSize.ToString(CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// The ID of a row is its EntryId (the tocid attribute).
    /// </summary>
    protected override int GetIDByRow(int rowIndex)
    {
      MethodTracer.GetMethodTracer().TraceMethod();

      return GetRowData(rowIndex).EntryId;
    }

    protected override RecycleBinListingRow GetRowData(int rowIndex)
    {
      MethodTracer.GetMethodTracer().TraceMethod();

      return GetRecycleBinRow(rowIndex);
    }
  }

  /// <summary>
  /// One recycle bin item. The session is not serialized, so after deserialization the locale-based
  /// getters, Purge and Restore have no session to use.
  /// </summary>
  [Serializable]
  public class RecycleBinListingRow
  {
    [NonSerialized]
    private ISession session;

    internal DateTime deletedTime_;
    internal DateTime createdTime_;

    internal RecycleBinListingRow(ISession session)
    {
      this.session = session;
    }

    /// <summary>
    /// Builds a minimal row for purge or restore calls. Only the ID, the object type and the file
    /// id are set, and fields such as ParentPath and Name stay null.
    /// </summary>
    public static RecycleBinListingRow ConstructRow(int entryId, long storeId, RecycleBinObjectType objType, ISession session)
    {
      MethodTracer.GetMethodTracer().TraceMethod();

      return new RecycleBinListingRow(session)
      {
        EntryId = entryId,
        ObjectType = objType,
        FileId = storeId
      };
    }

    public static RecycleBinListingRow ConstructRow(Guid entryUuid, long storeId, RecycleBinObjectType objType, ISession session)
    {
      MethodTracer.GetMethodTracer().TraceMethod();

      return new RecycleBinListingRow(session)
      {
        EntryUuid = entryUuid,
        ObjectType = objType,
        FileId = storeId
      };
    }

    /// <summary>
    /// A FileId of 0 together with DeletedEntry targets the whole entry, with no page or edoc
    /// qualifier.
    /// </summary>
    public static RecycleBinListingRow ConstructRow(Guid entryUuid, ISession session)
    {
      MethodTracer.GetMethodTracer().TraceMethod();

      return ConstructRow(entryUuid, 0, RecycleBinObjectType.DeletedEntry, session);
    }

    public static RecycleBinListingRow ConstructRow(int entryId, ISession session)
    {
      MethodTracer.GetMethodTracer().TraceMethod();

      return ConstructRow(entryId, 0, RecycleBinObjectType.DeletedEntry, session);
    }

    /// <summary>
    /// Gets the identifier of this recycle bin item.
    /// </summary>
    public int EntryId { get; internal set; }

    /// <summary>
    /// Gets the filename extension for this recycle bin item.
    /// </summary>
    public string Extension { get; internal set; }

    /// <summary>
    /// Gets the name of the deleter.
    /// </summary>
    public string DeleterName { get; internal set; }

    /// <summary>
    /// Gets SID of the user that deleted this recycle bin item .
    /// </summary>
    public LFSecurityIdentifier LFDeleterSid { get; internal set; }

    /// <summary>
    /// Gets SID of the user that deleted this recycle bin item. 
    /// </summary>
    public System.Security.Principal.SecurityIdentifier DeleterSid
    {
      get
      {
        // Throws if LFDeleterSid was never set, for example on rows made by ConstructRow.
        return LFDeleterSid.ToSid();
      }
    }

    /// <summary>
    /// Gets the deleted time in UTC.  If DeletedTime is not defined, then the returned DateTime value is not defined value.
    /// </summary>
    public DateTime DeletedTimeUtc
    {
      get
      {
        return deletedTime_;
      }
    }

    /// <summary>
    /// Gets the local time that this recycle bin item was deleted.
    /// </summary>
    public DateTime DeletedTime
    {
      get
      {
        // MinValue is used to indicate it is not defined.  Returns it without trying to convert to local time.
        if( deletedTime_ == DateTime.MinValue )
        {
          return deletedTime_;
        }

        // The session locale is cast to ILfLocale to reach ToLocalTime.
        return ((ILfLocale)this.session.GetSessionLocale()).ToLocalTime(deletedTime_);
      }
    }

    /// <summary>
    /// Gets a string representation of DeletedTime.
    /// </summary>
    public String DeletedTimeAsString
    {
      get
      {
        return this.session.GetSessionLocale().Format(DeletedTime, LocaleFormat.ShortDateTime);
      }
    }


    /// <summary>
    /// Gets created time of the recycle bin entry in UTC.  If CreatedTime is not defined, then the returned DateTime value is not defined value.
    /// </summary>
    public DateTime CreatedTimeUtc
    {
      get
      {
        return createdTime_;
      }
    }

    /// <summary>
    /// Gets the local time that this item was created.
    /// </summary>
    public DateTime CreatedTime
    {
      get
      {
        // MinValue is used to indicate it is not defined.  Returns it without trying to convert to local time.
        if( createdTime_ == DateTime.MinValue )
        {
          return createdTime_;
        }

        return ((ILfLocale)this.session.GetSessionLocale()).ToLocalTime(createdTime_);
      }
    }

    /// <summary>
    /// Gets a string representation of CreatedTime.
    /// </summary>
    public String CreatedTimeAsString
    {
      get
      {
        return this.session.GetSessionLocale().Format(CreatedTime, LocaleFormat.ShortDateTime);
      }
    }

    /// <summary>
    /// Gets edocmime of the recycle bin entry.
    /// </summary>
    public string EdocMimeType { get; internal set; }

    //<summary>
    //Gets the global unique identifier of the document in recycle bin.
    //</summary>
    public Guid EntryUuid { get; internal set; }

    /// <summary>
    /// Gets entry type. Entry type can be EntryType.Folder or EntryType.Document.
    /// </summary>
    public EntryType EntryType { get; internal set; }

    /// <summary>
    /// Gets entry type as a string, the value may be: document/folder/record-series or 
    /// ext, where "ext" is file extension in lower cases.
    /// </summary>
    public string EntryTypeAsString
    {
      get
      {
        // A non-empty extension takes precedence, so a document that has an electronic file is
        // reported by its file type rather than as "document".
        if (!string.IsNullOrEmpty(Extension))
        {
          return EntryListingBase.GetNativeFileType(Extension);
        }

        switch (EntryType)
        {
          case RepositoryAccess.EntryType.Document:
            return Obnevio.RepositoryAccess.Properties.Resources.IDS_ENTRY_TYPE_DOCUMENT;
          case RepositoryAccess.EntryType.Folder:
            return Obnevio.RepositoryAccess.Properties.Resources.IDS_ENTRY_TYPE_FOLDER;
          case RepositoryAccess.EntryType.RecordSeries:
            return Obnevio.RepositoryAccess.Properties.Resources.IDS_ENTRY_TYPE_RECSERIES;
          default:
            System.Diagnostics.Debug.Assert(EntryType == RepositoryAccess.EntryType.Unknown);
            return Obnevio.RepositoryAccess.Properties.Resources.IDS_ENTRY_TYPE_UNKNOWN;
        }
      }
    }

    /// <summary>
    /// Gets size of the entry.
    /// </summary>
    public long FileSize { get; internal set; }

    /// <summary>
    /// Gets size of the entry.
    /// </summary>
    public String FileSizeAsString
    {
      get
      {
        return this.session.GetSessionLocale().Format(FileSize, LocaleFormat.GeneralNumber);
      }
    }

    /// <summary>
    /// Gets the entry id of this recycle bin item, expressed as a string.
    /// </summary>
    public String EntryIdAsString
    {
      get
      {
        return EntryId.ToString(CultureInfo.InvariantCulture);
      }
    }

    /// <summary>
    /// Gets the path of the entry in repository
    /// </summary>
    public string ParentPath { get; internal set; }

    /// <summary>
    /// Gets the name of the entry
    /// </summary>
    public string Name { get; internal set; }

    /// <summary>
    /// Gets the page number if the object represents a page.
    /// </summary>
    public int PageNumber { get; internal set; }

    /// <summary>
    /// returns a string representation of the page number.
    /// </summary>
    public String PageNumberAsString
    {
      get
      {
        return this.session.GetSessionLocale().Format(PageNumber, LocaleFormat.GeneralNumber);
      }
    }

    /// <summary>
    /// Gets the total page number if the object represents a page.
    /// </summary>
    public int PageCount { get; internal set; }

    /// <summary>
    /// returns a string representation of the total number of pages.
    /// </summary>
    public String PageCountAsString
    {
      get
      {
        return this.session.GetSessionLocale().Format(PageCount, LocaleFormat.GeneralNumber);
      }
    }

    /// <summary>
    /// Gets the file id if this trash bin item is a file.  If this trash bin item is not a file, then returns 0.
    /// </summary>
    public long FileId { get; internal set; }

    /// <summary>
    /// Gets an enumerated value of RecycleBinObjectType which represents whether the recycle bin entry is either an entry or an edoc/vdoc.
    /// </summary>
    public RecycleBinObjectType ObjectType { get; internal set; }

    /// <summary>
    /// Purge a recycle bin item.
    /// </summary>
    public bool Purge()
    {
      // Builds /+LF/recyclebin/{EntryId}, or /+LF/recyclebin/{EntryUuid} when EntryId is 0 or less.
      // A page or edoc is selected through the pg or edocid query argument, carrying FileId.
      MethodTracer.GetMethodTracer().TraceMethod();

      HttpUrl path = new HttpUrl("/+LF/recyclebin");
      if (EntryId > 0)
      {
        path.AddPathComponent(EntryId);
      }
      else
      {
        path.AddPathComponent(EntryUuid);
      }

      if (ObjectType == RecycleBinObjectType.DeletedPage)
      {
        path.InsertQuery("pg", FileId);
      }
      else if (ObjectType == RecycleBinObjectType.DeletedEdoc)
      {
        path.InsertQuery("edocid", FileId);
      }
      try
      {
        RecycleBin.SendPurgeRequest(path, session);
      }
      catch (ObnevioRepositoryException e)
      {
        // Error code 9001 is reported as a false return; every other repository error is rethrown.
        if (e.ErrorCode == 9001)
        {
          return false;
        }
        else
        {
          throw;
        }
      }
      return true;
    }

    /// <summary>
    /// Restores this entry into its original path or to a new path (if the original path is unavailable).
    /// </summary>
    public void Restore()
    {
      MethodTracer.GetMethodTracer().TraceMethod();

      // The path is built from ParentPath and Name. On a row made by ConstructRow these are null,
      // and the result depends on EntryPath.Make.
      RestorePage(EntryPath.Make(ParentPath, Name), PageRestoreOption.Default, 0);
    }

    /// <summary>
    /// Restores this entry into its original path or to a target path (if the original path is unavailable).
    /// </summary>
    public void Restore(string path)
    {
      MethodTracer.GetMethodTracer().TraceMethod();

      // An explicit path is sent with the Original option, so the server may prefer the original
      // location over the given path.
      RestorePage(path, PageRestoreOption.Original, 0);
    }

    /// <summary>
    /// Restores this page into its original path or to a target path (if the original path is unavailable).
    /// </summary>
    /// <param name="path">For original or default option, this parameter is ignored and can be set to null.</param>
    /// <param name="option">Restore method.</param>
    public void RestorePage(string path, PageRestoreOption option)
    {
      MethodTracer.GetMethodTracer().TraceMethod();

      RestorePage(path, option, 0);
    }

    /// <summary>
    /// Restores this page into a specified document.
    /// </summary>
    /// <param name="path">For original, default and other option, this parameter is ignored and can be set to null.</param>
    /// <param name="option">Restore method.</param>
    /// <param name="location">The location to insert the page for the before and after option.</param>
    public void RestorePage(string path, PageRestoreOption option, long location)
    {
      MethodTracer.GetMethodTracer().TraceMethod();

      // Null is rejected even though the doc says the path is ignored for some options; pass an
      // empty string instead. An empty path adds the docid query argument.
      if (path == null)
      {
        throw new ArgumentNullException("path");
      }

      // Only the Target option uses location, and a negative location is rejected for it.
      if (option == PageRestoreOption.Target && location < 0)
      {
        throw new ArgumentException("No location specified.");
      }

      RecycleBin.SendRestoreRequest(GetUriPath(path, option, location), path, false, session);
    }

    /// <summary>
    /// Restores an entry into its original path or to a new path (if the original path is unavailable).
    /// </summary>
    public LongOperation RestoreAsync()
    {
      MethodTracer.GetMethodTracer().TraceMethod();

      return RestorePageAsync(EntryPath.Make(ParentPath, Name), PageRestoreOption.Default, 0);
    }

    /// <summary>
    /// Restores an entry into its original path or to a target path (if the original path is unavailable).
    /// </summary>
    public LongOperation RestoreAsync(string path)
    {
      MethodTracer.GetMethodTracer().TraceMethod();

      return RestorePageAsync(path, PageRestoreOption.Original, 0);
    }

    /// <summary>
    /// Restores an page into its original path or to a target path (if the original path is unavailable).
    /// </summary>
    /// <param name="path">For the original and default option, this parameter is ignored and can be set to null.</param>
    /// <param name="option">Restore method.</param>
    public LongOperation RestorePageAsync(string path, PageRestoreOption option)
    {
      MethodTracer.GetMethodTracer().TraceMethod();

      return RestorePageAsync(path, option, 0);
    }

    /// <summary>
    /// Restores this page into a specified document.
    /// </summary>
    /// <param name="path">For original, default and other option, this parameter is ignored and can be set to null.</param>
    /// <param name="option">Restore method.</param>
    /// <param name="location">The location to insert the page for the before and after option. 0 is the first page.</param>
    public LongOperation RestorePageAsync(string path, PageRestoreOption option, long location)
    {
      MethodTracer.GetMethodTracer().TraceMethod();

      if (path == null)
      {
        throw new ArgumentNullException("path");
      }

      if (option == PageRestoreOption.Target && location < 0)
      {
        throw new ArgumentException("No location specified.");
      }

      // With the async flag set, the server returns a task id, which is wrapped in a LongOperation
      // that can be tracked.
      Guid taskId = RecycleBin.SendRestoreRequest(GetUriPath(path, option, location), path, true, session);
      return new LongOperation(taskId, session);
    }

    /// <summary>
    /// Builds a URI path based on the parameters
    /// </summary>
    /// <param name="path">Path</param>
    /// <param name="option">restore option</param>
    /// <param name="location">destination location</param>
    /// <returns>The constructed URI path</returns>
    private HttpUrl GetUriPath(string path, PageRestoreOption option, long location)
    {
      // Shared by the sync and async restore paths, so the two always send identical URIs.
      HttpUrl uriPath = new HttpUrl("/+LF/recyclebin");

      // An EntryId of 0 or less means the row was built from a Guid, so the UUID identifies the
      // entry instead.
      if (EntryId > 0)
      {
        uriPath.AddPathComponent(EntryId);
      }
      else
      {
        uriPath.AddPathComponent(EntryUuid);
      }

      if (string.IsNullOrEmpty(path))
      {
        uriPath.InsertQuery("docid", EntryId);
      }

      // The page and edoc qualifiers are added only for a positive FileId. A FileId of 0 restores
      // the whole entry.
      if (FileId > 0)
      {
        if (ObjectType == RecycleBinObjectType.DeletedPage)
        {
          uriPath.InsertQuery("pg", FileId);
        }

        if (ObjectType == RecycleBinObjectType.DeletedEdoc)
        {
          uriPath.InsertQuery("edocid", FileId);
        }
      }

      // A negative option value omits the method argument, leaving the server's default method in
      // effect.
      if ((int)option >= 0)
      {
        uriPath.InsertQuery("method", (int)option);
      }

      // pgid carries the insertion location; per the docs, 0 is the first page.
      if (option == PageRestoreOption.Target)
      {
        uriPath.InsertQuery("pgid", location);
      }

      return uriPath;
    }
  }

  /// <summary>
  /// A strongly typed collection of SIDs that can be used to obtain
  /// recycle bin listings.
  /// </summary>
  public sealed class RecycleBinTrusteeCollection : SecurityIdentifierCollection
  {
    private ISession mySession;

    /// <summary>
    /// The SIDs are handed to the base collection, and the session is kept for later listing calls.
    /// </summary>
    internal RecycleBinTrusteeCollection(System.Security.Principal.SecurityIdentifier[] sids, ISession session)
      : base(sids)
    {
      mySession = session;
    }

    /// <summary>
    /// Returns the listing of recycle bin entries associated with
    /// a particular SID.
    /// </summary>
    public RecycleBinListing GetRecycleBin(int index)
    {
      MethodTracer.GetMethodTracer().TraceMethod();

      // Each SID's listing is sorted by Id, ascending.
      return RecycleBin.GetListing(RecycleBinColumn.Id, SortDirection.Ascending, this[index], this.mySession);
    }
  }
}
