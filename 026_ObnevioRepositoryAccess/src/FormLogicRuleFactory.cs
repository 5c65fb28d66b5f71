using Obnevio.RepositoryAccess.Data;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    ///   Factory used to create a form-logic rule.
    /// </summary>
    public class FormLogicRuleFactory : IFormLogicRuleFactory
    {
        /// <summary>
        ///   Adds a form-logic rule.
        /// </summary>
        /// <param name="info">
        ///   Specifies the rule to add.
        /// </param>
        /// <returns>
        ///   FormLogicRuleInfo representing the added form-logic rule.
        /// </returns>
        public IFormLogicRuleInfo Create(IFormLogicRuleInfo info, ISession session)
        {
            // The cast needs the concrete FormLogicRuleInfo type.
            return FormLogicRule.Create((FormLogicRuleInfo)info, session);
        }

        /// <summary>
        ///   Deletes a form-logic rule.
        /// </summary>
        /// <param name="templateId">
        ///   The ID of the template of the form-logic rule to delete.
        /// </param>
        /// <param name="fieldId">
        ///   The ID of the field of the Form-Logic rule to delete.
        /// </param>
        public void Delete(int templateId, int fieldId, ISession session)
        {
            // A rule is identified by its template and field pair together.
            FormLogicRule.Delete(templateId, fieldId, session);
        }

        /// <summary>
        ///   Deletes all form-logic rules.
        /// </summary>
        /// <param name="templateId">
        ///   The ID of the template whose form-logic rules to delete.
        /// </param>
        public void Delete(int templateId, ISession session)
        {
            // This removes every rule in the template, not just one.
            FormLogicRule.Delete(templateId, session);
        }

        /// <summary>
        ///   Gets all form-logic rules.
        /// </summary>
        /// <param name="templateId">
        ///  The ID of the template whose form-logic rules to get.
        /// </param>
        /// <returns>
        ///  An IFormLogicRuleInfoReader interface used to enumerate the form-logic rules.
        /// </returns>
        public IFormLogicRuleInfoReader GetAll(int templateId, ISession session)
        {
            // The reader enumerates only the rules of the given template.
            return FormLogicRule.GetAll(templateId, session);
        }

        /// <summary>
        ///  Gets a form-logic rule.
        /// </summary>
        /// <param name="templateId">
        ///   The ID of the template of the form-logic rule to get.
        /// </param>
        /// <param name="fieldId">
        ///   The ID of the field of the form-logic rule to get.
        /// </param>
        /// <returns>
        ///   FormLogicRuleInfo representing the form-logic rule.
        /// </returns>
        public IFormLogicRuleInfo GetInfo(int templateId, int fieldId, ISession session)
        {
            // The template and field pair identifies the single rule to fetch.
            return FormLogicRule.GetInfo(templateId, fieldId, session);
        }

        /// <summary>
        ///   Gets the fields on which a given field's form-logic rule depends or fields that depend on a given field's form-logic rule.
        /// </summary>
        /// <param name="templateId">
        ///   The ID of the template whose form-logic rules to enumerate.
        /// </param>
        /// <param name="fieldId">
        ///    The ID of the field whose dependencies or dependents to enumerate.
        /// </param>
        /// <param name="relationship">
        ///   Specifies whether to get the fields that depend on, or conversely are depended upon by, the given field.
        /// </param>
        /// <returns>
        ///   An array of ID's of the fields that depend on, or conversely are depended upon by, the given field.
        /// </returns>
        public int[] GetRelatedFields(int templateId, int fieldId, FormLogicRuleRelationship relationship, ISession session)
        {
            // The relationship value sets the direction: the fields this field depends on, or the
            // fields that depend on it.
            return FormLogicRule.GetRelatedFields(templateId, fieldId, relationship, session);
        }

        /// <summary>
        /// Fetches a collection of form-logic rule data results.
        /// </summary>
        /// <param name="templateId">
        /// The ID of the template of the form-logic rule to execute.
        /// </param>
        /// <param name="fieldId">
        /// The ID of the defining the form-logic rule to execute.
        /// </param>
        /// <param name="fieldVals">Specifies the argument values of the query.</param>
        /// <returns>
        /// A data reader used to enumerate the results of the query.
        /// </returns>
        public ILfDataReader GetDataReader(int templateId, int fieldId, FieldValueCollection fieldVals, ISession session)
        {
            // This runs the rule's query against the supplied field values.
            return FormLogicRule.GetDataReader(templateId, fieldId, fieldVals, session);
        }

        /// <summary>
        /// Fetches a collection of form-logic rule data results.
        /// </summary>
        /// <param name="templateId">
        /// The ID of the template of the form-logic rule to execute.
        /// </param>
        /// <param name="fieldId">
        /// The ID of the defining the form-logic rule to execute.
        /// </param>
        /// <param name="fieldVals">Specifies the argument values of the query.</param>
        /// <param name="index">The index of the retrieved form-logic rule data results.</param>
        /// <returns>
        /// A form-logic rule data reader used to enumerate the results of the query.
        /// </returns>
        public ILfDataReader GetDataReader(int templateId, int fieldId, FieldValueCollection fieldVals, ref int index, ISession session)
        {
            // The index is passed by reference, so the static call can update the caller's
            // variable.
            return FormLogicRule.GetDataReader(templateId, fieldId, fieldVals, ref index, session);
        }

    }
}
