using Obnevio.Metadata.ComponentModel;
using System;
using System.Collections.Generic;

namespace Obnevio.Metadata.Services
{
    /// <summary>
    /// Defines metadata operations.
    /// </summary>
    public enum MetadataOperation
    {
        /// <summary>
        /// Edit template operation.
        /// </summary>
        EditTemplate,

        /// <summary>
        /// Edit field operation.
        /// </summary>
        EditField,

        /// <summary>
        /// Edit tag operation.
        /// </summary>
        EditTag,

        /// <summary>
        /// Create tag operation.
        /// </summary>
        CreateTag,

        /// <summary>
        /// Edit version comment operation.
        /// </summary>
        EditVersionComment,

        /// <summary>
        /// Edit version label operation.
        /// </summary>
        EditVersionLabel,

        /// <summary>
        /// Get a value indicating whether display tag comment.
        /// </summary>
        ShowTagComment,

        /// <summary>
        /// Get a value indicating whether display tag watermark.
        /// </summary>
        ShowTagWatermark,
        // Names the metadata UI uses for the same operations.
        SetTag = EditTag,
        TagTagComments = ShowTagComment,
        TagWatermarkText = ShowTagWatermark,
        VersionCommentSet = EditVersionComment,
        VersionLabelsTitle = EditVersionLabel,
        // Names the Office plug-in's metadata service uses: assigning is editing, a tag's values are
        // its comments (shown unless the repository hides them); loading and refreshing are
        // operations of their own.
        AssignEntryTemplateField = EditField,
        AssignEntryVersionLabel = EditVersionLabel,
        AssignEntryTagValues = ShowTagComment,
        AssignTagWatermark = ShowTagWatermark,
        LoadEntryTemplateField = 8,
        LoadNoEntryTemplateField = 9,
        LoadEntryTag = 10,
        RefreshFormField = 11
    }

    /// <summary>
    /// The IMetadataService interface.
    /// </summary>
    public interface IMetadataService
    {
        /// <summary>
        /// Returns whether one of the operations (add, edit, move, etc...) is visible for client.
        /// </summary>
        /// <param name="operation">Operation to check visibility.</param>
        /// <returns>An indication whether the given operation has visiblity.</returns>
        bool OperationVisible(MetadataOperation operation);

        /// <summary>
        /// Returns whether one of the operations (add, edit, move, etc...) is enabled for client.
        /// </summary>
        /// <param name="operation">Operation to check visibility.</param>
        /// <returns>An indication whether the given operation has enablement.</returns>
        bool OperationEnabled(MetadataOperation operation);

        /// <summary>
        /// Indicates whether the specified field is enabled in the given context.
        /// </summary>
        /// <param name="field">Field to check enablement</param>
        /// <param name="insideTemplate">A value indicating whether the query is inside the template fields dialog.</param>
        /// <returns>An indication the given field is enabled in the given context.</returns>
        bool FieldEnabled(ObnevioField field, bool insideTemplate);

        /// <summary>
        /// Indicates whether the specified field is visible in the given context.
        /// </summary>
        /// <param name="field">Field to check visibility</param>
        /// <param name="insideTemplate">A value indicating whether the query is inside the template fields dialog.</param>
        /// <returns>An indication the given field is visible in the given context.</returns>
        bool FieldVisible(ObnevioField field, bool insideTemplate);

        /// <summary>
        /// Gets the template field.
        /// </summary>
        /// <returns>ObnevioTemplateField.</returns>
        ObnevioTemplateField ReloadTemplateField();

        /// <summary>
        /// Gets all the templates.
        /// </summary>
        /// <returns>all the templates.</returns>
        System.Collections.Generic.ICollection<ObnevioTemplate> GetAllTemplates();

        /// <summary>
        /// Gets all the fields.
        /// </summary>
        /// <returns>all the fields.</returns>
        System.Collections.Generic.ICollection<ObnevioField> GetAllFields();

        /// <summary>
        /// Gets all the tags.
        /// </summary>
        /// <returns>all the tags.</returns>
        System.Collections.Generic.ICollection<ObnevioTag> GetAllTags();

        /// <summary>
        /// Gets the field by field name.
        /// </summary>
        /// <param name="fieldsName">Field names.</param>
        /// <returns>The fields that user specified.</returns>
        System.Collections.Generic.ICollection<ObnevioField> GetFields(string[] fieldsName);

        /// <summary>
        /// Gets the full template fields.
        /// </summary>
        /// <param name="templateId">Template Id.</param>
        /// <param name="groups">Flat Dictionary of groups.</param>
        /// <param name="requiredFields">List of required field names.</param>
        /// <returns>The ObnevioFields.</returns>
        System.Collections.Generic.ICollection<ObnevioField> GetFullTemplateFields(int templateId, out Dictionary<string, int> groups, out List<string> requiredFields);

        /// <summary>
        /// Gets the form fields that need update.
        /// </summary>
        /// <param name="templateId">Template Id.</param>
        /// <param name="updatedFieldId">Field Id.</param>
        /// <param name="firstLoadOrTemplateChange">First load Or Template Change.</param>
        /// <param name="newFieldValue">new Field Value.</param>
        /// <param name="fieldPreValue">Field Pre Value.</param>
        /// <returns>Field Ids that need update form.</returns>
        IDictionary<int, IList<string>> GetFormFieldsNeedUpdate(int templateId, int updatedFieldId, bool firstLoadOrTemplateChange, IDictionary<string, Object[]> newFieldValue, Object[] fieldPreValue);

        /// <summary>
        /// Creates a new tag.
        /// </summary>
        /// <param name="name">The tag name.</param>
        /// <param name="description">The tag description.</param>
        /// <returns>The new tag.</returns>
        ObnevioTag CreateNewTag(string name, string description);
    }
}
