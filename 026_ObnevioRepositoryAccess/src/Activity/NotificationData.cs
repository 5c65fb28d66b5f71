/*
 * Holds the fields parsed from a text NOTIFICATION frame. Which fields are filled depends on the
 * message kind, and the Target fields take the entry's own values unless a shortcut supplies its
 * own target.
 */
using System;
using MileVia.Security.Principal;

namespace Obnevio.RepositoryAccess.Activity
{
    [Serializable]
    internal sealed class NotificationData
    {
        #region Properties

        public LFSecurityIdentifier UserSid { get; set; }
        public string UserName { get; set; }

        public string EntryPath { get; set; }
        public string OldEntryPath { get; set; }

        public int Id { get; set; }
        public int OldId { get; set; }
        public int TargetId { get; set; }

        public Guid Uuid { get; set; }
        public Guid OldUuid { get; set; }
        public Guid TargetUuid { get; set; }

        public EntryType EntryType { get; set; }
        public EntryType TargetEntryType { get; set; }

        public int ActivityMask { get; set; }
        public int SignatureId { get; set; }
        public long HighestASN { get; set; }
        public long LowestASN { get; set; }
        public int CountASN { get; set; }
        public int Version { get; set; }
        public int VersioningAction { get; set; }
        /// <summary>
        /// Both flags are written only from LF830 on, Islocked by CREATE and IsVersioned by
        /// RELEASE. On a new instance they stay null until then.
        /// </summary>
        public bool? Islocked { get; set; }
        public bool? IsVersioned{ get; set; }

        #endregion
    }
}
