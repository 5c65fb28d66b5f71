using MileVia.Security.Principal;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Security.Principal;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// IEntryInfo provides information about an entry, and allows the entry to be modified.
    /// </summary>
    public interface IEntryInfo : ISecureObnevioObject, System.IDisposable
    {
        int ClassificationLevel { get; set; }

        string Comment { get; set; }

        /// <summary>
        /// CreationTime and CreationTimeUtc are both read-only. Compare or store the Utc form to
        /// avoid local-time ambiguity.
        /// </summary>
        System.DateTime CreationTime { get; }

        System.DateTime CreationTimeUtc { get; }

        string Creator { get; }

        EntryLock EntryLock { get; }

        EntryType EntryType { get; }

        string ETag { get; }

        int Id { get; }

        bool InRecordSeries { get; }

        bool IsContainer { get; }

        bool IsIndexed { get; }

        bool IsLeaf { get; }

        bool IsLocked { get; }

        bool IsNotIndexable { get; set; }

        string Language { get; set; }

        /// <summary>
        /// Same local/Utc pair as the creation times.
        /// </summary>
        System.DateTime LastModifiedTime { get; }

        System.DateTime LastModifiedTimeUtc { get; }

        /// <summary>
        /// This settable owner property takes an LFSecurityIdentifier. OwnerSid below is marked
        /// Obsolete and uses System.Security.Principal.SecurityIdentifier.
        /// </summary>
        LFSecurityIdentifier LFOwnerSid { get; set; }

        LockExtent LockedExtent { get; }

        /// <summary>
        /// This token string is what IEntryFactory.Unlock takes.
        /// </summary>
        string LockToken { get; }

        string Name { get; }

        string Owner { get; }

        [System.Obsolete]
        SecurityIdentifier OwnerSid { get; set; }

        int ParentId { get; }

        string Path { get; }

        string TemplateName { get; }

        System.Guid Uuid { get; }

        string VolumeName { get; }

        bool IsMigrating { get; }

        bool HasAltEdoc { get; }

        /// <summary>
        ///  calculates the date when this entry becomes eligble for final disposition (archive / destroy / delete / etc)
        /// </summary>
        /// <param name="cutoffDate"> the date when the containing cutoff event occurred, or, may be set to DataTime . MinTime going forward to indicate no cutoff event should be considered</param>
        /// <returns>disposition eligibility date</returns>
        System.DateTime CalculateDispositionEligibilityDate(System.DateTime cutoffDate);

        /// <summary>
        ///  calculates the date when this entry becomes eligble for final disposition (archive / destroy / delete / etc)
        /// </summary>
        /// <param name="eventDates"> an ordered dictionary of event IDs and dates when past events took place (we only need enough data to calculate this folder's cutoff eligibility, so if there are prerequisite events coming after this folder's cutoff event, they should be excluded from the collection).</param>
        /// <returns>disposition eligibility date</returns>
        System.DateTime CalculateDispositionEligibilityDate(System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<int, System.DateTime>> eventDates);

        /// <summary>
        /// this API does not save anything to the database
        /// </summary>
        /// <param name="baseDate">the eligibility date</param>
        /// <returns>the calculated next review date</returns>
        System.DateTime CalculateNextReviewDate(System.DateTime baseDate);

        /// <summary>
        ///  Calculates transfer eligibility dates using date of cutoff and the transfer assignments from the disposition schedule
        /// </summary>
        /// <param name="cutoffDate">if this record is subject to cutoff, this is the date when this record series became cutoff. Otherwise, pass in System.DateTime.MinValue.</param>
        /// <returns>The transfer eligibility dates</returns>
        Records.TransferDate[] CalculateTransferDates(System.DateTime cutoffDate);

        /// <summary>
        ///  Calculates transfer eligibility dates using date of cutoff and the transfer assignments from the disposition schedule
        /// </summary>
        /// <param name="eventDates">an ordered dictionary of event IDs and dates when past events took place (we only need enough data to calculate this folder's cutoff eligibility, so if there are prerequisite events coming after this folder's cutoff event, they should be excluded from the collection).</param>
        /// <returns>The transfer eligibility dates</returns>
        Records.TransferDate[] CalculateTransferDates(System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<int, System.DateTime>> eventDates);

        /// <summary>
        ///  calculates the date of transfer eligibility
        /// </summary>
        /// <param name="transferId">the ID of the eligible transfer action </param>
        /// <returns>the date of transfer eligibility</returns>
        System.DateTime CalculateTransferEligibility(int transferId);

        /// <summary>
        /// Returns the resulting EntryTag. The matching removal is UnassignTag, which takes only
        /// the tag ID.
        /// </summary>
        EntryTag AssignTag(TagInfo tag, string comment);

        /// <summary>
        /// The record's becomes eligible for final disposition
        /// </summary>
        void ConfirmFinalDisposition();

        /// <summary>
        /// This confirms the transfer represented by the transfer ID.
        /// </summary>
        /// <param name="transferId">The transfer ID to be confirmed.</param>
        void ConfirmTransfer(int transferId);

        /// <summary>
        /// Returns the new entry's ID. Only the three-argument overload chooses a target volume.
        /// </summary>
        int CopyTo(string newPath);

        int CopyTo(string newPath, EntryNameOption options);

        int CopyTo(string newPath, string targetVol, EntryNameOption options);

        /// <summary>
        /// This method creates a copy of the entry identified via the specified path. The copy is then moved to the path specified by the destPath parameter.
        /// </summary>
        /// <param name="newPath">The new name of the entry.</param>
        /// <param name="options">The flags.</param>
        /// <param name="entryId">When this method returns, contains the ID of the entry that is being created.</param>
        /// <returns>A LongOperation which can be used to track the progress of the operation</returns>
        LongOperation CopyToAsync(string newPath, EntryNameOption options, out int entryId);

        /// <summary>
        /// This method creates a copy of the entry identified via the specified path. The copy is then moved to the path specified by the destPath parameter.
        /// </summary>
        /// <param name="newPath">The new name of the entry.</param>
        /// <param name="targetVol">The target volume name.</param>
        /// <param name="options">The flags.</param>
        /// <param name="entryId">When this method returns, contains the ID of the entry that is being created.</param>
        /// <returns>A LongOperation which can be used to track the progress of the operation</returns>
        LongOperation CopyToAsync(string newPath, string targetVol, EntryNameOption options, out int entryId);

        /// <summary>
        /// This creates this entry as a child of the specified <paramref name="parent"/> entry in the repository, under the specified <paramref name="name"/>.
        /// </summary>
        void Create(IFolderInfo parent, string name, EntryNameOption options);

        /// <summary>
        /// The target must be a concrete EntryInfo, not any IEntryInfo. IEntryLinkFactory.Create
        /// takes IEntryInfo for both ends.
        /// </summary>
        EntryLinkInfo CreateLinkTo(EntryInfo target, int linkTypeId, string description);

        /// <summary>
        /// A form of cutoff that cannot be undone.
        /// </summary>
        void Cutoff();

        void Delete();

        /// <summary>
        /// Forgets the entry lock gracefully, without unlocking the entry.
        /// </summary>
        void ForgetLock();

        EntrySecurity GetAccessControl();

        /// <summary>
        /// Marked Obsolete. The LFIdentityReference overload below is the replacement its message
        /// names.
        /// </summary>
        [System.Obsolete("This API only supports AccountReference objects. To specify MileVia.Security.Principal.LFIdentityReference objects, please use GetAclDisplayRights(MileVia.Security.Principal.LFIdentityReference) instead.")]
        EntryRights GetAclDisplayRights(AccountReference lfAcct);

        EntryRights GetAclDisplayRights(LFIdentityReference ident);

        IEntryTagCollection GetAssignedTags();

        /// <summary>
        /// GetBadFieldValues returns a read-only collection of bad field values from the values read from the database.
        /// <para />
        /// A bad field value is one which does not comply with any restrictions imposed by the field definition for that given field.
        /// <para />
        /// Getting bad field values may have an additional performance overhead because it checks set of field values for restrictions against field constraints.
        /// </summary>
        System.Collections.ObjectModel.ReadOnlyCollection<BadFieldValue> GetBadFieldValues();

        EntryRights GetEffectiveRights();

        [System.Obsolete("This API only supports AccountReference objects. To specify MileVia.Security.Principal.LFIdentityReference objects, please use GetEffectiveRights(MileVia.Security.Principal.LFIdentityReference) instead.")]
        EntryRights GetEffectiveRights(AccountReference lfAcct);

        EntryRights GetEffectiveRights(LFIdentityReference ident);

        /// <summary>
        /// The bool overload lets the caller ask for ensurePathsLoaded. This form passes no such
        /// choice.
        /// </summary>
        EntryLinkCollection GetEntryLinks();

        EntryLinkCollection GetEntryLinks(bool ensurePathsLoaded);

        object GetFieldValue(string fieldName);

        FieldValueCollection GetFieldValues();

        IFolderInfo GetParentFolder();

        /// <summary>
        /// Returns the IDs of shortcuts as a read-only list of ints, not entry objects.
        /// </summary>
        ReadOnlyCollection<int> GetShortcuts();

        /// <summary>
        /// extent defaults to LockExtent.All, the same default as Lock and LockWithCheck.
        /// </summary>
        void ImbueLock(string lockToken, LockType type, LockExtent extent = LockExtent.All);

        /// <summary>
        /// The argument type is nested in the concrete EntryInfo class, not in this interface.
        /// </summary>
        void Index(EntryInfo.PropertyTypes proptypes);

        /// <summary>
        /// duration and comment both default to null. The nullable TimeSpan lets a caller omit a
        /// duration entirely.
        /// </summary>
        void Lock(LockType type, TimeSpan? duration = null, string comment = null, LockExtent extent = LockExtent.All);

        /// <summary>
        /// Same parameters and defaults as Lock.
        /// </summary>
        void LockWithCheck(LockType type, TimeSpan? duration = null, string comment = null, LockExtent extent = LockExtent.All);

        void MigrateTo(string volumeName);

        /// <summary>
        /// The single-argument MigrateTo passes no EntryDepth.
        /// </summary>
        void MigrateTo(string volumeName, EntryDepth depth);

        LongOperation MigrateToAsync(string volumeName, EntryDepth depth);

        /// <summary>
        /// MoveTo comes in four forms: folder with options, folder with a new name and options, and
        /// a path with or without options.
        /// </summary>
        void MoveTo(IFolderInfo newParent, EntryNameOption options);

        void MoveTo(IFolderInfo newParent, string newName, EntryNameOption options);

        /// <summary>
        /// Moves this entry to the specified newPath.
        /// </summary>
        /// <param name="newPath">The path to move this entry to.</param>
        /// <exception cref="System.ArgumentException">
        ///  newPath was null, or empty
        /// </exception>
        void MoveTo(string newPath);

        void MoveTo(string newPath, EntryNameOption options);

        /// <summary>
        /// Removing a link needs both the target's entry ID and the link's own ID.
        /// </summary>
        void RemoveLinkTo(int targetId, int entryLinkId);

        void RemoveTemplate();

        /// <summary>
        /// Renames this entry to the specified newName.
        /// </summary>
        /// <param name="newName">The new name for this entry.</param>
        /// <exception cref="System.ArgumentException">
        ///   newName is empty or contains slashes
        /// </exception>
        void RenameTo(string newName);

        void RenameTo(string newName, EntryNameOption options);

        void SetAccessControl(EntrySecurity newSecurity);

        void SetFieldValues(FieldValueCollection fieldValues);

        void SetGeographyData(EntryGeography data);

        void SetTemplate(string templateName);

        /// <summary>
        /// The four SetTemplate overloads combine an optional FieldValueCollection with an optional
        /// keepOldFieldValues flag.
        /// </summary>
        void SetTemplate(string templateName, bool keepOldFieldValues);

        void SetTemplate(string templateName, FieldValueCollection fieldValues);

        void SetTemplate(string templateName, FieldValueCollection fieldValues, bool keepOldFieldValues);

        void TryAutoImbue();

        /// <summary>
        /// Returns a bool, unlike AssignTag, which returns the tag object.
        /// </summary>
        bool UnassignTag(int tagId);

        /// <summary>
        /// Represents this most recent form of cutoff that has not yet been marked as final, performed on this record folder, and sets this record folder to that state.
        /// </summary>
        void UnCutoff();

        /// <summary>
        /// This method unlocks an active lock on this entry.
        /// </summary>
        void Unlock();
    }
}
