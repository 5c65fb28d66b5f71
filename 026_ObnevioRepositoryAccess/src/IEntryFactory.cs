/*
 * Declares operations on repository entries that name the target entry by identifier instead of
 * working on an entry object, each with an explicit ISession. Most members come in overload
 * families that accept an entry id or a path, and the lookups also accept a UUID or a parent
 * folder plus child name. Delete, copy and migrate have synchronous forms and Async forms that
 * return a LongOperation. Security queries cover effective rights and ACL display rights, both for
 * single entries and in batches keyed by entry id and then by account or SID.
 */
using Obnevio.RepositoryAccess.Records;
using MileVia.Security.Principal;

#pragma warning disable 1591

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// This interface describes non-instance methods concerning entries.
    /// </summary>
    public interface IEntryFactory
    {
        /// <summary>
        /// GetEntryInfo and TryGetEntryInfo share the same four parameter shapes (id, path, UUID,
        /// and parent folder with child name), so a caller can switch between them without changing
        /// how the entry is identified.
        /// </summary>
        IEntryInfo GetEntryInfo(int entryId, ISession session);

        IEntryInfo GetEntryInfo(string path, ISession session);

        IEntryInfo GetEntryInfo(System.Guid entryUuid, ISession session);

        IEntryInfo GetEntryInfo(IFolderInfo parentFolder, string childName, ISession session);

        IEntryInfo TryGetEntryInfo(int entryId, ISession session);

        IEntryInfo TryGetEntryInfo(string path, ISession session);

        IEntryInfo TryGetEntryInfo(System.Guid entryUuid, ISession session);

        IEntryInfo TryGetEntryInfo(IFolderInfo parentFolder, string childName, ISession session);

        /// <summary>
        /// GetShortcutTarget accepts the shortcut in the same four shapes as GetEntryInfo and
        /// returns an IEntryInfo.
        /// </summary>
        IEntryInfo GetShortcutTarget(int shortcutId, ISession session);

        IEntryInfo GetShortcutTarget(string shortcutPath, ISession session);

        IEntryInfo GetShortcutTarget(System.Guid shortcutUuid, ISession session);

        IEntryInfo GetShortcutTarget(IFolderInfo parentFolder, string shortcutName, ISession session);

        /// <summary>
        /// GetFieldValue returns one named value as object, while GetFieldValues returns the whole
        /// FieldValueCollection; both accept only an id or a path.
        /// </summary>
        object GetFieldValue(int entryId, string fieldName, ISession session);

        object GetFieldValue(string path, string fieldName, ISession session);

        FieldValueCollection GetFieldValues(int entryId, ISession session);

        FieldValueCollection GetFieldValues(string path, ISession session);

        /// <summary>
        /// Each Delete overload, by id or path and with or without EntryNameOption, has a
        /// DeleteAsync twin with the same parameters that returns a LongOperation instead of void.
        /// </summary>
        void Delete(int entryId, ISession session);

        LongOperation DeleteAsync(int entryId, ISession session);

        void Delete(string path, ISession session);

        LongOperation DeleteAsync(string path, ISession session);

        void Delete(int entryId, EntryNameOption options, ISession session);

        LongOperation DeleteAsync(int entryId, EntryNameOption options, ISession session);

        void Delete(string path, EntryNameOption options, ISession session);

        LongOperation DeleteAsync(string path, EntryNameOption options, ISession session);

        /// <summary>
        /// The synchronous Copy overloads return an int. The matching CopyAsync overloads return a
        /// LongOperation and pass an int back through out entryId, except the last overload, which
        /// passes back realPath instead.
        /// </summary>
        int Copy(string existingPath, string newPath, ISession session);

        int Copy(string existingPath, string newPath, EntryNameOption flag, ISession session);

        int Copy(string existingPath, string newPath, string targetVol, EntryNameOption flag, ISession session);

        int Copy(string existingPath, string newPath, string targetVol, EntryNameOption flags, out string realPath, ISession session);

        /// <summary>
        /// C# requires an out parameter to be assigned before the method returns, so entryId is
        /// already set when CopyAsync hands back its LongOperation.
        /// </summary>
        LongOperation CopyAsync(string existingPath, string newPath, out int entryId, ISession session);

        LongOperation CopyAsync(string existingPath, string newPath, EntryNameOption flag, out int entryId, ISession session);

        LongOperation CopyAsync(string existingPath, string newPath, string targetVol, EntryNameOption flag, out int entryId, ISession session);

        LongOperation CopyAsync(string existingPath, string newPath, string targetVol, EntryNameOption flags, out string realPath, ISession session);

        /// <summary>
        /// Move takes the source only by id, returns a string, and has no Async form.
        /// </summary>
        string Move(int existingEntryId, string newPath, ISession session);

        string Move(int existingEntryId, string newPath, EntryNameOption flag, ISession session);

        /// <summary>
        /// Migrate takes a destination volume name and an EntryDepth, by id or path, in both
        /// synchronous and Async forms.
        /// </summary>
        void Migrate(int entryId, string destVol, EntryDepth depth, ISession session);

        void Migrate(string entryPath, string destVol, EntryDepth depth, ISession session);

        LongOperation MigrateAsync(int entryId, string destVol, EntryDepth depth, ISession session);

        LongOperation MigrateAsync(string entryPath, string destVol, EntryDepth depth, ISession session);

        IEntryTagCollection GetAssignedTags(int entryId, ISession session);

        IEntryTagCollection GetAssignedTags(string path, ISession session);

        /// <summary>
        /// Unlock has a single overload, which takes the entry by id together with the lock token
        /// string.
        /// </summary>
        void Unlock(int entryId, string lockToken, ISession session);

        EntrySecurity GetAccessControl(int entryId, ISession session);

        EntrySecurity GetAccessControl(string entryPath, ISession session);

        EntryRights GetEffectiveRights(int entryId, ISession session);

        EntryRights GetEffectiveRights(string entryPath, ISession session);

        EntryRights GetEffectiveRights(int entryId, LFIdentityReference ident, ISession session);

        /// <summary>
        /// Marked Obsolete without the error flag, so callers that pass an AccountReference get a
        /// compiler warning, not an error; the message names the LFIdentityReference overload
        /// instead.
        /// </summary>
        [System.Obsolete("This API only supports AccountReference objects. To specify MileVia.Security.Principal.LFIdentityReference objects, please use GetEffectiveRights(System.Int32,MileVia.Security.Principal.LFIdentityReference,Obnevio.RepositoryAccess.ISession) instead.")]
        EntryRights GetEffectiveRights(int entryId, AccountReference lfAcct, ISession session);

        /// <summary>
        /// Returns a nested dictionary: the outer key is an entry id, the inner key is an account,
        /// and each value is an int rather than an EntryRights value.
        /// </summary>
        System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<AccountReference, int>> BatchGetEffectiveRights(System.Collections.Generic.IEnumerable<int> entryIds, System.Collections.Generic.IEnumerable<AccountReference> lfAccts, ISession session);

        System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<LFSecurityIdentifier, int>> BatchGetEffectiveRights(System.Collections.Generic.IEnumerable<int> entryIds, System.Collections.Generic.IEnumerable<LFSecurityIdentifier> sids, ISession session);

        /// <summary>
        /// The Ex batch variants have the same key layout as BatchGetEffectiveRights, but each
        /// value is a DetailedEffectiveAccess.
        /// </summary>
        System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<AccountReference, DetailedEffectiveAccess>> BatchGetEffectiveRightsEx(System.Collections.Generic.IEnumerable<int> entryIds, System.Collections.Generic.IEnumerable<AccountReference> lfAccts, ISession session);

        System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<LFSecurityIdentifier, DetailedEffectiveAccess>> BatchGetEffectiveRightsEx(System.Collections.Generic.IEnumerable<int> entryIds, System.Collections.Generic.IEnumerable<LFSecurityIdentifier> sids, ISession session);

        /// <summary>
        /// The single-entry Ex lookups take only a path, with either identity type.
        /// </summary>
        DetailedEffectiveAccess GetEffectiveRightsEx(string entryPath, LFIdentityReference ident, ISession session);

        DetailedEffectiveAccess GetEffectiveRightsEx(string entryPath, AccountReference lfAcct, ISession session);

        EntryRights GetEffectiveRights(string entryPath, LFIdentityReference ident, ISession session);

        [System.Obsolete("This API only supports AccountReference objects. To specify MileVia.Security.Principal.LFIdentityReference objects, please use GetEffectiveRights(System.String,MileVia.Security.Principal.LFIdentityReference,Obnevio.RepositoryAccess.ISession) instead.")]
        EntryRights GetEffectiveRights(string entryPath, AccountReference lfAcct, ISession session);

        /// <summary>
        /// ACL display rights mirror the effective rights family, but here the AccountReference
        /// overloads are not marked Obsolete.
        /// </summary>
        EntryRights GetAclDisplayRights(int entryId, AccountReference lfAcct, ISession session);

        System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<AccountReference, int>> BatchGetAclDisplayRights(System.Collections.Generic.IEnumerable<int> entryIds, System.Collections.Generic.IEnumerable<AccountReference> lfAccts, ISession session);

        System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<LFSecurityIdentifier, int>> BatchGetAclDisplayRights(System.Collections.Generic.IEnumerable<int> entryIds, System.Collections.Generic.IEnumerable<LFSecurityIdentifier> sids, ISession session);

        EntryRights GetAclDisplayRights(int entryId, LFIdentityReference ident, ISession session);

        EntryRights GetAclDisplayRights(string entryPath, AccountReference lfAcct, ISession session);

        EntryRights GetAclDisplayRights(string entryPath, LFIdentityReference ident, ISession session);

        /// <summary>
        /// Geography data can be read and written by either id or path.
        /// </summary>
        EntryGeography GetGeographyData(int entryId, ISession session);

        EntryGeography GetGeographyData(string entryPath, ISession session);

        void SetGeographyData(int entryId, EntryGeography data, ISession session);

        void SetGeographyData(string entryPath, EntryGeography data, ISession session);

        /// <summary>
        /// Unlike the other members, this one places session before its out parameter realEntryId,
        /// and it takes ttl as a long.
        /// </summary>
        string GetWopiAccessToken(int entryId, int version, long ttl, ISession session, out int realEntryId);
    }

    #pragma warning restore 1591
}
