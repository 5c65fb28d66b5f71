/*
 * Provides two layers for working with accounts: ITrusteeFactory holds operations that take an
 * ISession and locate an account by a key, and ITrusteeInfo is a per-account object whose members
 * take no session argument. Most factory operations are overload families that differ only in the
 * key type: AccountReference, LFIdentityReference, LFSecurityIdentifier, the framework's
 * IdentityReference and SecurityIdentifier, a numeric id, or a name. Every factory method takes an
 * ISession. Reads go through GetInfo, GetEffectiveSecurity, GetAttributes and the Enum readers.
 * Writes go through SetInfo, SetAttributes, DeleteSecurity and the tag and watermark calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Net.Security;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Security.Principal;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using MileVia.Security.Principal;

namespace Obnevio.RepositoryAccess
{
	/// <summary>
	/// A factory class that provides manipulation methods for accounts and user.
	/// </summary>
	public interface ITrusteeFactory
	{
		/// <summary>
		/// Watermarks are keyed only by LFSecurityIdentifier. Tags are keyed only by an
		/// AccountReference plus a numeric tag id. Neither has an overload for any other key form.
		/// </summary>
		void AddWatermark(LFSecurityIdentifier sid, string newWatermark, ISession session);
		void AssignTag(AccountReference acctRef, int tagId, ISession session);
		/// <exception cref="T:System.ArgumentNullException"><paramref name="session"/>, or one of the elements in <paramref name="sids"/> is a  <see langword="null"/> reference (<see langword="Nothing"/> in Visual Basic).</exception>
		List<EffectiveAccessTokenInfo> BatchGetEffectiveAccessTokenInfo(IEnumerable<LFSecurityIdentifier> sids, ISession session);
		/// <exception cref="T:System.ArgumentNullException"><paramref name="session"/>, <paramref name="sids"/>, or one of the elements in <paramref name="sids"/> is a  <see langword="null"/> reference (<see langword="Nothing"/> in Visual Basic).</exception>
		List<EffectiveAccessTokenInfo> BatchGetEffectiveAccessTokenInfo(IEnumerable<SecurityIdentifier> sids, ISession session);
		void DeleteSecurity(AccountReference acctRef, ISession session);
		/// <summary>
		/// SecurityIdentifier derives from IdentityReference, and C# picks the overload from the
		/// argument's static type. A variable typed as SecurityIdentifier binds to the
		/// SecurityIdentifier form. One typed as IdentityReference binds to this form, even when it
		/// holds a SecurityIdentifier at run time.
		/// </summary>
		void DeleteSecurity(IdentityReference ident, ISession session);
		void DeleteSecurity(LFIdentityReference ident, ISession session);
		void DeleteSecurity(LFSecurityIdentifier sid, ISession session);
		void DeleteSecurity(SecurityIdentifier sid, ISession session);
		/// <summary>
		/// Each Enum family has a short form and a fields form. The short form puts session first
		/// because optional parameters must come last. When it is called through this interface, an
		/// omitted offset and limit become 0 and -1, whatever defaults an implementation declares.
		/// </summary>
		WindowsAccountReader EnumAllWindowsAccounts(ISession session, int offset = 0, int limit = -1);
		/// <summary>
		/// The fields form needs fields, offset and limit given explicitly and moves session to the
		/// end. For example, EnumAllWindowsAccounts(session) and EnumAllWindowsAccounts(session, 0,
		/// -1) are the same call, and neither reaches this overload.
		/// </summary>
		WindowsAccountReader EnumAllWindowsAccounts(TrusteeInfo.TrusteeFields fields, int offset, int limit, ISession session);
		/// <summary>
		/// Windows accounts have All, Denied and Granted readers, while Ldap and Lfds accounts have
		/// Denied, Granted and Secured readers. There is no Secured reader for Windows accounts and
		/// no All reader for the other two.
		/// </summary>
		LdapAccountReferenceReader EnumDeniedLdapAccounts(ISession session, int offset = 0, int limit = -1);
		LdapAccountReferenceReader EnumDeniedLdapAccounts(TrusteeInfo.TrusteeFields fields, int offset, int limit, ISession session);
		LfdsAccountReferenceReader EnumDeniedLfdsAccounts(ISession session, int offset = 0, int limit = -1);
		LfdsAccountReferenceReader EnumDeniedLfdsAccounts(TrusteeInfo.TrusteeFields fields, int offset, int limit, ISession session);
		WindowsAccountReader EnumDeniedWindowsAccounts(ISession session, int offset = 0, int limit = -1);
		WindowsAccountReader EnumDeniedWindowsAccounts(TrusteeInfo.TrusteeFields fields, int offset, int limit, ISession session);
		LdapAccountReferenceReader EnumGrantedLdapAccounts(ISession session, int offset = 0, int limit = -1);
		LdapAccountReferenceReader EnumGrantedLdapAccounts(TrusteeInfo.TrusteeFields fields, int offset, int limit, ISession session);
		LfdsAccountReferenceReader EnumGrantedLfdsAccounts(ISession session, int offset = 0, int limit = -1);
		LfdsAccountReferenceReader EnumGrantedLfdsAccounts(TrusteeInfo.TrusteeFields fields, int offset, int limit, ISession session);
		WindowsAccountReader EnumGrantedWindowsAccounts(ISession session, int offset = 0, int limit = -1);
		WindowsAccountReader EnumGrantedWindowsAccounts(TrusteeInfo.TrusteeFields fields, int offset, int limit, ISession session);
		/// <summary>
		/// EnumGroups, EnumInheritedGroups and GetLinkedAccounts accept only AccountReference or
		/// LFIdentityReference keys.
		/// </summary>
		IAccountReferenceCollection EnumGroups(AccountReference acct, ISession session);
		IAccountReferenceCollection EnumGroups(LFIdentityReference ident, ISession session);
		IAccountReferenceCollection EnumInheritedGroups(AccountReference acct, ISession session);
		IAccountReferenceCollection EnumInheritedGroups(LFIdentityReference ident, ISession session);
		LdapAccountReferenceReader EnumSecuredLdapAccounts(ISession session, int offset = 0, int limit = -1);
		LdapAccountReferenceReader EnumSecuredLdapAccounts(TrusteeInfo.TrusteeFields fields, int offset, int limit, ISession session);
		LfdsAccountReferenceReader EnumSecuredLfdsAccounts(ISession session, int offset = 0, int limit = -1);
		LfdsAccountReferenceReader EnumSecuredLfdsAccounts(TrusteeInfo.TrusteeFields fields, int offset, int limit, ISession session);
		AssignedTagCollection GetAssignedTags(LFSecurityIdentifier sid, ISession session);
		/// <summary>
		/// Only the AccountReference and LFIdentityReference forms accept a prefixes sequence. The
		/// IdentityReference forms go no further than filter.
		/// </summary>
		ITrusteeAttributeCollection GetAttributes(AccountReference lfAcct, ISession session);
		ITrusteeAttributeCollection GetAttributes(AccountReference lfAcct, string filter, IEnumerable<string> prefixes, ISession session);
		ITrusteeAttributeCollection GetAttributes(AccountReference lfAcct, string filter, ISession session);
		ITrusteeAttributeCollection GetAttributes(IdentityReference ident, ISession session);
		ITrusteeAttributeCollection GetAttributes(IdentityReference ident, string filter, ISession session);
		ITrusteeAttributeCollection GetAttributes(LFIdentityReference ident, ISession session);
		ITrusteeAttributeCollection GetAttributes(LFIdentityReference ident, string filter, IEnumerable<string> prefixes, ISession session);
		ITrusteeAttributeCollection GetAttributes(LFIdentityReference ident, string filter, ISession session);
		/// <summary>
		/// Takes one identifier and returns one result. The Batch forms above take a sequence of
		/// the same two identifier types and return a List.
		/// </summary>
		EffectiveAccessTokenInfo GetEffectiveAccessTokenInfo(LFSecurityIdentifier sid, ISession session);
		EffectiveAccessTokenInfo GetEffectiveAccessTokenInfo(SecurityIdentifier sid, ISession session);
		/// <summary>
		/// Returns the same ITrusteeInfo type as GetInfo, but only for AccountReference and
		/// LFSecurityIdentifier keys, and with no fields parameter.
		/// </summary>
		ITrusteeInfo GetEffectiveSecurity(AccountReference lfIdent, ISession session);
		ITrusteeInfo GetEffectiveSecurity(LFSecurityIdentifier sid, ISession session);
		/// <exception cref="T:System.Net.WebException">On network error</exception>
		/// <exception cref="T:MileVia.Data.Serialization.SerializationException">If anything bad happens serializing objects to send to the server</exception>
		/// <exception cref="T:Obnevio.RepositoryAccess.Foundation.ObnevioException">If the server returns an error</exception>
		ITrusteeInfo GetInfo(AccountReference lfIdent, ISession session);
		/// <exception cref="T:System.Net.WebException">On network error</exception>
		/// <exception cref="T:MileVia.Data.Serialization.SerializationException">If anything bad happens serializing objects to send to the server</exception>
		/// <exception cref="T:Obnevio.RepositoryAccess.Foundation.ObnevioException">If the server returns an error</exception>
		ITrusteeInfo GetInfo(AccountReference lfIdent, TrusteeInfo.TrusteeFields fields, ISession session);
		/// <summary>
		/// The IdentityReference and SecurityIdentifier forms of GetInfo follow the same
		/// static-type overload rule as DeleteSecurity.
		/// </summary>
		ITrusteeInfo GetInfo(IdentityReference ident, ISession session);
		ITrusteeInfo GetInfo(int trusteeId, ISession session);
		/// <summary>
		/// TrusteeFields overloads exist for the AccountReference, numeric id, LFIdentityReference,
		/// LFSecurityIdentifier, name, and name-plus-organization keys. The IdentityReference and
		/// SecurityIdentifier lookups have none.
		/// </summary>
		ITrusteeInfo GetInfo(int trusteeId, TrusteeInfo.TrusteeFields fields, ISession session);
		ITrusteeInfo GetInfo(LFIdentityReference ident, ISession session);
		ITrusteeInfo GetInfo(LFIdentityReference ident, TrusteeInfo.TrusteeFields fields, ISession session);
		ITrusteeInfo GetInfo(LFSecurityIdentifier sid, ISession session);
		ITrusteeInfo GetInfo(LFSecurityIdentifier sid, TrusteeInfo.TrusteeFields fields, ISession session);
		ITrusteeInfo GetInfo(SecurityIdentifier sid, ISession session);
		/// <summary>
		/// The name-plus-organization forms take a second string. GetInfo(name, session) has one
		/// fewer argument, so it never reaches them.
		/// </summary>
		ITrusteeInfo GetInfo(string trusteeName, ISession session);
		/// <exception cref="T:System.Net.WebException">On network error</exception>
		/// <exception cref="T:MileVia.Data.Serialization.SerializationException">If anything bad happens serializing objects to send to the server</exception>
		/// <exception cref="T:Obnevio.RepositoryAccess.Foundation.ObnevioException">If the server returns an error</exception>
		ITrusteeInfo GetInfo(string lfdsTrusteeName, string organization, ISession session);
		/// <exception cref="T:System.Net.WebException">On network error</exception>
		/// <exception cref="T:MileVia.Data.Serialization.SerializationException">If anything bad happens serializing objects to send to the server</exception>
		/// <exception cref="T:Obnevio.RepositoryAccess.Foundation.ObnevioException">If the server returns an error</exception>
		ITrusteeInfo GetInfo(string lfdsTrusteeName, string organization, TrusteeInfo.TrusteeFields fields, ISession session);
		/// <exception cref="T:System.Net.WebException">On network error</exception>
		/// <exception cref="T:MileVia.Data.Serialization.SerializationException">If anything bad happens serializing objects to send to the server</exception>
		/// <exception cref="T:Obnevio.RepositoryAccess.Foundation.ObnevioException">If the server returns an error</exception>
		ITrusteeInfo GetInfo(string trusteeName, TrusteeInfo.TrusteeFields fields, ISession session);
		IAccountReferenceCollection GetLinkedAccounts(AccountReference acct, ISession session);
		IAccountReferenceCollection GetLinkedAccounts(LFIdentityReference ident, ISession session);
		WatermarkCollection GetWatermarks(LFSecurityIdentifier sid, ISession session);
		void RemoveWatermark(LFSecurityIdentifier sid, string oldWatermark, ISession session);
		/// <summary>
		/// Dictionary keys are unique, so one call carries at most one change per attribute name.
		/// There is no IdentityReference or LFSecurityIdentifier form.
		/// </summary>
		void SetAttributes(LFIdentityReference ident, Dictionary<string, string> changes, ISession session);
		void SetAttributes(AccountReference lfAcct, Dictionary<string, string> changes, ISession session);
		/// <summary>
		/// SetInfo is keyed by AccountReference, numeric id or name. These are the same keys the
		/// matching GetInfo overloads accept, so an object read by one of them can be passed back
		/// with the same key.
		/// </summary>
		void SetInfo(AccountReference acctRef, ITrusteeInfo info, ISession session);
		void SetInfo(int trusteeId, ITrusteeInfo info, ISession session);
		void SetInfo(string trusteeName, ITrusteeInfo info, ISession session);
		void UnassignTag(AccountReference acctRef, int tagId, ISession session);
	}

	/// <summary>
	/// Carries both LFSid and Sid, so either identifier form is available for the factory overloads
	/// that need one.
	/// </summary>
	public interface ITrusteeInfo : IObnevioObject
	{
		/// <summary>
		/// Only six properties here have setters: AuditMaskAssigned, the two audit masks,
		/// FeatureRights, ReadOnlyAccess and Privileges. All identity, login, Ldap, Lfds, license,
		/// link and tag data is read-only.
		/// </summary>
		bool AuditMaskAssigned { get; set; }
		AuditClasses FailureAuditMask { get; set; }
		LFSecurityIdentifier LFSid { get;  }
		SecurityIdentifier Sid { get; }

		FeatureRights FeatureRights { get; set; }
		DateTime LastLogOn { get; }

		DateTime LastLogOnUtc { get;  }

		DateTime LastLogOut { get; }

		DateTime LastLogOutUtc { get; }

		string LdapDistinguishedName { get; }

		string LdapFriendlyName { get; }

		bool IsSecured { get; }

		bool IsObnevioAccount { get; }

		bool IsLdapUser { get; }

		bool IsLfdsUser { get; }
		
		string LfdsName { get; }

		string LfdsOrganization { get; }

		bool ReadOnlyAccess { get; set; }

		Privileges Privileges { get; set; }

		TrusteeType TrusteeType { get; }
		
		NamedUserStatus NamedUserStatus { get; }
		
		AccountReferenceCollection LinkedAccounts { get; }

		string NamedUserLicenseName { get; }

		
		AssignedTagCollection Tags { get; }

		AuditClasses SuccessAuditMask { get; set; }
		
		/// <summary>
		/// Watermark and tag edits on this object take no session or key. RemoveWatermark and
		/// UnassignTag return a bool here, while the factory forms return void.
		/// </summary>
		void AddWatermark(string watermark);

		void AssignTag(AssignedTag tagReference);

		void AssignTag(TagInfo tagInfo);

		void Delete(); 

		ITrusteeAttributeCollection GetAttributes();

		ITrusteeAttributeCollection GetAttributes(string filter);

		WatermarkCollection GetWatermarks();

		bool HasAllFeatureRights(FeatureRights fr);

		bool HasAllPrivileges(Privileges pr);

		bool HasAnyFeatureRights(FeatureRights fr);

		bool HasAnyPrivileges(Privileges pr);

		bool HasFailureAuditMask(AuditClasses auditmask);

		bool HasSuccessAuditMask(AuditClasses auditmask);

		/// <summary>
		/// Takes the same TrusteeInfo.TrusteeFields type that the factory GetInfo overloads accept,
		/// plus a keepChanges flag.
		/// </summary>
		void Refresh(TrusteeInfo.TrusteeFields fields, bool keepChanges);

		bool RemoveWatermark(string watermark);

		bool UnassignTag(AssignedTag tagReference);

		bool UnassignTag(TagInfo tagInfo);
	}
}
