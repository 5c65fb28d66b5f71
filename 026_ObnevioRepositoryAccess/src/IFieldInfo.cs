using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using MileVia.Security.Principal;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// This interface describes access to a specific field in a repository, and allows the field or its security to be modified.
    /// </summary>
    public interface IFieldInfo : ISerializable, IObnevioObject
    {
        /// <summary>
        /// Constraint and ConstraintError are separate settable strings. Refresh(false) resets both
        /// to an empty string.
        /// </summary>
        string Constraint { get; set; }

        string ConstraintError { get; set; }

        /// <summary>
        /// The number of templates that have this field associated with them.
        /// </summary>
        int ContainingTemplateCount { get; }

        string Currency { get; set; }

        object DefaultValue { get; set; }

        string Description { get; set; }

        /// <summary>
        /// Retrieve the type of this field
        /// </summary>
        FieldType FieldType { get; }

        /// <summary>
        /// Get internal field type attributes. Only flag available is FF_LIST_ALL.  Check Field.h for full list of attributes.
        /// </summary>
        int Flags { get; }

        /// <summary>
        /// The field format define how the field should be interpreted by the application.
        /// It can be URL/Email/x509.
        /// </summary>
        FieldFormat Format { get; set; }

        /// <summary>
        /// <para>Gets or sets the regex format of this field.</para>
        /// Field format pattern is required to determine whether or not the field value is in valid format. This
        /// pattern is used by the client to match the field value with a validity check. See https://www.w3schools.com/php/php_regex.asp for more information
        /// </summary>
        string FormatPattern { get; set; }

        /// <summary>
        /// If value list enabled, possible values for this template will be hidden in the UI.
        /// </summary>
        bool HideListValues { get; set; }

        bool AutoExtract { get; set; }

        /// <summary>
        /// Retrieve the ID of this field
        /// </summary>
        int Id { get; }

        bool IsExpunged { get; }

        /// <summary>
        /// Checks if the datbase index for this field is active
        /// </summary>
        bool IsIndexed { get; set; }

        /// <summary>
        /// Settable alongside IsIndexed. Refresh(false) resets both to false.
        /// </summary>
        bool IsIndexedForReporting { get; set; }

        /// <summary>
        /// Retrieves whether or not any field properties have been modifield but not saved to the Obnevio Repository
        /// </summary>
        bool IsModified { get; }

        /// <summary>
        /// If true, this field can have more than one value
        /// </summary>
        bool IsMultiValue { get; set; }

        /// <summary>
        /// IsNew and IsModified are read-only flags. Save and Refresh(keepChanges) are the members
        /// that act on pending changes.
        /// </summary>
        bool IsNew { get; }

        /// <summary>
        /// If true, this field will be required for all templates
        /// </summary>
        bool IsRequired { get; set; }

        /// <summary>
        /// Refresh(false) resets this to 0.
        /// </summary>
        int Length { get; set; }

        /// <summary>
        /// Sets or retrieves the name of this field.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Retrieves whether or not there will be a warning if there are blanks in the field values.
        /// </summary>
        bool WarnIfBlank { get; set; }

        /// <summary>
        /// Changes the data type of a field.
        /// </summary>
        /// <param name="newType">the new type to convert to</param>
        /// <remarks>
        /// If the field has <i> ever </i> been indexed in the past, changing the field type will return an <see cref="LSAPIException" /> error Error_Disallowed (20014).
        /// <para />
        /// This API is intended to be used to change the field data type for a LONG_INTEGER (LI) to a DOUBLE_INTEGER (DI), or visa versa, which would not require data manipulation to retain the values of existing indexed entries with that field.
        /// <para />
        /// If this API is being called to convert from an integer type to a double type and the current or new type has ever been indexed in the past (even if it has been removed since), an LSAPIException exception will be thrown with error LSAPIException.Error_Disallowed (20014 / 0x00004E1E).
        /// </remarks>
        void ChangeType(FieldType newType);

        /// <summary>
        /// Deletes this field.
        /// </summary>
        void Delete();

        FieldSecurity GetAccessControl();

        [System.Obsolete("This API only supports AccountReference objects. To specify MileVia.Security.Principal.LFIdentityReference objects, please use GetAclDisplayRights(MileVia.Security.Principal.LFIdentityReference) instead.")]
        FieldRights GetAclDisplayRights(AccountReference lfAcct);

        FieldRights GetAclDisplayRights(LFIdentityReference ident);

        /// <summary>
        /// A method, unlike the ContainingTemplateCount property, so each call can do work.
        /// </summary>
        int GetAssignedEntryCount();

        /// <summary>
        /// Returns an array here. IFieldFactory.GetContainingTemplates returns an ICollection.
        /// </summary>
        TemplateInfo[] GetContainingTemplates();

        /// <summary>
        /// Returns the effective rights for the repository user to this field
        /// </summary>
        FieldRights GetEffectiveRights();

        [System.Obsolete("This API only supports AccountReference objects. To specify MileVia.Security.Principal.LFIdentityReference objects, please use GetEffectiveRights(MileVia.Security.Principal.LFIdentityReference) instead.")]
        FieldRights GetEffectiveRights(AccountReference lfAcct);

        FieldRights GetEffectiveRights(LFIdentityReference ident);

        /// <summary>
        /// Paired with SetItemList below. Refresh(false) clears the item list.
        /// </summary>
        FieldItemList GetItemList();

        /// <summary>
        /// The new modifier hides ISerializable.GetObjectData, which has the same signature.
        /// </summary>
        new void GetObjectData(SerializationInfo info, StreamingContext context);

        /// <summary>
        /// This method refreshes the name, description, type, template count and shared security of the field.  Optionally, the established changes are maintained.  The remaining properties are retained if the field was refreshed previously using another variant of the Refresh method.  The remaining properties are not retained when Refresh(false) is used, and are initialized as follows:<para/><para />
        /// ConstraintError = "";<para />
        /// Length = 0;<para />
        /// IsRequired = false;<para />
        /// DefaultValue = null;<para />
        /// Format = 0; //None<para />
        /// IsIndexed = false;<para />
        /// IsIndexedForReporting = false;<para />
        /// ItemList.Clear();<para />
        /// Constraint = "";<para />
        /// HideListValues = false;<para />
        /// WarnIfBlank = false;<para />
        /// Currency = Locale.Current.CurrencySymbol;
        /// </summary>
        void Refresh(bool keepChanges);

        void Save();

        void SetAccessControl(FieldSecurity fieldSecurity);

        /// <summary>
        /// Takes any IEnumerable&lt;string&gt;, so any sequence of strings can be passed.
        /// </summary>
        void SetItemList(IEnumerable<string> list);

        string ValueToString(object value);

        /// <summary>
        /// The one-argument overload takes no locale.
        /// </summary>
        string ValueToString(object value, ILfLocale locale);
    }
}
