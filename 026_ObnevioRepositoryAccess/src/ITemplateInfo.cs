using Obnevio.RepositoryAccess.Common;
using System.Runtime.Serialization;
using System.Security.Principal;

namespace Obnevio.RepositoryAccess;

/// <summary>
/// Represents a template info.
/// </summary>
public interface ITemplateInfo : ISecureObnevioObject
{
    /// <summary>
    /// Gets FieldInfo at a position.
    /// </summary>
    /// <param name="position">The position.</param>
    /// <returns>The field.</returns>
    IFieldInfo this[int position] { get; }

    /// <summary>
    /// Gets FieldInfo of a column.
    /// </summary>
    /// <param name="fieldName">The name of the field</param>
    /// <returns>The field.</returns>
    IFieldInfo this[string fieldName] { get; }

    /// <summary>
    /// Gets or sets the template color.
    /// </summary>
    LfColor? Color { get; set; }

    /// <summary>
    /// Gets or sets the description of the template.
    /// </summary>
    string Description { get; set; }

    /// <summary>
    /// Gets the number of fields associated with this template.
    /// </summary>
    int FieldCount { get; }

    /// <summary>
    /// Gets the list of metadata fields to include in this template.
    /// </summary>
    IFieldInfo[] Fields { get; }

    /// <summary>
    /// Gets the system-generated unique identifier of a TemplateInfo object.
    /// </summary>
    int Id { get; }

    /// <summary>
    /// Gets or sets the name of the template.
    /// </summary>
    string Name { get; set; }

    /// <summary>
    /// Adds a metadata field to the template.
    /// </summary>
    /// <param name="fieldName">The name of a metadata field.</param>
    IFieldInfo AddField(string fieldName);

    /// <summary>
    /// Clears the template of metadata fields.
    /// </summary>
    void ClearFields();

    /// <summary>
    /// Checks to see if the template has the field in its Fields.
    /// </summary>
    /// <param name="fieldName">The field name.</param>
    /// <returns><see langword="true"/> if the field is in the template's Fields.</returns>
    bool ContainsField(string fieldName);

    /// <summary>
    /// Deletes this template
    /// </summary>
    void Delete();

    /// <summary>
    /// Reads the security of this template.
    /// </summary>
    TemplateSecurity GetAccessControl();

    /// <summary>
    /// ACL display rights of the given account on this template.
    /// </summary>
    TemplateRights GetAclDisplayRights(AccountReference lfAcct);

    TemplateRights GetAclDisplayRights(IdentityReference ident);

    TemplateRights GetAclDisplayRights(MileVia.Security.Principal.LFIdentityReference ident);

    /// <summary>
    /// Number of entries this template is assigned to.
    /// </summary>
    int GetAssignedEntryCount();

    /// <summary>
    /// Effective rights of the current user.
    /// </summary>
    TemplateRights GetEffectiveRights();

    TemplateRights GetEffectiveRights(AccountReference lfAcct);

    TemplateRights GetEffectiveRights(MileVia.Security.Principal.LFIdentityReference ident);

    /// <summary>
    /// Gets the template field group index for a given position.
    /// </summary>
    /// <param name="position">The position.</param>
    /// <returns>The template field group index.</returns>
    int GetFieldGroupId(int position);

    /// <summary>
    /// Gets the template field group index for a given field.
    /// </summary>
    /// <param name="fieldName">The name of the field.</param>
    /// <returns>The template field group index.</returns>
    int GetFieldGroupId(string fieldName);

    /// <summary>
    /// Name of a field group, looked up by group ID.
    /// </summary>
    string GetFieldGroupNameById(int groupId);

    /// <summary>
    /// Gets the template local flags for a given position.
    /// </summary>
    /// <param name="position">The position.</param>
    /// <returns>The template local flags.</returns>
    int GetFieldLocalFlags(int position);

    /// <summary>
    /// Gets the template local flags for a given field.
    /// </summary>
    /// <param name="fieldName">The field name.</param>
    /// <returns>The template local flags.</returns>
    int GetFieldLocalFlags(string fieldName);

    /// <summary>
    /// Returns the form logic rules of this template.
    /// </summary>
    IFormLogicRuleInfo[] GetFormLogicRules();

    /// <summary>
    /// Gets the data for the object.
    /// </summary>
    /// <param name="info">The serialization information.</param>
    /// <param name="context">The streaming context.</param>
    void GetObjectData(SerializationInfo info, StreamingContext context);

    /// <summary>
    /// True when this template has form logic rules.
    /// </summary>
    bool HasFormLogicRules();

    /// <summary>
    /// Inserts a new Field at the specified position into this Template.
    /// </summary>
    /// <param name="position">The zero-based index at which the item should be inserted.</param>
    /// <param name="fieldName">The unique name of the LFFieldInfo to be added.</param>
    IFieldInfo InsertField(int position, string fieldName);

    /// <summary>
    /// Returns whether a field is required to be populated when template is applied.
    /// </summary>
    /// <param name="position">Zero-based index at which the item should be checked.</param>
    bool IsFieldRequiredForTemplate(int position);

    /// <summary>
    /// Returns whether a field is required to be populated when template is applied.
    /// </summary>
    /// <param name="fieldName">Unique name of the LFFieldInfo to be checked.</param>
    bool IsFieldRequiredForTemplate(string fieldName);

    /// <summary>
    /// Moves a field within the template's fields.
    /// </summary>
    /// <param name="fieldName">The name of the field to move.</param>
    /// <param name="newPosition">The new position within the template's fields.</param>
    /// <returns>The old position of the item.</returns>
    int MoveField(string fieldName, int newPosition);

    /// <summary>
    /// Moves a field within the template's fields.
    /// </summary>
    /// <param name="oldPosition">The position of the field to move.</param>
    /// <param name="newPosition">The new position within the template's fields.</param>
    /// <returns>The old position of the item.</returns>
    int MoveFieldAt(int oldPosition, int newPosition);

    /// <summary>
    /// Gets the index of a field within the template, or -1 if not exists.
    /// </summary>
    /// <param name="fieldName">The name of a field.</param>
    int PositionOfField(string fieldName);

    /// <summary>
    /// Refreshes the ITemplateInfo object updated values on the server.
    /// </summary>
    /// <param name="keepChanges"><see langword="true"/> to keep pending changes; otherwise, <see langword="false"/>.</param>
    void Refresh(bool keepChanges, bool preloadFields);

    /// <summary>
    /// Removes a field from the list of fields. There must be at lease 1 field left in the template.
    /// </summary>
    /// <param name="fieldName">The name of the field to remove.</param>
    /// <returns>True if the column was successfully removed; otherwise, returns false.</returns>
    bool RemoveField(string fieldName);

    /// <summary>
    /// Removes a field from the list of fields.
    /// </summary>
    /// <param name="position">The position within the template's fields.</param>
    void RemoveFieldAt(int position);

    /// <summary>
    /// Replaces the security of this template.
    /// </summary>
    void SetAccessControl(TemplateSecurity templateSecurity);

    /// <summary>
    /// Sets the template field group index for a given position.
    /// </summary>
    /// <param name="position">The position.</param>
    /// <param name="newId">The new field group index.</param>
    void SetFieldGroupId(int position, int newId);

    /// <summary>
    /// Sets the template field group index for a given field.
    /// </summary>
    /// <param name="fieldName">The name of the field.</param>
    /// <param name="newId">The new field group index.</param>
    void SetFieldGroupId(string fieldName, int newId);

    /// <summary>
    /// Renames a field group.
    /// </summary>
    void SetFieldGroupNameById(int groupId, string name);

    /// <summary>
    /// Sets specific information about a field for this template based on the field's position.
    /// </summary>
    /// <param name="position">The position.</param>
    /// <param name="newId">The new local flags.</param>
    void SetFieldLocalFlags(int position, int newId);

    /// <summary>
    /// Sets specific information about a field for this template based on the field's name.
    /// </summary>
    /// <param name="fieldName">The field name.</param>
    /// <param name="newId">The new local flags.</param>
    void SetFieldLocalFlags(string fieldName, int newId);

    /// <summary>
    /// Position-based form of SetFieldRequiredForTemplate.
    /// </summary>
    void SetFieldRequiredForTemplate(int position, bool isRequired);

    /// <summary>
    /// Sets whether a field is required to be populated when template is applied.
    /// </summary>
    /// <param name="fieldName">Unique name of the LFFieldInfo to be checked.</param>
    /// <param name="isRequired">True indicates that the field is required to be populated when template is applied.</param>
    void SetFieldRequiredForTemplate(string fieldName, bool isRequired);

    /// <summary>
    /// Description of the field that applies within this template only.
    /// </summary>
    string GetFieldLocalDescription(string fieldName);

    /// <summary>
    /// Sets the description of the field within this template only.
    /// </summary>
    void SetFieldLocalDescription(string fieldName, string description);
}
