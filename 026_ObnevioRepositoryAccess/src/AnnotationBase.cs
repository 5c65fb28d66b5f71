/*
 * Models one annotation on a document page as a change-tracked object that is saved, deleted or
 * moved through server calls on the Annotation type. Property setters mark the object modified and
 * pending through SetModified. Save then chooses delete, create or update from WillDelete, IsNew
 * and IsModified, and clears both flags afterwards. A page is known by its id, its number or both,
 * and whichever is missing is filled lazily by RefreshPage when PageId or PageNumber is read. The
 * lock token is also resolved lazily and cached, and Refresh, RefreshPage and MoveAnnotationTo
 * clear it so the next read looks it up again.
 */
using System;
using System.Globalization;
using System.Runtime.Serialization;
using System.Security;
using System.Xml;
using Obnevio.HttpClient;
using Obnevio.RepositoryAccess.Proto;
using MileVia.Security.Principal;
using Resources = Obnevio.RepositoryAccess.Properties.Resources;

namespace Obnevio.RepositoryAccess;

/// <summary>
/// An ItemId of 0 means the annotation has no server identity yet; IsNew, Save and ToXml all branch
/// on that.
/// </summary>
[Serializable]
public abstract class AnnotationBase : ObnevioObject, ISerializable, IAnnotationBase
{
  #region Constructors

  protected AnnotationBase()
  {
  }

  /// <summary>
  /// Only the page number is stored, so the page id stays 0 and the first read of PageId calls
  /// RefreshPage, which looks the page up by number.
  /// </summary>
  protected AnnotationBase(int entryid, int pagenum, ISession session)
    : base(session)
  {
    EntryId = entryid;
    pagenumber_ = pagenum;
  }

  /// <summary>
  /// Sets the id through the PageId setter and leaves the number at 0, so the first read of
  /// PageNumber looks the page up by id.
  /// </summary>
  protected AnnotationBase(int entryid, long pageid, ISession session)
    : base(session)
  {
    EntryId = entryid;
    PageId = pageid;
  }
  #endregion

  #region Serialization
  /// <summary>
  /// Reads back exactly the keys written by GetObjectData; renaming a key in only one of the two
  /// places makes deserialization fail on the missing name.
  /// </summary>
  protected AnnotationBase(SerializationInfo info, StreamingContext context)
    : base(info, context)
  {
    EntryId = (int)info.GetValue("EntryId", typeof(int));
    ItemId = (int)info.GetValue("ItemId", typeof(int));
    AnnotationType = (AnnotationType)info.GetValue("AnnotationType", typeof(AnnotationType));
    // The creator travels as a byte array and is converted back to an LFSecurityIdentifier by
    // SerializationUtil.
    LFCreator = SerializationUtil.LFDeserializeSecurityIdentifier((byte[])info.GetValue("Creator", typeof(byte[])));
    CreatedUtc = (DateTime)info.GetValue("Created", typeof(DateTime));
    LastModifiedUtc = (DateTime)info.GetValue("LastModifiedUtc", typeof(DateTime));
    Version = (int)info.GetValue("Version", typeof(int));
    this.isProtected_ = (bool)info.GetValue("IsProtected", typeof(bool));
    this.visibility_ = (AnnotationVisibility)info.GetValue("Visibility", typeof(AnnotationVisibility));
    this.comment_ = (string)info.GetValue("Comment", typeof(string));
    this.customData_ = (string)info.GetValue("CustomData", typeof(string));
    this.lockToken = (string)info.GetValue("LockToken", typeof(string));
    this.isModified = (bool)info.GetValue("IsModified", typeof(bool));
    pageId_ = (long)info.GetValue("PageId", typeof(long));
    pagenumber_ = (int)info.GetValue("PageNumber", typeof(int));
    zOrder_ = (int)info.GetValue("ZOrder", typeof(int));
    accessType = (AnnotationAccessControlType)info.GetValue("AccessType", typeof(AnnotationAccessControlType));
    this.pg = (PageInfo)info.GetValue("PageInfo", typeof(PageInfo));
    this.reasonId_ = (int)info.GetValue("ReasonId", typeof(int));
  }

  [SecurityCritical]
  public override void GetObjectData(SerializationInfo info, StreamingContext context)
  {
    base.GetObjectData(info, context);
    info.AddValue("EntryId", EntryId);
    info.AddValue("ItemId", ItemId);
    info.AddValue("AnnotationType", AnnotationType);
    info.AddValue("Creator", SerializationUtil.LFSerializeSecurityIdentifier(LFCreator));
    info.AddValue("Created", CreatedUtc);
    info.AddValue("LastModifiedUtc", LastModifiedUtc);
    info.AddValue("Version", Version);
    info.AddValue("IsProtected", isProtected_);
    info.AddValue("Visibility", visibility_);
    info.AddValue("Comment", comment_);
    info.AddValue("CustomData", customData_);
    info.AddValue("LockToken", lockToken);
    info.AddValue("IsModified", isModified);
    info.AddValue("PageId", pageId_);
    info.AddValue("PageNumber", pagenumber_);
    info.AddValue("ZOrder", zOrder_);
    info.AddValue("AccessType", accessType);
    info.AddValue("PageInfo", pg);
    info.AddValue("ReasonId", reasonId_);
  }
  #endregion

  /// <summary>
  /// Property setters call this only when their value actually changes, so assigning the current
  /// value to a read-only object neither throws nor marks it pending.
  /// </summary>
  protected internal void SetModified()
  {
    MethodTracer.GetMethodTracer().TraceMethod();
    if (IsReadOnly)
    {
      throw new InvalidOperationException("ReadOnly Objects don't support this operation.");
    }

    isModified = true;
    SetPending();
  }

  /// <summary>
  /// Only flags the annotation, and the server call happens in the next Save. An annotation that
  /// was never saved has no server id, so this throws instead.
  /// </summary>
  public void Delete()
  {
    MethodTracer.GetMethodTracer().TraceMethod();
    if (IsNew)
    {
      throw new InvalidOperationException(Resources.EIC_NOT_IDENTIFIED);
    }

    WillDelete = true;
  }

  public override void Save()
  {
    MethodTracer.GetMethodTracer().TraceMethod();
    if (!IsConnected)
    {
      throw new NoConnectionException();

    }

    if (IsReadOnly)
    {
      throw new InvalidOperationException("ReadOnly Objects don't support this operation.");
    }

    // Deletion takes precedence over pending edits, so a modified annotation that is marked for
    // deletion is deleted, not updated.
    if (WillDelete)
    {
      HttpUrl url = GetUri();
      url.InsertQuery("ann", ItemId);
      url.InsertQuery("l", 0);
      url.InsertQuery("pgid", PageId);
      Annotation.DeleteFromServer(url, LockToken, Session);
      // Resetting ItemId to 0 makes IsNew report true once the delete has been sent.
      ItemId = 0;
    }
    else if (IsNew || IsModified)
    {
      Annotation.SaveToServer(GetUri(), PageId, this,
                    LockToken, IsNew, Session);
    }

    // Pending state and the modified flag are cleared on every path that reaches here, including
    // when nothing was sent because the annotation was neither new nor modified.
    ClearPending();
    isModified = false;
  }

  public void MoveAnnotationTo(PageInfo targetPage)
  {
    MethodTracer.GetMethodTracer().TraceMethod();
    if (Session == null || !Session.IsAuthenticated)
    {
      throw new NoConnectionException();
    }

    if (IsReadOnly)
    {
      throw new InvalidOperationException("ReadOnly Objects don't support this operation.");
    }

    if (ItemId < 1)
    {
      throw new InvalidOperationException("ItemId is invalid.");
    }

    if (targetPage == null)
    {
      throw new ArgumentNullException("targetPage");
    }

    if (targetPage.IsNew)
    {
      throw new ArgumentException("The target page has not been saved.", "targetPage");
    }

    //Get lock tokens.
    EntryLock targetLock = SessionHelper.GetLockForId(Session, targetPage.EntryId);

    HttpUrl url = this.GetUri();
    url.InsertQuery("ann", this.ItemId);
    url.InsertQuery("l", 0);
    url.InsertQuery("pgid", this.PageId);

    // The server returns the annotation's item id on the target page, and that id replaces the
    // current one. If the target entry has no lock in the session, null is passed as its token.
    this.ItemId = Annotation.MoveAnnotation(url, targetPage,
            EntryId, LockToken,
            targetLock == null ? null : targetLock.LockToken, Session);

    this.PageId = targetPage.PageId;
    this.EntryId = targetPage.EntryId;
    // The page and entry ids now describe the target, so the cached token for the old entry is
    // dropped and the next LockToken read looks up the target entry's lock.
    lockToken = null; //The lock tokens have changed.
  }

  public void ImbueLock(string lockToken)
  {
    // A null or empty token also removes the entry's lock from the session. With null, the next
    // LockToken read searches the session again, while an empty string stays cached and is
    // returned as is.
    this.lockToken = lockToken;
    if (String.IsNullOrEmpty(lockToken))
    {
      SessionHelper.RemoveEntryLock(mySession, EntryId);
    }
  }

  internal HttpUrl GetUri()
  {
    // The URL depends on both the entry id and the version, so a read-only annotation (Version not
    // 0) addresses that version.
    return Entry.GetUri(EntryId, Version);
  }

  internal void ToXml(XmlWriter writer, int tmpId, LFVersion lfVer)
  {
    MethodTracer.GetMethodTracer().TraceMethod();
    writer.WriteStartElement("LF", "ann", "http://repository.example/namespaces/cr/");
    // A new annotation has no server id, so the caller's tmpId is written as tempid instead of id.
    if (IsNew)
    {
      writer.WriteAttributeString("tempid",
       tmpId.ToString(CultureInfo.InvariantCulture));
    }
    else
    {
      writer.WriteAttributeString("id",
          ItemId.ToString(CultureInfo.InvariantCulture));
    }

    // Attributes must come before WriteElements adds child elements, because XmlWriter accepts
    // attributes only while the start tag is still open.
    WriteAttributes(writer, lfVer);

    WriteElements(writer, lfVer);

    writer.WriteEndElement();
  }

  internal virtual void FromXml(XmlReader reader)
  {
    // Noop, default implementation if needed in future
  }

  internal void FromAttribute(XmlReader reader)
  {
    // Handles the single attribute at the reader's position and ignores other node types and
    // unknown names. A subclass can therefore call this for every attribute and then check its own
    // names.
    if (reader.NodeType != XmlNodeType.Attribute)
    {
      return;
    }
    if (reader.LocalName == "id")
    {
      ItemId = XmlConvert.ToInt32(reader.Value);
    }
    else if (reader.LocalName == "pageid")
    {
      pageId_ = XmlConvert.ToInt64(reader.Value);
    }
    else if (reader.LocalName == "pagenum")
    {
      // Adds one to the attribute value, so pagenum="0" becomes PageNumber 1.
      PageNumber = XmlConvert.ToInt32(reader.Value) + 1;
    }
    else if (reader.LocalName == "created")
    {
      CreatedUtc = DateTime.Parse(reader.Value, CultureInfo.InvariantCulture,
          DateTimeStyles.AdjustToUniversal);
    }
    else if (reader.LocalName == "sid")
    {
      LFCreator = new LFSecurityIdentifier(reader.Value);
    }
    else if (reader.LocalName == "visibility")
    {
      visibility_ = (AnnotationVisibility)XmlConvert.ToInt32(reader.Value);
    }
    else if (reader.LocalName == "private")
    {
      // A value of "1" forces CreatorAndOwner. Any other value only lowers CreatorAndOwner to
      // Standard, so an AllUsers value read from the visibility attribute is kept.
      if (reader.Value == "1")
      {
        visibility_ = AnnotationVisibility.CreatorAndOwner;
      }
      else
      {
        if (visibility_ == AnnotationVisibility.CreatorAndOwner)
        {
          visibility_ = AnnotationVisibility.Standard;
        }
      }
    }
    else if (reader.LocalName == "protect")
    {
      // Any value other than "0" counts as protected.
      isProtected_ = reader.Value != "0";
    }
    else if (reader.LocalName == "lastmodified")
    {
      LastModifiedUtc = DateTime.Parse(reader.Value, CultureInfo.InvariantCulture,
          DateTimeStyles.AdjustToUniversal);
    }
    else if (reader.LocalName == "comment")
    {
      comment_ = reader.Value;
    }
    else if (reader.LocalName == "customdata")
    {
      customData_ = reader.Value;
    }
    else if (reader.LocalName == "zorder")
    {
      zOrder_ = XmlConvert.ToInt32(reader.Value);
    }
    else if (reader.LocalName == "accesstype")
    {
      accessType = (AnnotationAccessControlType)XmlConvert.ToInt32(reader.Value);
    }
    else if (reader.LocalName == "reasonid")
    {
      reasonId_ = XmlConvert.ToInt32(reader.Value);
    }
  }

  internal virtual void WriteAttributes(XmlWriter writer, LFVersion lfVer)
  {
    writer.WriteAttributeString("accesstype", XmlConvert.ToString((int)AccessType));
    writer.WriteAttributeString("anntype", XmlConvert.ToString((int)AnnotationType));
    writer.WriteAttributeString("protect", IsProtected ? "T" : "F");
    writer.WriteAttributeString("private", IsPrivate ? "T" : "F");
    // Below LF_83 no zorder attribute is written. A zero zorder is simply left out, while a
    // nonzero one cannot be expressed and throws.
    if (lfVer < LFVersion.LF_83)
    {
      if (zOrder_ != 0)
      {
        throw new UnsupportedFeatureException(LFVersion.LF_83, "zorder");
      }
    }
    else
    {
      writer.WriteAttributeString("zorder", XmlConvert.ToString(zOrder_));
    }
    // Below LF_103 neither visibility nor reasonid is written, so a reason id above 0 or AllUsers
    // visibility throws. CreatorAndOwner still reaches such versions as private="T".
    if (lfVer < LFVersion.LF_103)
    {
      if (reasonId_ > 0)
      {
        throw new UnsupportedFeatureException(LFVersion.LF_103, "reasonid");
      }
      if (visibility_ == AnnotationVisibility.AllUsers)
      {
        throw new UnsupportedFeatureException(LFVersion.LF_103, "visibility");
      }
    }
    else
    {
      writer.WriteAttributeString("visibility", XmlConvert.ToString((int)visibility_));
      // Non-negative ids, including 0, are written.
      if (reasonId_ >= 0)
      {
        writer.WriteAttributeString("reasonid", XmlConvert.ToString(reasonId_));
      }
    }
  }

  internal virtual void WriteElements(XmlWriter writer, LFVersion lfVer)
  {
    // Comment is read through its property and customData_ directly. Both are written as child
    // elements in the same namespace as the ann element.
    writer.WriteElementString("comment", "http://repository.example/namespaces/cr/", Comment);
    writer.WriteElementString("customdata", "http://repository.example/namespaces/cr/", customData_);
  }

  /// <summary>
  /// Fills in whichever of the page id and page number is missing. It returns quietly when there is
  /// no authenticated session or no entry or page is known, so PageId and PageNumber can still
  /// return 0.
  /// </summary>
  private void RefreshPage(bool keepChanges)
  {
    MethodTracer.GetMethodTracer().TraceMethod();
    if (Session == null || !Session.IsAuthenticated)
    {
      return;
    }
    if (EntryId == 0 || (pageId_ == 0 && pagenumber_ == 0))
    {
      return;
    }
    // A cached PageInfo that lacks either id is replaced by a lookup, by page id when the number
    // is unknown and by number otherwise. A complete one is refreshed only when keepChanges is
    // false.
    if (pg == null || pg.PageNumber == 0 || pg.PageId == 0)
    {
      if (pagenumber_ == 0)
      {
        pg = Document.GetPageInfo(EntryId, pageId_, Session);
      }
      else
      {
        pg = Document.GetPageInfo(EntryId, pagenumber_, Session);
      }
    }
    else if (!keepChanges)
    {
      pg.Refresh(false);
    }
    // Both ids are then copied from pg, and the lock token is dropped so it is resolved again.
    lockToken = null;
    pageId_ = pg.PageId;
    pagenumber_ = pg.PageNumber;
  }

  /// <summary>
  /// Resolves the token once: first the session's lock, then the past-session token, else "".
  /// Caching "" prevents repeated lookups until something sets lockToken back to null.
  /// </summary>
  protected string LockToken
  {
    get
    {
      if (lockToken == null)
      {
        // First try to get lock from session.
        EntryLock thisLock = SessionHelper.GetLockForId(Session, EntryId);
        if (thisLock != null)
        {
          lockToken = thisLock.LockToken;
        }
        else
        {
          //If the lock is not found in session,
          //try to get it from the past session.
          lockToken = SessionHelper.GetPLockTokenForId(Session, EntryId);
        }

        if (lockToken == null)
        {
          lockToken = "";
        }
      }

      return lockToken;
    }
  }

  /// <summary>
  /// Drops the cached page and lock token. When a page id is known, the number is zeroed so the
  /// next PageNumber read reloads the page by id.
  /// </summary>
  public override void Refresh(bool keepChanges)
  {
    pg = null;
    if (pageId_ != 0)
    {
      pagenumber_ = 0;
    }
    lockToken = null;
  }

  /// <summary>
  /// Server-maintained fields are always copied, but user-editable ones only when there are no
  /// local edits, so a refresh that keeps changes leaves them intact.
  /// </summary>
  protected internal virtual void CopyFrom(AnnotationBase src)
  {
    // Reads the source's raw field, so copying does not trigger a page lookup on src.
    PageNumber = src.pagenumber_;
    CreatedUtc = src.CreatedUtc;
    LFCreator = src.LFCreator;
    LastModifiedUtc = src.LastModifiedUtc;
    if (!IsModified)
    {
      visibility_ = src.visibility_;
      isProtected_ = src.isProtected_;
      comment_ = src.comment_;
      customData_ = src.customData_;
      zOrder_ = src.zOrder_;
      accessType = src.accessType;
      reasonId_ = src.reasonId_;
    }
  }

  #region Properties

  public override bool IsNew
  {
    get { return ItemId == 0; }
  }

  public override bool IsModified
  {
    get { return isModified; }
  }

  public int EntryId { get; internal set; }

  public int Version { get; internal set; }

  public bool IsReadOnly
  {
    // Any nonzero version makes the annotation read-only, and SetModified, Save and
    // MoveAnnotationTo refuse such objects.
    get { return Version != 0; }
  }

  public AnnotationType AnnotationType { get; protected internal set; }

  private string comment_ = "";

  public long PageId
  {
    get
    {
      // Reading PageId can issue a server call through RefreshPage while the id is still 0.
      if (pageId_ == 0)
      {
        RefreshPage(true);
      }
      return pageId_;
    }
    internal set //used by DocumentAnnotationsSettingsTmp in guide view.
    {
      pageId_ = value;
    }
  }

  public int PageNumber
  {
    get
    {
      if (pagenumber_ == 0)
      {
        RefreshPage(true);
      }
      return pagenumber_;
    }
    internal set// used by DocumentAnnotationsSettingsTmp in guide view.
    {
      pagenumber_ = value;
    }
  }

  /// <summary>
  /// Unlike PageNumber and PageId, these never call RefreshPage, so they can return 0.
  /// </summary>
  internal int PageNumberRaw
  {
    get { return pagenumber_; }
  }

  internal long PageIDRaw
  {
    get { return pageId_; }
  }

  public int ItemId { get; protected internal set; }

  public LFSecurityIdentifier LFCreator { get; private set; }

  public System.Security.Principal.SecurityIdentifier Creator => LFCreator.ToSid();

  public DateTime Created
  {
    get
    {
      // An unset time (MinValue) is returned unchanged rather than converted through the session
      // locale.
      if (CreatedUtc == DateTime.MinValue)
      {
        return CreatedUtc;
      }

      return Session.GetSessionLocale().ToLocalTime(CreatedUtc);
    }
  }

  public DateTime CreatedUtc { get; private set; }

  public DateTime LastModified
  {
    get
    {
      if (LastModifiedUtc == DateTime.MinValue)
      {
        return LastModifiedUtc;
      }

      return Session.GetSessionLocale().ToLocalTime(LastModifiedUtc);
    }
  }

  public DateTime LastModifiedUtc { get; private set; }

  public bool IsProtected
  {
    get { return isProtected_; }
    set
    {
      if (value != isProtected_)
      {
        isProtected_ = value;
        SetModified();
      }
    }
  }

  public bool IsPrivate
  {
    get { return visibility_ == AnnotationVisibility.CreatorAndOwner; }
    set
    {
      // Setting false only demotes CreatorAndOwner to Standard, and AllUsers or other visibilities
      // are left as they are.
      if (value && visibility_ != AnnotationVisibility.CreatorAndOwner)
      {
        visibility_ = AnnotationVisibility.CreatorAndOwner;
        SetModified();
      }
      else if (!value && visibility_ == AnnotationVisibility.CreatorAndOwner)
      {
        visibility_ = AnnotationVisibility.Standard;
        SetModified();
      }
    }
  }

  public AnnotationVisibility Visibility
  {
    get { return visibility_; }
    set
    {
      if (value != visibility_)
      {
        visibility_ = value;
        SetModified();
      }
    }
  }

  public string Comment
  {
    get { return comment_; }
    set
    {
      // Comment rejects null, while CustomData accepts it.
      if (value == null)
      {
        throw new ArgumentNullException("value");
      }

      if (value != comment_)
      {
        comment_ = value;
        SetModified();
      }
    }
  }

  public string CustomData
  {
    get { return customData_; }
    set
    {
      if (value != customData_)
      {
        customData_ = value;
        SetModified();
      }
    }
  }

  /// <summary>
  /// When multiple annotations overlap on a page, this specifies
  /// which annotation should be on top of the others (appear most forward).
  /// </summary>
  public int ZOrder
  {
    get { return zOrder_; }
    set
    {
      if (value != zOrder_)
      {
        zOrder_ = value;
        SetModified();
      }
    }
  }

  /// <summary>
  /// Specifies ID of the reason for an Annotation.
  /// </summary>
  public int ReasonId
  {
    get { return reasonId_; }
    set
    {
      if (value != reasonId_)
      {
        // The range check runs only when the value differs, so assigning the current value never
        // throws.
        if (value < 0)
        {
          throw new ArgumentOutOfRangeException("ReasonId must be non-negative.");
        }
        reasonId_ = value;
        SetModified();
      }
    }
  }

  /// <summary>
  /// The access type of the annotation, a set of rules.
  /// </summary>
  public AnnotationAccessControlType AccessType
  {
    get { return accessType; }
    set
    {
      if (accessType != value)
      {
        accessType = value;
        SetModified();
      }
    }
  }


  #endregion

  #region Data Members

  private AnnotationVisibility visibility_ = AnnotationVisibility.Standard;

  private bool isProtected_;

  private string customData_;

  private string lockToken;

  //Sets whether the object has been modified since being downloaded or saved.
  internal bool isModified;

  private long pageId_;

  private int pagenumber_;

  private int zOrder_;

  private int reasonId_;

  private AnnotationAccessControlType accessType;

  /// <summary>
  /// PageInfo cached by RefreshPage and set to null by Refresh.
  /// </summary>
  private PageInfo pg;

  #endregion
}
