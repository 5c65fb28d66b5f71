/*
 * Turns activity events from the server into Notification objects, either from an ActivityMessage
 * passed in directly or from the payload of a notification frame. ParseFramePayload takes the
 * frame's channel number as the subscription id, decodes the ASCII payload (skipping an optional
 * Content-type header), splits it on whitespace and dispatches on the first word. ACTMSG carries a
 * Base64 ActivityMessage, while NOTIFICATION carries space-separated fields that are written into
 * NotificationData. The parsed ActivityType later selects which ActivityRecord subclass
 * GetActivityRecord builds. Malformed input throws MalformedDataException, while an unknown action
 * or message kind returns false.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using MileVia.Security.Principal;
using Obnevio.RepositoryAccess.About;
using Obnevio.RepositoryAccess.Properties;


namespace Obnevio.RepositoryAccess.Activity
{
    /// <summary>
    /// The parse methods fill an instance in place, so its properties reflect the last parse. A
    /// NOTIFICATION payload that throws partway can leave some properties from the new payload and
    /// others from before.
    /// </summary>
    [Serializable]
    public sealed class Notification
    {
        #region Properties

        /// <summary>
        /// Gets the subscription Id associated with the notification
        /// </summary>
        public int SubscriptionId { get; internal set; }

        /// <summary>
        /// Gets the activity message associated with the notification if its type is activity. 
        /// If the notification type is XML, this property will evaluate to null and GetActivityRecord() will evaluate to null as well. 
        /// The XML document containing the activity message is not publicly exposed in the API.
        /// </summary>
        [CLSCompliant(false)]
        public ActivityMessage ActivityMessage { get; private set; }

        /// <summary>
        /// Gets the sequence number associated with the notification.
        /// </summary>
        public long SequenceNumber { get; internal set; }

        /// <summary>
        /// Gets the number of notifications missed in a subscription.
        /// </summary>
        public int MissedNotifications { get; private set; }

        /// <summary>
        /// Set by the parse methods. For ACTMSG and ParseFromMessage it is cast from the message's
        /// numeric type; for NOTIFICATION it is picked from the message word. GetActivityRecord
        /// switches on this value.
        /// </summary>
        public ActivityType ActivityType { get; private set; }

        /// <summary>
        /// Gets the session id associated with the notification.
        /// </summary>
        public int SessionId { get; private set; }

        /// <summary>
        /// Filled only by ParseNOTIFICATION, which reuses an existing instance. ParseACTMSG sets it
        /// to null, and notifications built by ParseFromMessage leave it null.
        /// </summary>
        internal NotificationData Data { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Gets the activity record based on the activity notification object.
        /// </summary>
        /// <returns>The activity record based on the activity notification object. Returns null if the notification is a XML notification.</returns>
        public ActivityRecord GetActivityRecord()
        {
            ActivityRecord activityRecord;

            // Each listed type maps to one record class, except that both entry-link types map to
            // EntryLinkActivity.
            switch (ActivityType)
            {
                case ActivityType.CreateEntry:
                    activityRecord = new CreateEntryActivity();
                    break;
                case ActivityType.DeleteEntry:
                    activityRecord = new DeleteEntryActivity();
                    break;
                case ActivityType.MoveEntry:
                    activityRecord = new MoveEntryActivity();
                    break;
                case ActivityType.CopyEntry:
                    activityRecord = new CopyEntryActivity();
                    break;
                case ActivityType.DeleteField:
                    activityRecord = new DeleteFieldActivity();
                    break;
                case ActivityType.ModifyField:
                    activityRecord = new ModifyFieldActivity();
                    break;
                case ActivityType.SetRepositoryOption:
                    activityRecord = new ModifyRepositoryOptionActivity();
                    break;
                case ActivityType.ReleaseEntry:
                    activityRecord = new ReleaseEntryActivity();
                    break;
                case ActivityType.RestoreEntry:
                    activityRecord = new RestoreEntryActivity();
                    break;
                case ActivityType.CreateDocumentSignature:
                    activityRecord = new CreateDocumentSignatureActivity();
                    break;
                case ActivityType.DeleteDocumentSignature:
                    activityRecord = new DeleteDocumentSignatureActivity();
                    break;
                case ActivityType.Versioning:
                    activityRecord = new VersioningActivity();
                    break;
                case ActivityType.CreateEntryLink:
                case ActivityType.DeleteEntryLink:
                    activityRecord = new EntryLinkActivity();
                    break;
                case ActivityType.LockEntry:
                    activityRecord = new LockEntryActivity();
                    break;
                // Any other value, including an integer cast from a message that matches no listed
                // type, returns null without parsing anything.
                default:
                    return null;
            }

            // The record is handed this notification and reads its own fields from it; which
            // properties it uses is decided in the record class.
            activityRecord.ParseFromNotification(this);
            return activityRecord;
        }

        /// <summary>
        /// Creates a notification from an ActivityMessage.
        /// </summary>
        /// <param name="message">The ActivityMessage used to create the new Notification.</param>
        /// <returns>A new notification with data from the provided ActivityMessage.</returns>
        [CLSCompliant(false)]
        public static Notification CreateFromActivityMessage(ActivityMessage message)
        {
            return ParseFromMessage(message);
        }

        /// <summary>
        /// Builds a fresh notification from the message's Asn, SessionId and ActivityType.
        /// SubscriptionId and MissedNotifications stay 0 and Data stays null. A null message throws
        /// as soon as Asn is read.
        /// </summary>
        internal static Notification ParseFromMessage(ActivityMessage message)
        {
            return new Notification {
                ActivityMessage = message,
                SequenceNumber = message.Asn,
                SessionId = message.SessionId,
                ActivityType = (ActivityType)message.ActivityType
            };
        }

        /// <summary>
        /// Returns true when the payload was recognised and parsed, and false when the first word
        /// is neither ACTMSG nor NOTIFICATION. lfVer is only passed on to NOTIFICATION parsing,
        /// where it decides whether version-dependent fields are read.
        /// </summary>
        internal bool ParseFramePayload(LrnpFrame frame, LFVersion lfVer)
        {
            //
            // Frame payload is in the format of:
            // <ACTION> <SP> <DATA> <CRLF>
            //
            SubscriptionId = frame.ChannelNumber;
            byte[] buf = frame.Payload;

            // Payloads shorter than 12 bytes are rejected before any decoding.
            if (buf.Length < 12)
                throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);

            string msg;

            // Sometimes, the server will send a notification frame with a 
            // 'Content-type' header before the message body.
            if (buf.Length >= 13 &&
                string.Equals(System.Text.Encoding.ASCII.GetString(buf, 0, 13), "Content-type:",
                              StringComparison.OrdinalIgnoreCase))
            {
                // Starts empty, so a header with no line break, or with nothing after it, yields
                // an empty message. Its only word is empty, matches no action, and the method
                // returns false.
                msg = "";
                // Scans from just past the 13-byte header name for the first CR or LF, skips the
                // whole run of CR and LF bytes, and takes the rest as the body. Example:
                // "Content-type: x\r\nACTMSG ..." gives msg "ACTMSG ...".
                for (int i = 13; i < buf.Length; i++)
                {
                    if (buf[i] != '\r' && buf[i] != '\n')
                        continue;

                    // skip the line break that ends the header
                    while (i < buf.Length && (buf[i] == '\r' || buf[i] == '\n')) i++;

                    if (i >= buf.Length)
                        break;

                    msg = System.Text.Encoding.ASCII.GetString(buf, i, buf.Length - i);
                    break;
                }
            }
            else
                msg = System.Text.Encoding.ASCII.GetString(buf);

            // Split with no arguments splits on any whitespace and keeps empty entries, so
            // repeated spaces or a trailing CRLF produce empty strings. The missed-count scan at
            // the end of ParseNOTIFICATION skips them.
            string[] fragments = msg.Split();

            if (fragments.Length == 0)
                throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);

            // Matching is exact and case-sensitive.
            switch (fragments[0])
            {
                case "ACTMSG":
                    return ParseACTMSG(fragments);
                case "NOTIFICATION":
                    return ParseNOTIFICATION(lfVer, fragments);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Needs at least three words: the action, a second word that is not read here, and the
        /// Base64 body at index 2.
        /// </summary>
        internal bool ParseACTMSG(string[] fragments)
        {
            if (fragments.Length < 3)
                throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);

            // Invalid Base64 throws FormatException from Convert, not MalformedDataException.
            var actMsg = ActivityMessage.Parser.ParseFrom(Convert.FromBase64String(fragments[2]));
            ActivityMessage = actMsg;
            SequenceNumber = actMsg.Asn;
            SessionId = actMsg.SessionId;
            ActivityType = (ActivityType)actMsg.ActivityType;
            // Data is cleared, so no fields from an earlier NOTIFICATION parse remain next to this
            // message.
            Data = null;

            return true;
        }

        /// <summary>
        /// The fixed prefix is the action at index 0, an unread word at index 1, then session id,
        /// message kind, sequence number and user SID at indices 2 to 5. Kind-specific fields start
        /// at index 6. offset advances by one per field read, so each case consumes its fields in
        /// order.
        /// </summary>
        internal bool ParseNOTIFICATION(LFVersion lfVer, string[] fragments)
        {
            if (fragments.Length < 6)
                throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);

            // session id, message, notification sequence number, user sid
            // if creating, [entrypath] lfuuid, lfid, [islocked], entrytype [target_id target_entrytype target_uuid]
            // if deleting, [entrypath] lfuuid lfid, entrytype [target_id target_entrytype target_uuid]
            // if moving, [new_entrypath] old_entrypath lfuuid lfid, entrytype [target_id target_entrytype target_uuid]
            // if copying, [new_entrypath] lfuuid lfid old_entrypath lfuuid lfid entrytype [target_id targety_entrytype target_uuid]
            // if deleting field, [entrypath] id
            // if updating field, entrypath id
            // if releasing fields, options [entrypath] lfuuid lfid [isversioned] entrytype [start_versionid end_versionid nversions]
            // if restoring, [entrypath] lfuuid lfid entrytype
            // if creating or deleting document signature, [entrypath] lfuuid id signatureid
            // if versioning, [entrypath] lfuuid lfid rev lrnp_activity (action)

            SessionId = int.Parse(fragments[2], CultureInfo.InvariantCulture);
            string message = fragments[3];
            // int.Parse and long.Parse throw FormatException or OverflowException on bad numbers.
            // Only a negative sequence number is turned into MalformedDataException here.
            SequenceNumber = long.Parse(fragments[4], CultureInfo.InvariantCulture);
            if (SequenceNumber < 0)
                throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);

            // An existing Data object is reused, so any field that the current message kind does
            // not write keeps its earlier value.
            if (Data == null) Data = new NotificationData();
            Data.UserSid = new LFSecurityIdentifier(fragments[5]);

            int offset = 6;
            switch (message)
            {
                case "CREATE":
                    // Ten words is the six prefix words plus path, UUID, id and entry type. The
                    // LF830 lock flag and the shortcut target fields come on top of that.
                    if (fragments.Length < 10)
                        throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);
                    ActivityType = ActivityType.CreateEntry;
                    Data.EntryPath = ParseEntryPath(fragments[offset++]);
                    Data.Uuid = new Guid(fragments[offset++]);
                    Data.Id = int.Parse(fragments[offset++], CultureInfo.InvariantCulture);
                    // The lock flag is present only from LF830 on. It is read before the entry
                    // type so the type lands at the right offset, and any value other than 1 means
                    // unlocked.
                    if (lfVer >= LFVersion.LF830)
                        Data.Islocked = int.Parse(fragments[offset++], CultureInfo.InvariantCulture) == 1;
                    Data.EntryType = ParseEntryType(fragments[offset++]);
                    // Example: entry type S followed by at least three more words reads them as
                    // target id, target type and target UUID. Any other type, or fewer than three
                    // words left, makes the target the entry itself.
                    if (Data.EntryType == EntryType.Shortcut && offset + 3 <= fragments.Length)
                    {
                        Data.TargetId = int.Parse(fragments[offset++], CultureInfo.InvariantCulture);
                        Data.TargetEntryType = ParseEntryType(fragments[offset++]);
                        Data.TargetUuid = new Guid(fragments[offset++]);
                    }
                    else
                    {
                        Data.TargetId = Data.Id;
                        Data.TargetEntryType = Data.EntryType;
                        Data.TargetUuid = Data.Uuid;
                    }
                    break;
                case "DELETE":
                    if (fragments.Length < 10)
                        throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);
                    ActivityType = ActivityType.DeleteEntry;
                    // A deleted entry is recorded in the Old fields, not in EntryPath, Uuid or Id.
                    Data.OldEntryPath = ParseEntryPath(fragments[offset++]);
                    Data.OldUuid = new Guid(fragments[offset++]);
                    Data.OldId = int.Parse(fragments[offset++], CultureInfo.InvariantCulture);
                    Data.EntryType = ParseEntryType(fragments[offset++]);
                    if (Data.EntryType == EntryType.Shortcut && offset + 3 <= fragments.Length)
                    {
                        Data.TargetId = int.Parse(fragments[offset++], CultureInfo.InvariantCulture);
                        Data.TargetEntryType = ParseEntryType(fragments[offset++]);
                        Data.TargetUuid = new Guid(fragments[offset++]);
                    }
                    else
                    {
                        Data.TargetId = Data.OldId;
                        Data.TargetEntryType = Data.EntryType;
                        Data.TargetUuid = Data.OldUuid;
                    }
                    break;
                case "MOVE":
                    // Eleven words: the prefix plus new path, old path, UUID, id and entry type.
                    if (fragments.Length < 11)
                        throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);
                    ActivityType = ActivityType.MoveEntry;
                    Data.EntryPath = ParseEntryPath(fragments[offset++]);
                    Data.OldEntryPath = ParseEntryPath(fragments[offset++]);
                    Data.OldUuid = new Guid(fragments[offset++]);
                    // A move keeps the entry's identity, so the new UUID and id are copies of the
                    // old ones and only the path changes.
                    Data.Uuid = Data.OldUuid;
                    Data.OldId = int.Parse(fragments[offset++], CultureInfo.InvariantCulture);
                    Data.Id = Data.OldId;
                    Data.EntryType = ParseEntryType(fragments[offset++]);
                    if (Data.EntryType == EntryType.Shortcut && offset + 3 <= fragments.Length)
                    {
                        Data.TargetId = int.Parse(fragments[offset++], CultureInfo.InvariantCulture);
                        Data.TargetEntryType = ParseEntryType(fragments[offset++]);
                        Data.TargetUuid = new Guid(fragments[offset++]);
                    }
                    else
                    {
                        Data.TargetId = Data.Id;
                        Data.TargetEntryType = Data.EntryType;
                        Data.TargetUuid = Data.Uuid;
                    }
                    break;
                case "COPY":
                    // Thirteen words: the prefix plus new path, UUID and id, old path, UUID and
                    // id, and entry type.
                    if (fragments.Length < 13)
                        throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);
                    ActivityType = ActivityType.CopyEntry;
                    Data.EntryPath = ParseEntryPath(fragments[offset++]);
                    Data.Uuid = new Guid(fragments[offset++]);
                    Data.Id = int.Parse(fragments[offset++], CultureInfo.InvariantCulture);
                    Data.OldEntryPath = ParseEntryPath(fragments[offset++]);
                    Data.OldUuid = new Guid(fragments[offset++]);
                    Data.OldId = int.Parse(fragments[offset++], CultureInfo.InvariantCulture);
                    Data.EntryType = ParseEntryType(fragments[offset++]);
                    if (Data.EntryType == EntryType.Shortcut && offset + 3 <= fragments.Length)
                    {
                        Data.TargetId = int.Parse(fragments[offset++], CultureInfo.InvariantCulture);
                        Data.TargetEntryType = ParseEntryType(fragments[offset++]);
                        Data.TargetUuid = new Guid(fragments[offset++]);
                    }
                    else
                    {
                        Data.TargetId = Data.Id;
                        Data.TargetEntryType = Data.EntryType;
                        Data.TargetUuid = Data.Uuid;
                    }
                    break;
                case "DELETE_PROP":
                    if (fragments.Length < 8)
                        throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);
                    ActivityType = ActivityType.DeleteField;
                    // A field deletion stores its path and id in the Old fields, while UPDATE_PROP
                    // below stores them in the current ones.
                    Data.OldEntryPath = ParseEntryPath(fragments[offset++]);
                    Data.OldId =int.Parse(fragments[offset++], CultureInfo.InvariantCulture);
                    break;
                case "UPDATE_PROP":
                    if (fragments.Length < 8)
                        throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);
                    ActivityType = ActivityType.ModifyField;
                    Data.EntryPath = ParseEntryPath(fragments[offset++]);
                    Data.Id = int.Parse(fragments[offset++], CultureInfo.InvariantCulture);
                    break;
                case "UPDATE_DBOPTION":
                    if (fragments.Length < 7)
                        throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);
                    ActivityType = ActivityType.SetRepositoryOption;
                    Data.EntryPath = ParseEntryPath(fragments[offset++]);
                    break;
                case "RELEASE":
                    if (fragments.Length < 11)
                        throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);
                    ActivityType = ActivityType.ReleaseEntry;
                    // For releases the activity mask comes first, ahead of the path.
                    Data.ActivityMask = int.Parse(fragments[offset++], CultureInfo.InvariantCulture);
                    Data.EntryPath = ParseEntryPath(fragments[offset++]);
                    Data.Uuid = new Guid(fragments[offset++]);
                    Data.Id = int.Parse(fragments[offset++], CultureInfo.InvariantCulture);
                    // As with CREATE, the versioned flag is read only from LF830 on, and only the
                    // value 1 means true.
                    if (lfVer >= LFVersion.LF830)
                        Data.IsVersioned = int.Parse(fragments[offset++], CultureInfo.InvariantCulture) == 1;
                    Data.EntryType = ParseEntryType(fragments[offset++]);
                    // The ASN range and count are optional. When fewer than three words follow the
                    // type, all three are set to 0. Example: the words 12 20 5 give LowestASN 12,
                    // HighestASN 20 and CountASN 5.
                    if (offset + 3 <= fragments.Length)
                    {
                        Data.LowestASN = long.Parse(fragments[offset++], CultureInfo.InvariantCulture);
                        Data.HighestASN = long.Parse(fragments[offset++], CultureInfo.InvariantCulture);
                        Data.CountASN = int.Parse(fragments[offset++], CultureInfo.InvariantCulture);
                    }
                    else
                        Data.HighestASN = Data.LowestASN = Data.CountASN = 0;
                    break;
                case "RESTORE":
                    if (fragments.Length < 10)
                        throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);
                    ActivityType = ActivityType.RestoreEntry;
                    Data.EntryPath = ParseEntryPath(fragments[offset++]);
                    Data.Uuid = new Guid(fragments[offset++]);
                    Data.Id = int.Parse(fragments[offset++], CultureInfo.InvariantCulture);
                    Data.EntryType = ParseEntryType(fragments[offset++]);
                    break;
                case "CREATE_SIGNATURE":
                    if (fragments.Length < 10)
                        throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);
                    ActivityType = ActivityType.CreateDocumentSignature;
                    Data.EntryPath = ParseEntryPath(fragments[offset++]);
                    Data.Uuid = new Guid(fragments[offset++]);
                    Data.Id = int.Parse(fragments[offset++], CultureInfo.InvariantCulture);
                    Data.SignatureId = int.Parse(fragments[offset++], CultureInfo.InvariantCulture);
                    break;
                case "DELETE_SIGNATURE":
                    if (fragments.Length < 10)
                        throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);
                    ActivityType = ActivityType.DeleteDocumentSignature;
                    Data.EntryPath = ParseEntryPath(fragments[offset++]);
                    Data.Uuid = new Guid(fragments[offset++]);
                    Data.Id = int.Parse(fragments[offset++], CultureInfo.InvariantCulture);
                    Data.SignatureId = int.Parse(fragments[offset++], CultureInfo.InvariantCulture);
                    break;
                // All three versioning kinds map to the same ActivityType; which action it was is
                // kept only in the numeric VersioningAction read below.
                case "DELREVISION":
                case "CHECKIN":
                case "CHECKOUT":
                    if (fragments.Length < 11)
                        throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);
                    ActivityType = ActivityType.Versioning;
                    Data.EntryPath = ParseEntryPath(fragments[offset++]);
                    Data.Uuid = new Guid(fragments[offset++]);
                    Data.Id = int.Parse(fragments[offset++], CultureInfo.InvariantCulture);
                    Data.Version = int.Parse(fragments[offset++], CultureInfo.InvariantCulture);
                    Data.VersioningAction = int.Parse(fragments[offset++], CultureInfo.InvariantCulture);
                    break;
                // Unknown kinds return false, but SessionId, SequenceNumber and Data.UserSid have
                // already been overwritten by then.
                default:
                    return false;
            }

            // Number of notifications missed since the last resume token
            int last = fragments.Length - 1;
            while (last >= offset && fragments[last].Length == 0) last--;
            // The last non-empty word after the consumed fields is taken as the missed count.
            // Example: with offset 10 and fragments ending "7", "", "", the empties are skipped
            // and MissedNotifications becomes 7. If nothing non-empty remains, the property keeps
            // its current value.
            if (last >= offset)
                MissedNotifications = int.Parse(fragments[last], CultureInfo.InvariantCulture);

            return true;
        }

        /// <summary>
        /// Maps the one- and two-letter type codes with case-sensitive matching; any other code
        /// throws MalformedDataException.
        /// </summary>
        internal static EntryType ParseEntryType(string strEntryType)
        {
            switch (strEntryType)
            {
                case "F":
                    return EntryType.Folder;
                case "D":
                    return EntryType.Document;
                case "S":
                    return EntryType.Shortcut;
                case "RS":
                    return EntryType.RecordSeries;
                default:
                    throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);
            }
        }

        /// <summary>
        /// Escapes the raw path with HttpUrl.EscapeUrl, then passes the escaped form to
        /// ProtocolUtil.ToUserPath.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1055:UriReturnValuesShouldNotBeStrings", Justification = "This API returns an entry path.")]
        internal static string ParseEntryPath(string unescapedEntryPath)
        {
            return ProtocolUtil.ToUserPath(HttpUrl.EscapeUrl(unescapedEntryPath));
        }

        #endregion
    }
}
