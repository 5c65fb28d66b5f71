using Obnevio.RepositoryAccess.Data;
using MileVia.Security.Principal;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    ///   The Obnevio repository's static interface to field operations.
    /// </summary>
    public class FieldFactory : IFieldFactory
    {
        /// <summary>
        /// Gets the display rights for each field-LF account pair in the given collections.
        /// </summary>
        /// <param name="fieldIds">Specifies the field IDs.</param>
        /// <param name="lfAccts">Specifies the LF accounts.</param>
        /// <returns>A dictionary containing the display right values for each field-LF account pair at the key [fieldId][lfAcct].</returns>
        public Dictionary<int, Dictionary<AccountReference, int>> BatchGetAclDisplayRights(IEnumerable<int> fieldIds, IEnumerable<AccountReference> lfAccts, ISession session)
        {
            // Every member of this class forwards to the static Field API with the same arguments.
            // Validation and exceptions all come from that API, and this class adds no caching or
            // state.
            return Field.BatchGetAclDisplayRights(fieldIds, lfAccts, session);
        }

        /// <summary>
        /// Gets the display rights for each field-SID pair in the given collections.
        /// </summary>
        /// <param name="fieldIds">Specifies the field IDs.</param>
        /// <param name="sids">Specifies the Windows SIDs.</param>
        /// <returns>A dictionary containing the display right values for each field-SID pair at the key [fieldId][LFSecurityIdentifier].</returns>
        public Dictionary<int, Dictionary<LFSecurityIdentifier, int>> BatchGetAclDisplayRights(IEnumerable<int> fieldIds, IEnumerable<LFSecurityIdentifier> sids, ISession session)
        {
            // This is the SID overload; each inner dictionary is keyed by the same identifier
            // objects the caller passed.
            return Field.BatchGetAclDisplayRights(fieldIds, sids, session);
        }

        /// <summary>
        /// Gets the display right for the custom-field defaults ACL for each LF account in the IEnumerable.
        /// If the account has an explicit ACL entry, the entry will be used; if it has a pseudo-entry, it will not.
        /// </summary>
        /// <param name="lfAccts">Specifies the LF accounts.</param>
        /// <returns>A dictionary containing the display right values for each LF Account in the IEnumerable.</returns>
        public Dictionary<AccountReference, int> BatchGetDefaultAclDisplayRights(IEnumerable<AccountReference> lfAccts, ISession session)
        {
            // These rights are read from the custom-field defaults ACL, not from any single
            // field's ACL.
            return Field.BatchGetDefaultAclDisplayRights(lfAccts, session);
        }

        /// <summary>
        /// Gets the display right for the custom-field defaults ACL for each LFSecurityIdentifier in the IEnumerable.
        /// If the account has an explicit ACL entry, the entry will be used; if it has a pseudo-entry, it will not.
        /// </summary>
        /// <param name="sids">Specifies the Windows SIDs.</param>
        /// <returns>A dictionary containing the display right values for each LF Account in the IEnumerable.</returns>
        public Dictionary<LFSecurityIdentifier, int> BatchGetDefaultAclDisplayRights(IEnumerable<LFSecurityIdentifier> sids, ISession session)
        {
            return Field.BatchGetDefaultAclDisplayRights(sids, session);

        }

        /// <summary>
        /// Gets the effective rights for each field-LF account pair in the given collections.
        /// </summary>
        /// <param name="fieldIds">Specifies the field IDs.</param>
        /// <param name="lfAccts">Specifies the LF accounts.</param>
        /// <returns>A dictionary containing the effective right values for each field-LF account pair at the key [fieldId][lfAcct]</returns>
        public Dictionary<int, Dictionary<AccountReference, int>> BatchGetEffectiveRights(IEnumerable<int> fieldIds, IEnumerable<AccountReference> lfAccts, ISession session)
        {
            // The result has two levels, keyed by field ID first and account second. For 2 fields
            // and 3 accounts, expect 2 outer entries holding 3 entries each.
            return Field.BatchGetEffectiveRights(fieldIds, lfAccts, session);
        }

        /// <summary>
        /// Gets the effective rights for each field-SID pair in the given collections.
        /// </summary>
        /// <param name="fieldIds">Specifies the field IDs.</param>
        /// <param name="sids">Specifies the Windows SIDs.</param>
        /// <returns>A dictionary containing the effective right values for each field-SID pair at the key [fieldId][LFSecurityIdentifier]</returns>
        public Dictionary<int, Dictionary<LFSecurityIdentifier, int>> BatchGetEffectiveRights(IEnumerable<int> fieldIds, IEnumerable<LFSecurityIdentifier> sids, ISession session)
        {
            // Inner keys are LFSecurityIdentifier, so lookups depend on that type's equality.
            return Field.BatchGetEffectiveRights(fieldIds, sids, session);
        }

        /// <summary>
        ///   Creates a field using the specified FieldInfo.
        /// </summary>
        /// <param name="info">
        ///   The FieldInfo which represents the field to create.
        /// </param>
        /// <param name="autoRename">
        ///   Whether or not the field should be autorenamed in case a field with
        ///   the same name already exists.
        /// </param>
        /// <returns>
        ///   A FieldInfo representing the created field.
        /// </returns>
        public IFieldInfo Create(IFieldInfo info, bool autoRename, ISession session)
        {
            // The cast needs the concrete FieldInfo type. Any other IFieldInfo implementation,
            // such as a mock, throws InvalidCastException here instead of reaching the server.
            return Field.Create((FieldInfo)info, autoRename, session);
        }

        /// <summary>
        ///   Deletes the field with the specified ID.
        /// </summary>
        /// <param name="fieldId">
        ///   The ID of the field to delete.
        /// </param>
        /// <exception cref="ArgumentException">
        ///   Invalid field ID (CR_BAD_FIELD_ID)
        /// </exception>
        /// <exception cref="FieldInUseException">
        ///   Field in use (CR_FIELD_IN_USE)
        /// </exception>
        public void Delete(int fieldId, ISession session)
        {
            // Deleting a field still used by a template raises FieldInUseException, according to
            // the doc comment.
            Field.Delete(fieldId, session);
        }

        /// <summary>
        ///   Deletes the field with the specified name.
        /// </summary>
        /// <param name="fieldName">
        ///   The name of the field to delete. The name is case insensitive.
        /// </param>
        /// <exception cref="ArgumentException">
        ///   Field name not found (CR_BAD_FIELD_NAME)
        /// </exception>
        /// <exception cref="FieldInUseException">
        ///   Field in use (CR_FIELD_IN_USE)
        /// </exception>
        public void Delete(string fieldName, ISession session)
        {
            // The name lookup ignores case, so "Amount" and "amount" delete the same field.
            Field.Delete(fieldName, session);
        }

        /// <summary>
        ///   Gets an enumerator for the fields for this repository.
        /// </summary>
        /// <returns>
        ///   An IFieldInfoReader interface used to enumerate the fields.
        /// </returns>
        public IFieldInfoReader EnumAll(ISession session)
        {
            // The returned reader enumerates from the repository; callers own it and should
            // dispose it if it is disposable.
            return Field.EnumAll(session);
        }

        /// <summary>
        ///   Returns an enumeration of the production, non-production, or all fields.
        /// </summary>
        /// <param name="type">
        ///   Specifies whether the enumeration should contain production, non-production fields, or all fields.
        /// </param>
        /// <returns>
        ///   An IFieldInfoReader interface used to enumerate the template fields.
        /// </returns>
        public IFieldInfoReader Enumerate(FieldCollectionType type, ISession session)
        {
            // Unlike EnumAll, this can limit the enumeration to production or non-production
            // fields.
            return Field.Enumerate(type, session);
        }

        /// <summary>
        ///   Provides low-level access to a security ACL associated with a field.
        /// </summary>
        /// <param name="fieldId">
        ///   The ID of the field whose security ACL to get.
        /// </param>
        /// <returns>
        ///   A FieldSecurity object providing low-level access to the
        ///   specified field's security ACL.
        /// </returns>
        public FieldSecurity GetAccessControl(int fieldId, ISession session)
        {
            // Each call returns a separate ACL object. Changes to it stay local until they are
            // passed back to SetAccessControl.
            return Field.GetAccessControl(fieldId, session);
        }

        /// <summary>
        ///   Gets the security access control list of a field.
        /// </summary>
        /// <param name="fieldName">
        ///   The name of the field whose security access control list to obtain.
        /// </param>
        /// <returns>
        ///   A FieldSecurity object representing the security access control
        ///   list of the field.
        /// </returns>
        public FieldSecurity GetAccessControl(string fieldName, ISession session)
        {
            // This is the name-based form of the ID overload above; the field name is resolved by
            // the static API.
            return Field.GetAccessControl(fieldName, session);
        }

        /// <summary>
        ///   Gets the display rights for a given field and Obnevio account.
        /// </summary>
        /// <param name="fieldId">
        ///   Specifies the ID of the field.
        /// </param>
        /// <param name="lfAcct">
        ///   Specifies the Obnevio account for which the rights are returned.
        /// </param>
        /// <returns>
        ///   A collection of FieldRight objects representing the rights 
        ///   that can be displayed in the security access control list.
        /// </returns>
        public FieldRights GetAclDisplayRights(int fieldId, AccountReference lfAcct, ISession session)
        {
            // Display rights are the rights shown in the ACL editor, which can differ from
            // effective rights.
            return Field.GetAclDisplayRights(fieldId, lfAcct, session);
        }

        /// <summary>
        /// Gets the display rights for a given field and identity.
        /// </summary>
        /// <param name="fieldId">Specifies the ID of the field.</param>
        /// <param name="ident">
        ///   Specifies the Windows security identifier for which the rights are returned.
        /// </param>
        /// <returns>
        ///   A collection of FieldRight objects representing the rights 
        ///   that can be displayed in the security access control list.
        /// </returns>
        public FieldRights GetAclDisplayRights(int fieldId, LFIdentityReference ident, ISession session)
        {
            // This overload accepts any LFIdentityReference, not only a SID.
            return Field.GetAclDisplayRights(fieldId, ident, session);
        }

        /// <summary>
        ///   Gets the display rights for a given field and Obnevio account.
        /// </summary>
        /// <param name="fieldName">
        ///   Specifies the name of the field.
        /// </param>
        /// <param name="lfAcct">
        ///   Specifies the Obnevio account for which the rights are returned.
        /// </param>
        /// <returns>
        ///   A collection of FieldRight objects representing the rights 
        ///   that can be displayed in the security access control list.
        /// </returns>
        public FieldRights GetAclDisplayRights(string fieldName, AccountReference lfAcct, ISession session)
        {
            // The field is looked up by name instead of by ID.
            return Field.GetAclDisplayRights(fieldName, lfAcct, session);
        }

        /// <summary>
        /// Gets the display rights for a given field and identity.
        /// </summary>
        /// <param name="fieldName">Specifies the name of the field.</param>
        /// <param name="ident">
        ///   Specifies the Windows security identifier for which the rights are returned.
        /// </param>
        /// <returns>
        ///   A collection of FieldRight objects representing the rights 
        ///   that can be displayed in the security access control list.
        /// </returns>
        public FieldRights GetAclDisplayRights(string fieldName, LFIdentityReference ident, ISession session)
        {
            // Both the field name and the identity are resolved by the static API.
            return Field.GetAclDisplayRights(fieldName, ident, session);
        }

        /// <summary>
        ///   Gets all the templates that contain a field.
        /// </summary>
        /// <param name="fieldId">
        ///   The ID of the field whose containing templates to get.
        /// </param>
        /// <returns>
        /// 	A collection of TemplateInfo objects representing containing templates.
        /// </returns>
        public ICollection<TemplateInfo> GetContainingTemplates(int fieldId, ISession session)
        {
            // The result lists template metadata only; it holds no field values.
            return Field.GetContainingTemplates(fieldId, session);
        }

        /// <summary>
        ///   Gets all the templates that contain a field.
        /// </summary>
        /// <param name="fieldName">
        ///   The name of the field whose containing templates to get.
        /// </param>
        /// <returns>
        ///     A collection of TemplateInfo objects representing containing templates.
        /// </returns>
        public ICollection<TemplateInfo> GetContainingTemplates(string fieldName, ISession session)
        {
            // This is the name-based form of the overload above.
            return Field.GetContainingTemplates(fieldName, session);
        }

        /// <summary>
        ///   Gets the security access control list for the repository custom-field defaults.
        /// </summary>
        /// <returns>
        ///   A FieldSecurity object representing the security access control list for the
        ///   repository custom-field defaults.
        /// </returns>
        public FieldSecurity GetDefaultAccessControl(ISession session)
        {
            // This ACL governs custom-field defaults, not any one field.
            return Field.GetDefaultAccessControl(session);
        }

        /// <summary>
        /// Gets the display rights for the custom-field defaults ACL and a given Obnevio account.
        /// </summary>
        /// <param name="lfAcct">Specifies the Obnevio account for which the rights are returned.</param>
        /// <returns>A FieldRights object representing the rights that can be displayed in the security access control list.</returns>
        public FieldRights GetDefaultAclDisplayRights(AccountReference lfAcct, ISession session)
        {
            // Rights are read from the defaults ACL for a single account.
            return Field.GetDefaultAclDisplayRights(lfAcct, session);
        }

        /// <summary>
        /// Gets the display rights for the default custom-field security ACL and a given identity.
        /// </summary>
        /// <param name="ident">
        ///   Specifies the Windows security identifier for which the rights are returned.
        /// </param>
        /// <returns>
        ///   A FieldRights object representing the rights that can be displayed in the security access control list.
        /// </returns>
        public FieldRights GetDefaultAclDisplayRights(LFIdentityReference ident, ISession session)
        {
            // This is the identity form of the defaults display-rights lookup.
            return Field.GetDefaultAclDisplayRights(ident, session);
        }

        /// <summary>
        /// Gets the user's rights for the custom-field defaults ACL.
        /// </summary>
        /// <returns>The effective rights for the ACL.</returns>
        public FieldRights GetDefaultEffectiveRights(ISession session)
        {
            // These rights belong to the session's own user; no account argument is taken.
            return Field.GetDefaultEffectiveRights(session);
        }

        /// <summary>
        /// Gets the user's rights for a given field.
        /// </summary>
        /// <param name="fieldId">Specifies the ID of the field.</param>
        /// <returns>The effective rights for the security access control list of the field.</returns>
        public FieldRights GetEffectiveRights(int fieldId, ISession session)
        {
            // Effective rights are evaluated for the user logged on through the session.
            return Field.GetEffectiveRights(fieldId, session);
        }

        /// <summary>
        /// Gets the user's rights for a given field.
        /// </summary>
        /// <param name="fieldName">Specifies the name of the field.</param>
        /// <returns>The effective rights for the ACL.</returns>
        public FieldRights GetEffectiveRights(string fieldName, ISession session)
        {
            // The field is looked up by name for the session user.
            return Field.GetEffectiveRights(fieldName, session);
        }

        /// <summary>
        /// Gets the  rights for a given field and account.
        /// </summary>
        /// <param name="fieldId">Specifies the ID of the field.</param>
        /// <param name="lfAcct">Specifies the Obnevio account for which the rights are returned.</param>     
        /// <returns>The effective rights for the given field and account.</returns>
        public FieldRights GetEffectiveRights(int fieldId, AccountReference lfAcct, ISession session)
        {
            // Rights are evaluated for the given account instead of the session user.
            return Field.GetEffectiveRights(fieldId, lfAcct, session);
        }

        /// <summary>
        /// Gets the  rights for a given field and identity.
        /// </summary>
        /// <param name="fieldId">Specifies the ID of the field.</param>
        /// <param name="ident">
        ///   Specifies the Windows security identifier for which the rights are returned.
        /// </param>
        /// <returns>
        ///   The effective rights for the given field and identity.
        /// </returns>
        public FieldRights GetEffectiveRights(int fieldId, LFIdentityReference ident, ISession session)
        {
            // Rights are evaluated for the given identity.
            return Field.GetEffectiveRights(fieldId, ident, session);
        }

        /// <summary>
        /// Gets the  rights for a given field and account.
        /// </summary>
        /// <param name="fieldName">Specifies the name of the field.</param>
        /// <param name="lfAcct">Specifies the Obnevio account for which the rights are returned.</param>     
        /// <returns>The effective rights for the given field and account.</returns>
        public FieldRights GetEffectiveRights(string fieldName, AccountReference lfAcct, ISession session)
        {
            // This is the name-based form of the account overload.
            return Field.GetEffectiveRights(fieldName, lfAcct, session);
        }

        /// <summary>
        /// Gets the  rights for a given field and identity.
        /// </summary>
        /// <param name="fieldName">Specifies the name of the field.</param>
        /// <param name="ident">
        ///   Specifies the Windows security identifier for which the rights are returned.
        /// </param>
        /// <returns>
        ///   The effective rights for the given field and identity.
        /// </returns>
        public FieldRights GetEffectiveRights(string fieldName, LFIdentityReference ident, ISession session)
        {
            // This is the name-based form of the identity overload.
            return Field.GetEffectiveRights(fieldName, ident, session);
        }

        /// <summary>
        /// Gets the values of all the custom-field defaults extended properties.
        /// </summary>
        /// <returns>
        /// A list of PropResponses representing the custom-field defaults extended properties.
        /// </returns>
        public List<PropResponse> GetExtendedProperties(ISession session)
        {
            // These are properties of the custom-field defaults, not of a single field.
            return Field.GetExtendedProperties(session);
        }

        /// <summary>
        /// Gets the values of the specified custom-field defaults extended properties.
        /// </summary>
        /// <param name="propertyNames">Specifies the names of the extended properties to get.</param>
        /// <returns>
        /// A list of PropResponses representing the specified custom-field defaults extended properties.
        /// </returns>
        public List<PropResponse> GetExtendedProperties(IList<PropValue> propertyNames, ISession session)
        {
            // Only the requested property names are looked up.
            return Field.GetExtendedProperties(propertyNames, session);
        }

        /// <summary>
        ///   Gets a FieldInfo object in the specified Repository.
        /// </summary>
        /// <param name="fieldId">
        ///   The ID of the field to get.
        /// </param>
        /// <returns>
        ///   A FieldInfo object with the specified field.
        /// </returns>
        public IFieldInfo GetInfo(int fieldId, ISession session)
        {
            // The returned object is typed through the interface, but the concrete type is
            // FieldInfo.
            return Field.GetInfo(fieldId, session);
        }

        /// <summary>
        ///   Gets a FieldInfo object in the specified Repository.
        /// </summary>
        /// <param name="fieldName">
        ///   The name of the field to get (case insensitive)
        /// </param>
        /// <returns>
        ///   A FieldInfo object representing the specfied field.
        /// </returns>
        /// <exception cref="ObnevioCOMException">
        ///   Bad Field Name
        /// </exception>
        public IFieldInfo GetInfo(string fieldName, ISession session)
        {
            // An unknown name raises ObnevioCOMException, according to the doc comment.
            return Field.GetInfo(fieldName, session);
        }

        /// <summary>
        /// Gets the value of all the extended properties of a field.
        /// </summary>
        /// <param name="fieldId">
        /// Specifies the ID of the field from which to retrieve extended properties.
        /// </param>
        /// <returns>
        /// A dictionary representing the field extended properties.
        /// </returns>
        public Dictionary<string, string> GetProperties(int fieldId, ISession session)
        {
            // All properties of the field come back as name-value pairs.
            return Field.GetProperties(fieldId, session);
        }

        /// <summary>
        /// Gets the value of the specified extended properties of a field. 
        /// </summary>
        /// <param name="fieldId">
        /// Specifies the ID of the field from which to retrieve extended properties.
        /// </param>
        /// <param name="propertyNames">Specifies the names of the extended properties to get.</param>
        /// <returns>
        /// A dictionary representing the specified field extended properties.
        /// </returns>
        public Dictionary<string, string> GetProperties(int fieldId, IList<string> propertyNames, ISession session)
        {
            // Only the named properties are returned.
            return Field.GetProperties(fieldId, propertyNames, session);
        }

        /// <summary>
        /// Initiates merging one or more fields into a new field. 
        /// </summary>
        /// <param name="sourceFields">
        /// Specifies the fields to be merged.
        /// </param>
        /// <param name="newFieldName">Specifies the name of the new field.</param>
        /// <param name="onConflict">
        /// Specifies how to resolve conflicts between the value sets of 
        /// multiple fields.
        /// </param>
        /// <param name="options">Specifies options for field merging.</param>
        /// <returns>
        /// The ID of the long operation created.
        /// </returns>
        public int MergeFields(IEnumerable<IFieldInfo> sourceFields, string newFieldName, FieldMergeResolutionStrategy onConflict, FieldMergeOptions options, ISession session)
        {
            // The casts are deferred by Select, so a non-FieldInfo element throws only when the
            // static API enumerates the sequence. Any work done before that point may already have
            // taken effect.
            return Field.MergeFields(sourceFields.Select(field => (FieldInfo)field), newFieldName, onConflict, options, session);
        }

        /// <summary>
        /// Initiates merging one or more fields into a new field. 
        /// </summary>
        /// <param name="sourceFields">
        /// Specifies the names of the fields to be merged.
        /// </param>
        /// <param name="newFieldName">Specifies the name of the new field.</param>
        /// <param name="onConflict">
        /// Specifies how to resolve conflicts between the value sets of 
        /// multiple fields.
        /// </param>
        /// <param name="options">Specifies options for field merging.</param>
        /// <returns>
        /// The ID of the long operation created.
        /// </returns>
        public int MergeFields(IEnumerable<string> sourceFields, string newFieldName, FieldMergeResolutionStrategy onConflict, FieldMergeOptions options, ISession session)
        {
            // The return value is a long-operation ID; the merge runs asynchronously and can be
            // tracked through the long operation API.
            return Field.MergeFields(sourceFields, newFieldName, onConflict, options, session);
        }

        /// <summary>
        /// Parses a type string and returns the enum value of the FieldType.
        /// </summary>
        /// <param name="str">
        /// The string that has the type in it.
        /// </param>
        /// <returns>
        /// The object representing a string's FieldType .
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// (CR_BAD_NULL_PARAM)
        /// </exception>
        /// <exception cref="ArgumentException">
        /// (CR_BAD_FIELD_TYPE)
        /// </exception>
        public FieldType ParseType(string str)
        {
            // A null string throws ArgumentNullException and an unknown type string throws
            // ArgumentException. No session is needed.
            return Field.ParseType(str);
        }

        /// <summary>
        ///   Sets or replaces the security ACL for a given field.
        /// </summary>
        /// <param name="fieldId">
        ///   The ID of the field for which to set or replace the security ACL.
        /// </param>
        /// <param name="fieldSecurity">
        ///   Specifies the new security ACL for the field.
        /// </param>
        public void SetAccessControl(int fieldId, FieldSecurity fieldSecurity, ISession session)
        {
            // This replaces the field's entire ACL with the given object.
            Field.SetAccessControl(fieldId, fieldSecurity, session);
        }

        /// <summary>
        ///   Sets or replaces the security access control list of a field.
        /// </summary>
        /// <param name="fieldName">
        ///   Specifies the name of the field that will have its security access
        ///   control list set or replaced.
        /// </param>
        /// <param name="fieldSecurity">
        ///   Specifies the FieldSecurity object representing the security access 
        ///   control list to set or replace.
        /// </param>
        public void SetAccessControl(string fieldName, FieldSecurity fieldSecurity, ISession session)
        {
            // This is the name-based form of the ID overload.
            Field.SetAccessControl(fieldName, fieldSecurity, session);
        }

        /// <summary>
        ///   Sets or replaces the security access control list for the repository
        ///   custom-field defaults.
        /// </summary>
        /// <param name="fieldSecurity">
        ///   Specifies the FieldSecurity object representing the new
        ///   security access control list for the repository custom-field defaults.
        /// </param>
        public void SetDefaultAccessControl(FieldSecurity fieldSecurity, ISession session)
        {
            // This replaces the defaults ACL as a whole.
            Field.SetDefaultAccessControl(fieldSecurity, session);
        }

        /// <summary>
        /// Sets values for a field's extended properties. 
        /// </summary>
        /// <param name="fieldId">
        /// The ID of the field whose extended properties to specify.
        /// </param>
        /// <param name="toSet">
        /// Specifies additional extended properties to add or overwrite.
        /// </param>
        /// <param name="toRemove">Specifies extended properties to remove.</param>
        public void SetProperties(int fieldId, IDictionary<string, string> toSet, IList<string> toRemove, ISession session)
        {
            // The same property name can appear in both toSet and toRemove; how the server
            // resolves that is decided by the static API.
            Field.SetProperties(fieldId, toSet, toRemove, session);
        }

        /// <summary>
        /// Creates a string representing the specified FieldType.
        /// </summary>
        /// <param name="type">
        /// The object being converted.
        /// </param>
        /// <returns>
        /// The string converted from the enumerated type.
        /// </returns>
        public string TypeToString(FieldType type)
        {
            // The string produced here round-trips through ParseType.
            return Field.TypeToString(type);
        }

        /// <summary>
        ///   Can be used to set the description, enforce unique constraint,
        ///   and enable unique autofill constraint.
        /// </summary>
        /// <param name="fieldId">
        ///   Specifies the unique identifier for the field whose information
        ///   is to be updated. The field's FieldType cannot be changed.
        /// </param>
        /// <param name="info">
        ///   Specifies the new information for the field.
        /// </param>
        public void Update(int fieldId, FieldInfo info, ISession session)
        {
            // This takes the concrete FieldInfo, unlike Create, so no cast is needed. The field's
            // FieldType cannot be changed by an update.
            Field.Update(fieldId, info, session);
        }

        /// <summary>
        ///   Creates a string representation of the specified value.
        /// </summary>
        /// <param name="value">
        ///   The value to format as a string.
        /// </param>
        /// <returns>
        ///   The string representation of the specified value.
        /// </returns>
        public string ValueToString(object value)
        {
            // The formatting is done locally and needs no session.
            return Field.ValueToString(value);
        }
    }
}
