/*
 * Exposes the static Entry class through IEntryFactory, covering lookup, shortcuts, field values,
 * delete, copy, move, migrate, tags, unlock, access rights, geography data and an access token.
 * Each method forwards its arguments and ISession to the same-named Entry overload and returns its
 * result unchanged. The four parent-folder overloads are the only ones that convert anything: they
 * cast IFolderInfo to FolderInfo, so another implementation throws InvalidCastException and null
 * passes through. Async variants return Entry's LongOperation without waiting on it, and the class
 * keeps no fields.
 */
namespace Obnevio.RepositoryAccess
{
    using System;
    using System.Collections.Generic;
    using Obnevio.RepositoryAccess.Service;
    using MileVia.Security.Principal;

    public class EntryFactory : IEntryFactory
    {
        /// <inheritdoc/>
        public IEntryInfo GetEntryInfo(int entryId, ISession session)
        {
            // The GetEntryInfo overloads key the entry by numeric id, path, Guid or parent folder
            // plus child name.
            return Entry.GetEntryInfo(entryId, session);
        }

        /// <inheritdoc/>
        public IEntryInfo GetEntryInfo(string path, ISession session)
        {
            return Entry.GetEntryInfo(path, session);
        }

        /// <inheritdoc/>
        public IEntryInfo GetEntryInfo(Guid entryUuid, ISession session)
        {
            return Entry.GetEntryInfo(entryUuid, session);
        }

        /// <inheritdoc/>
        public IEntryInfo GetEntryInfo(IFolderInfo parentFolder, string childName, ISession session)
        {
            // Casts parentFolder to FolderInfo before the lookup; childName goes through as given.
            return Entry.GetEntryInfo((FolderInfo)parentFolder, childName, session);
        }

        /// <inheritdoc/>
        public IEntryInfo TryGetEntryInfo(int entryId, ISession session)
        {
            // The TryGetEntryInfo family adds no handling of its own, so any null or fallback
            // result comes from Entry.TryGetEntryInfo.
            return Entry.TryGetEntryInfo(entryId, session);
        }

        /// <inheritdoc/>
        public IEntryInfo TryGetEntryInfo(string path, ISession session)
        {
            return Entry.TryGetEntryInfo(path, session);
        }

        /// <inheritdoc/>
        public IEntryInfo TryGetEntryInfo(Guid entryUuid, ISession session)
        {
            return Entry.TryGetEntryInfo(entryUuid, session);
        }

        /// <inheritdoc/>
        public IEntryInfo TryGetEntryInfo(IFolderInfo parentFolder, string childName, ISession session)
        {
            // Uses the same FolderInfo cast as GetEntryInfo, so a wrong folder type throws here
            // even though the method is a Try variant.
            return Entry.TryGetEntryInfo((FolderInfo)parentFolder, childName, session);
        }

        /// <inheritdoc/>
        public IEntryInfo GetShortcutTarget(int shortcutId, ISession session)
        {
            // Resolves a shortcut given by id, path, Guid or parent folder plus name, and returns
            // Entry's IEntryInfo for the target.
            return Entry.GetShortcutTarget(shortcutId, session);
        }

        /// <inheritdoc/>
        public IEntryInfo GetShortcutTarget(string shortcutPath, ISession session)
        {
            return Entry.GetShortcutTarget(shortcutPath, session);
        }

        /// <inheritdoc/>
        public IEntryInfo GetShortcutTarget(Guid shortcutUuid, ISession session)
        {
            return Entry.GetShortcutTarget(shortcutUuid, session);
        }

        /// <inheritdoc/>
        public IEntryInfo GetShortcutTarget(IFolderInfo parentFolder, string shortcutName, ISession session)
        {
            // Casts parentFolder to FolderInfo, the same as the lookup overloads.
            return Entry.GetShortcutTarget((FolderInfo)parentFolder, shortcutName, session);
        }

        /// <inheritdoc/>
        public object GetFieldValue(int entryId, string fieldName, ISession session)
        {
            // The result is typed as object, so the caller must cast it to the field's actual
            // type.
            return Entry.GetFieldValue(entryId, fieldName, session);
        }

        /// <inheritdoc/>
        public object GetFieldValue(string path, string fieldName, ISession session)
        {
            return Entry.GetFieldValue(path, fieldName, session);
        }

        /// <inheritdoc/>
        public FieldValueCollection GetFieldValues(int entryId, ISession session)
        {
            // Returns Entry's FieldValueCollection for the entry as a whole, rather than one named
            // field.
            return Entry.GetFieldValues(entryId, session);
        }

        /// <inheritdoc/>
        public FieldValueCollection GetFieldValues(string path, ISession session)
        {
            return Entry.GetFieldValues(path, session);
        }

        /// <inheritdoc/>
        public void Delete(int entryId, ISession session)
        {
            // Blocks for the whole delete; DeleteAsync instead returns a LongOperation the caller
            // must track.
            Entry.Delete(entryId, session);
        }

        /// <inheritdoc/>
        public LongOperation DeleteAsync(int entryId, ISession session)
        {
            // The LongOperation comes straight from Entry and the factory neither waits on it nor
            // keeps it.
            return Entry.DeleteAsync(entryId, session);
        }

        /// <inheritdoc/>
        public void Delete(string path, ISession session)
        {
            Entry.Delete(path, session);
        }

        /// <inheritdoc/>
        public LongOperation DeleteAsync(string path, ISession session)
        {
            return Entry.DeleteAsync(path, session);
        }

        /// <inheritdoc/>
        public void Delete(int entryId, EntryNameOption options, ISession session)
        {
            // Adds an EntryNameOption to the delete, which otherwise matches the id overload.
            Entry.Delete(entryId, options, session);
        }

        /// <inheritdoc/>
        public LongOperation DeleteAsync(int entryId, EntryNameOption options, ISession session)
        {
            return Entry.DeleteAsync(entryId, options, session);
        }

        /// <inheritdoc/>
        public void Delete(string path, EntryNameOption options, ISession session)
        {
            Entry.Delete(path, options, session);
        }

        /// <inheritdoc/>
        public LongOperation DeleteAsync(string path, EntryNameOption options, ISession session)
        {
            return Entry.DeleteAsync(path, options, session);
        }

        /// <inheritdoc/>
        public int Copy(string existingPath, string newPath, ISession session)
        {
            // Copy returns Entry's int result; the overloads add an EntryNameOption flag, then a
            // target volume.
            return Entry.Copy(existingPath, newPath, session);
        }

        /// <inheritdoc/>
        public int Copy(string existingPath, string newPath, EntryNameOption flag, ISession session)
        {
            return Entry.Copy(existingPath, newPath, flag, session);
        }

        /// <inheritdoc/>
        public int Copy(string existingPath, string newPath, string targetVol, EntryNameOption flag, ISession session)
        {
            return Entry.Copy(existingPath, newPath, targetVol, flag, session);
        }

        /// <inheritdoc/>
        public int Copy(string existingPath, string newPath, string targetVol, EntryNameOption flags, out string realPath, ISession session)
        {
            // realPath is an out value set by Entry, so the caller learns the path the copy
            // actually got, which can differ from newPath.
            return Entry.Copy(existingPath, newPath, targetVol, flags, out realPath, session);
        }

        /// <inheritdoc/>
        public LongOperation CopyAsync(string existingPath, string newPath, out int entryId, ISession session)
        {
            // entryId is assigned by Entry before the call returns, while the returned
            // LongOperation is the handle to the copy itself.
            return Entry.CopyAsync(existingPath, newPath, out entryId, session);
        }

        /// <inheritdoc/>
        public LongOperation CopyAsync(string existingPath, string newPath, EntryNameOption flag, out int entryId, ISession session)
        {
            return Entry.CopyAsync(existingPath, newPath, flag, out entryId, session);
        }

        /// <inheritdoc/>
        public LongOperation CopyAsync(string existingPath, string newPath, string targetVol, EntryNameOption flag, out int entryId, ISession session)
        {
            return Entry.CopyAsync(existingPath, newPath, targetVol, flag, out entryId, session);
        }

        /// <inheritdoc/>
        public LongOperation CopyAsync(string existingPath, string newPath, string targetVol, EntryNameOption flags, out string realPath, ISession session)
        {
            // This overload reports realPath instead of entryId through its out parameter.
            return Entry.CopyAsync(existingPath, newPath, targetVol, flags, out realPath, session);
        }

        /// <inheritdoc/>
        public string Move(int existingEntryId, string newPath, ISession session)
        {
            // Returns Entry.Move's string result; the overload below adds an EntryNameOption flag.
            return Entry.Move(existingEntryId, newPath, session);
        }

        /// <inheritdoc/>
        public string Move(int existingEntryId, string newPath, EntryNameOption flag, ISession session)
        {
            return Entry.Move(existingEntryId, newPath, flag, session);
        }

        /// <inheritdoc/>
        public void Migrate(int entryId, string destVol, EntryDepth depth, ISession session)
        {
            // depth tells Entry how far below the entry to migrate, and destVol is passed
            // unchecked.
            Entry.Migrate(entryId, destVol, depth, session);
        }

        /// <inheritdoc/>
        public void Migrate(string entryPath, string destVol, EntryDepth depth, ISession session)
        {
            Entry.Migrate(entryPath, destVol, depth, session);
        }

        /// <inheritdoc/>
        public LongOperation MigrateAsync(int entryId, string destVol, EntryDepth depth, ISession session)
        {
            // Same arguments as Migrate, but Entry returns a LongOperation instead of blocking.
            return Entry.MigrateAsync(entryId, destVol, depth, session);
        }

        /// <inheritdoc/>
        public LongOperation MigrateAsync(string entryPath, string destVol, EntryDepth depth, ISession session)
        {
            return Entry.MigrateAsync(entryPath, destVol, depth, session);
        }

        /// <inheritdoc/>
        public IEntryTagCollection GetAssignedTags(int entryId, ISession session)
        {
            // Returns Entry's tag collection for the entry, found by id or, in the next overload,
            // by path.
            return Entry.GetAssignedTags(entryId, session);
        }

        /// <inheritdoc/>
        public IEntryTagCollection GetAssignedTags(string path, ISession session)
        {
            return Entry.GetAssignedTags(path, session);
        }

        /// <inheritdoc/>
        public void Unlock(int entryId, string lockToken, ISession session)
        {
            // lockToken goes through unchanged, and nothing here checks that it belongs to the
            // entry.
            Entry.Unlock(entryId, lockToken, session);
        }

        /// <inheritdoc/>
        public EntrySecurity GetAccessControl(int entryId, ISession session)
        {
            // Returns Entry's EntrySecurity for the entry, by id or by path.
            return Entry.GetAccessControl(entryId, session);
        }

        /// <inheritdoc/>
        public EntrySecurity GetAccessControl(string entryPath, ISession session)
        {
            return Entry.GetAccessControl(entryPath, session);
        }

        /// <inheritdoc/>
        public EntryRights GetEffectiveRights(int entryId, ISession session)
        {
            // Takes no identity argument, so whose rights are computed is left entirely to Entry.
            return Entry.GetEffectiveRights(entryId, session);
        }

        /// <inheritdoc/>
        public EntryRights GetEffectiveRights(string entryPath, ISession session)
        {
            return Entry.GetEffectiveRights(entryPath, session);
        }

        /// <inheritdoc/>
        public EntryRights GetEffectiveRights(int entryId, LFIdentityReference ident, ISession session)
        {
            // Computes rights for a given identity, named either by LFIdentityReference or by
            // AccountReference.
            return Entry.GetEffectiveRights(entryId, ident, session);
        }

        /// <inheritdoc/>
        public EntryRights GetEffectiveRights(int entryId, AccountReference lfAcct, ISession session)
        {
            return Entry.GetEffectiveRights(entryId, lfAcct, session);
        }

        /// <inheritdoc/>
        public Dictionary<int, Dictionary<AccountReference, int>> BatchGetEffectiveRights(IEnumerable<int> entryIds, IEnumerable<AccountReference> lfAccts, ISession session)
        {
            // The result is keyed by entry id, then by account, with int values. Neither
            // enumerable is read here, so deferred queries run only inside Entry.
            return Entry.BatchGetEffectiveRights(entryIds, lfAccts, session);
        }

        /// <inheritdoc/>
        public Dictionary<int, Dictionary<LFSecurityIdentifier, int>> BatchGetEffectiveRights(IEnumerable<int> entryIds, IEnumerable<LFSecurityIdentifier> sids, ISession session)
        {
            // Same as the account form, but the inner dictionary is keyed by LFSecurityIdentifier.
            return Entry.BatchGetEffectiveRights(entryIds, sids, session);
        }

        /// <inheritdoc/>
        public Dictionary<int, Dictionary<AccountReference, DetailedEffectiveAccess>> BatchGetEffectiveRightsEx(IEnumerable<int> entryIds, IEnumerable<AccountReference> lfAccts, ISession session)
        {
            // The Ex variants return DetailedEffectiveAccess values instead of ints, with the same
            // two-level keying.
            return Entry.BatchGetEffectiveRightsEx(entryIds, lfAccts, session);
        }

        /// <inheritdoc/>
        public Dictionary<int, Dictionary<LFSecurityIdentifier, DetailedEffectiveAccess>> BatchGetEffectiveRightsEx(IEnumerable<int> entryIds, IEnumerable<LFSecurityIdentifier> sids, ISession session)
        {
            return Entry.BatchGetEffectiveRightsEx(entryIds, sids, session);
        }

        /// <inheritdoc/>
        public DetailedEffectiveAccess GetEffectiveRightsEx(string entryPath, LFIdentityReference ident, ISession session)
        {
            // Single-entry detailed form, addressed by path, for an LFIdentityReference or an
            // AccountReference.
            return Entry.GetEffectiveRightsEx(entryPath, ident, session);
        }

        /// <inheritdoc/>
        public DetailedEffectiveAccess GetEffectiveRightsEx(string entryPath, AccountReference lfAcct, ISession session)
        {
            return Entry.GetEffectiveRightsEx(entryPath, lfAcct, session);
        }

        /// <inheritdoc/>
        public EntryRights GetEffectiveRights(string entryPath, LFIdentityReference ident, ISession session)
        {
            // Path-based counterparts of the id-plus-identity GetEffectiveRights overloads.
            return Entry.GetEffectiveRights(entryPath, ident, session);
        }

        /// <inheritdoc/>
        public EntryRights GetEffectiveRights(string entryPath, AccountReference lfAcct, ISession session)
        {
            return Entry.GetEffectiveRights(entryPath, lfAcct, session);
        }

        /// <inheritdoc/>
        public EntryRights GetAclDisplayRights(int entryId, AccountReference lfAcct, ISession session)
        {
            // GetAclDisplayRights has the same key shapes as GetEffectiveRights and goes to
            // Entry's ACL-display methods instead.
            return Entry.GetAclDisplayRights(entryId, lfAcct, session);
        }

        /// <inheritdoc/>
        public Dictionary<int, Dictionary<AccountReference, int>> BatchGetAclDisplayRights(IEnumerable<int> entryIds, IEnumerable<AccountReference> lfAccts, ISession session)
        {
            // The batch form returns the same entry-id-then-account dictionary shape, with int
            // values.
            return Entry.BatchGetAclDisplayRights(entryIds, lfAccts, session);
        }

        /// <inheritdoc/>
        public Dictionary<int, Dictionary<LFSecurityIdentifier, int>> BatchGetAclDisplayRights(IEnumerable<int> entryIds, IEnumerable<LFSecurityIdentifier> sids, ISession session)
        {
            return Entry.BatchGetAclDisplayRights(entryIds, sids, session);
        }

        /// <inheritdoc/>
        public EntryRights GetAclDisplayRights(int entryId, LFIdentityReference ident, ISession session)
        {
            return Entry.GetAclDisplayRights(entryId, ident, session);
        }

        /// <inheritdoc/>
        public EntryRights GetAclDisplayRights(string entryPath, AccountReference lfAcct, ISession session)
        {
            return Entry.GetAclDisplayRights(entryPath, lfAcct, session);
        }

        /// <inheritdoc/>
        public EntryRights GetAclDisplayRights(string entryPath, LFIdentityReference ident, ISession session)
        {
            return Entry.GetAclDisplayRights(entryPath, ident, session);
        }

        /// <inheritdoc/>
        public EntryGeography GetGeographyData(int entryId, ISession session)
        {
            // Reads EntryGeography by id or path, and the setters below write it back the same two
            // ways.
            return Entry.GetGeographyData(entryId, session);
        }

        /// <inheritdoc/>
        public EntryGeography GetGeographyData(string entryPath, ISession session)
        {
            return Entry.GetGeographyData(entryPath, session);
        }

        /// <inheritdoc/>
        public void SetGeographyData(int entryId, EntryGeography data, ISession session)
        {
            // data is passed as given, and the factory does not check it for null.
            Entry.SetGeographyData(entryId, data, session);
        }

        /// <inheritdoc/>
        public void SetGeographyData(string entryPath, EntryGeography data, ISession session)
        {
            Entry.SetGeographyData(entryPath, data, session);
        }

        /// <inheritdoc/>
        public string GetWopiAccessToken(int entryId, int version, long ttl, ISession session, out int realEntryId)
        {
            // The out parameter comes after session here, unlike every other method in the class.
            // realEntryId is set by Entry and can differ from entryId. version and ttl are passed
            // unchecked.
            return Entry.GetWopiAccessToken(entryId, version, ttl, session, out realEntryId);
        }
    }
}
