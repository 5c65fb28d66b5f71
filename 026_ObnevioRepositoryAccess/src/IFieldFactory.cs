/*
 * Declares operations on repository fields addressed by field id or field name. All members except
 * the three string conversion helpers at the end take the ISession to run under. The interface
 * covers create, update and delete; access control for a field and the default access control;
 * effective and ACL display rights, singly or in batches; enumeration through IFieldInfoReader;
 * merging fields into a new one; named and extended properties; and conversion between FieldType
 * and strings.
 */
using System.Collections.Generic;
using Obnevio.RepositoryAccess.Records;
using MileVia.Security.Principal;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Allows lightweight access to fields, with information about a field only instantiated when needed.
    /// </summary>
    public interface IFieldFactory
    {
        IFieldInfo Create(IFieldInfo info, bool autoRename, ISession session);

        /// <summary>
        /// Update takes the concrete FieldInfo class, whereas Create takes IFieldInfo, so an
        /// IFieldInfo of another implementing type cannot be passed here without a cast.
        /// </summary>
        void Update(int fieldId, FieldInfo info, ISession session);

        void Delete(int fieldId, ISession session);

        void Delete(string fieldName, ISession session);

        IFieldInfo GetInfo(int fieldId, ISession session);

        IFieldInfo GetInfo(string fieldName, ISession session);

        FieldSecurity GetAccessControl(int fieldId, ISession session);

        FieldSecurity GetAccessControl(string fieldName, ISession session);

        void SetAccessControl(int fieldId, FieldSecurity fieldSecurity, ISession session);

        void SetAccessControl(string fieldName, FieldSecurity fieldSecurity, ISession session);

        FieldRights GetEffectiveRights(int fieldId, ISession session);

        FieldRights GetEffectiveRights(string fieldName, ISession session);

        FieldRights GetAclDisplayRights(int fieldId, AccountReference lfAcct, ISession session);

        /// <summary>
        /// Batch results are keyed by field id, then by account or SID, with int values rather than
        /// FieldRights.
        /// </summary>
        Dictionary<int, Dictionary<AccountReference, int>> BatchGetAclDisplayRights(IEnumerable<int> fieldIds, IEnumerable<AccountReference> lfAccts, ISession session);

        Dictionary<int, Dictionary<LFSecurityIdentifier, int>> BatchGetAclDisplayRights(IEnumerable<int> fieldIds, IEnumerable<LFSecurityIdentifier> sids, ISession session);

        FieldRights GetAclDisplayRights(int fieldId, LFIdentityReference ident, ISession session);

        FieldRights GetAclDisplayRights(string fieldName, AccountReference lfAcct, ISession session);

        FieldRights GetAclDisplayRights(string fieldName, LFIdentityReference ident, ISession session);

        FieldRights GetEffectiveRights(int fieldId, AccountReference lfAcct, ISession session);

        Dictionary<int, Dictionary<AccountReference, int>> BatchGetEffectiveRights(IEnumerable<int> fieldIds, IEnumerable<AccountReference> lfAccts, ISession session);

        Dictionary<int, Dictionary<LFSecurityIdentifier, int>> BatchGetEffectiveRights(IEnumerable<int> fieldIds, IEnumerable<LFSecurityIdentifier> sids, ISession session);

        FieldRights GetEffectiveRights(int fieldId, LFIdentityReference ident, ISession session);

        FieldRights GetEffectiveRights(string fieldName, AccountReference lfAcct, ISession session);

        FieldRights GetEffectiveRights(string fieldName, LFIdentityReference ident, ISession session);

        /// <summary>
        /// The default access control methods take no field id, so they act on no single field.
        /// </summary>
        FieldSecurity GetDefaultAccessControl(ISession session);

        void SetDefaultAccessControl(FieldSecurity fieldSecurity, ISession session);

        FieldRights GetDefaultEffectiveRights(ISession session);

        FieldRights GetDefaultAclDisplayRights(AccountReference lfAcct, ISession session);

        /// <summary>
        /// With no field dimension, the batch default rights results are single-level dictionaries
        /// keyed by account or SID.
        /// </summary>
        Dictionary<AccountReference, int> BatchGetDefaultAclDisplayRights(IEnumerable<AccountReference> lfAccts, ISession session);

        Dictionary<LFSecurityIdentifier, int> BatchGetDefaultAclDisplayRights(IEnumerable<LFSecurityIdentifier> sids, ISession session);

        FieldRights GetDefaultAclDisplayRights(LFIdentityReference ident, ISession session);

        /// <summary>
        /// EnumAll takes only the session, while Enumerate also takes a FieldCollectionType; both
        /// return an IFieldInfoReader.
        /// </summary>
        IFieldInfoReader EnumAll(ISession session);

        IFieldInfoReader Enumerate(FieldCollectionType type, ISession session);

        ICollection<TemplateInfo> GetContainingTemplates(int fieldId, ISession session);

        ICollection<TemplateInfo> GetContainingTemplates(string fieldName, ISession session);

        /// <summary>
        /// MergeFields accepts the source fields either as IFieldInfo objects or as names, together
        /// with the new field name, a conflict strategy and options, and returns an int.
        /// </summary>
        int MergeFields(IEnumerable<IFieldInfo> sourceFields, string newFieldName, FieldMergeResolutionStrategy onConflict, FieldMergeOptions options, ISession session);

        int MergeFields(IEnumerable<string> sourceFields, string newFieldName, FieldMergeResolutionStrategy onConflict, FieldMergeOptions options, ISession session);

        #region Properties

        /// <summary>
        /// GetProperties returns all properties or only the requested names, and SetProperties
        /// applies the additions in toSet and the removals in toRemove in one call.
        /// </summary>
        Dictionary<string, string> GetProperties(int fieldId, ISession session);

        Dictionary<string, string> GetProperties(int fieldId, IList<string> propertyNames, ISession session);

        void SetProperties(int fieldId, IDictionary<string, string> toSet, IList<string> toRemove, ISession session);

        List<PropResponse> GetExtendedProperties(ISession session);

        List<PropResponse> GetExtendedProperties(IList<PropValue> propertyNames, ISession session);

        #endregion Properties

        #region Field handling

        /// <summary>
        /// TypeToString and ParseType convert in opposite directions between FieldType and string.
        /// </summary>
        string TypeToString(FieldType type);

        FieldType ParseType(string str);

        /// <summary>
        /// This factory-level ValueToString takes no locale argument.
        /// </summary>
        string ValueToString(object value);

        #endregion Field handling
    }
}
