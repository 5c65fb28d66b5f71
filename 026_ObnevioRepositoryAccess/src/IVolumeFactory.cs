using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Principal;
using MileVia.Security.Principal;

namespace Obnevio.RepositoryAccess
{
	/// <summary>
	/// Volume operations addressed by id or name. Attach, Export and the option-taking Delete
	/// overloads return a LongOperation, while the plain Delete returns void.
	/// </summary>
	public interface IVolumeFactory
	{
		LongOperation Attach(String newVolumeName, VolumeAttachSettings settings, ISession session);
		/// <summary>
		/// The result is keyed first by volume id, then by account, with rights as an int; for
		/// example, result[3][acct] holds the rights of acct on volume 3.
		/// </summary>
		Dictionary<int, Dictionary<AccountReference, int>> BatchGetAclDisplayRights(IEnumerable<int> volumeIds, IEnumerable<AccountReference> lfAccts, ISession session);
		//<exception cref="T:System.ArgumentNullException"><paramref name="session"/>, <paramref name="volumeIds"/>, <paramref name="sids"/>, or one of the elements in <paramref name="volumeIds"/> or <paramref name="sids"/> is a  <see langword="null"/> reference (<see langword="Nothing"/> in Visual Basic).</exception>
		Dictionary<int, Dictionary<LFSecurityIdentifier, int>> BatchGetAclDisplayRights(IEnumerable<int> volumeIds, IEnumerable<LFSecurityIdentifier> sids, ISession session);
		//<exception cref="T:System.ArgumentNullException"><paramref name="session"/>, <paramref name="volumeIds"/>, <paramref name="sids"/>, or one of the elements in <paramref name="volumeIds"/> or <paramref name="sids"/> is a  <see langword="null"/> reference (<see langword="Nothing"/> in Visual Basic).</exception>
		Dictionary<int, Dictionary<SecurityIdentifier, int>> BatchGetAclDisplayRights(IEnumerable<int> volumeIds, IEnumerable<SecurityIdentifier> sids, ISession session);
		/// <summary>
		/// Default rights belong to no volume, so the result is a single account-to-rights map
		/// rather than a nested one.
		/// </summary>
		Dictionary<AccountReference, int> BatchGetDefaultAclDisplayRights(IEnumerable<AccountReference> lfAccts, ISession session);
		//<exception cref="T:System.ArgumentNullException"><paramref name="session"/>, <paramref name="sids"/>, or one of the elements in <paramref name="sids"/> is a  <see langword="null"/> reference (<see langword="Nothing"/> in Visual Basic).</exception>
		Dictionary<LFSecurityIdentifier, int> BatchGetDefaultAclDisplayRights(IEnumerable<LFSecurityIdentifier> sids, ISession session);
		//<exception cref="T:System.ArgumentNullException"><paramref name="session"/>, <paramref name="sids"/>, or one of the elements in <paramref name="sids"/> is a  <see langword="null"/> reference (<see langword="Nothing"/> in Visual Basic).</exception>
		Dictionary<SecurityIdentifier, int> BatchGetDefaultAclDisplayRights(IEnumerable<SecurityIdentifier> sids, ISession session);
		/// <summary>
		/// Same nesting as BatchGetAclDisplayRights, but for effective rights instead of the rights
		/// shown in the ACL.
		/// </summary>
		Dictionary<int, Dictionary<AccountReference, int >> BatchGetEffectiveRights(IEnumerable<int> volumeIds, IEnumerable<AccountReference> lfAccts, ISession session);
		//<exception cref="T:System.ArgumentNullException"><paramref name="session"/>, <paramref name="volumeIds"/>, <paramref name="sids"/>, or one of the elements in <paramref name="volumeIds"/> or <paramref name="sids"/> is a  <see langword="null"/> reference (<see langword="Nothing"/> in Visual Basic).</exception>
		Dictionary<int, Dictionary<LFSecurityIdentifier, int>> BatchGetEffectiveRights(IEnumerable<int> volumeIds, IEnumerable<LFSecurityIdentifier> sids, ISession session);
		//<exception cref="T:System.ArgumentNullException"><paramref name="session"/>, <paramref name="volumeIds"/>, <paramref name="sids"/>, or one of the elements in <paramref name="volumeIds"/> or <paramref name="sids"/> is a  <see langword="null"/> reference (<see langword="Nothing"/> in Visual Basic).</exception>
		Dictionary<int, Dictionary<SecurityIdentifier, int>> BatchGetEffectiveRights(IEnumerable<int> volumeIds, IEnumerable<SecurityIdentifier> sids, ISession session);
		IVolumeInfo Create(IVolumeInfo info, ISession session);
		/// <summary>
		/// Without options Delete returns void; pass VolumeDeleteOptions to get a LongOperation
		/// back instead.
		/// </summary>
		void Delete(int volumeId, ISession session);
		LongOperation Delete(int volumeId, VolumeDeleteOptions options, ISession session);
		void Delete(String volumeName, ISession session);
		LongOperation Delete(String volumeName, VolumeDeleteOptions options, ISession session);
		VolumeInfoReader EnumAll(ISession session);
		VolumeInfoReader EnumAll(VolumeReaderOptions options, ISession session);
		VolumeInfoReader EnumAll(VolumeReaderOptions options, VolumeReaderProperties properties, ISession session);
		/// <summary>
		/// Takes the logical volume's id and lists its physical volumes, as
		/// IVolumeInfo.GetPhysicalVolumes does for an instance.
		/// </summary>
		VolumeInfoReader EnumPhysicalVolumes(int logicalVolumeId, ISession session);
		LongOperation Export(int volumeId, VolumeExportSettings settings, ISession session);
		LongOperation Export(string volumeName, VolumeExportSettings settings, ISession session);
		VolumeSecurity GetAccessControl(int volumeId, ISession session);
		VolumeSecurity GetAccessControl(string volumeName, ISession session);
		/// <summary>
		/// Single-account forms return VolumeRights, whereas the batch forms report rights as plain
		/// int values.
		/// </summary>
		VolumeRights GetAclDisplayRights(int volumeId, AccountReference lfAcct, ISession session);
		VolumeRights GetAclDisplayRights(int volumeId, IdentityReference ident, ISession session);
		VolumeRights GetAclDisplayRights(int volumeId, LFIdentityReference ident, ISession session);
		VolumeRights GetAclDisplayRights(String volumeName, AccountReference lfAcct, ISession session);
		VolumeRights GetAclDisplayRights(string volumeName, LFIdentityReference ident, ISession session);
		VolumeSecurity GetDefaultAccessControl(ISession session);
		VolumeRights GetDefaultAclDisplayRights(AccountReference lfAcct, ISession session);
		VolumeRights GetDefaultAclDisplayRights(IdentityReference ident, ISession session);
		VolumeRights GetDefaultAclDisplayRights(LFIdentityReference ident, ISession session);
		/// <summary>
		/// Default effective rights take no account argument, unlike the default ACL display
		/// rights.
		/// </summary>
		VolumeRights GetDefaultEffectiveRights(ISession session);
		VolumeRights GetEffectiveRights(int volumeId, AccountReference lfAcct, ISession session);
		VolumeRights GetEffectiveRights(int volumeId, LFIdentityReference ident, ISession session);
		VolumeRights GetEffectiveRights(int volumeId, ISession session);
		VolumeRights GetEffectiveRights(String volumeName, AccountReference lfAcct, ISession session);
		VolumeRights GetEffectiveRights(string volumeName, LFIdentityReference ident, ISession session);
		VolumeRights GetEffectiveRights(String volumeName, ISession session);
		/// <exception cref="T:System.ArgumentNullException"><paramref name="session"/> is a <see langword="null"/> reference (<see langword="Nothing"/> in Visual Basic).</exception>
		/// <exception cref="T:System.ArgumentNullException">One of the <paramref name="propertyNames"/> is a <see langword="null"/> reference (<see langword="Nothing"/> in Visual Basic).</exception>
		List<PropResponse> GetExtendedProperties(IList<PropValue> propertyNames, ISession session);
		//<exception cref="T:System.ArgumentNullException"><paramref name="session"/> is a <see langword="null"/> reference (<see langword="Nothing"/> in Visual Basic).</exception>
		List<PropResponse> GetExtendedProperties(ISession session);
		IVolumeInfo GetInfo(int volumeId, ISession session);
		IVolumeInfo GetInfo(String volumeName, ISession session);
		/// <exception cref="T:System.ArgumentNullException"><paramref name="session"/> is a <see langword="null"/> reference (<see langword="Nothing"/> in Visual Basic).</exception>
		/// <exception cref="T:System.ArgumentNullException">One of the <paramref name="propertyNames"/> is a <see langword="null"/> reference (<see langword="Nothing"/> in Visual Basic).</exception>
		/// <exception cref="T:Obnevio.RepositoryAccess.Foundation.ObnevioWebClientException"><para>The server returned an object that is not a valid response.</para>
		///             <para>-or-</para>
		///             <para>The server returned an error.</para>
		///             </exception>
		Dictionary<String, String> GetProperties(int volumeId, IList<String> propertyNames, ISession session);
		//<exception cref="T:System.ArgumentNullException"><paramref name="session"/> is a <see langword="null"/> reference (<see langword="Nothing"/> in Visual Basic).</exception>
		Dictionary<String, String> GetProperties(int volumeId, ISession session);
		VolumeStatistics GetVolumeStatistics(int volumeId, VolumeStatistics.Flags flags, ISession session);
		VolumeStatistics GetVolumeStatistics(int volumeId, ISession session);
		VolumeStatistics GetVolumeStatistics(String volumeName, VolumeStatistics.Flags flags, ISession session);
		VolumeStatistics GetVolumeStatistics(String volumeName, ISession session);
		/// <summary>
		/// IndexOption.None stops indexing, Reindex rebuilds the existing full-text index, and
		/// IndexAll indexes only entries not yet indexed.
		/// </summary>
		void Index(int volumeId, IndexOption indexOpt, ISession session);
		/// <summary>
		/// Relock is offered by id only, and Unlock needs the volume password; IVolumeInfo ties
		/// both to converting the volume type.
		/// </summary>
		void Relock(int volumeId, ISession session);
		void Rollover(int volumeId, ISession session);
		void Rollover(String volumeName, ISession session);
		/// <summary>
		/// Pair with GetAccessControl to read, change and write back a VolumeSecurity.
		/// </summary>
		void SetAccessControl(int volumeId, VolumeSecurity volumeSecurity, ISession session);
		void SetAccessControl(String volumeName, VolumeSecurity volumeSecurity, ISession session);
		void SetDefaultAccessControl(VolumeSecurity volSecurity, ISession session);
		/// <exception cref="T:System.ArgumentNullException"><paramref name="session"/> is a <see langword="null"/> reference (<see langword="Nothing"/> in Visual Basic).</exception>
		/// <exception cref="T:System.ArgumentNullException">One of the <paramref name="toSet"/> is a <see langword="null"/> reference (<see langword="Nothing"/> in Visual Basic).</exception>
		/// <exception cref="T:System.ArgumentNullException">One of the <paramref name="toRemove"/> is a <see langword="null"/> reference (<see langword="Nothing"/> in Visual Basic).</exception>
		void SetProperties(int volumeId, IDictionary<String, String> toSet, IList<String> toRemove, ISession session);
		void Unlock(int volumeId, String password, ISession session);
		/// <summary>
		/// Update writes a whole IVolumeInfo to the volume named by id or name.
		/// </summary>
		void Update(int volumeId, IVolumeInfo info, ISession session);
		void Update(String volumeName, IVolumeInfo info, ISession session);
		//<exception cref="T:System.ArgumentNullException"><paramref name="session"/> is a <see langword="null"/> reference (<see langword="Nothing"/> in Visual Basic).</exception>
		bool ValidateExportedVolumePassword(string volumePath, string password, ISession session);
		//<exception cref="T:System.ArgumentNullException"><paramref name="session"/> is a <see langword="null"/> reference (<see langword="Nothing"/> in Visual Basic).</exception>
		bool ValidateExportedVolumePath(string volumePath, out bool isEncrypted, ISession session);
	}
}
