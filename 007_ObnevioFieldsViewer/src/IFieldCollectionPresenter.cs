using System;
using System.Collections.Generic;
using System.Drawing;
using Obnevio.FieldsViewer.Models;
namespace Obnevio.FieldsViewer
{
    /// <summary>
    /// Interface for the field collection controller
    /// </summary>
    public interface IFieldCollectionPresenter
    {
        /// <summary>
        /// Gets or sets the associated view.
        /// </summary>
        IFieldCollectionView View { get; set;}

        /// <summary>
        /// Gets the collection of fields to be rendered on the view.
        /// </summary>
        IEnumerable<IFieldModel> FieldModels { get; }

        /// <summary>
        /// Gets a value indicating whether tokens are enabled in this view.
        /// </summary>
        bool AllowTokens { get; }

        /// <summary>
        /// Gets a value indicating whether to allow the token dialog to be showed.
        /// </summary>
        bool AllowTokenDialog { get; }

        /// <summary>
        /// Gets a value indicating whether to allow the token editor to be showed.
        /// </summary>
        bool AllowTokenEditor { get; }

        /// <summary>
        /// Validate the field value against various validation rules.
        /// </summary>
        /// <param name="fieldName">Field name to be validated.</param>
        /// <param name="fieldValues">Value of the field to be validated.</param>
        /// <returns>Collection of validation errors.</returns>
        IEnumerable<ValidationError> ValidateField(string fieldName, object[] fieldValues);

        /// <summary>
        /// Get the string representation of the specified date using system's date format.
        /// </summary>
        /// <param name="dateTime">Date to be formatted.</param>
        /// <returns>Formatted date-time string.</returns>
        string GetDateAsString(DateTime? dateTime);

        /// <summary>
        /// Get the string representation of the specified date-time value using system's date and time format.
        /// </summary>
        /// <param name="dateTime">Date-time to be formatted.</param>
        /// <returns>Formatted date-time string.</returns>
        string GetDateTimeAsString(DateTime? dateTime);

        /// <summary>
        /// Get the string representation of the specified time value using system's time format.
        /// </summary>
        /// <param name="dateTime">Time to be formatted.</param>
        /// <returns>Formatted time string.</returns>
        string GetTimeAsString(DateTime? dateTime);

        /// <summary>
        /// Get the collection of possible field values for the specified field.
        /// </summary>
        /// <param name="fieldName">Name of the field.</param>
        /// <param name="fieldIndex">Index of the field.</param>
        /// <returns>Collection of possible field values.</returns>
        IEnumerable<string> GetPossibleFieldValues(string fieldName, int fieldIndex);

        /// <summary>
        /// Get the collection of tokens on the specified field.
        /// </summary>
        /// <param name="fieldName">Name of the field.</param>
        /// <returns>Collection of tokens on the specified field.</returns>
        IEnumerable<FieldToken> GetTokens(string fieldName);

        /// <summary>
        /// Prompt a dialog to the user for the token to be inserted.
        /// </summary>
        /// <param name="token">The token to be inserted.</param>
        string ShowTokenDialog(string token);

        /// <summary>
        /// Prompt the token editor dialog to the user.
        /// </summary>
        /// <param name="token">The token to be edited.</param>
        string ShowTokenEditor(string token);

        /// <summary>
        /// Get the label for a field and its associated label text.
        /// </summary>
        /// <param name="fieldName">Name of the field.</param>
        /// <param name="label">Name of the label.</param>
        string GetLabelDescription(string fieldName, string label);

        /// <summary>
        /// Get the image associated with a label
        /// </summary>
        /// <param name="label">Name of the label.</param>
        Image GetLabelImage(string label);

        /// <summary>
        /// Inform the document viewer to goto the Fields Designer object of the specified token's FieldDefId.
        /// </summary>
        /// <param name="tokenName">Name of the token.</param>
        void GotoTokenDefinition(string tokenName);
    }
}
