using Google.Protobuf;
using MileVia.Security.Principal;
using System;
using System.Xml;

namespace Obnevio.RepositoryAccess.Activity
{
  /// <summary>
  /// This class is returned by Client.GetActivity() to provide details about a single event in the database. 
  /// There are many subclasses of ActivityRecord. To check the details of an event, you can cast the ActivityRecord to a 
  /// specific subclass to get event-specific details.
  /// </summary>
  [Serializable()]
  public class ActivityRecord
  {
    internal const string BasicNs = "http://obnevio.com/namespaces/cr/";

    internal ActivityRecord()
    {
      // Records built for the activity log start with this source. ParseFromNotification
      // overwrites it for notification records.
      this.RecordSource = ActivityRecordSource.ActivityLog;
    }

    #region Public properties
    /// <summary>
    /// The source where the activity records are fetched.
    /// </summary>
    public ActivityRecordSource RecordSource
    {
      get;
      protected set;
    }

    /// <summary>
    /// Type of the activity.
    /// </summary>
    public ActivityType ActivityType
    {
      get;
      internal set;
    }

    /// <summary>
    /// Unique ID of this record
    /// </summary>
    public long SequenceNumber
    {
      get;
      internal set;
    }

    /// <summary>
    /// Returns an SDK specific security indentifier that represents the person who caused this event.
    /// </summary>
    public LFSecurityIdentifier LFUserSid
    {
      get;
      internal set;
    }

    /// <summary>
    /// Returns the System.Security.Principal.SecurityIdentifier that represents the person who caused this event.
    /// </summary>
    public System.Security.Principal.SecurityIdentifier UserSid
    {
      // This throws if LFUserSid was never set, which can happen for a notification that has
      // neither Data nor ActivityMessage.
      get { return LFUserSid.ToSid(); }
    }

    /// <summary>
    /// If true, some fields of the event are missing. 
    /// This can occur if the QueryWord changes between the time when Obnevio inserts the record into 
    /// the database and the time when some of the fields are supplied.
    /// </summary>
    public virtual bool IsPartialRecord
    {
      get { return false; }
    }
    #endregion

    #region Internal Functions
    /// <summary>
    /// Populate the object's fields with data from an XML reader.
    /// </summary>
    /// <param name="reader"></param>
    internal virtual void FromXml(System.Xml.XmlReader reader)
    {
    }

    /// <summary>
    /// Populate the object's fields with Notification data
    /// </summary>
    /// <param name="notification"></param>
    internal virtual void ParseFromNotification(Notification notification)
    {
      // The source is set first so that every notification-built record is marked as such, even
      // when neither payload below is present.
      this.RecordSource = ActivityRecordSource.Notification;

      // set data notification properties
      this.ActivityType = notification.ActivityType;
      this.SequenceNumber = notification.SequenceNumber;

      // Data takes precedence over ActivityMessage. When Data is present, ActivityMessage is never
      // read here.
      if (notification.Data != null)
      {
        // if notification has data
        // sid
        this.LFUserSid = notification.Data.UserSid;
      }
      else if (notification.ActivityMessage != null)
      {
        // if notification has activity message
        // sid
        ActivityMessage message = notification.ActivityMessage;
        // A missing or empty SID is stored as the well-known null SID rather than left unset, so
        // UserSid still has a value to convert.
        if (message.UserSid != null
          && (!message.UserSid.IsEmpty))
        {
          this.LFUserSid = new LFSecurityIdentifier(message.UserSid.ToByteArray(), 0);
        }
        else
        {
          this.LFUserSid = new LFSecurityIdentifier(System.Security.Principal.WellKnownSidType.NullSid, null);
        }
      }
    }
    #endregion

    #region Protected Functions
    /// <summary>
    /// This returns Guid.Empty unless there are exactly 16 bytes, so a malformed value reads the
    /// same as an unset one.
    /// </summary>
    [CLSCompliant(false)]
    protected static System.Guid GByteStringToGuid(ByteString bs)
    {
      if (bs.Length != 16)
        return Guid.Empty;
      // The first three GUID fields are byte-reversed here before the System.Guid(byte[])
      // constructor, which reads those fields little-endian. For example, incoming bytes 00 01 02
      // 03 become 03 02 01 00 at the front of the array.
      byte[] bytes = bs.ToByteArray();

      // swap byte order accoridng to GuidConverter.ConvertToString
      byte temp;
      // swap byte 0 with byte 3
      temp = bytes[0]; bytes[0] = bytes[3]; bytes[3] = temp;
      // swap byte 1 with byte 2
      temp = bytes[1]; bytes[1] = bytes[2]; bytes[2] = temp;
      // swap byte 4 with byte 5
      temp = bytes[4]; bytes[4] = bytes[5]; bytes[5] = temp;
      // swap byte 6 with byte 7
      temp = bytes[6]; bytes[6] = bytes[7]; bytes[7] = temp;

      return new System.Guid(bytes);
    }
    #endregion
  }
}
