/*
 * Exposes volume management through the IVolumeFactory interface by forwarding every call
 * unchanged to the static method of the same name on Volume. That covers creation, update,
 * deletion, rights and security queries, statistics, export, attach, rollover, enumeration,
 * indexing, locking and property access. The class has no fields, so instances carry no state and
 * any two instances behave the same; whatever context a call needs arrives in the ISession it
 * receives. Methods taking IVolumeInfo cast it to VolumeInfo before forwarding, and that is the
 * only conversion done here. No method catches or wraps anything, so results, exceptions and out
 * values from Volume reach the caller directly.
 */
namespace Obnevio.RepositoryAccess
{
    using System;
    using System.Collections.Generic;
    using System.Security.Principal;

    /// <summary>
    /// This is a factory class to create/destroy/enumerate volumes.
    /// <p>
    /// The <c>VolumeFactory</c> class is a singleton implementing <c>IVolumeFactory</c> 
    /// and delegating to the static methods of the <c>Volume</c> class.  The purpose 
    /// of this class is to facilitate porting code to the RS Native C++ API, which 
    /// uses a factory class for enumerating and creating volumes rather than static 
    /// methods on the <c>IVolume</c> interface.
    /// </p>
    /// </summary>
    public class VolumeFactory : IVolumeFactory
    {
        #region IVolumeFactory Members

        /// <summary>
        /// The explicit cast means an IVolumeInfo implemented by a class that is not VolumeInfo or
        /// derived from it fails with InvalidCastException before Volume is reached. A null info
        /// passes through the cast as null and is handed to Volume.Create. The VolumeInfo returned
        /// by Volume.Create comes back typed as IVolumeInfo.
        /// </summary>
        public IVolumeInfo Create(IVolumeInfo info, ISession session)
        {
            return Volume.Create((VolumeInfo)info, session);
        }

        /// <summary>
        /// Updates the volume identified by numeric id and applies the same VolumeInfo cast as
        /// Create, so info must be a VolumeInfo instance.
        /// </summary>
        public void Update(int volumeId, IVolumeInfo info, ISession session)
        {
            Volume.Update(volumeId, (VolumeInfo)info, session);
        }

        /// <summary>
        /// Name-keyed twin of the id overload above; both forward to Volume.Update with the same
        /// cast, so choosing between them only changes how the target volume is identified.
        /// </summary>
        public void Update(string volumeName, IVolumeInfo info, ISession session)
        {
            Volume.Update(volumeName, (VolumeInfo)info, session);
        }

        /// <summary>
        /// Deletion without options returns nothing. The overloads taking VolumeDeleteOptions
        /// instead return the LongOperation produced by Volume.Delete.
        /// </summary>
        public void Delete(int volumeId, ISession session)
        {
            Volume.Delete(volumeId, session);
        }

        public void Delete(string volumeName, ISession session)
        {
            Volume.Delete(volumeName, session);
        }

        public LongOperation Delete(int volumeId, VolumeDeleteOptions options, ISession session)
        {
            return Volume.Delete(volumeId, options, session);
        }

        public LongOperation Delete(string volumeName, VolumeDeleteOptions options, ISession session)
        {
            return Volume.Delete(volumeName, options, session);
        }

        /// <summary>
        /// Lookups come in id and name pairs throughout this class, and overload resolution follows
        /// the argument's static type. A string such as "12" therefore reaches the name overload
        /// and is never read as id 12.
        /// </summary>
        public IVolumeInfo GetInfo(int volumeId, ISession session)
        {
            return Volume.GetInfo(volumeId, session);
        }

        public IVolumeInfo GetInfo(string volumeName, ISession session)
        {
            return Volume.GetInfo(volumeName, session);
        }

        /// <summary>
        /// Reads and writes of per-volume security go through GetAccessControl and
        /// SetAccessControl, which are both plain forwards. Any read-modify-write sequence
        /// therefore depends on Volume and the session, not on anything held here.
        /// </summary>
        public VolumeSecurity GetAccessControl(int volumeId, ISession session)
        {
            return Volume.GetAccessControl(volumeId, session);
        }

        public VolumeSecurity GetAccessControl(string volumeName, ISession session)
        {
            return Volume.GetAccessControl(volumeName, session);
        }

        /// <summary>
        /// The default-ACL get and set calls take no volume identifier; apart from the value being
        /// set, the session is their only input.
        /// </summary>
        public VolumeSecurity GetDefaultAccessControl(ISession session)
        {
            return Volume.GetDefaultAccessControl(session);
        }

        public void SetDefaultAccessControl(VolumeSecurity volSecurity, ISession session)
        {
            Volume.SetDefaultAccessControl(volSecurity, session);
        }

        public VolumeRights GetDefaultEffectiveRights(ISession session)
        {
            return Volume.GetDefaultEffectiveRights(session);
        }

        /// <summary>
        /// The three GetDefaultAclDisplayRights overloads accept AccountReference,
        /// LFIdentityReference or IdentityReference. The compiler picks one by the argument's
        /// static type, and each forwards to the Volume overload with the same parameter type.
        /// </summary>
        public VolumeRights GetDefaultAclDisplayRights(AccountReference lfAcct, ISession session)
        {
            return Volume.GetDefaultAclDisplayRights(lfAcct, session);
        }

        /// <summary>
        /// Batch forms return a dictionary keyed by account or SID that maps to an int from Volume,
        /// rather than a VolumeRights value. The three overloads differ only in that key type.
        /// </summary>
        public Dictionary<AccountReference, int> BatchGetDefaultAclDisplayRights(IEnumerable<AccountReference> lfAccts, ISession session)
        {
            return Volume.BatchGetDefaultAclDisplayRights(lfAccts, session);
        }

        public Dictionary<MileVia.Security.Principal.LFSecurityIdentifier, int> BatchGetDefaultAclDisplayRights(IEnumerable<MileVia.Security.Principal.LFSecurityIdentifier> sids, ISession session)
        {
            return Volume.BatchGetDefaultAclDisplayRights(sids, session);
        }

        public Dictionary<SecurityIdentifier, int> BatchGetDefaultAclDisplayRights(IEnumerable<SecurityIdentifier> sids, ISession session)
        {
            return Volume.BatchGetDefaultAclDisplayRights(sids, session);
        }

        public VolumeRights GetDefaultAclDisplayRights(MileVia.Security.Principal.LFIdentityReference ident, ISession session)
        {
            return Volume.GetDefaultAclDisplayRights(ident, session);
        }

        public VolumeRights GetDefaultAclDisplayRights(IdentityReference ident, ISession session)
        {
            return Volume.GetDefaultAclDisplayRights(ident, session);
        }

        public void SetAccessControl(int volumeId, VolumeSecurity volumeSecurity, ISession session)
        {
            Volume.SetAccessControl(volumeId, volumeSecurity, session);
        }

        public void SetAccessControl(string volumeName, VolumeSecurity volumeSecurity, ISession session)
        {
            Volume.SetAccessControl(volumeName, volumeSecurity, session);
        }

        /// <summary>
        /// Effective-rights overloads without a principal argument forward Volume's id-only or
        /// name-only form. The overloads that also take an AccountReference or LFIdentityReference
        /// pass that principal along.
        /// </summary>
        public VolumeRights GetEffectiveRights(int volumeId, ISession session)
        {
            return Volume.GetEffectiveRights(volumeId, session);
        }

        public VolumeRights GetEffectiveRights(string volumeName, ISession session)
        {
            return Volume.GetEffectiveRights(volumeName, session);
        }

        public VolumeRights GetEffectiveRights(int volumeId, AccountReference lfAcct, ISession session)
        {
            return Volume.GetEffectiveRights(volumeId, lfAcct, session);
        }

        /// <summary>
        /// The nested dictionaries come straight from Volume, typed to pair an int outer key with
        /// the principal type of the second argument. The three overloads differ only in that
        /// principal type.
        /// </summary>
        public Dictionary<int, Dictionary<AccountReference, int>> BatchGetEffectiveRights(IEnumerable<int> volumeIds, IEnumerable<AccountReference> lfAccts, ISession session)
        {
            return Volume.BatchGetEffectiveRights(volumeIds, lfAccts, session);
        }

        public Dictionary<int, Dictionary<MileVia.Security.Principal.LFSecurityIdentifier, int>> BatchGetEffectiveRights(IEnumerable<int> volumeIds, IEnumerable<MileVia.Security.Principal.LFSecurityIdentifier> sids, ISession session)
        {
            return Volume.BatchGetEffectiveRights(volumeIds, sids, session);
        }

        public Dictionary<int, Dictionary<SecurityIdentifier, int>> BatchGetEffectiveRights(IEnumerable<int> volumeIds, IEnumerable<SecurityIdentifier> sids, ISession session)
        {
            return Volume.BatchGetEffectiveRights(volumeIds, sids, session);
        }

        public VolumeRights GetEffectiveRights(int volumeId, MileVia.Security.Principal.LFIdentityReference ident, ISession session)
        {
            return Volume.GetEffectiveRights(volumeId, ident, session);
        }

        public VolumeRights GetEffectiveRights(string volumeName, AccountReference lfAcct, ISession session)
        {
            return Volume.GetEffectiveRights(volumeName, lfAcct, session);
        }

        public VolumeRights GetEffectiveRights(string volumeName, MileVia.Security.Principal.LFIdentityReference ident, ISession session)
        {
            return Volume.GetEffectiveRights(volumeName, ident, session);
        }

        /// <summary>
        /// Display-rights queries by id accept AccountReference, LFIdentityReference or
        /// IdentityReference. The name-keyed overloads further down accept only AccountReference
        /// and LFIdentityReference.
        /// </summary>
        public VolumeRights GetAclDisplayRights(int volumeId, AccountReference lfAcct, ISession session)
        {
            return Volume.GetAclDisplayRights(volumeId, lfAcct, session);
        }

        public Dictionary<int, Dictionary<AccountReference, int>> BatchGetAclDisplayRights(IEnumerable<int> volumeIds, IEnumerable<AccountReference> lfAccts, ISession session)
        {
            return Volume.BatchGetAclDisplayRights(volumeIds, lfAccts, session);
        }

        public Dictionary<int, Dictionary<MileVia.Security.Principal.LFSecurityIdentifier, int>> BatchGetAclDisplayRights(IEnumerable<int> volumeIds, IEnumerable<MileVia.Security.Principal.LFSecurityIdentifier> sids, ISession session)
        {
            return Volume.BatchGetAclDisplayRights(volumeIds, sids, session);
        }

        public Dictionary<int, Dictionary<SecurityIdentifier, int>> BatchGetAclDisplayRights(IEnumerable<int> volumeIds, IEnumerable<SecurityIdentifier> sids, ISession session)
        {
            return Volume.BatchGetAclDisplayRights(volumeIds, sids, session);
        }

        public VolumeRights GetAclDisplayRights(int volumeId, MileVia.Security.Principal.LFIdentityReference ident, ISession session)
        {
            return Volume.GetAclDisplayRights(volumeId, ident, session);
        }

        public VolumeRights GetAclDisplayRights(int volumeId, IdentityReference ident, ISession session)
        {
            return Volume.GetAclDisplayRights(volumeId, ident, session);
        }

        public VolumeRights GetAclDisplayRights(string volumeName, AccountReference lfAcct, ISession session)
        {
            return Volume.GetAclDisplayRights(volumeName, lfAcct, session);
        }

        public VolumeRights GetAclDisplayRights(string volumeName, MileVia.Security.Principal.LFIdentityReference ident, ISession session)
        {
            return Volume.GetAclDisplayRights(volumeName, ident, session);
        }

        /// <summary>
        /// The overloads without a VolumeStatistics.Flags argument call Volume's shorter overload,
        /// so the flags Volume uses there apply.
        /// </summary>
        public VolumeStatistics GetVolumeStatistics(int volumeId, ISession session)
        {
            return Volume.GetVolumeStatistics(volumeId, session);
        }

        public VolumeStatistics GetVolumeStatistics(int volumeId, VolumeStatistics.Flags flags, ISession session)
        {
            return Volume.GetVolumeStatistics(volumeId, flags, session);
        }

        public VolumeStatistics GetVolumeStatistics(string volumeName, ISession session)
        {
            return Volume.GetVolumeStatistics(volumeName, session);
        }

        public VolumeStatistics GetVolumeStatistics(string volumeName, VolumeStatistics.Flags flags, ISession session)
        {
            return Volume.GetVolumeStatistics(volumeName, flags, session);
        }

        /// <summary>
        /// Export and Attach return the LongOperation object produced by Volume without touching
        /// it.
        /// </summary>
        public LongOperation Export(int volumeId, VolumeExportSettings settings, ISession session)
        {
            return Volume.Export(volumeId, settings, session);
        }

        public LongOperation Export(string volumeName, VolumeExportSettings settings, ISession session)
        {
            return Volume.Export(volumeName, settings, session);
        }

        public LongOperation Attach(string newVolumeName, VolumeAttachSettings settings, ISession session)
        {
            return Volume.Attach(newVolumeName, settings, session);
        }

        /// <summary>
        /// Rollover has both an id overload and a name overload, and both return nothing.
        /// </summary>
        public void Rollover(int volumeId, ISession session)
        {
            Volume.Rollover(volumeId, session);
        }

        public void Rollover(string volumeName, ISession session)
        {
            Volume.Rollover(volumeName, session);
        }

        /// <summary>
        /// Enumeration returns a VolumeInfoReader. The three EnumAll overloads forward
        /// progressively more of options and properties, and EnumPhysicalVolumes takes a
        /// logicalVolumeId instead.
        /// </summary>
        public VolumeInfoReader EnumAll(ISession session)
        {
            return Volume.EnumAll(session);
        }

        public VolumeInfoReader EnumAll(VolumeReaderOptions options, ISession session)
        {
            return Volume.EnumAll(options, session);
        }

        public VolumeInfoReader EnumAll(VolumeReaderOptions options, VolumeReaderProperties properties, ISession session)
        {
            return Volume.EnumAll(options, properties, session);
        }

        public VolumeInfoReader EnumPhysicalVolumes(int logicalVolumeId, ISession session)
        {
            return Volume.EnumPhysicalVolumes(logicalVolumeId, session);
        }

        /// <summary>
        /// Both validation methods take a path to an exported volume and return a bool.
        /// </summary>
        public bool ValidateExportedVolumePassword(string volumePath, string password, ISession session)
        {
            return Volume.ValidateExportedVolumePassword(volumePath, password, session);
        }

        /// <summary>
        /// isEncrypted is passed straight through as an out argument, so whenever this method
        /// returns normally it holds the value Volume assigned.
        /// </summary>
        public bool ValidateExportedVolumePath(string volumePath, out bool isEncrypted, ISession session)
        {
            return Volume.ValidateExportedVolumePath(volumePath, out isEncrypted, session);
        }

        /// <summary>
        /// Index, Relock and Unlock are keyed only by volume id.
        /// </summary>
        public void Index(int volumeId, IndexOption indexOpt, ISession session)
        {
            Volume.Index(volumeId, indexOpt, session);
        }

        public void Relock(int volumeId, ISession session)
        {
            Volume.Relock(volumeId, session);
        }

        /// <summary>
        /// The password string is forwarded to Volume.Unlock as given.
        /// </summary>
        public void Unlock(int volumeId, string password, ISession session)
        {
            Volume.Unlock(volumeId, password, session);
        }

        /// <summary>
        /// With no name list this forwards Volume's list-free overload. The overload below passes
        /// propertyNames through, so the meaning of an empty list is whatever Volume gives it.
        /// </summary>
        public Dictionary<string, string> GetProperties(int volumeId, ISession session)
        {
            return Volume.GetProperties(volumeId, session);
        }

        public Dictionary<string, string> GetProperties(int volumeId, IList<string> propertyNames, ISession session)
        {
            return Volume.GetProperties(volumeId, propertyNames, session);
        }

        /// <summary>
        /// toSet and toRemove travel together in one call to Volume.SetProperties.
        /// </summary>
        public void SetProperties(int volumeId, IDictionary<string, string> toSet, IList<string> toRemove, ISession session)
        {
            Volume.SetProperties(volumeId, toSet, toRemove, session);
        }

        /// <summary>
        /// Extended properties take no volume identifier; the PropValue list in the second overload
        /// is forwarded unchanged.
        /// </summary>
        public List<PropResponse> GetExtendedProperties(ISession session)
        {
            return Volume.GetExtendedProperties(session);
        }

        public List<PropResponse> GetExtendedProperties(IList<PropValue> propertyNames, ISession session)
        {
            return Volume.GetExtendedProperties(propertyNames, session);
        }
        #endregion
    }
}
