using System;
using System.Collections.Generic;
using System.Xml;

using Obnevio.HttpClient;

using Obnevio.RepositoryAccess.Properties;
using System.Globalization;

namespace Obnevio.RepositoryAccess.Records;

/// <summary>
/// Represents a disposition schedule.
/// </summary>
[Serializable ()]
public sealed class DispositionScheduleInfo : ObnevioObject, IDispositionScheduleInfo
{

  /// <summary>
  /// Bit flags that record which properties hold uncommitted changes. Id is read-only and has no
  /// setter, so it is never marked as modified.
  /// </summary>
  [Flags ()]
  internal enum DispSchedProperties
  {
    Id                          = 0x0001,   // read-only
    Name                        = 0x0002,
    Description                 = 0x0004,
    Code                        = 0x0008,
    Retention                   = 0x0010,
    FinalLocation               = 0x0020,
    FinalDisposition            = 0x0040,
    DispositionAction           = 0x0080,
    RequireSuperseded           = 0x0100,
    TriggerEvent                = 0x0200,
    AlternateSchedule           = 0x0400,
    Transfers                   = 0x0800,
    /// <summary>
    /// AllWritable is All with the Id bit cleared: 0x0FFF &amp; ~0x0001 = 0x0FFE.
    /// </summary>
    AllWritable                 = 0x0FFE,
    All                         = 0x0FFF,
  }

  public const int MIN_RETENTION_MONTHS = 0;
  /// <summary>
  /// Upper bound in months for schedule and transfer retention; 12000 months is 1000 years.
  /// </summary>
  public const int MAX_RETENTION_MONTHS = 12000;

  private const string CrNamespace = "http://obnevio.com/namespaces/cr/";

  private         string                              name;
  private         int                                 retentionMonths;
  private         int                                 finalLocationId;
  private         int                                 triggerEventId;
  private         int                                 id;
  private         string                              description = "";
  private         string                              code = "";
  private         int                                 alternateScheduleId;
  private         DispositionType                     finalDisposition = DispositionType.None;
  private         RetentionInstructions               dispositionAction = RetentionInstructions.NotConfigured;
  private         List<TransferInfo>                  transfers = new List<TransferInfo> ();

  /// <summary>
  /// Change tracking and completeness are not serialized, so a deserialized copy starts with no
  /// pending changes and IsComplete false.
  /// </summary>
  [NonSerialized()]
  internal        DispSchedProperties                 setProps;
  [NonSerialized()]
  private         bool                                isComplete;


  public DispositionScheduleInfo ()
  {
  }

  /// <summary>
  /// Initializes a new instance of the <see cref="DispositionScheduleInfo"/> class.
  /// </summary>
  /// <param name="session">The obnevio session.</param>
  public DispositionScheduleInfo (ISession session) : base(session) { }

  /// <summary>
  /// Initializes a new instance of the <see cref="DispositionScheduleInfo"/> class.
  /// </summary>
  /// <param name="dispId">The disposition schedule id.</param>
  /// <param name="session">The obnevio session.</param>
  public DispositionScheduleInfo (int dispId, ISession session) : base(session)
  {
    id = dispId;
  }

  internal DispositionScheduleInfo (string dispName, ISession session) : base(session)
  {
    name = dispName;
  }

  /// <summary>
  /// Initializes a new instance of the <see cref="DispositionScheduleInfo"/> class.
  /// </summary>
  /// <param name="info">The information about a disposition schedule.</param>
  public DispositionScheduleInfo (DispositionScheduleInfo info)
  {
    // The copy goes through the property setters, so every copied value is marked as modified. The
    // copy then saves as a new or changed schedule instead of matching the source. Id is not
    // copied.
    MethodTracer.GetMethodTracer ().TraceMethod ();

    // Zero, empty and null values are skipped because they are already the field defaults; copying
    // them would either throw (Name) or mark nothing.
    if (!string.IsNullOrEmpty (info.name))
    {
      Name = info.name;
    }

    if (info.alternateScheduleId > 0)
    {
      AlternateScheduleId = info.alternateScheduleId;
    }

    if (!string.IsNullOrEmpty (info.code))
    {
      Code = info.code;
    }

    if (!string.IsNullOrEmpty (info.description))
    {
      Description = info.description;
    }

    // Both values are always assigned, but a setter only marks a change when the value differs
    // from the defaults None and NotConfigured.
    DispositionAction = info.dispositionAction;
    FinalDisposition = info.finalDisposition;

    if (info.finalLocationId > 0)
    {
      FinalLocationId = info.finalLocationId;
    }

    if (info.retentionMonths > 0)
    {
      RetentionMonths = info.retentionMonths;
    }

    if (info.triggerEventId > 0)
    {
      AlternateScheduleTriggerEventId = info.triggerEventId;
    }

    if (info.transfers != null)
    {
      for (int index = 0; index < info.transfers.Count; ++index)
      {
        TransferInfo ti = info.transfers[index];
        // AddTransfer renumbers the transfers and links each new TransferInfo to this schedule, so
        // the source's TransferInfo objects are never shared.
        AddTransfer (ti.LocationId, ti.RetentionMonths, ti.Instructions, ti.Description);
      }
    }
  }

  /// <summary>
  /// Gets the disposition schedule Id.
  /// </summary>
  /// <value>The disposition schedule Id.</value>
  public int Id
  {
    get { return id; }
  }

  /// <summary>
  /// Gets or sets the disposition schedule name.
  /// </summary>
  /// <value>The disposition schedule name.</value>
  public string Name
  {
    get { return name; }
    set
    {
      if (string.IsNullOrEmpty (value))
        throw new ArgumentException (Resources.EIC_INVALID_NAME, "value");

      if (value != name)
      {
        name = value;
        NoteModification (DispSchedProperties.Name);
      }
    }
  }

  /// <summary>
  /// Gets a value indicating whether information has been retrieved from the repository server.
  /// </summary>
  /// <value><c>true</c> if information has been retrieved from the repository server; otherwise, <c>false</c>.</value>
  public bool IsComplete
  {
    get { return isComplete; }
  }

  /// <summary>
  /// Gets or sets a description for the disposition schedule.
  /// </summary>
  public string Description
  {
    get { return description; }
    set
    {
      if (value == null)
        throw new ArgumentNullException ("value");

      if (value != description)
      {
        description = value;
        NoteModification (DispSchedProperties.Description);
      }
    }
  }

  /// <summary>
  /// Gets or sets the code for the disposition schedule.
  /// </summary>
  /// <value>The code for the disposition schedule.</value>
  public string Code
  {
    get { return code; }
    set
    {
      if (value == null)
        throw new ArgumentNullException ("value");

      if (value != code)
      {
        code = value;
        NoteModification (DispSchedProperties.Code);
      }
    }
  }

  /// <summary>
  /// Gets or sets the amount of time (in months) that the final disposition should be delayed.
  /// </summary>
  /// <value>The amount of time (in months) that the final disposition should be delayed.</value>
  public int RetentionMonths
  {
    get { return retentionMonths; }
    set
    {
      if (value < 0 || value > MAX_RETENTION_MONTHS)
        throw new ArgumentOutOfRangeException ("value");

      if (value != retentionMonths)
      {
        retentionMonths = value;
        NoteModification (DispSchedProperties.Retention);
      }
    }
  }

  /// <summary>
  /// Gets the type of the disposition schedule.
  /// </summary>
  public DispositionType FinalDisposition
  {
    get { return finalDisposition; }
    private set
    {
      if (value != finalDisposition)
      {
        finalDisposition = value;
        NoteModification (DispSchedProperties.FinalDisposition);
      }
    }
  }

  /// <summary>
  /// Gets the default disposition action.
  /// </summary>
  public RetentionInstructions DispositionAction
  {
    get { return dispositionAction; }
    private set
    {
      if (value != dispositionAction)
      {
        dispositionAction = value;
        NoteModification (DispSchedProperties.DispositionAction);
      }
    }
  }

  /// <summary>
  /// Gets the accessioning location Id.
  /// </summary>
  public int FinalLocationId
  {
    get { return finalLocationId; }
    private set
    {
      if (value != finalLocationId)
      {
        finalLocationId = value;
        NoteModification (DispSchedProperties.FinalLocation);
      }
    }
  }

  /// <summary>
  /// Gets the Id of the alternate schedule trigger event.
  /// </summary>
  public int AlternateScheduleTriggerEventId
  {
    get { return triggerEventId; }
    private set
    {
      if (value != triggerEventId)
      {
        triggerEventId = value;
        NoteModification (DispSchedProperties.TriggerEvent);
      }
    }
  }

  /// <summary>
  /// Gets the Id of the alternate disposition schedule.
  /// </summary>
  public int AlternateScheduleId
  {
    get { return alternateScheduleId; }
    private set
    {
      if (value != alternateScheduleId)
      {
        alternateScheduleId = value;
        NoteModification (DispSchedProperties.AlternateSchedule);
      }
    }
  }

  /// <summary>
  /// Gets a collection of transfers.
  /// </summary>
  public TransferCollection Transfers
  {
    // Each call wraps the live list in a new collection, so changes made through the collection
    // are seen by this schedule.
    get { return new TransferCollection (transfers); }
  }

  /// <summary>
  /// Gets the number of transfers.
  /// </summary>
  public int TransferCount
  {
    get { return transfers.Count; }
  }

  /// <summary>
  /// Gets a value indicating whether the disposition schedule has an alternate schedule.
  /// </summary>
  public bool HasAlternateSchedule
  {
    // An alternate schedule counts only when both the schedule id and the trigger event id are
    // nonzero. Setting just one of them is neither written to XML nor reported here.
    get { return (alternateScheduleId != 0) && (triggerEventId != 0); }
  }

  /// <summary>
  /// Sets the alternate schedule.
  /// </summary>
  /// <param name="triggerEventId">The trigger event id.</param>
  /// <param name="schedId">The schedule event id.</param>
  public void SetAlternateSchedule (int triggerEventId, int schedId)
  {
    MethodTracer.GetMethodTracer ().TraceMethod ();

    if (triggerEventId < 0)
      throw new ArgumentOutOfRangeException ("triggerEventId");
    if (schedId < 0)
      throw new ArgumentOutOfRangeException ("schedId");

    // Zero is accepted for either id; passing zero makes HasAlternateSchedule false and so removes
    // the alternate schedule on the next save.
    AlternateScheduleId = schedId;
    AlternateScheduleTriggerEventId = triggerEventId;
  }

  /// <summary>
  /// Sets the disposition schedule final disposition.
  /// </summary>
  /// <param name="type">The final disposition type.</param>
  /// <param name="action">The final action.</param>
  /// <param name="locationId">The accessioning location id.</param>
  public void SetFinalDisposition (DispositionType type, RetentionInstructions action, int locationId)
  {
    MethodTracer.GetMethodTracer ().TraceMethod ();

    // Zero means no location. ToXml writes the location only for Accession.
    if (locationId < 0)
      throw new ArgumentOutOfRangeException ("locationId");

    DispositionAction = action;
    FinalDisposition = type;
    FinalLocationId = locationId;
  }

  /// <summary>
  /// Sets the disposition schedule final disposition.
  /// </summary>
  /// <param name="type">The final disposition type.</param>
  /// <param name="action">The final action.</param>
  public void SetFinalDisposition (DispositionType type, RetentionInstructions action)
  {
    MethodTracer.GetMethodTracer ().TraceMethod ();

    // Location 0 means no accessioning location.
    SetFinalDisposition (type, action, 0);
  }

  /// <summary>
  /// Adds a transfer to this instance.
  /// </summary>
  /// <param name="locationId">The location id.</param>
  /// <param name="retentionMonths">The retention months.</param>
  /// <param name="instructions">The retention instructions.</param>
  /// <param name="descrip">The transfer description.</param>
  /// <returns>A TransferInfo that represents the new transfer.</returns>
  public TransferInfo AddTransfer (int locationId, int retentionMonths, RetentionInstructions instructions, string descrip)
  {
    MethodTracer.GetMethodTracer ().TraceMethod ();

    // Transfer location ids start at 1. Unlike the schedule's final location, zero is not allowed.
    if (locationId < 1)
      throw new ArgumentOutOfRangeException ("locationId");
    if (retentionMonths < MIN_RETENTION_MONTHS || retentionMonths > MAX_RETENTION_MONTHS)
      throw new ArgumentOutOfRangeException ("retentionMonths");
    if (descrip == null)
      throw new ArgumentNullException ("descrip");

    TransferInfo transfer = new TransferInfo (this, locationId, retentionMonths, instructions, descrip);
    transfers.Add (transfer);
    // Transfer indexes are 1-based and must follow list order, so every add, insert and remove
    // renumbers all transfers.
    SetTransferIndex ();

    NoteModification (DispSchedProperties.Transfers);
    return transfer;
  }

  /// <summary>
  /// Removes the transfer at the specified index.
  /// </summary>
  /// <param name="index">The index.</param>
  public void RemoveTransfer (int index)
  {
    MethodTracer.GetMethodTracer ().TraceMethod ();

    // The index is 1-based. Only the lower bound is checked here; an index past the end is
    // rejected by List.RemoveAt.
    if (index < 1)
      throw new ArgumentOutOfRangeException ("index");

    transfers.RemoveAt (index - 1);
    SetTransferIndex ();

    NoteModification (DispSchedProperties.Transfers);
  }

  /// <summary>
  /// Inserts a transfer
  /// </summary>
  /// <param name="index">The index.</param>
  /// <param name="locationId">The location id.</param>
  /// <param name="retentionMonths">The retention months.</param>
  /// <param name="instructions">The retention instructions.</param>
  /// <param name="descrip">The transfer description.</param>
  /// <returns>A TransferInfo that represents the new transfer.</returns>
  public TransferInfo InsertTransfer (int index, int locationId, int retentionMonths, RetentionInstructions instructions, string descrip)
  {
    MethodTracer.GetMethodTracer ().TraceMethod ();

    // Count + 1 is allowed so that a transfer can be appended. For example, with 2 transfers,
    // index 3 inserts at list position 2.
    if (index < 1 || index > transfers.Count + 1)
      throw new ArgumentOutOfRangeException ("index");
    if (locationId < 1)
      throw new ArgumentOutOfRangeException ("locationId");
    if (descrip == null)
      throw new ArgumentNullException ("descrip");

    TransferInfo transfer = new TransferInfo (this, locationId, retentionMonths, instructions, descrip);
    transfers.Insert (index - 1, transfer);
    SetTransferIndex ();

    NoteModification (DispSchedProperties.Transfers);
    return transfer;
  }

  /// <summary>
  /// Clears the transfers from this instance.
  /// </summary>
  public void ClearTransfers ()
  {
    MethodTracer.GetMethodTracer ().TraceMethod ();

    // Clearing an empty list is not counted as a change.
    if (transfers.Count > 0)
      NoteModification (DispSchedProperties.Transfers);
    transfers.Clear ();
  }

  /// <summary>
  /// Gets info about the transfer at the specified index.
  /// </summary>
  /// <param name="index">The index.</param>
  /// <returns></returns>
  public TransferInfo GetTransfer (int index)
  {
    MethodTracer.GetMethodTracer ().TraceMethod ();

    if (index < 1)
      throw new ArgumentOutOfRangeException ("index");

    // The index is 1-based, matching TransferInfo.Index.
    return transfers[index - 1];
  }

  /// <summary>
  /// True if this instance has uncommitted changes.
  /// </summary>
  public override bool IsModified
  {
    get { return setProps != 0; }
  }

  /// <summary>
  /// Gets a value indicating whether this instance has never been saved to the server.
  /// </summary>
  /// <value><c>true</c> if this instance is new; otherwise, <c>false</c>.</value>
  public override bool IsNew
  {
    // A schedule with no id is new if it has no name yet or its name was set locally. A name alone
    // that was never changed identifies an existing schedule on the server.
    get { return id == 0 && (String.IsNullOrEmpty (name) || IsPropertyModified (DispSchedProperties.Name)); }
  }

  /// <summary>
  /// Marks the disposition schedule to be deleted when its changes are committed to the server. 
  /// </summary>
  public void Delete ()
  {
    MethodTracer.GetMethodTracer ().TraceMethod ();

    if (IsNew)
      throw new InvalidOperationException (Resources.EIC_NOT_IDENTIFIED);

    WillDelete = true;
  }

  /// <summary>
  /// Synchronizes this instance of DispositionInfo with the repository server.
  /// </summary>
  /// <param name="keepChanges"><c>true</c> to preserve changes in this instance that have not been committed to the repository server; otherwise, <c>false</c>.</param>
  /// <exception cref="T:NoConnectionException">%Obnevio Server is not accessible.</exception>
  /// <exception cref="ObnevioRepositoryException">Generic error occurred on %Obnevio Server when executing the operation.</exception>
  public override void Refresh (bool keepChanges)
  {
    MethodTracer.GetMethodTracer ().TraceMethod ();

    if (IsNew)
      throw new InvalidOperationException (Resources.EIC_NOT_IDENTIFIED);
    if (!IsConnected)
      throw new NoConnectionException ();

    // Loads into a separate instance so local edits can be merged field by field below instead of
    // being overwritten.
    DispositionScheduleInfo info = new DispositionScheduleInfo (Id, Session);
    DispositionSchedule.GetFromServer (info, GetUri (), Session);

    // Discarding changes must happen before the merge, so that every field is then taken from the
    // server.
    if (!keepChanges)
    {
      WillDelete = false;
      setProps = 0;
    }

    if (!IsPropertyModified (DispSchedProperties.Name))
      name = info.name;
    if (!IsPropertyModified (DispSchedProperties.AlternateSchedule))
      alternateScheduleId = info.alternateScheduleId;
    if (!IsPropertyModified (DispSchedProperties.Code))
      code = info.code;
    if (!IsPropertyModified (DispSchedProperties.Description))
      description = info.description;
    if (!IsPropertyModified (DispSchedProperties.DispositionAction))
      dispositionAction = info.dispositionAction;
    if (!IsPropertyModified (DispSchedProperties.FinalDisposition))
      finalDisposition = info.finalDisposition;
    if (!IsPropertyModified (DispSchedProperties.FinalLocation))
      finalLocationId = info.finalLocationId;
    if (!IsPropertyModified (DispSchedProperties.Retention))
      retentionMonths = info.retentionMonths;
    if (!IsPropertyModified (DispSchedProperties.TriggerEvent))
      triggerEventId = info.triggerEventId;
    // Each server transfer still points to the temporary instance, so it is pointed back at this
    // schedule.
    if (!IsPropertyModified (DispSchedProperties.Transfers))
    {
      transfers = info.transfers;
      foreach (TransferInfo ti in transfers)
        ti.Schedule = this;
    }
    // The id always comes from the server, even when the schedule was looked up by name.
    id = info.id;

    // Pending state is cleared only when no local edits or deletion remain after the merge.
    if (!WillDelete && setProps == 0)
      ClearPending ();
    isComplete = true;
  }

  /// <summary>
  /// Commits any changes to this instance to the repository server.
  /// </summary>
  public override void Save ()
  {
    MethodTracer.GetMethodTracer ().TraceMethod ();

    if (!IsConnected)
      throw new NoConnectionException ();

    if (WillDelete)
    {
      CutoffCriterion.DeleteFromServer (GetUri (), Session);
      // After deletion the instance has no id and every property counts as set, so a later save
      // recreates it as a new schedule.
      id = 0;
      setProps = DispSchedProperties.All;
    }
    else if (IsNew || IsModified)
    {
      // IsNew is read before setProps is cleared, so the request is sent as a create or an update
      // according to the state before the save.
      DispositionSchedule.SaveToServer (this, GetUri (), IsNew, Session);
      setProps = 0;
    }
    else
      return;

    ClearPending ();
  }

  // Gets a URL that references the relevant information in this instance.
  private HttpUrl GetUri ()
  {
    // Lookup order: by id; otherwise by the server-side name if it was not renamed locally;
    // otherwise the collection URL, used to create a new schedule.
    if (id > 0)
      return DispositionSchedule.GetUri (id);
    else if (!string.IsNullOrEmpty (Name) && !IsPropertyModified (DispSchedProperties.Name))
      return DispositionSchedule.GetUri (name);
    else if (!string.IsNullOrEmpty (name))
      return DispositionSchedule.GetUri ();
    else
      throw new InvalidOperationException (Resources.EIC_NOT_IDENTIFIED);
  }

  private void NoteModification (DispSchedProperties property)
  {
    setProps |= property;
    SetPending ();
  }

  private bool IsPropertyModified (DispSchedProperties property)
  {
    return (setProps & property) != 0;
  }

  internal void ToXml (XmlWriter writer)
  {
    MethodTracer.GetMethodTracer ().TraceMethod ();

    // The element name, namespace and attribute names form the exchange format with the server and
    // must match what FromXml reads.
    writer.WriteStartElement ("dispsched", CrNamespace);
    writer.WriteAttributeString ("xmlns", "D", null, "DAV:");

    writer.WriteAttributeString ("name", Name);
    writer.WriteAttributeString ("code", Code);
    writer.WriteAttributeString ("retention", RetentionMonths.ToString (CultureInfo.InvariantCulture));
    writer.WriteElementString ("descrip", CrNamespace, Description);

    writer.WriteStartElement ("transfers", CrNamespace);
    foreach (TransferInfo transfer in transfers)
      transfer.ToXml (writer);
    writer.WriteEndElement ();

    writer.WriteStartElement ("finaldisp", CrNamespace);
    writer.WriteAttributeString ("disptype", DispositionSchedule.ToString (finalDisposition));
    // The location is only meaningful for Accession, and the action is omitted when there is no
    // final disposition.
    if (finalDisposition == DispositionType.Accession)
      writer.WriteAttributeString ("locationid", finalLocationId.ToString (CultureInfo.InvariantCulture));
    if (finalDisposition != DispositionType.None)
      writer.WriteAttributeString ("dispaction", DispositionSchedule.ToString (dispositionAction));
    writer.WriteEndElement ();

    // The alternate schedule element is written only when both ids are set. Otherwise it is left
    // out entirely.
    if (HasAlternateSchedule)
    {
      writer.WriteStartElement ("altsched", CrNamespace);
      writer.WriteAttributeString ("eventtypeid", triggerEventId.ToString (CultureInfo.InvariantCulture));
      writer.WriteAttributeString ("schedid", alternateScheduleId.ToString (CultureInfo.InvariantCulture));
      writer.WriteEndElement ();
    }

    writer.WriteEndElement ();
  }

  internal void FromXml (XmlReader reader, bool parseTransfer)
  {
    MethodTracer.GetMethodTracer ().TraceMethod ();

    // Attributes are read first, while the reader is on the dispsched element. Later body elements
    // override nothing read here.
    while (reader.MoveToNextAttribute ())
    {
      if (reader.LocalName == "type")
      {
        // The type attribute has no matching field in this class and is not stored.
      }
      else if (reader.LocalName == "code")
        code = reader.Value;
      else if (reader.LocalName == "id")
        id = XmlConvert.ToInt32 (reader.Value);
      else if (reader.LocalName == "name")
        name = reader.Value;
      else if (reader.LocalName == "retention")
        retentionMonths = XmlConvert.ToInt32 (reader.Value);
    }

    // MoveToElement returns the reader to the start element after the attribute scan, so
    // IsEmptyElement refers to dispsched itself.
    if (reader.MoveToElement () && reader.IsEmptyElement)
      return;

    while (!reader.EOF)
    {
      if (reader.NamespaceURI == CrNamespace && reader.NodeType == XmlNodeType.EndElement && reader.LocalName == "dispsched")
        break;
      if (reader.NamespaceURI == CrNamespace && reader.NodeType == XmlNodeType.Element)
      {
        if (reader.LocalName == "descrip")
          description = reader.ReadString ();
        else if (reader.LocalName == "transfers")
        {
          // Transfers already in the list are discarded, and indexes are assigned in document
          // order starting at 1.
          transfers.Clear ();
          if (!reader.IsEmptyElement)
          {
            while (reader.Read ())
            {
              if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == "transfers" && reader.NamespaceURI == CrNamespace)
              {
                break;
              }
              else if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "transfer" && reader.NamespaceURI == CrNamespace)
              {
                TransferInfo ti = new TransferInfo (this);
                ti.Index = transfers.Count + 1;
                ti.FromXml (reader);
                transfers.Add (ti);
              }
            }
          }
        }
        else if (reader.LocalName == "finaldisp")
        {
          finalDisposition = DispositionSchedule.ToDispositionType (reader.GetAttribute ("disptype"));
          // Missing optional attributes default to 0, matching the way ToXml omits them.
          finalLocationId = XmlConvert.ToInt32 (reader.GetAttribute ("locationid") ?? "0");
          dispositionAction = DispositionSchedule.ToRetentionInstructions (reader.GetAttribute ("dispaction"));
        }
        else if (reader.LocalName == "altsched")
        {
          triggerEventId = XmlConvert.ToInt32 (reader.GetAttribute ("eventtypeid") ?? "0");
          alternateScheduleId = XmlConvert.ToInt32 (reader.GetAttribute ("schedid") ?? "0");
        }
      }

      // Each iteration advances one node, and the loop stops at the matching dispsched end tag.
      // The reader is left on that tag for the caller.
      reader.Read ();
    }
  }

  /// <summary>
  /// Called by a TransferInfo so that edits to one transfer mark the whole transfer list as
  /// changed.
  /// </summary>
  internal void NoteModificationOfTransfer ()
  {
    NoteModification (DispSchedProperties.Transfers);
  }

  private void SetTransferIndex ()
  {
    for (int i = 0, nt = transfers.Count; i < nt; ++i)
      transfers[i].Index = i + 1;
  }
}
